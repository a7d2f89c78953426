// Controllers 0-3 are gamepads. The keyboard also acts as controller 0, beside a real pad 0:
//
//   pad button            key
//   A                     Z
//   B                     C
//   X                     X
//   Y                     V
//   Start                 Enter
//   Back                  Escape or Backspace
//   D-pad, left stick     arrow keys
//   LeftShoulder          A
//   RightShoulder         S
//   LeftTrigger           Q
//   RightTrigger          W
//
// Z (jump) and X (shoot, mode menu) agree with the keys Player and LevelSelector read
// directly. The level editor reads O, P, Space and the mouse itself, so those stay unmapped.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

public static class ControlManager
{
    const int NUM_PADS = 4;
    const int KEYBOARD_INDEX = 0;

    static readonly Dictionary<Buttons, Keys[]> m_keyMap = new Dictionary<Buttons, Keys[]>
    {
        { Buttons.A, new[] { Keys.Z } },
        { Buttons.B, new[] { Keys.C } },
        { Buttons.X, new[] { Keys.X } },
        { Buttons.Y, new[] { Keys.V } },
        { Buttons.Start, new[] { Keys.Enter } },
        { Buttons.Back, new[] { Keys.Escape, Keys.Back } },
        { Buttons.DPadUp, new[] { Keys.Up } },
        { Buttons.DPadDown, new[] { Keys.Down } },
        { Buttons.DPadLeft, new[] { Keys.Left } },
        { Buttons.DPadRight, new[] { Keys.Right } },
        { Buttons.LeftThumbstickUp, new[] { Keys.Up } },
        { Buttons.LeftThumbstickDown, new[] { Keys.Down } },
        { Buttons.LeftThumbstickLeft, new[] { Keys.Left } },
        { Buttons.LeftThumbstickRight, new[] { Keys.Right } },
        { Buttons.LeftShoulder, new[] { Keys.A } },
        { Buttons.RightShoulder, new[] { Keys.S } },
        { Buttons.LeftTrigger, new[] { Keys.Q } },
        { Buttons.RightTrigger, new[] { Keys.W } },
    };

    static GamePadState[] m_padNow = new GamePadState[NUM_PADS];
    static GamePadState[] m_padLast = new GamePadState[NUM_PADS];
    static KeyboardState m_keysNow;
    static KeyboardState m_keysLast;
    static MouseState m_mouse;

    /// <summary>
    /// The controller that drives the menus and the player; -1 until one presses A or Start.
    /// </summary>
    public static int ActiveMenuIndex = -1;

    public static void Initialize()
    {
        UpdateInput(null);
        UpdateInput(null);
    }

    /// <summary>
    /// Keeps last frame's states and reads this frame's.
    /// </summary>
    public static void UpdateInput(GameTime gameTime)
    {
        for (int i = 0; i < NUM_PADS; i++)
        {
            m_padLast[i] = m_padNow[i];
            m_padNow[i] = GamePad.GetState(i);
        }
        m_keysLast = m_keysNow;
        m_keysNow = Keyboard.GetState();
        m_mouse = Mouse.GetState();
    }

    /// <summary>
    /// The index of the controller that pressed A or Start this frame, else -1.
    /// </summary>
    public static int DetectInput()
    {
        for (int i = 0; i < NUM_PADS; i++)
        {
            if (PressedButton(i, Buttons.A) || PressedButton(i, Buttons.Start))
                return i;
        }
        return -1;
    }

    public static PlayerIndex GetPlayerIndex(int index)
    {
        return (PlayerIndex)index;
    }

    static bool IsDown(GamePadState[] pads, KeyboardState keys, int index, Buttons button)
    {
        if (pads[index].IsButtonDown(button))
            return true;
        Keys[] mapped;
        if (index == KEYBOARD_INDEX && m_keyMap.TryGetValue(button, out mapped))
        {
            foreach (Keys k in mapped)
            {
                if (keys.IsKeyDown(k))
                    return true;
            }
        }
        return false;
    }

    public static bool HoldingButton(int index, Buttons button)
    {
        return IsDown(m_padNow, m_keysNow, index, button);
    }

    /// <summary>
    /// Down this frame and up the frame before.
    /// </summary>
    public static bool PressedButton(int index, Buttons button)
    {
        return IsDown(m_padNow, m_keysNow, index, button) && !IsDown(m_padLast, m_keysLast, index, button);
    }

    public static bool PressedUp(int index)
    {
        return PressedButton(index, Buttons.DPadUp) || PressedButton(index, Buttons.LeftThumbstickUp);
    }

    public static bool PressedDown(int index)
    {
        return PressedButton(index, Buttons.DPadDown) || PressedButton(index, Buttons.LeftThumbstickDown);
    }

    public static bool PressedActivate(int index)
    {
        return PressedButton(index, Buttons.A);
    }

    public static bool PressedStart(int index)
    {
        return PressedButton(index, Buttons.Start);
    }

    public static bool PressedBackButton(int index)
    {
        return PressedButton(index, Buttons.Back);
    }

    /// <summary>
    /// How far left the controller is held, 0 to 1: 1 for the D-pad, else the stick's amount.
    /// </summary>
    public static float HoldingLeft(int index)
    {
        // The keyboard's arrow counts as the D-pad.
        if (HoldingButton(index, Buttons.DPadLeft))
            return 1;
        return Math.Max(0, -m_padNow[index].ThumbSticks.Left.X);
    }

    public static float HoldingRight(int index)
    {
        // The keyboard's arrow counts as the D-pad.
        if (HoldingButton(index, Buttons.DPadRight))
            return 1;
        return Math.Max(0, m_padNow[index].ThumbSticks.Left.X);
    }

    public static bool KeyPressed(Keys key)
    {
        return m_keysNow.IsKeyDown(key) && !m_keysLast.IsKeyDown(key);
    }

    public static bool KeyHeld(Keys key)
    {
        return m_keysNow.IsKeyDown(key);
    }

    public static Vector2 CursorPosition()
    {
        return new Vector2(m_mouse.X, m_mouse.Y);
    }

    public static bool HoldingLeftClick()
    {
        return m_mouse.LeftButton == ButtonState.Pressed;
    }

    public static bool HoldingRightClick()
    {
        return m_mouse.RightButton == ButtonState.Pressed;
    }

    public static void SetVibration(int index, float amount)
    {
        GamePad.SetVibration(index, amount, amount);
    }

    /// <summary>
    /// True for a connected pad and for the keyboard's index.
    /// </summary>
    public static bool ControlConn(int index)
    {
        return index == KEYBOARD_INDEX || m_padNow[index].IsConnected;
    }
}
