/*
 * Draws a "Press A to Begin" prompt with a menu background, and records which controller first
 * gives input so that later menus read from it. Update does nothing.
 */
using Renderer;
using Microsoft.Xna.Framework;
namespace Screens
{
  public class StartScreenHelper
  {
    SpriteInstance m_bg;
    public StartScreenHelper()
    {
      m_bg = TextureContainer.GetSprite("images/menubg", default(Vector2), 500f);
      m_bg.SurfaceScale = new Microsoft.Xna.Framework.Vector2(400, 90);
      m_bg.Position+= new Microsoft.Xna.Framework.Vector2(0, -150);

    }
    public void Draw(TimeTracker gameTime)
    {
      // The text is drawn before the background sprite, at the fixed point (0, −150).
      SceneRenderer.DrawStringCentered(fonts.courier, "Press A to Begin", new Vector2(0, -150), Color.White, 1000);
      
      m_bg.Draw(gameTime);
      
    }

    public void Update(TimeTracker gameTime)
    {
    }


    public void HandleInput(TimeTracker gameTime)
    {
      // A negative result means no input was found and leaves ActiveMenuIndex unchanged;
      // otherwise, the index from a second DetectInput call is stored.
      if (ControlManager.DetectInput() >= 0)
      {
        ControlManager.ActiveMenuIndex = ControlManager.DetectInput();
      }
    }
  }
}
