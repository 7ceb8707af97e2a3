/*
 * Base class for main-menu pages. It centers the page root, fades and scales it in and out, and
 * offers helpers that build bottom buttons, main buttons, action hints and controls icons from
 * named geometry layers with localized text. SetMenuWrapper must run before any builder that uses
 * default fonts, because those fonts are read from the wrapper. Buttons created with
 * addToMainButtons collect in MainButtons, and InitializeFocusLinks can chain such lists for
 * up/down navigation. While InputEnableDelayTimer is positive, input is blocked, and OnUpdate
 * counts the timer down to zero.
 */
using System.Collections.Generic;
using Engine.Framework;
using Engine.Graphics;
using GartaLix.ObjectSystem.UI;
using GartaLix.ObjectSystem.UI.Components;
using GartaLix.ObjectSystem.UI.Generic;
using GartaLix.ObjectSystem.UI.Generic.Components;
using GartaLix.ObjectSystem.UI.Generic.Events;
using GartaLix.ObjectSystem.UI.Generic.Stages;
using GartaLix.ObjectSystem.Utils;
using GartaLix.UI.Components;

namespace GartaLix.UI.Stages
{
	public abstract class MenuPageCommon : DisplayStage
	{
		#region Protected fields

		MainMenuWrapper menuWrapper_;
		MainMenuPageId pageId_;

		List<InteractiveClip> mainButtons_ = new List<InteractiveClip>();

		private bool isPopup_ = false;
		private MenuPageCommon popupReturnPage_;

		/// <summary>
		/// Decremented by each update's time step; while it is positive, InputEnabled reports
		/// false.
		/// </summary>
		private float inputEnableDelayTimer_;

		#endregion

		#region Construction

		[Engine.Framework.NonSerializable]
		[System.ComponentModel.Browsable(false)]
		public float InputEnableDelayTimer { get { return inputEnableDelayTimer_; } set { inputEnableDelayTimer_ = value; } }		
		#endregion
		protected override RenderLayers RenderLayer { get { return GlobalConfig.RENDER_LAYER_FOR_UI; } }
		protected List<InteractiveClip> MainButtons { get { return mainButtons_; } }


		public MainMenuPageId PageId { get { return pageId_; } }

		public virtual string CameraStateName { get { return null; } }
		public virtual bool UseScaleOnShowHide { get { return true; } }
		public virtual float ScaleOnHide { get { return .9f; } }
		public virtual float ScaleSpeed { get { return 0.5f; } }

		#region Construction

		public MenuPageCommon()
		{
			SetFrontDimmerSpeed(7.0f);
		}

		/// <summary>
		/// Only the getter is overridden. A positive delay timer blocks input whatever the base
		/// setting is, while the setter still stores the base value, so input resumes once the
		/// timer reaches zero.
		/// </summary>
		public override bool InputEnabled
		{
			get
			{
				if(InputEnableDelayTimer > 0)
					return false;
				return base.InputEnabled;
			}
			set
			{
				base.InputEnabled = value;
			}
		}

		public void SetMenuWrapper(MainMenuWrapper menuWrapper, MainMenuPageId pageId)
		{
			menuWrapper_ = menuWrapper;
			pageId_ = pageId;
		}

		internal MainMenuWrapper MenuWrapper
		{
			get { return menuWrapper_; }
		}

		protected override void InitDisplayClips(DisplayClip rootClip)
		{
			// Puts the root at the center of the reference screen before the base call builds the
			// child clips.
			rootClip.PosX = 0.5f * GlobalConfig.REFERENCE_SCREEN_SIZE_X;
			rootClip.PosY = 0.5f * GlobalConfig.REFERENCE_SCREEN_SIZE_Y;

			base.InitDisplayClips(rootClip);
		}

