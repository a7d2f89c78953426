/*
 * A tile-painting screen shows background and foreground palettes to the left and right of a 24 by
 * 16 grid. Holding a mouse button picks a palette entry or paints grid cells. O and P drop spawn
 * and bottom markers at the cursor. Space turns the grid into byte layers and hands them to a new
 * PlayField.
 */
using MapTools;
using Renderer;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Screens
{
	public class LevelEditor : Screen
	{
		List<SpriteInstance> m_bgSprites;
		List<SpriteInstance> m_fgSprites;
		/// <summary>
		/// Indexed as [column][row]; every back cell always holds a sprite, while a front cell is
		/// null when empty.
		/// </summary>
		List<List<SpriteInstance>> m_tilesBack;
		List<List<SpriteInstance>> m_tilesFront;
		List<SpriteInstance> m_spawnSprites;
		List<SpriteInstance> m_bottomSprites;


		/// <summary>
		/// The palette entry chosen last, read from the background list when m_bIsBackIndex is true
		/// and from the foreground list otherwise.
		/// </summary>
		int m_currentIndex;
		bool m_bIsBackIndex;


		int xDim = 24;
		int yDim = 16;

		public LevelEditor() : base(false,false,false)
		{
			m_bgSprites = new List<SpriteInstance>();
			m_fgSprites = new List<SpriteInstance>();
			m_tilesBack = new List<List<SpriteInstance>>();
			m_tilesFront = new List<List<SpriteInstance>>();
			m_spawnSprites = new List<SpriteInstance>();
			m_bottomSprites = new List<SpriteInstance>();

			// Palette sprites are stacked 100 units apart, with background at x = -300 and
			// foreground at x = 300.
			for(int i =0 ;i < PlayField.backTextures.Length;i++)
				m_bgSprites.Add(TextureContainer.GetSprite(PlayField.backTextures[i],new Vector2(-300,100*i), 1000));

			for(int i =0 ;i < PlayField.frontTextures.Length;i++)
				m_fgSprites.Add(TextureContainer.GetSprite(PlayField.frontTextures[i],new Vector2(300,100*i), 1000));


			for(int i = 0 ;i < xDim ; i++)
			{
				m_tilesFront.Add(new List<SpriteInstance>());
				m_tilesBack.Add(new List<SpriteInstance>());

				for(int j = 0 ;j < yDim ; j++)
				{
					// Cells are centred on the origin and spaced by the first background sprite's
					// WidthScale w: column 0 sits at -12w and column 23 at 11w.
					m_tilesBack[i].Add(new SpriteInstance(m_bgSprites[0].GetSpriteImage(),new Vector2((-xDim/2f + i)*m_bgSprites[0].WidthScale,
						(-yDim/2f + j)*m_bgSprites[0].WidthScale), 1000));
					m_tilesFront[i].Add(null);
				}
			}
		}

		public override void Draw (TimeTracker gameTime)
		{
			for(int i = 0; i < m_bgSprites.Count ;i++)
				m_bgSprites[i].Draw(gameTime);

			for(int i = 0; i < m_fgSprites.Count ;i++)
				m_fgSprites[i].Draw(gameTime);

			for(int i = 0; i < m_tilesBack.Count ; i ++)
			{
				for(int j = 0 ;j < m_tilesBack[i].Count ; j++)
				{
					m_tilesBack[i][j].Draw(gameTime);

					if(m_tilesFront[i][j] != null)
						m_tilesFront[i][j].Draw(gameTime);
				}
			}

			for(int i = 0 ; i < m_spawnSprites.Count ;i++)
				m_spawnSprites[i].Draw(gameTime);

			for(int i = 0 ; i < m_bottomSprites.Count ;i++)
				m_bottomSprites[i].Draw(gameTime);
		}

		public Vector2 CursorPos()
		{
			// Gives the cursor relative to the screen centre, the same space as the palette and
			// grid positions it is compared with.
			return ControlManager.CursorPosition() - SceneRenderer.GetScreenDim() / 2f;
		}

		public override void Update (TimeTracker gameTime)
		{
		}

		public override void HandleInput (TimeTracker gameTime)
		{
			for(int i = 0 ; i < m_bgSprites.Count ; i++)
			{
				if(ControlManager.HoldingLeftClick())
				{
					Vector2 bgDiff = CursorPos() - m_bgSprites[i].Position;
					// A palette entry is picked when the cursor is within its WidthScale; if both
					// lists match, the foreground check runs last and wins.
					if(bgDiff.Length() < m_bgSprites[i].WidthScale)
					{
						m_bIsBackIndex = true;
						m_currentIndex = i;
					}

					Vector2 fgDiff = CursorPos() - m_fgSprites[i].Position;
					if(fgDiff.Length() < m_fgSprites[i].WidthScale)
					{
						m_bIsBackIndex = false;
						m_currentIndex = i;
					}
				}
			}

			if(ControlManager.HoldingLeftClick() || ControlManager.HoldingRightClick())
			{
				for(int i = 0 ; i < m_tilesBack.Count ; i++)
				{
					for(int j = 0 ;j < m_tilesBack[i].Count ; j++)
					{
						// A cell is hit within half its WidthScale of its centre. While painting
						// background, either button paints; otherwise left places a foreground
						// tile and right clears it.
						if((m_tilesBack[i][j].Position - CursorPos()).Length() < m_tilesBack[i][j].WidthScale / 2f)
						{
							if(m_bIsBackIndex)//placing background
								m_tilesBack[i][j] = new SpriteInstance(m_bgSprites[m_currentIndex].GetSpriteImage(),new Vector2((-xDim/2f + i)*m_bgSprites[0].WidthScale,
									(-yDim/2f + j)*m_bgSprites[0].WidthScale), 1000);
							else if(ControlManager.HoldingLeftClick())//placing foreground
								m_tilesFront[i][j] = new SpriteInstance(m_fgSprites[m_currentIndex].GetSpriteImage(),new Vector2((-xDim/2f + i)*m_fgSprites[0].WidthScale,
									(-yDim/2f + j)*m_fgSprites[0].WidthScale), 2000);
							else//deleting foreground
								m_tilesFront[i][j] = null;
						}
					}
				}
			}

			if(ControlManager.KeyPressed(Keys.O))//place spawn point
				m_spawnSprites.Add(TextureContainer.GetSprite("images/whitesquare",CursorPos(),4000));

			if(ControlManager.KeyPressed(Keys.P))//place bottom point
				m_bottomSprites.Add(TextureContainer.GetSprite("images/whitesquare",CursorPos(),4000));

			if(ControlManager.KeyPressed(Keys.Space))//play!
			{
				PlayField playField = new PlayField(0);

				List<List<byte>> background = new List<List<byte>>();
				List<List<byte>> foreground = new List<List<byte>>();
				for(int i = 0 ;i < m_tilesBack.Count ;i++)
				{
					background.Add(new List<byte>());
					foreground.Add(new List<byte>());
					for(int j = 0 ;j < m_tilesBack[i].Count ; j++)
					{
						// Every background cell is written as 1 and each foreground cell as 1 or 0
						// by presence, so which palette texture was used is not passed on.
						background[i].Add(1);

						if(m_tilesFront[i][j] == null)
							foreground[i].Add(0);
						else
							foreground[i].Add(1);
					}
				}

				playField.ChangeLevel(background,foreground);
			}

		}
	}
}
