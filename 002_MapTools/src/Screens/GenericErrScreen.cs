using Microsoft.Xna.Framework;
using Renderer;

namespace Screens
{
    /// <summary>
    /// Shows a message over the game, which stays drawn beneath but is not updated, until the
    /// given controller confirms or backs out; then pops itself.
    /// </summary>
    public class GenericErrScreen : Screen
    {
        private int m_controlIndex;
        private string m_message;
        private SpriteInstance m_bg;

        public GenericErrScreen(int controlIndex, string message) : base(true, false, false)
        {
            m_controlIndex = controlIndex;
            m_message = message;
            // Above every other 2D layer (the height display sits at 9000).
            m_bg = TextureContainer.GetSprite("images/menubg", Vector2.Zero, 10000);
            m_bg.SurfaceScale = new Vector2(560, 280);
        }

        public override void Draw(TimeTracker gameTime)
        {
            m_bg.Draw(gameTime);
            SceneRenderer.DrawStringCentered(fonts.courier, m_message, new Vector2(0, -25), Color.White, new Vector2(0.8f, 0.8f), 11000);
            SceneRenderer.DrawStringCentered(fonts.courier, "Press A to continue", new Vector2(0, 100), Color.LightGreen, new Vector2(0.8f, 0.8f), 11000);
        }

        public override void HandleInput(TimeTracker gameTime)
        {
            if (ControlManager.PressedActivate(m_controlIndex) || ControlManager.PressedBackButton(m_controlIndex))
            {
                ScreenStorage.PopScreen("");
            }
        }
    }
}