		protected override void OnCreationCompleted()
		{
			base.OnCreationCompleted();

			// Pages start invisible. The linear dynamics set up here let Show move opacity, and
			// scale when UseScaleOnShowHide is true, toward their targets at the given speeds.
			this.RootClip.Opacity = 0f;
			this.RootClip.DynaOpacity.InitializeLinear(6f, true);
			if (this.UseScaleOnShowHide)
			{
				this.RootClip.DynaScaleX.InitializeLinear(this.ScaleSpeed, true);
				this.RootClip.DynaScaleY.InitializeLinear(this.ScaleSpeed, true);
			}
		}

		/// <summary>
		/// Show/Hide - client code method
		/// </summary>
		public virtual void Show(bool show, bool asPopup)
		{
			if (show)
			{
				// Non-popup pages wait 0.4 before fading and scaling in, while popups start
				// immediately.
				float delay = asPopup ? 0.0f : 0.4f;
				this.RootClip.DynaOpacity.SetValueWithDelay(1f, delay);
				if (this.UseScaleOnShowHide)
				{
					this.RootClip.DynaScaleX.SetValueWithDelay(1f, delay);
					this.RootClip.DynaScaleY.SetValueWithDelay(1f, delay);
				}
				// Default focus is set only when nothing is focused, so a focus kept from an
				// earlier showing is preserved.
				if (this.InputMgr != null && this.InputMgr.GetFocusedItem() == null)
				{
					this.InputMgr.SetDefaultFocus();
				}
			}
			else 
			{
				// Hiding starts without delay and shrinks to ScaleOnHide (0.9 by default) rather
				// than to zero.
				this.RootClip.DynaOpacity.SetValueWithDelay(0f, 0);
				if (this.UseScaleOnShowHide)
				{
					this.RootClip.DynaScaleX.SetValueWithDelay(this.ScaleOnHide, 0);
					this.RootClip.DynaScaleY.SetValueWithDelay(this.ScaleOnHide, 0);
				}
			}

		}
		protected ActionHint InitBottomActionHint(DisplayClip parent, string labelLayerName, string iconLayerName, string textId) 
		{
			ActionHint ah = new ActionHint(this, labelLayerName, iconLayerName, textId);
			parent.AddChild(ah);
			return ah;
		}

		protected SlideButton InitBottomButton(DisplayClip parent, string labelLayerName, string iconLayerName, string textId, bool vertical, bool addToMainButtons, UiActionEventHandler clickHandler)
		{
			return InitBottomButton(parent, labelLayerName, iconLayerName, textId, vertical, addToMainButtons, null, null, clickHandler);
		}
		protected SlideButton InitBottomButton(DisplayClip parent, string labelLayerName, string iconLayerName, string textId, bool vertical, bool addToMainButtons, RenderableFont fontNormal, RenderableFont fontFocused, UiActionEventHandler clickHandler)
		{
			// Missing fonts fall back to the wrapper's bottom-button fonts, which needs
			// SetMenuWrapper to have been called.
			if(fontNormal == null)
				fontNormal = menuWrapper_.GetFont(FontType.BottomButtons);
			if(fontFocused == null)
				fontFocused = menuWrapper_.GetFont(FontType.BottomButtonsFocus);

			SlideButton button = new SlideButton(this, labelLayerName, fontNormal, fontFocused, 0f, 0f);
			parent.AddChild(button);
			button.Text = Helpers.GetStringtableText(textId);
			button.OnClick = clickHandler;

			if(addToMainButtons)
				MainButtons.Add(button);

			// The icon is added to the parent as a sibling of the button, not as its child.
			InitControlsIcon(this, parent, iconLayerName);

			return button;
		}

		internal static ControlsIcon InitControlsIcon(DisplayStage stage, DisplayClip parent, string iconLayerName )
		{
			//init icon
			ControlsIcon icon = new ControlsIcon(stage);
			parent.AddChild(icon);

			// A null or empty layer name leaves the icon unbound but still attached to the parent.
			if(!string.IsNullOrEmpty(iconLayerName))
			{
				icon.BindGeometryLayer(iconLayerName, false);
			}

			return icon;
		}
		
