/*
 * Carries UI input state for an update: the input handler passed to the constructor, which has no
 * setter and cannot be changed afterwards, and a mouse capturer that any receiver of the args can
 * read or overwrite.
 */
using System;
using Engine.Framework;

using Engine.Input;
using GartaLix.ObjectSystem.UI;
using GartaLix.ObjectSystem.UI.Generic.Events;

namespace GartaLix.ObjectSystem.UI.Generic
{
    public class UpdateInputUiEventArgs : EventArgs
    {
        InputHandlerUi.IUiFocusUser mouseCapturer_;
        InputHandlerUi inputManager_;

        public InputHandlerUi.IUiFocusUser MouseCapturer
        {
            get { return mouseCapturer_; }
            set { mouseCapturer_ = value; }
        }

        public InputHandlerUi InputManager
        {
            get { return inputManager_; }
        }

        public UpdateInputUiEventArgs(InputHandlerUi inputManager)
        {
            this.inputManager_ = inputManager;
        }
    }
}
