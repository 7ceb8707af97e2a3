/*
 * Turns keyboard, gamepad and mouse input into menu navigation and focus changes. Each frame,
 * Update polls a list of SingleInputAction objects. Each one is bound to one input name, watches
 * for a press or release edge and then calls a click handler. A handler either forwards to a
 * delegate set from outside or moves focus among IUiFocusUser items by sibling search. The input
 * mode is static, so every instance shares it. Going from mouse to keyboard or pad uses up the
 * triggering input to restore the default focus, and moving the mouse far enough switches back to
 * mouse mode and may drop focus.
 */
using System.Collections.Generic;
using Engine.Framework;
using Engine.Math;
using Engine.Input;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.UI.Generic.Events;
using GartaLix.ObjectSystem.UI.Generic.Components;


namespace GartaLix.ObjectSystem.UI.Generic
{
	public class InputHandlerUi
	{
		public enum InputMode
		{
			Keyboard = 0,
			Pad,
			Mouse,
		}
        
        /// <summary>
        /// Stores the new mode and returns true only when the mode really changed and
        /// OnInputModeChanged restored focus. Callers read true as "this input was spent switching
        /// mode" and skip the action. For example, Mouse to Pad returns true, while Keyboard to Pad
        /// returns false, so that press still runs its handler.
        /// </summary>
        bool SetInputMode( InputMode inputMode )
        {
            InputMode prevInputMode = inputMode_;
            inputMode_ = inputMode;
            
			// The && short-circuit means OnInputModeChanged runs only on a real change.
			return (prevInputMode != inputMode_) && OnInputModeChanged( prevInputMode );
        }
        
        /// <summary>
        /// Only a move from Mouse to Keyboard or Pad restores focus. Every other transition,
        /// including Keyboard to Pad or any move into Mouse, returns false.
        /// </summary>
        bool OnInputModeChanged( InputMode prevInputMode )
        {
			bool doRestoreFocus = false;
			if( (inputMode_ == InputMode.Keyboard) || (inputMode_ == InputMode.Pad) )
			{
				if(prevInputMode == InputMode.Mouse)
				{
					doRestoreFocus = true;
				}
			}
            
			if(!doRestoreFocus)
				return false;
                
			// SetDefaultFocus does nothing when no default item is set, but true is still
			// returned, so the triggering press is swallowed either way.
			SetDefaultFocus();
            
            return true;
        }
        
        /// <summary>
        /// Static, so all InputHandlerUi instances read and write one mode. It starts as Mouse, so
        /// the first keyboard or pad action only restores the default focus.
        /// </summary>
        static InputMode inputMode_ = InputMode.Mouse;
        
        /// <summary>
        /// Distance, in the reference-screen units produced by GetMousePos, that the mouse must
        /// move from the anchor recorded at the last mouse-mode frame before a non-mouse mode
        /// switches back to Mouse.
        /// </summary>
        static readonly float MOUSE_POS_THRESHOLD = 50f;
        
        public abstract class SingleInputAction
        {
            /// <summary>
            /// The mode this action's device belongs to, passed to SetInputMode whenever the action
            /// fires. It hides the outer static field of the same name inside this class.
            /// </summary>
            InputMode inputMode_ = InputMode.Mouse;
            InputHandlerUi inputHandlerUi_;
            string actionName_;
            bool isDownPrevState_;
            bool isDown_;
            UiActionEventHandler handlerClick_;
            
            public SingleInputAction( InputHandlerUi inputHandlerUi, InputMode inputMode,
                                       string actionName, UiActionEventHandler handlerClick )
            {
                inputHandlerUi_ = inputHandlerUi;
                inputMode_ = inputMode;
                actionName_ = actionName;
                handlerClick_ = handlerClick;
            }
            
            protected abstract bool GetCurrentInputState();
            
            protected string ActionName { get { return actionName_; } }
        
