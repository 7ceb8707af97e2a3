/*
 * Turns polled key state into one-shot press events. Each Update call reads the key and any
 * required modifiers, and returns true only on the call where that combination changes from up to
 * down.
 */
using Engine.Math;
using Engine.Input;

namespace GartaLix.ObjectSystem.Tools
{
    public class KeyAction
    {
        KeyCode keyCode_;
        ModifierKeys modifierKeys_;
        private bool prevKeyState_;

        public KeyAction(KeyCode keyCode)
        {
            keyCode_ = keyCode;
            modifierKeys_ = ModifierKeys.None;
        }

        public KeyAction(KeyCode keyCode, ModifierKeys modifierKeys)
        {
            keyCode_ = keyCode;
            modifierKeys_ = modifierKeys;
        }

        /// <summary>
        /// Press detection depends on regular calls: a release and re-press that both fall between
        /// two calls is never reported.
        /// </summary>
        public bool Update()
        {
            //check key
            bool keyState = InputHandler.IsKeyDown(keyCode_);
            // Each requested modifier must also be held. Modifiers not requested are not checked,
            // so a plain key action still fires while Ctrl is down.
            if ((modifierKeys_ & ModifierKeys.Alt) != 0)
                keyState &= InputHandler.IsModifierKeyDown(ModifierKeys.Alt);
            if ((modifierKeys_ & ModifierKeys.Control) != 0)
                keyState &= InputHandler.IsModifierKeyDown(ModifierKeys.Control);
            if ((modifierKeys_ & ModifierKeys.Shift) != 0)
                keyState &= InputHandler.IsModifierKeyDown(ModifierKeys.Shift);
            //press event ?
            bool press = !prevKeyState_ && keyState;
            //save state
            prevKeyState_ = keyState;
            //return press event
            return press;
        }
    }



}
