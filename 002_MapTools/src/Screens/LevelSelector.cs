/*
 * A menu panel lists starting heights for the current game mode and starts play with the choice.
 * The constructor builds one list per mode, "Tutorial" followed by each saved height, and selects
 * the last entry. Up and down wrap through the list, and confirm passes mode and height to the
 * PlayField and sets Done. X opens a ModeSelector that takes over Update, HandleInput and Draw
 * until SetMode clears it.
 */
using MapTools;
using Renderer;
using VoxelPlatformer;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Screens
{
    //This class chooses the height starting point and game mode
    public class LevelSelector
    {
        //string of high scores
        List<List<string>> m_choices;

        /// <summary>
        /// Index into m_choices[m_mode]; 0 is the tutorial and entry k above 0 is saved height k -
        /// 1.
        /// </summary>
        int m_iSelected;
        PlayField m_screen;
        SpriteInstance m_bg;
        SpriteInstance m_bg2;

        /// <summary>
        /// Mode 0, 1 or 2 indexes both m_choices and m_modes, and the saved-height lists are loaded
        /// in that same order.
        /// </summary>
        int m_mode;

        //mode string names
        List<string> m_modes;

        ModeSelector m_modeSel;

        //title of screen
        string m_title = "Starting Height";

        SpriteInstance m_xButton;
        SpriteInstance m_aButton;

        //selection sounds
        SoundEffect m_click1;
        SoundEffect m_click2;

        /// <summary>
        /// Set on confirm, or at build time when mode 0 has no saved heights.
        /// </summary>
        public bool Done;

        public LevelSelector(PlayField screen, int mode)
        {
            m_mode = mode;

            m_modeSel = null; //player hasn't chosen mode yet

            //set up background sprites
            m_bg = TextureContainer.GetSprite("images/menubg",new Vector2(), 500);
            m_bg.Position += new Vector2(-200, 0);
            m_bg.SurfaceScale += new Vector2(40, 0);

            m_bg2 = TextureContainer.GetSprite("images/menubg",new Vector2(), 500);
            m_bg2.Position += new Vector2(-200, -200);
            m_bg2.SurfaceScale = new Vector2(480, 90);

            m_screen = screen;

            m_xButton = TextureContainer.GetSprite("images/xbutton", new Vector2(), 1000);
            m_aButton = TextureContainer.GetSprite("images/abutton", new Vector2(), 1000);
            // Button icons sit left of the panels and are shrunk to half size.
            m_xButton.Position = m_bg2.Position - new Vector2(210, 0);
            m_xButton.SurfaceScale *= 0.5f;
            m_aButton.Position =  m_bg.Position - new Vector2(190, 60);
            m_aButton.SurfaceScale *= 0.5f;


            m_choices = new List<List<string>>();
            m_iSelected = 0;

            //a different list of local scores for each mode
            for(int i =0 ;i < 3 ; i++)
                m_choices.Add(new List<string>());

            List<List<int>> highHeights = new List<List<int>>();
            highHeights.Add(SaveManager.SavedHeights());
            highHeights.Add(SaveManager.SavedHeightsAutoScroll());
            highHeights.Add(SaveManager.SavedHeightsZombie());

            for(int i = 0 ; i < 3 ;i++)
            {
                //add the tutorial option
                m_choices[i].Add("Tutorial");

                //add menu options for all highest heights saved
                m_bg.SurfaceScale = new Vector2(m_bg.SurfaceScale.X + 90, 370);
                // Heights are divided by 100 with integer division, so 25050 shows as "250 feet".
                for (int j = 0; j < highHeights[i].Count; j++)
                    m_choices[i].Add((highHeights[i][j] / 100) + " feet");
            }

            //if there are no high scores, say player already done with mode
            Done = false;
            // Only mode 0's list is checked: a lone "Tutorial" entry there means nothing was saved
            // for that mode.
            if (m_choices[0].Count == 1)
                Done = true;

            //start player at highest starting point
            m_iSelected = m_choices[m_mode].Count - 1;

            //create mode strings
            m_modes = new List<string>();
            m_modes.Add("Mode: Normal");
            m_modes.Add("Mode: Auto-Scroll");
            m_modes.Add("Mode: Zombie");

            //get click sounds
            m_click1 = SoundManager.GetSoundEffect("sfx/click2");
            m_click2 = SoundManager.GetSoundEffect("sfx/click3");
        }

        public void Update(TimeTracker gameTime)
        {
            //update the mode selection screen, if already here
            if (m_modeSel != null)
                m_modeSel.Update(gameTime);
        }

        public void HandleInput(TimeTracker gameTime)
        {
            if (m_modeSel == null) //haven't pressed x yet
            {
                //play the chosen level
                if (ControlManager.PressedActivate(ControlManager.ActiveMenuIndex))
                {
			// Height is set only for a saved-height entry, offset by one past the tutorial;
			// choosing entry 0 leaves the PlayField's height as it was.
			m_screen.SetMode(m_mode);
			if (m_iSelected > 0)
			    m_screen.SetHeight(m_iSelected - 1);
			SoundManager.AddSoundToPlay(m_click1, 1, 0, 0);
                    Done = true;
                }

                //change currently selected choice
		if (ControlManager.PressedUp(ControlManager.ActiveMenuIndex))
		{
		    m_iSelected--;
		    // Moving up from the first entry wraps to the last, and moving down from the last
		    // wraps to the first.
		    if (m_iSelected < 0)
			m_iSelected = m_choices[m_mode].Count - 1;
		    SoundManager.AddSoundToPlay(m_click2, 1, -0.5f, 0);
		}

		else if (ControlManager.PressedDown(ControlManager.ActiveMenuIndex))
		{
		    m_iSelected++;
		    if (m_iSelected >= m_choices[m_mode].Count)
			m_iSelected = 0;
		    SoundManager.AddSoundToPlay(m_click2, 1, 0.5f, 0);
		}

                //if player presses x, go to other select screen
                if (ControlManager.PressedButton(ControlManager.ActiveMenuIndex, Buttons.X) || ControlManager.KeyPressed(Keys.X))
                    m_modeSel = new ModeSelector(this, m_mode);
            }
            else
                m_modeSel.HandleInput(gameTime);
        }

        //called from sub-mode screen
        public void SetMode(int i)
        {
            // Re-selecting the last entry keeps m_iSelected inside the new mode's list, which can
            // be shorter.
            m_mode = i;

            //no more sub-mode screen
            m_modeSel = null;

            //player starts at highest height
            m_iSelected = m_choices[m_mode].Count - 1;
        }

        public void Draw(TimeTracker gameTime)
        {
            if (m_modeSel == null)
            {
                m_xButton.Draw(gameTime);
                m_bg.Draw(gameTime);
                // Finds the start of a five-row window that keeps the selection visible. With 8
                // entries and selection 6, start is min(6, 3) = 3 and rows 3 to 7 show; with 3
                // entries the negative bound clamps to 0.
                int start = Math.Max(0, Math.Min(m_iSelected, m_choices[m_mode].Count - 5));

                SceneRenderer.DrawStringCentered(fonts.font5, m_title, m_bg.Position + new Vector2(0, -m_bg.SurfaceScale.Y / 2f + 90), Color.LightGray, new Vector2(1.2f, 1.2f), 1000);
                m_bg2.Draw(gameTime);
                SceneRenderer.DrawStringCentered(fonts.font5, m_modes[m_mode], m_bg2.Position, Color.LightGray, new Vector2(1.2f, 1.2f), 1000);

                // Fewer than five rows are drawn when the list from start is shorter.
                for (int i = 0; i < Math.Min(5 , m_choices[m_mode].Count-start); i++)
                {
                    Color c = Color.LightGray;
                    if (m_iSelected == start + i)
                    {
                        c = Color.LightGreen;
                        // Rows are 40 units apart, and the A icon is moved to the highlighted row
                        // before it is drawn.
                        m_aButton.Position = m_bg.Position + new Vector2(-120, -m_bg.SurfaceScale.Y / 2f + 140 + 40 * i);
                        m_aButton.Draw(gameTime);
                    }

                    SceneRenderer.DrawStringCentered(fonts.font5, m_choices[m_mode][start + i], m_bg.Position + new Vector2(0, -m_bg.SurfaceScale.Y / 2f + 140 + 40 * i), c, 1000);
                }
            }
            else
                m_modeSel.Draw(gameTime);
        }
    }
}
