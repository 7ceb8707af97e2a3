// Stand-in for the absent engine: keyboard keys, modifier keys and mouse buttons.
using System;
using System.Windows.Forms;

namespace Engine.Input
{
    /// <summary>
    /// A keyboard key; each value is the value of the matching <see cref="Keys"/> key.
    /// </summary>
    public enum KeyCode
    {
        Return = (int)Keys.Return,
        Esc = (int)Keys.Escape,
        Space = (int)Keys.Space,
        End = (int)Keys.End,
        Home = (int)Keys.Home,
        LeftArrow = (int)Keys.Left,
        UpArrow = (int)Keys.Up,
        RightArrow = (int)Keys.Right,
        DownArrow = (int)Keys.Down,
        Digit0 = (int)Keys.D0,
        Digit1 = (int)Keys.D1,
        Digit2 = (int)Keys.D2,
        Digit3 = (int)Keys.D3,
        Digit4 = (int)Keys.D4,
        Digit5 = (int)Keys.D5,
        Digit6 = (int)Keys.D6,
        Digit7 = (int)Keys.D7,
        Digit8 = (int)Keys.D8,
        Digit9 = (int)Keys.D9,
        A = (int)Keys.A,
        D = (int)Keys.D,
        F = (int)Keys.F,
        G = (int)Keys.G,
        H = (int)Keys.H,
        J = (int)Keys.J,
        K = (int)Keys.K,
        L = (int)Keys.L,
        S = (int)Keys.S,
        W = (int)Keys.W,
        KcX = (int)Keys.X,
        F1 = (int)Keys.F1,
        F2 = (int)Keys.F2,
        F3 = (int)Keys.F3,
        F4 = (int)Keys.F4,
        F5 = (int)Keys.F5,
        F6 = (int)Keys.F6,
        F7 = (int)Keys.F7,
        F8 = (int)Keys.F8,
        F9 = (int)Keys.F9,
        F11 = (int)Keys.F11,
        LeftShift = (int)Keys.LShiftKey,
        RightShift = (int)Keys.RShiftKey,
        Equal = (int)Keys.Oemplus,
        Comma = (int)Keys.Oemcomma,
        Minus = (int)Keys.OemMinus,
        Period = (int)Keys.OemPeriod,
        LeftBracket = (int)Keys.OemOpenBrackets,
        RightBracket = (int)Keys.OemCloseBrackets,
        OemQuotes = (int)Keys.OemQuotes
    }

    /// <summary>
    /// Modifier keys; <see cref="Left"/> asks for no modifier.
    /// </summary>
    [Flags]
    public enum ModifierKeys
    {
        None = 0,
        Shift = 1,
        Control = 2,
        Alt = 4,
        Left = 8
    }

    /// <summary>
    /// A mouse button; each value is the value of the matching <see cref="MouseButtons"/> button.
    /// </summary>
    public enum MouseButton
    {
        Left = (int)MouseButtons.Left
    }
}