            /// <summary>
            /// When input is disabled, both states are forced to false, so no edge can fire. If a
            /// button is held while input is re-enabled, the first enabled frame sees false then
            /// true and fires a click, unless Reset is called first.
            /// </summary>
            internal void Update( UpdateEventArgs e, bool inputEnabled )
            {
                if(inputEnabled)
                {
                    isDownPrevState_ = isDown_;
					isDown_ = GetCurrentInputState();
                }
                else
                {
                    isDownPrevState_ = false;
                    isDown_ = false;
                }
                
				// Edges come from two consecutive polls: false→true is a press, true→false is a
				// release. A held button (true→true) fires nothing.
				bool clicked = (isDownPrevState_ == false) && (isDown_ == true);
				bool released = (isDownPrevState_ == true) && (isDown_ == false);

				// The config flag picks whether actions fire on release or on press. Either way,
				// the mode switch is attempted first and can swallow the handler call.
				if(GlobalConfig.MAIN_MENU_USE_BUTTON_RELEASED)
				{
					if(released)
					{
						bool stateChanged = inputHandlerUi_.SetInputMode( inputMode_ );
						if(!stateChanged)
						{
							handlerClick_( new UiActionEventArgs() );
						}
					}
				}
				else if(clicked)
                {
                    bool stateChanged = inputHandlerUi_.SetInputMode( inputMode_ );
                    
                    if(!stateChanged)
                    {
                        handlerClick_( new UiActionEventArgs() );
                    }
                }
            }
            
            /// <summary>
            /// Sets both states to the current device state, so the next Update sees no edge. A
            /// button still held from an earlier screen therefore does not count as a fresh click.
            /// </summary>
            internal void Reset()
            {
                isDown_ = GetCurrentInputState();
                isDownPrevState_ = isDown_;
            }
		}
        
        
        public class SingleInputActionKey : SingleInputAction
        {
            public SingleInputActionKey( InputHandlerUi inputHandlerUi, InputMode inputMode,
                                       string actionName, UiActionEventHandler handlerClick ) :
                base( inputHandlerUi, inputMode, actionName, handlerClick )
            {
            }
            
            /// <summary>
            /// Digital input: down exactly while InputHandler reports the named button down.
            /// </summary>
            protected override bool GetCurrentInputState()
            {
                return InputHandler.IsButtonDown( ActionName );
            }
        }
        
        /// <summary>
        /// Treats one direction of an analog axis as a button. Two instances share an axis name,
        /// one with negative set for the low side and one without.
        /// </summary>
        public class SingleInputActionAnalog : SingleInputAction
        {
            bool negative_;
            
            public SingleInputActionAnalog( InputHandlerUi inputHandlerUi, InputMode inputMode,
                                       string actionName, UiActionEventHandler handlerClick,
                                       bool negative ) :
                base( inputHandlerUi, inputMode, actionName, handlerClick )
            {
                negative_ = negative;
            }
            
            protected override bool GetCurrentInputState()
            {
                float axisState = InputHandler.GetAxisAbsoluteNormalized( ActionName );
                if(negative_)
                {
                    // The comparisons are strict, so an axis value exactly at
                    // ±AXIS_THRESHOLD_FOR_UI counts as not down.
                    if(axisState < -GlobalConfig.AXIS_THRESHOLD_FOR_UI)
                    {
                        return true;
                    }
                }
                else
                {
                    if(axisState > GlobalConfig.AXIS_THRESHOLD_FOR_UI)
                    {
                        return true;
                    }
                }
                    
                return false;
            }
        }
        
        
        /// <summary>
        /// Binds navigation only for the keyboard 0 and pad 0 presets. Both mouse positions are
        /// seeded from the current cursor so the first Update sees no movement delta.
        /// </summary>
        public InputHandlerUi()
        {
            BindUiForPlayerPrefix( InputManager.PresetPrefixKeyboard0 );
            BindUiForPlayerPrefix( InputManager.PresetPrefixPad0 );
            
            if(GlobalConfig.USE_MOUSE_IN_UI)
            {
				// The empty prefix matches no preset, so RegisterInputActionKey gives this action
				// Mouse mode and the plain input name "MenuAccept".
				RegisterInputActionKey( "", "MenuAccept", OnClickedAcceptFromMouse );
			}

			mousePos_ = GetMousePos();
			mousePosToCompare_ = GetMousePos();
		}

		/// <summary>
		/// Polled in registration order every Update. An input name may appear more than once, for
		/// example an analog axis registered for both directions, or an Init* method called twice,
		/// and each entry fires its own handler.
		/// </summary>
		List<SingleInputAction> actions_ = new List<SingleInputAction>();

		/// <summary>
		/// mousePos_ is the latest cursor position. mousePosToCompare_ follows it only while in
		/// Mouse mode, so in Keyboard or Pad mode it stays frozen and the difference measures
		/// movement since mouse mode was left.
		/// </summary>
		Vector2 mousePos_ = Vector2.Zero;
		Vector2 mousePosToCompare_ = Vector2.Zero;
        
