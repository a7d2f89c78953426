using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Renderer
{
    /// <summary>
    /// The stack of screens. A screen may pop itself and push another from inside its own
    /// HandleInput or Update: each call runs on the screens that were on top when it began, and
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
        /// The top screen and, while a screen lets the one under it join in, the screens under
        /// it; bottom first.
        /// </summary>
        private static List<Screen> TopScreens(Func<Screen, bool> letsBelowJoin)
        {
            int first = m_screens.Count - 1;
            while (first > 0 && letsBelowJoin(m_screens[first]))
            {
                first--;
            }
            first = Math.Max(first, 0);
            return m_screens.GetRange(first, m_screens.Count - first);
        }

        public static void Update(TimeTracker gameTime)
        {
            foreach (Screen screen in TopScreens(s => s.UpdateBelow))
            {
                screen.Update(gameTime);
            }
        }

        public static void HandleInput(TimeTracker gameTime)
        {
            foreach (Screen screen in TopScreens(s => s.InputBelow))
            {
                screen.HandleInput(gameTime);
            }
        }

        public static void Draw(TimeTracker gameTime)
        {
            foreach (Screen screen in TopScreens(s => s.DrawBelow))
            {
                screen.Draw(gameTime);
            }
        }
    }
}
