using System;
using System.Collections.Generic;
using System.Linq;
using VoxelPlatformer;
using Renderer;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;

namespace Screens
{
    /// <summary>
    /// Game-over menu for a finished run. It records the height and saves it, shows unlock notices,
    /// and offers Play Again, Share Score and Purchase.
    /// </summary>
    public class ScoreScreen
    {
        SpriteInstance m_bg;
        int m_iIndex;
        List<string> m_text;
        List<MenuActions> m_menuActions;
        PlayField m_playfield;
        List<string> m_scoreText;
        int m_height;
        string m_sharestring;
        SoundEffect m_click1;
        SoundEffect m_click2;

        public ScoreScreen(PlayField screen, int mode, int height, int weapons)
        {
            m_scoreText = new List<string>();
            m_scoreText.Add("Game Over");
            m_scoreText.Add("Height Reached:" + height);
            // Mode 2, Zombie Invasion, shows no weapon count.
            if (mode != 2)
            {
                m_scoreText.Add("Weapons Grabbed: " + weapons);
            }
            int sizeMod = 0;
            // An unlock notice appears only on the run that first crosses the threshold. The check
            // reads the old best, so it must come before SetHighHeight. Auto-Scroll unlocks at 700
            // in normal mode, and Zombies at 850 in Auto-Scroll.
            if (mode == 0 && SaveManager.MaxNormalHeight < ModeSelector.HEIGHT_AUTOSCROLL && height >= ModeSelector.HEIGHT_AUTOSCROLL)
            {
                m_scoreText.Add("Unlocked Auto-Scroll!");
                sizeMod = 60;
            }
            if (mode == 1 && SaveManager.MaxAutoScroll < ModeSelector.HEIGHT_ZOMBIE && height >= ModeSelector.HEIGHT_ZOMBIE)
            {
                m_scoreText.Add("Unlocked Zombies!");
                sizeMod = 60;

            }
            m_scoreText.Add("");

            SaveManager.SetHighHeight(mode, height);
            SaveManager.SaveSetting();

            m_playfield = screen;
            m_bg = TextureContainer.GetSprite("images/menubg",Vector2.Zero, 500);
            // Grows the panel by 60 in height for an unlock line. Only one 60 is added even if
            // both notices appeared.
            m_bg.SurfaceScale += new Vector2(140, 60 + sizeMod);
            m_bg.Position += new Vector2(-200, 0);
            m_text = new List<string>();
            m_menuActions = new List<MenuActions>();
            m_height = height;
            m_text.Add("Play Again");
            m_text.Add("Share Score");
            m_text.Add("Purchase");
            m_menuActions.Add(Restart);
            m_menuActions.Add(ShareScore);
            m_menuActions.Add(Purchase);
           
            if (mode == 0)
            {
                m_sharestring = "I got up " + m_height + " feet high in Lots of Guns on XBox Live Indie Games. Think you can do better?";
            }
            else if (mode == 1)
            {
                m_sharestring = "I got up " + m_height + " feet high in Lots of Guns on XBox Live Indie Games in Auto-Scroll mode. Think you can do better?";
            }
            else if (mode == 2)
            {
                m_sharestring = "I got up " + m_height + " feet high in Lots of Guns on XBox Live Indie Games in Zombie Invasion mode. Think you can do better?";
            }
            m_iIndex = 0;
            m_click1 = SoundManager.GetSoundEffect("sfx/click2");
            m_click2 = SoundManager.GetSoundEffect("sfx/click3");
        }

        public void Purchase()
        {
            Game1.ShowPurchaseScreen(ControlManager.ActiveMenuIndex);
        }

        public void ShareScore()
        {
            Game1.SendMessageToFriend(m_sharestring, false);
        }

        public void Restart()
        {

            m_playfield.Restart();
        }

        /// <summary>
        /// m_text and m_menuActions are parallel lists: entry i of one labels entry i of the other.
        /// </summary>
        delegate void MenuActions();

        /// <summary>
        /// When the game is no longer a trial, the Purchase entry is removed from both lists
        /// together, the selection is reset to 0 and the panel shrinks by one row. The Contains
        /// check makes this happen once.
        /// </summary>
        public void Update(TimeTracker gameTime) {
            if (m_menuActions.Contains(Purchase) && !Game1.IsTrial())
            {
                m_iIndex = 0;
                int indexOfPurchase = m_menuActions.IndexOf(Purchase);
                m_text.RemoveAt(indexOfPurchase);
                m_menuActions.RemoveAt(indexOfPurchase);
                m_bg.SurfaceScale -= new Vector2(0, 60);
            }
        }
        public void HandleInput(TimeTracker gameTime) {
            if (ControlManager.PressedUp(ControlManager.ActiveMenuIndex))
            {
                // Selection wraps around at both ends.
                m_iIndex--;
                if (m_iIndex < 0)
                {
                    m_iIndex = m_text.Count - 1;
                }
                SoundManager.AddSoundToPlay(m_click2, 1.0f, -.5f, 0);
            }

            if (ControlManager.PressedDown(ControlManager.ActiveMenuIndex))
            {
                m_iIndex++;
                if (m_iIndex >= m_text.Count)
                {
                    m_iIndex = 0;
                }
                SoundManager.AddSoundToPlay(m_click2, 1.0f, .5f, 0);
            }

            if (ControlManager.PressedActivate(ControlManager.ActiveMenuIndex))
            {
                m_menuActions[m_iIndex].Invoke();
                SoundManager.AddSoundToPlay(m_click1, 1.0f, 0.0f, 0);
            }
        }

        public void Draw(TimeTracker gameTime) {
            m_bg.Draw(gameTime);
            for (int i = 0; i < m_scoreText.Count; i++)
            {
                // Lines are spaced 35 apart from the panel top plus 70. Menu items continue below
                // the score lines, 10 lower.
                SceneRenderer.DrawStringCentered(fonts.Font1, m_scoreText[i], m_bg.Position  - new Vector2(0,m_bg.SurfaceScale.Y/2 - 70 - 35*i),
                                                 Color.White, new Vector2(.8f, .8f), 1000);
            }

            for (int i = 0; i < m_text.Count; i++)
            {
                Color c = Color.LightGray;
                if (m_iIndex == i)
                {
                    c = Color.LightGreen;
                }
                SceneRenderer.DrawStringCentered(fonts.Font1, m_text[i], m_bg.Position - new Vector2(0, m_bg.SurfaceScale.Y / 2 + 10 - 70 - 35*(i+m_scoreText.Count)), c, new Vector2(.8f, .8f), 1000);
            }
        }
    }
}
