#region Using Statements
using System.Collections.Generic;
using Engine.Framework;
using Engine.Graphics;
using Engine.Imaging;
using Engine.Input;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.UI.Generic.Events;
using GartaLix.ObjectSystem.UI.Generic.Stages;
#endregion

namespace GartaLix.ObjectSystem.UI.Generic.Components
{
	/// <summary>
	/// Interactive DisplayClip that allows for input focus and reacts to certain input events.
	/// </summary>
	public class InteractiveClip : DisplayClip, InputHandlerUi.IUiFocusUser
	{
		#region public enums

		/// <summary>
		/// Specifies the direction to search for nearby siblings.
		/// </summary>
		public enum SiblingSearchMode	// See FindActiveSibling
		{
			/// <summary>
			/// Each mode follows the matching FocusSibling link chain in FindActiveSibling.
			/// </summary>
			Up,
			Down,
			Left,
			Right,
		};

		#endregion

		#region private fields

		private InteractiveClip focusSiblingUp_;
		private InteractiveClip focusSiblingDown_;
		private InteractiveClip focusSiblingLeft_;
		private InteractiveClip focusSiblingRight_;
		private InteractiveClip focusSiblingAccept_;

		private bool enabled_ = true;

		#endregion

		#region public properties

		/// <summary>
		/// The sibling DisplayClip that should get input focus when navigating upwards.
		/// </summary>
		[NonSerializable]
		public InteractiveClip FocusSiblingUp
		{
			get { return focusSiblingUp_; }
			set { focusSiblingUp_ = value; }
		}
		
		/// <summary>
		/// The sibling DisplayClip that should get input focus when navigating downwards.
		/// </summary>
		[NonSerializable]
		public InteractiveClip FocusSiblingDown
		{
			get { return focusSiblingDown_; }
			set { focusSiblingDown_ = value; }
		}
		
		/// <summary>
		/// The sibling DisplayClip that should get input focus when navigating towards the left.
		/// </summary>
		[NonSerializable]
		public InteractiveClip FocusSiblingLeft
		{
			get { return focusSiblingLeft_; }
			set { focusSiblingLeft_ = value; }
		}
		
		/// <summary>
		/// The sibling DisplayClip that should get input focus when navigating towards the right.
		/// </summary>
		[NonSerializable]
		public InteractiveClip FocusSiblingRight
		{
			get { return focusSiblingRight_; }
			set { focusSiblingRight_ = value; }
		}
		
		/// <summary>
		/// The sibling DisplayClip that should get input focus when using the accept function.
		/// </summary>
		[NonSerializable]
		public InteractiveClip FocusSiblingAccept
		{
			get { return focusSiblingAccept_; }
			set { focusSiblingAccept_ = value; }
		}

		[NonSerializable]
		public UiActionEventHandler HandlerClickedAccept
		{
			get { return handlerClickedAccept_; }
			// Assigning replaces every subscriber at once, rather than adding one.
			set { handlerClickedAccept_ = value; }
		}

		private event UiActionEventHandler handlerClickedAccept_;

		public bool IsEnabled() { return enabled_; }
		/// <summary>
		/// This defaults to true; subclasses override it to keep focus when mouse input arrives.
		/// </summary>
		public virtual bool LostFocusOnMouseInput() { return true; }

		public virtual void SetEnable(bool enable)
		{
			enabled_ = enable;
		}

		#endregion

		#region constructor / destructor

		public InteractiveClip(DisplayStage stage)
			: base(stage)
		{
		}

		#endregion

		#region public functions

		/// <summary>
		/// Called by InputHandlerUi if the input event "Accept" was handled.
		/// </summary>
		public void OnClickedAccept()
		{
			// Fire inner call-back
			if (handlerClickedAccept_ != null)
				handlerClickedAccept_(new UiActionEventArgs());
		}

		// InteractiveClip

		public virtual bool CanAcceptFocus() { return false; }
		public virtual void OnEnterFocus(bool playSound) {	}
		public virtual void OnLeaveFocus() {	}

		// IUiFocusUser

		public bool HasFocus()
		{
			// Same as having the current focus
			InputHandlerUi focusOwner = Stage.InputMgr;
			// A stage without an input manager means no clip has focus.
			if (focusOwner == null)
				return false;

			return (focusOwner.GetFocusedItem() == this);
		}

		public string GetFocusUserDebugName() { return GetDebugName(); }

		/// <summary>
		/// Returns an enabled sibling in the direction specificed.
		/// </summary>
		public InteractiveClip FindActiveSibling(SiblingSearchMode mode)
		{
			// The visited set stops the walk when disabled siblings link in a loop. Without it,
			// such a loop would never end.
			HashSet<InteractiveClip> visited = new HashSet<InteractiveClip>();
			switch (mode)
			{
				case SiblingSearchMode.Up:
					InteractiveClip upTraverser = FocusSiblingUp;

					// Disabled siblings are skipped along the same direction. For example,
					// A→B(disabled)→C(enabled) yields C.
					while (upTraverser != null && upTraverser != this && !(upTraverser.IsEnabled()) && visited.Add(upTraverser))
						upTraverser = upTraverser.FocusSiblingUp;

					// The result is null at the end of the chain or when a loop holds only
					// disabled clips. If the chain wraps back, this clip itself is returned, as in
					// A→B(disabled)→A.
					return (upTraverser == null || upTraverser == this || upTraverser.IsEnabled()) ? upTraverser : null;
				case SiblingSearchMode.Down:
					InteractiveClip downTraverser = FocusSiblingDown;

					while (downTraverser != null && downTraverser != this && !(downTraverser.IsEnabled()) && visited.Add(downTraverser))
						downTraverser = downTraverser.FocusSiblingDown;

					return (downTraverser == null || downTraverser == this || downTraverser.IsEnabled()) ? downTraverser : null;
				case SiblingSearchMode.Left:
					InteractiveClip leftTraverser = FocusSiblingLeft;

					while (leftTraverser != null && leftTraverser != this && !(leftTraverser.IsEnabled()) && visited.Add(leftTraverser))
						leftTraverser = leftTraverser.FocusSiblingLeft;

					return (leftTraverser == null || leftTraverser == this || leftTraverser.IsEnabled()) ? leftTraverser : null;
				case SiblingSearchMode.Right:
					InteractiveClip rightTraverser = FocusSiblingRight;

					while (rightTraverser != null && rightTraverser != this && !(rightTraverser.IsEnabled()) && visited.Add(rightTraverser))
						rightTraverser = rightTraverser.FocusSiblingRight;

					return (rightTraverser == null || rightTraverser == this || rightTraverser.IsEnabled()) ? rightTraverser : null;
				default:
					return null;
			}
		}

		#endregion
	}

}