        void BindUiForPlayerPrefix( string interfacePresetPrefix )
        {
			RegisterInputActionKey( interfacePresetPrefix, "MenuUp", OnClickedUp );
			RegisterInputActionKey( interfacePresetPrefix, "MenuDown", OnClickedDown );
			RegisterInputActionKey( interfacePresetPrefix, "MenuLeft", OnClickedLeft );
			RegisterInputActionKey( interfacePresetPrefix, "MenuRight", OnClickedRight );
            
			RegisterInputActionKey( interfacePresetPrefix, "MenuAccept", OnClickedAccept );
			RegisterInputActionKey( interfacePresetPrefix, "MenuBack", OnClickedBack );
            
            // negative=true maps the low side of each axis to Up or Left, and the high side to
            // Down or Right, reusing the digital handlers.
            RegisterInputActionAnalog( interfacePresetPrefix, "MenuAnalogUpDown", OnClickedUp, true );
            RegisterInputActionAnalog( interfacePresetPrefix, "MenuAnalogUpDown", OnClickedDown, false );
            RegisterInputActionAnalog( interfacePresetPrefix, "MenuAnalogLeftRight", OnClickedLeft, true );
            RegisterInputActionAnalog( interfacePresetPrefix, "MenuAnalogLeftRight", OnClickedRight, false );
		}

		/// <summary>
		/// Adds screen-specific bindings on top of the constructor's set. Each call appends new
		/// actions and nothing removes them, so calling twice makes each press fire twice.
		/// </summary>
		public void InitAdditionalHandlersForOverview()
		{
			RegisterHandlersForOverview( InputManager.PresetPrefixKeyboard0 );
			RegisterHandlersForOverview( InputManager.PresetPrefixPad0 );
		}

		void RegisterHandlersForOverview( string interfacePresetPrefix )
		{
			RegisterInputActionKey( interfacePresetPrefix, "MenuControllersCye", OnClickedControllersCye );
			RegisterInputActionKey( interfacePresetPrefix, "MenuControllersChrome", OnClickedControllersChrome );
            
			RegisterInputActionKey( interfacePresetPrefix, "MenuEncyclopedia", OnClickedActionButton );
		}

		public void InitAdditionalHandlersForUpgrades()
		{
			RegisterHandlersForUpgrades( InputManager.PresetPrefixKeyboard0 );
			RegisterHandlersForUpgrades( InputManager.PresetPrefixPad0 );
		}

		void RegisterHandlersForUpgrades( string interfacePresetPrefix )
		{
			RegisterInputActionKey( interfacePresetPrefix, "MenuEncyclopedia", OnClickedActionButton );
		}

		public void InitAdditionalHandlersForEarlyAccess()
		{
			RegisterInputActionKey( InputManager.PresetPrefixKeyboard0, "MenuEncyclopedia", OnClickedActionButton );
			RegisterInputActionKey( InputManager.PresetPrefixPad0, "MenuEncyclopedia", OnClickedActionButton );
		}

		/// <summary>
		/// The prefix sets the mode: keyboard 0/1 gives Keyboard, pad 0/1 gives Pad, and anything
		/// else, including "", gives Mouse. The polled name is prefix + actionName, e.g.
		/// PresetPrefixPad0 + "MenuBack".
		/// </summary>
		SingleInputAction RegisterInputActionKey( string interfacePresetPrefix, string actionName,
												UiActionEventHandler handlerClick )
        {
            InputMode inputMode = InputMode.Mouse;
            if( (interfacePresetPrefix == InputManager.PresetPrefixKeyboard0) ||
                (interfacePresetPrefix == InputManager.PresetPrefixKeyboard1) )
			{
                inputMode = InputMode.Keyboard;
			}
            else if( (interfacePresetPrefix == InputManager.PresetPrefixPad0) ||
                (interfacePresetPrefix == InputManager.PresetPrefixPad1) )
			{
                inputMode = InputMode.Pad;
			}
            
            
			string singleActionName = interfacePresetPrefix + actionName;
            
            SingleInputAction newAction = new SingleInputActionKey( this, inputMode, singleActionName, handlerClick );
			
			actions_.Add( newAction );
			
			return newAction;
		}

