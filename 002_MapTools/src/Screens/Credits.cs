/*
 * Shows the credits as lines of text over a stretched menu background, and hands control back to
 * the owning PauseMenu when the active controller presses Start, Back, A or B. Update does
 * nothing, and all layout is computed in Draw from the background's position and size.
 */
using System.Collections.Generic;
using Renderer;

using Microsoft.Xna.Framework;

namespace Screens
{
  public class Credits
  {
    SpriteInstance m_bg;
    List<string> m_text;

    PauseMenu m_pauseMenu;

    public Credits(PauseMenu menu)
    {
      m_pauseMenu = menu;
      m_bg = TextureContainer.GetSprite("images/menubg", default(Vector2), 500f);
      m_bg.SurfaceScale = new Microsoft.Xna.Framework.Vector2(900, 500);
      // Raises or lowers the background by 80 units from where GetSprite placed it; the text
      // layout follows, since it is measured from this position.
      m_bg.Position += new Microsoft.Xna.Framework.Vector2(0, -80);

      m_text = new List<string>();
      m_text.Add("Design and Development by");
      m_text.Add("Zenlebex Bravono");
      m_text.Add("www.Belronex.example");
      m_text.Add("");
      m_text.Add("Music by");
      m_text.Add("Kevin MacLeod");
      m_text.Add("www.incompetech.com");
      m_text.Add("Licensed under Creative Commons \"Attribution 3.0\"");
      m_text.Add("creativecommons.org/licenses/by/3.0/");
      m_text.Add("");

    }

    public void Update(TimeTracker gameTime)
    {
    }

    public void HandleInput(TimeTracker gameTime)
    {
      if (ControlManager.PressedStart(ControlManager.ActiveMenuIndex) ||
        ControlManager.PressedBackButton(ControlManager.ActiveMenuIndex)
        || ControlManager.PressedButton(ControlManager.ActiveMenuIndex, Microsoft.Xna.Framework.Input.Buttons.B)
        || ControlManager.PressedButton(ControlManager.ActiveMenuIndex, Microsoft.Xna.Framework.Input.Buttons.A))
      {
        // The pause menu owns the switch back, so this screen keeps no closing state of its own.
        m_pauseMenu.LeaveCredits();
      }
    }

    public void Draw(TimeTracker gameTime)
    {
      m_bg.Draw(gameTime);
      for (int i = 0; i < m_text.Count; i++)
      {
        Microsoft.Xna.Framework.Color c = Microsoft.Xna.Framework.Color.LightGray;
        // Line i is drawn at the background position minus (0, 250 − 120 − 35i), i.e. an offset of
        // 130 for i = 0 that shrinks by 35 per line; the empty strings leave gaps.
        SceneRenderer.DrawStringCentered(fonts.courier, m_text[i], m_bg.Position - new Vector2(0, m_bg.SurfaceScale.Y / 2 - 120 - i * 35), c, new Vector2(0.8f, 0.8f), 1000);

      }
    }
  }
}
