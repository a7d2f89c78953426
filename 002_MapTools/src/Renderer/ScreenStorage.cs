using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Renderer
{
    /// <summary>
    /// The stack of screens. A screen may pop itself and push another from inside its own
    /// HandleInput or Update: each call runs on the screen that was on top when it began, and
    /// the next call goes to the new top.
    /// </summary>
    public static class ScreenStorage
    {
        private static List<Screen> m_screens = new List<Screen>();

        /// <summary>
        /// Starts with no screens.
        /// </summary>
        public static void Initialize(Game game)
        {
            m_screens.Clear();
        }

        public static void PushScreen(Screen screen)
        {
            m_screens.Add(screen);
        }

        /// <summary>
        /// Removes the top screen; the reason is not used.
        /// </summary>
        public static void PopScreen(string reason)
        {
            if (m_screens.Count > 0)
            {
                m_screens.RemoveAt(m_screens.Count - 1);
            }
        }

        /// <summary>
        /// The top screen, or null when there is none.
        /// </summary>
        private static Screen Top()
        {
            return m_screens.Count > 0 ? m_screens[m_screens.Count - 1] : null;
        }

        public static void Update(TimeTracker gameTime)
        {
            Screen top = Top();
            if (top != null)
            {
                top.Update(gameTime);
            }
        }

        public static void HandleInput(TimeTracker gameTime)
        {
            Screen top = Top();
            if (top != null)
            {
                top.HandleInput(gameTime);
            }
        }

        /// <summary>
        /// Draws the top screen and, while a screen lets the one under it show, the screens under
        /// it; bottom first.
        /// </summary>
        public static void Draw(TimeTracker gameTime)
        {
            int first = m_screens.Count - 1;
            while (first > 0 && m_screens[first].DrawBelow)
            {
                first--;
            }
            first = Math.Max(first, 0);
            foreach (Screen screen in m_screens.GetRange(first, m_screens.Count - first))
            {
                screen.Draw(gameTime);
            }
        }
    }
}