		SingleInputAction RegisterInputActionAnalog( string interfacePresetPrefix, string actionName,
                                                     UiActionEventHandler handlerClick, bool negative )
        {
            // Analog actions are always Pad mode, even with a keyboard prefix, so firing one
            // switches the shared mode to Pad.
            InputMode inputMode = InputMode.Pad;
            
			string singleActionName = interfacePresetPrefix + actionName;
            
            SingleInputAction newAction =
                new SingleInputActionAnalog( this, inputMode, singleActionName, handlerClick, negative );
			
			actions_.Add( newAction );
			
			return newAction;
		}

		public InputMode GetInputMode()
		{
            return inputMode_;
		}

		/// <summary>
		/// The order matters. Actions fire first and may change mode and focus. The clip tree then
		/// processes input and can set MouseCapturer, which the focus-reset step below reads. Mouse
		/// tracking runs last.
		/// </summary>
		public void Update( UpdateEventArgs e, bool inputEnabled, DisplayClip rootClip )
		{
			foreach( SingleInputAction singleAction in actions_ )
			{
				singleAction.Update( e, inputEnabled );
			}

			UpdateInputUiEventArgs inputEvent = new UpdateInputUiEventArgs( this );
			rootClip.RecursivelyUpdateInput( inputEvent );
			
			mousePos_ = GetMousePos();
			if(GetInputMode() == InputMode.Mouse)
			{
				mousePosToCompare_ = mousePos_;
			}

			if(GlobalConfig.USE_MOUSE_IN_UI)
			{
				if(GetInputMode() != InputMode.Mouse)
				{
					// Example: anchor (100,100) and cursor (140,130) give length 50, which is not
					// above 50, so nothing happens. At (140,131) the length is about 50.6, so the
					// mode switches to Mouse.
					Vector2 mouseDelta = mousePos_ - mousePosToCompare_;
					if(mouseDelta.Length > MOUSE_POS_THRESHOLD)
					{
						SetInputMode( InputMode.Mouse );
						DoResetFocusOnMouseInput( inputEvent );
					}
				}
				else
				{
					// In Mouse mode this runs every frame, so a focused item can drop focus on any
					// frame, not just on the switch.
					DoResetFocusOnMouseInput( inputEvent );
				}
			}
		}
        
        /// <summary>
        /// Keeps focus when nothing is focused or when the focused item itself holds the mouse
        /// capture. Otherwise the item decides through LostFocusOnMouseInput whether focus is
        /// cleared.
        /// </summary>
        void DoResetFocusOnMouseInput( UpdateInputUiEventArgs inputEvent )
        {
            IUiFocusUser focusedItem = GetFocusedItem();
            if(focusedItem == null)
                return;
            
            if(inputEvent.MouseCapturer != null)
            {
                if((object)inputEvent.MouseCapturer == (object)focusedItem)
                    return;
            }
            
            bool lostFocus = focusedItem.LostFocusOnMouseInput();
            if(lostFocus)
            {
                IUiFocusUser newFocusedItem = null;
                // Clearing skips the CanAcceptFocus check, since that only applies to non-null
                // items. It still calls OnLeaveFocus on the old item and raises
                // HandlerFocusChanged.
                SetFocusedItem( newFocusedItem );
            }
        }

		public void Reset()
		{
			foreach( SingleInputAction singleAction in actions_ )
			{
				singleAction.Reset();
			}
		}

		IUiFocusUser focusedItem_ = null;

        public void SetFocusedItem( IUiFocusUser focusUser )
        {
            SetFocusedItem( focusUser, true );
        }
		/// <summary>
		/// An item that refuses focus leaves the current focus untouched. Re-setting the same item
		/// calls its OnLeaveFocus then OnEnterFocus, but raises no FocusChanged, because the check
		/// compares references.
		/// </summary>
		public void SetFocusedItem( IUiFocusUser focusUser, bool playSound )
		{
            if((focusUser != null) && !focusUser.CanAcceptFocus())
                return;
            
			IUiFocusUser prevItem = focusedItem_;
			focusedItem_ = focusUser;

			if(prevItem != null)
				prevItem.OnLeaveFocus();
			if(focusUser != null)
				focusUser.OnEnterFocus( playSound );

			if((object)prevItem != (object)focusedItem_)
			{
				if(HandlerFocusChanged != null)
				{
					HandlerFocusChanged( new UiActionEventArgs() );
				}
			}
		}

		public IUiFocusUser GetFocusedItem()
		{
			return focusedItem_;
		}

