/*
 * A pause overlay with a vertical list of options whose labels and callbacks sit in two parallel
 * lists at matching indexes. HandleInput moves the highlight with wraparound and runs the callback
 * for the highlighted row, and Draw renders the background, the title and the rows. While a
 * Credits screen is open, Update, HandleInput and Draw forward to it and do nothing else until
 * LeaveCredits clears it. Settings are saved when the menu is built.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Renderer;
using VoxelPlatformer;

namespace Screens
{
    public class PauseMenu
    {
        delegate void MenuActions();

        private string m_pauseText = "Paused";
        private SpriteInstance m_bg;
        private int m_iIndex;
        private List<string> m_text;
        private List<MenuActions> m_menuActions;
        private PlayField m_playfield;
        private Credits m_creditsScreen;
        private SoundEffect m_click1, m_click2;

        public bool IsPaused; 

        public PauseMenu(PlayField screen)
        {
            VoxelPlatformer.SaveManager.SaveSetting();
            m_playfield = screen;
            m_bg = TextureContainer.GetSprite("images/menubg", default(Vector2), 500);
            // The background is made 90 taller to fit the rows; Update takes 60 back if the
            // Purchase row is removed.
            m_bg.SurfaceScale = m_bg.SurfaceScale + new Vector2(0, 90);
            m_text = new List<string>();
            m_menuActions = new List<MenuActions>();
            m_text.Add("Resume");
            m_text.Add("Purchase");
            m_text.Add("Restart");
            m_text.Add("Faces: On");
            // Row 3 starts as a placeholder and is then set from the playfield's current setting,
            // so the label matches the real state.
            if (m_playfield.DrawFaces)
            {
                m_text[3] = "Faces: On";
            }
            else
            {
                m_text[3] = "Faces: Off";
            }
            m_text.Add("Credits");
            m_text.Add("Exit Game");

            m_menuActions.Add(Unpause);
            m_menuActions.Add(Purchase);
            m_menuActions.Add(Restart);
            m_menuActions.Add(ChangeFaces);
            m_menuActions.Add(Credits);
            m_menuActions.Add(Exit);
            this.m_iIndex = 0;
            this.IsPaused = true;
            this.m_creditsScreen = null;
            this.m_click1 = SoundManager.GetSoundEffect("sfx/click2");
            this.m_click2 = SoundManager.GetSoundEffect("sfx/click3");
        }

        public void Update(TimeTracker gameTime)
        {
            if (m_creditsScreen != null)
            {
                m_creditsScreen.Update(gameTime);
                return;
            }
            // Once the game is no longer a trial, the Purchase label and its callback are removed
            // at the same index so the two lists stay aligned. The highlight resets to 0 because
            // the old index may now point at another row or past the end. After removal the
            // Contains check fails, so this happens once.
            if (m_text.Contains("Purchase") && !Game1.IsTrial())
            {
                this.m_iIndex = 0;
                int index = m_menuActions.IndexOf(Purchase);
                m_text.RemoveAt(index);
                m_menuActions.RemoveAt(index);
                this.m_bg.SurfaceScale = this.m_bg.SurfaceScale - new Vector2(0, 60);
            }
        }

        public void ChangeFaces()
        {
            this.m_playfield.DrawFaces = !this.m_playfield.DrawFaces;

            if (this.m_playfield.DrawFaces)
            {
                // The label is written at the highlighted row, so this assumes it was triggered
                // from the Faces row through HandleInput.
                m_text[m_iIndex] = "Faces: On";
            }
            else
            {
                m_text[m_iIndex] = "Faces: Off";
            }
        }

        public void Purchase()
        {
            Game1.ShowPurchaseScreen(ControlManager.ActiveMenuIndex);
        }

        public void Unpause()
        {
            this.IsPaused = false;
        }

        public void Restart()
        {
            m_playfield.Restart();
        }

        public void Credits()
        {
            m_creditsScreen = new Credits(this);
        }

        public void Exit()
        {
            Game1.ExitGame();
        }

        public void HandleInput(TimeTracker gameTime)
        {
            if (m_creditsScreen != null)
            {
                m_creditsScreen.HandleInput(gameTime);
                return;
            }
            if (ControlManager.PressedUp(ControlManager.ActiveMenuIndex))
            {
                // Up wraps from the first row to the last, for example from 0 to 5 with six rows.
                // The click is pitched down for up and up for down.
                m_iIndex--;
                if (m_iIndex < 0)
                {
                    m_iIndex = m_text.Count - 1;
                }
                SoundManager.AddSoundToPlay(m_click2, 1.0f, -0.5f);
            }
            if (ControlManager.PressedDown(ControlManager.ActiveMenuIndex))
            {
                m_iIndex++;
                if (m_iIndex >= m_text.Count)
                {
                    m_iIndex = 0;
                }
                SoundManager.AddSoundToPlay(m_click2, 1.0f, 0.5f);
            }

            if (ControlManager.PressedActivate(ControlManager.ActiveMenuIndex))
            {
                // The close check below still runs in the same call, so Start, Back or B unpauses
                // even when a row was just activated.
                m_menuActions[m_iIndex]();
                SoundManager.AddSoundToPlay(m_click1);
            }
            if (ControlManager.PressedStart(ControlManager.ActiveMenuIndex) ||
                ControlManager.PressedBackButton(ControlManager.ActiveMenuIndex) ||
                ControlManager.PressedButton(ControlManager.ActiveMenuIndex, Buttons.B))
            {
                Unpause();
            }
        }

        public void LeaveCredits()
        {
            m_creditsScreen = null;
        }

        public void Draw(TimeTracker gameTime)
        {
            if (m_creditsScreen != null)
            {
                m_creditsScreen.Draw(gameTime);
                return;
            }
            m_bg.Draw(gameTime);
            // The title is placed at the background position's Y minus half its height plus 80.
            // Rows use the same baseline plus 120 and 35 per row, so row 2 sits at +190.
            SceneRenderer.DrawStringCentered(Renderer.fonts.MONO, m_pauseText, m_bg.Position - new Vector2(0, m_bg.SurfaceScale.Y / 2 - 80), Color.LightGray, new Vector2(1.3f, 1.3f), 1000f);
            for (int i = 0; i < m_text.Count; i++)
            {
                Color c = Color.LightGray;
                if (m_iIndex == i)
                {
                    c = Color.LightGreen;
                }
                SceneRenderer.DrawStringCentered(Renderer.fonts.MONO, m_text[i], m_bg.Position - new Vector2(0, m_bg.SurfaceScale.Y / 2 - 120 - i * 35), c, new Vector2(0.8f, 0.8f), 1000f);
            }

        }
    }
}
