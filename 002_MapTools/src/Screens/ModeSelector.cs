/*
 * Shows the game-mode menu, with three choices: Normal, Auto-Scroll and Zombie. A mode's locked or
 * unlocked state and the text of its description come from saved heights. m_choices,
 * m_descriptions and m_bEnabled are parallel lists indexed by m_iSelected. HandleInput moves the
 * selection with wraparound and, on activation of an unlocked mode, passes it to
 * LevelSelector.SetMode and sets Done. In a trial, choosing any mode after the first opens the
 * purchase screen instead.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Renderer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Screens
{
    public class ModeSelector
    {
        /// <summary>
        /// These are heights in feet, compared with the saved maximum heights.
        /// </summary>
        public const int HEIGHT_ZOMBIE = 850;
        public const int HEIGHT_AUTOSCROLL = 700;

        private List<string> m_choices;
        private int m_iSelected;
        private String m_title = "Mode";
        private List<string> m_descriptions;
        private SpriteInstance m_bg;
        private SpriteInstance m_bg2;
        private LevelSelector m_screen;
        private List<bool> m_bEnabled;
        private SpriteInstance m_aButton;
        private SpriteInstance m_lockIcon;

        public bool Done;

        private SoundEffect m_click1;
        private SoundEffect m_click2;

        /// <summary>
        /// mode becomes the starting selection and must be 0, 1 or 2, because every list is indexed
        /// by it.
        /// </summary>
        public ModeSelector(LevelSelector scr, int mode)
        {
            m_bg = TextureContainer.GetSprite("images/menubg", new Vector2(), 500);
            m_bg.Position += new Vector2(-200, 0);
            m_bg2 = TextureContainer.GetSprite("images/menubg", new Vector2(), 500);
            m_bg2.Position += new Vector2(200, 0);
            m_bg2.SurfaceScale += new Vector2(110, 110);
            m_aButton = TextureContainer.GetSprite("images/abutton", new Vector2(), 1000);
            m_aButton.SurfaceScale *= 0.5f;
            m_lockIcon = TextureContainer.GetSprite("images/lock", new Vector2(), 1000);
            m_lockIcon.SurfaceScale *= 0.5f;
            m_screen = scr;
            m_choices = new List<string>();
            m_iSelected = 0;
            m_choices.Add("Normal");
            m_choices.Add("Auto-Scroll");
            m_choices.Add("Zombie");
            m_bEnabled = new List<bool>();
            m_descriptions = new List<string>();
            m_descriptions.Add("Lots of guns, lots of\nenemies, and climbing\nas high as possible");
            m_bEnabled.Add(true);
            m_descriptions.Add("No more catching your\nbreath, that floor is\nrising fast whether\nyou keep up or not!");
            m_descriptions[0] += "\n\nHighest Point Reached:\n" + VoxelPlatformer.SaveManager.MaxNormalHeight + " feet";
            // Auto-Scroll stays locked only if the best Normal height is under 700 and the last
            // saved height, divided by 100, is also under 700 or no heights are saved. For
            // example, a last saved height of 65000 gives 650, which is locked.
            if (VoxelPlatformer.SaveManager.MaxNormalHeight < HEIGHT_AUTOSCROLL && (VoxelPlatformer.SaveManager.SavedHeights() == null
                                                                                || VoxelPlatformer.SaveManager.SavedHeights().Count == 0
                                                                                || VoxelPlatformer.SaveManager.SavedHeights().Last() / 100f < HEIGHT_AUTOSCROLL))
            {
                m_descriptions[1] += "\n\n" + "Reach " + HEIGHT_AUTOSCROLL + " feet in\nNormal to unlock.";
                m_bEnabled.Add(false);
            }
            else
            {
                // In a trial, an unlocked Auto-Scroll shows a full-game note instead of its best
                // height; HandleInput sends a trial activation to the purchase screen.
                if (VoxelPlatformer.Game1.IsTrial())
                    m_descriptions[1] += "\n\nAvailable in full\ngame";
                else
                    m_descriptions[1] += "\n\nHighest Point Reached:\n" + VoxelPlatformer.SaveManager.MaxAutoScroll + " feet";
                m_bEnabled.Add(true);
            }
            m_descriptions.Add("Zombie invasion! One\nlife no guns! Use\ngates to clear enemies\nand rush to the next\ngate before you get\noverwhelmed!");
            // Zombie unlocks at HEIGHT_ZOMBIE in Auto-Scroll, or if the last saved Auto-Scroll
            // height is at least that.
            if (VoxelPlatformer.SaveManager.MaxAutoScroll < HEIGHT_ZOMBIE && (VoxelPlatformer.SaveManager.SavedHeightsAutoScroll() == null
                                                                                || VoxelPlatformer.SaveManager.SavedHeightsAutoScroll().Count == 0
                                                                                || VoxelPlatformer.SaveManager.SavedHeightsAutoScroll().Last() / 100f < HEIGHT_ZOMBIE))
            {
                m_descriptions[2] += " \n\n" + "Reach " + HEIGHT_ZOMBIE + " feet in\nAuto-Scroll to unlock.";
                m_bEnabled.Add(false);
            }
            else
            {
                m_descriptions[2] += "\n\nHighest Point Reached:\n" + VoxelPlatformer.SaveManager.MaxZombie + " feet";
                m_bEnabled.Add(true);
            }
            m_bg.SurfaceScale = new Vector2(m_bg.SurfaceScale.X + 130, 330);
            Done = false;
            // Done is set at once only when there is a single choice.
            if (m_choices.Count == 1)
            {
                Done = true;
            }
            m_iSelected = mode;

            m_click1 = SoundManager.GetSoundEffect("sfx/click2");
            m_click2 = SoundManager.GetSoundEffect("sfx/click3");
        }

        public void Update(TimeTracker gameTime)
        {

        }

        public void HandleInput(TimeTracker gameTime)
        {
            // A locked mode ignores activation completely, but the click sound plays for an
            // unlocked choice, whether it opens the purchase screen or is applied.
            if (ControlManager.PressedActivate(ControlManager.ActiveMenuIndex) && m_bEnabled[m_iSelected])
            {
                if (m_iSelected > 0 && VoxelPlatformer.Game1.IsTrial())
                    VoxelPlatformer.Game1.ShowPurchaseScreen(ControlManager.ActiveMenuIndex);
                else
                {
                    m_screen.SetMode(m_iSelected);
                    Done = true;
                }
                SoundManager.AddSoundToPlay(m_click1,
                    1f, 0f, 0);
            }

            if (ControlManager.PressedUp(ControlManager.ActiveMenuIndex))
            {
                // Up moves the selection toward index 0 and wraps to the last choice. The click is
                // played with a pitch of -0.5 for up and +0.5 for down.
                m_iSelected--;
                if (m_iSelected < 0)
                {
                    m_iSelected = m_choices.Count - 1;
                }
                SoundManager.AddSoundToPlay(m_click2,
                    1f, -.500f, 0);
            }
            else if (ControlManager.PressedDown(ControlManager.ActiveMenuIndex))
            {
                m_iSelected++;
                if (m_iSelected >= m_choices.Count)
                {
                    m_iSelected = 0;
                }
                SoundManager.AddSoundToPlay(m_click2,
                    1f, .500f, 0);
            }
        }

        public void Draw(TimeTracker gameTime)
        {
            m_bg.Draw(gameTime);
            // The first visible row is chosen so that a window of up to 5 rows contains the
            // selection. With 3 choices, Min(selected, -2) is never above 0, so start is always 0
            // and every choice is drawn.
            int start = Math.Max(0, Math.Min(m_iSelected, m_choices.Count - 5));
            SceneRenderer.DrawStringCentered(fonts.kootenay, m_title, m_bg.Position + new Vector2(0, -m_bg.SurfaceScale.Y / 2 + 90), Color.LightGray, new Vector2(1.2f, 1.2f), 1000f);
            m_bg2.Draw(gameTime);
            // The selected mode's description is drawn from 50 units inside the top-left corner of
            // the second panel.
            SceneRenderer.DrawString(fonts.smallCourier, m_descriptions[m_iSelected], m_bg2.Position - (m_bg2.SurfaceScale) / 2 + new Vector2(50, 50), Color.LightGray, 1000f);
            for (int i = 0; i < Math.Min(5, m_choices.Count - start); i++)
            {
                Color c = Color.LightGray;
                if (m_iSelected == start + i)
                {
                    c = Color.LightGreen;
                    // The selected row gets an A-button icon if its mode is unlocked, or a lock
                    // icon otherwise, placed 120 units to the left at the same height as the row.
                    if (m_bEnabled[m_iSelected])
                    {
                        m_aButton.Position = m_bg.Position + new Vector2(-120, -m_bg.SurfaceScale.Y / 2 + 140 + 40 * i);
                        m_aButton.Draw(gameTime);
                    }
                    else
                    {
                        m_lockIcon.Position = m_bg.Position + new Vector2(-120, -m_bg.SurfaceScale.Y / 2 + 140 + 40 * i);
                        m_lockIcon.Draw(gameTime);
                    }
                }
                // Rows start 140 units below the top of the panel and are 40 units apart.
                SceneRenderer.DrawStringCentered(fonts.kootenay, m_choices[start + i], m_bg.Position + new Vector2(0, -m_bg.SurfaceScale.Y / 2 + 140 + 40 * i), c, 1000f);
            }
        }
    }
}