		/// <summary>
		/// A null sibling means nothing lies in that direction, so focus stays where it is.
		/// </summary>
		void OnFocusedItemClicked( InteractiveClip.SiblingSearchMode mode )
		{
			if(focusedItem_ == null)
				return;
			
			InteractiveClip sibling = focusedItem_.FindActiveSibling( mode );
			if(sibling != null)
			{
				SetFocusedItem( sibling );
			}
		}
		
		/// <summary>
		/// A set delegate fully replaces the built-in behaviour. Without one, focus moves to the
		/// sibling above, or to the default item when nothing is focused. Down, Left and Right
		/// follow the same pattern.
		/// </summary>
		void OnClickedUp( UiActionEventArgs e )
		{
			if(HandlerClickedUp != null)
			{
				HandlerClickedUp( new UiActionEventArgs() );
			}
			else
			{
				if(focusedItem_ != null)
				{
					OnFocusedItemClicked( InteractiveClip.SiblingSearchMode.Up );
				}
                else
                {
                    SetDefaultFocus();
                }
			}

		}

		void OnClickedDown( UiActionEventArgs e )
		{
			if(HandlerClickedDown != null)
			{
				HandlerClickedDown( new UiActionEventArgs() );
			}
			else
			{
				if(focusedItem_ != null)
				{
					OnFocusedItemClicked( InteractiveClip.SiblingSearchMode.Down );
				}
                else
                {
                    SetDefaultFocus();
                }
			}
		}

		void OnClickedLeft( UiActionEventArgs e )
		{
			if(HandlerClickedLeft != null)
			{
				HandlerClickedLeft( new UiActionEventArgs() );
			}
			else
			{
				if(focusedItem_ != null)
				{
					OnFocusedItemClicked( InteractiveClip.SiblingSearchMode.Left );
				}
                else
                {
                    SetDefaultFocus();
                }
			}
		}

		void OnClickedRight( UiActionEventArgs e )
		{
			if(HandlerClickedRight != null)
			{
				HandlerClickedRight( new UiActionEventArgs() );
			}
			else
			{
				if(focusedItem_ != null)
				{
					OnFocusedItemClicked( InteractiveClip.SiblingSearchMode.Right );
				}
                else
                {
                    SetDefaultFocus();
                }
			}
		}
        
        /// <summary>
        /// The triggering action has already set the mode to Mouse before calling this, so the
        /// check passes on that path. It blocks the accept only when this is called while the mode
        /// is Keyboard or Pad.
        /// </summary>
        void OnClickedAcceptFromMouse( UiActionEventArgs e )
        {
            if(inputMode_ != InputMode.Mouse)
                return;
            
            OnClickedAccept( e );
        }

		void OnClickedAccept( UiActionEventArgs e )
		{
			if(HandlerClickedAccept != null)
			{
				HandlerClickedAccept( new UiActionEventArgs() );
			}
			else
			{
				if(focusedItem_ != null)
				{
					// A disabled focused item keeps focus but ignores accept.
					if(focusedItem_.IsEnabled())
					{
						focusedItem_.OnClickedAccept();
					}
				}
			}
		}

		/// <summary>
		/// Without a delegate, Back only resets focus to the default item. Controllers and
		/// action-button inputs fall back the same way.
		/// </summary>
		void OnClickedBack( UiActionEventArgs e )
		{
			if(HandlerClickedBack != null)
			{
				HandlerClickedBack( new UiActionEventArgs() );
			}
            else
            {
                SetDefaultFocus();
			}
		}

		void OnClickedControllersCye( UiActionEventArgs e )
		{
			if(HandlerClickedControllersCye != null)
			{
				HandlerClickedControllersCye( new UiActionEventArgs() );
			}
            else
            {
                SetDefaultFocus();
			}
		}

		void OnClickedControllersChrome( UiActionEventArgs e )
		{
			if(HandlerClickedControllersChrome != null)
			{
				HandlerClickedControllersChrome( new UiActionEventArgs() );
			}
            else
            {
                SetDefaultFocus();
			}
		}

		void OnClickedActionButton( UiActionEventArgs e )
		{
			if(HandlerClickedActionButton != null)
			{
				HandlerClickedActionButton( new UiActionEventArgs() );
			}
            else
            {
                SetDefaultFocus();
			}
		}
        
        /// <summary>
        /// No-op when no default item is set. Focus is set silently (playSound false), so restoring
        /// focus after a mode switch plays no sound.
        /// </summary>
        public void SetDefaultFocus()
        {
            if(defaultInteractiveItem_ != null)
            {
                SetFocusedItem( defaultInteractiveItem_, false );
            }
        }
        