		protected GraphicsButton InitEncyclopediaButton(DisplayClip parent, string labelLayerName, string graphicsLayerName, string graphicsHoverLayerName, string graphicsCheckMarkerLayerName, string textId, bool addToMainButtons, UiActionEventHandler clickHandler)
		{
			return InitMainButton(parent, labelLayerName, graphicsLayerName, graphicsHoverLayerName, graphicsCheckMarkerLayerName, textId, addToMainButtons, clickHandler,
				menuWrapper_.GetFont(FontType.MainButtons), menuWrapper_.GetFont(FontType.MainButtonsFocus));
		}
		protected GraphicsButton InitMainButton(DisplayClip parent, string labelLayerName, string graphicsLayerName, string graphicsHoverLayerName, string textId, bool addToMainButtons, UiActionEventHandler clickHandler)
		{
			return InitMainButton(parent, labelLayerName, graphicsLayerName, graphicsHoverLayerName, null, textId, addToMainButtons, clickHandler,
				menuWrapper_.GetFont(FontType.MainButtons), menuWrapper_.GetFont(FontType.MainButtonsFocus));
		}
		
		protected GraphicsButton InitMainButton(DisplayClip parent, string labelLayerName, string graphicsLayerName, string graphicsHoverLayerName, string graphicsCheckMarkerLayerName, string textId, bool addToMainButtons, UiActionEventHandler clickHandler, RenderableFont font, RenderableFont fontFocus)
		{
			GraphicsButton button = new GraphicsButton(this, labelLayerName, graphicsLayerName, graphicsHoverLayerName, graphicsCheckMarkerLayerName, font, fontFocus);
			parent.AddChild(button);
			button.Text = Helpers.GetStringtableText(textId);
			button.OnClick = clickHandler;

			if (addToMainButtons)
				MainButtons.Add(button);

			return button;
		}
		
		// initialize focus links to each other for first and last items
		protected static void InitializeFocusLinks(List<InteractiveClip> interactiveClips, bool createLoop)
		{
			// Links each item to its neighbours. With three items and createLoop, item 0 gets up =
			// item 2 and item 2 gets down = item 0. Without a loop, the end items keep whatever up
			// or down sibling they already had, because null links are never written.
			for (int count = interactiveClips.Count, i = 0; i < count; ++i)
			{
				InteractiveClip currentItem = interactiveClips[i];

				// set focus up and down for this clip
				InteractiveClip up = null;
				if (i > 0)
					up = interactiveClips[i - 1];
				else if (createLoop)
					up = interactiveClips[count - 1];

				InteractiveClip down = null;
				if (i < count - 1)
					down = interactiveClips[i + 1];
				else if (createLoop)
					down = interactiveClips[0];

				if (up != null)
					currentItem.FocusSiblingUp = up;
				if (down != null)
					currentItem.FocusSiblingDown = down;
			}
		}

		#endregion // Construction

		internal void SetPopupData(MenuPageCommon popupReturnPage)
		{
			// Marks this page as a popup and records the page to return to; ClearPopupData resets
			// both.
			isPopup_ = true;
			popupReturnPage_ = popupReturnPage;
		} // SetPopupData

		internal void ClearPopupData()
		{
			isPopup_ = false;
			popupReturnPage_ = null;
		} // ClearPopupData

		internal bool IsPopup()
		{
			return isPopup_;
		}

		internal MenuPageCommon GetPopupReturnPage()
		{
			return popupReturnPage_;
		} // GetPopupReturnPage

		public override void OnUpdate(UpdateEventArgs e)
		{
			base.OnUpdate(e);

			if(InputEnableDelayTimer > 0)
			{
				InputEnableDelayTimer -= e.TimeStep;
				// Clamping leaves the timer at exactly zero, so the positive checks in
				// InputEnabled and here stop applying.
				if(InputEnableDelayTimer < 0)
					InputEnableDelayTimer = 0;
			}
		}
	} // MenuPageCommon
} // GartaLix.UI.Stages