        public void SetDefaultInteractiveItem( IUiFocusUser item )
        {
            defaultInteractiveItem_ = item;
        }
        
        IUiFocusUser defaultInteractiveItem_ = null;
		
		/// <summary>
		/// Scales the result of Helpers.GetMousePos01 by the reference screen size, putting
		/// positions in the same units as MOUSE_POS_THRESHOLD.
		/// </summary>
		public Vector2 GetMousePos()
		{
			Vector2 pos = Helpers.GetMousePos01();
			pos.X *= GlobalConfig.REFERENCE_SCREEN_SIZE_X;
			pos.Y *= GlobalConfig.REFERENCE_SCREEN_SIZE_Y;
			return pos;
		}

		/// <summary>
		/// Setting one of these properties replaces every subscriber of the private event. Leaving
		/// it null makes the matching click handler use its built-in focus behaviour.
		/// </summary>
		[NonSerializable]
		public UiActionEventHandler HandlerFocusChanged
		{
			get { return handlerFocusChanged_; }
			set { handlerFocusChanged_ = value; }
		}

		[NonSerializable]
		public UiActionEventHandler HandlerClickedUp
		{
			get { return handlerClickedUp_; }
			set { handlerClickedUp_ = value; }
		}

		[NonSerializable]
		public UiActionEventHandler HandlerClickedDown
		{
			get { return handlerClickedDown_; }
			set { handlerClickedDown_ = value; }
		}

		[NonSerializable]
		public UiActionEventHandler HandlerClickedLeft
		{
			get { return handlerClickedLeft_; }
			set { handlerClickedLeft_ = value; }
		}

		[NonSerializable]
		public UiActionEventHandler HandlerClickedRight
		{
			get { return handlerClickedRight_; }
			set { handlerClickedRight_ = value; }
		}

		[NonSerializable]
		public UiActionEventHandler HandlerClickedAccept
		{
			get { return handlerClickedAccept_; }
			set { handlerClickedAccept_ = value; }
		}

		[NonSerializable]
		public UiActionEventHandler HandlerClickedBack
		{
			get { return handlerClickedBack_; }
			set { handlerClickedBack_ = value; }
		}

		[NonSerializable]
		public UiActionEventHandler HandlerClickedControllersCye
		{
			get { return handlerClickedControllersCye_; }
			set { handlerClickedControllersCye_ = value; }
		}

		[NonSerializable]
		public UiActionEventHandler HandlerClickedControllersChrome
		{
			get { return handlerClickedControllersChrome_; }
			set { handlerClickedControllersChrome_ = value; }
		}

		[NonSerializable]
		public UiActionEventHandler HandlerClickedActionButton
		{
			get { return handlerClickedActionButton_; }
			set { handlerClickedActionButton_ = value; }
		}



		/// <summary>
		/// Private events that back the Handler* properties. They are raised directly inside this
		/// class with a fresh UiActionEventArgs, after a null check.
		/// </summary>
		event UiActionEventHandler handlerFocusChanged_;
		event UiActionEventHandler handlerClickedUp_;
		event UiActionEventHandler handlerClickedDown_;
		event UiActionEventHandler handlerClickedLeft_;
		event UiActionEventHandler handlerClickedRight_;
		event UiActionEventHandler handlerClickedAccept_;
		event UiActionEventHandler handlerClickedBack_;
		event UiActionEventHandler handlerClickedControllersCye_;
		event UiActionEventHandler handlerClickedControllersChrome_;
		event UiActionEventHandler handlerClickedActionButton_;



		/// <summary>
		/// Contract for anything that can hold UI focus. CanAcceptFocus gates SetFocusedItem,
		/// IsEnabled gates accept, and FindActiveSibling drives directional navigation.
		/// </summary>
		public interface IUiFocusUser
		{
            bool CanAcceptFocus();
			void OnEnterFocus(bool playSound);
			void OnLeaveFocus();
			string GetFocusUserDebugName();
			void OnClickedAccept();
			bool IsEnabled();
            
            /// <summary>
            /// Returning true asks the handler to clear focus when the mouse is in use, unless this
            /// item holds the mouse capture.
            /// </summary>
            bool LostFocusOnMouseInput();
            
            InteractiveClip FindActiveSibling( InteractiveClip.SiblingSearchMode mode );
		}
	}
}
