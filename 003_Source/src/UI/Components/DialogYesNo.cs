/*
 * Modal-style yes/no prompt built as a display clip. Every visible part (a graphic, the message
 * text and two buttons) hangs under one grip clip, so fading or moving the grip moves all of them
 * together. The constructor builds the children. OnCreationCompleted then sets up the grip's
 * opacity and Y animators and the focus links, and leaves the dialog hidden. Show switches the
 * grip between the visible and hidden opacity and Y values and enables or disables both buttons.
 * No is reported as the default button.
 */
using Engine;
using Engine.Graphics;
using GartaLix.ObjectSystem.UI.Generic.Components;
using GartaLix.ObjectSystem.UI.Generic.Stages;
using GartaLix.ObjectSystem.UI.Generic.Events;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.UI.Components
{
    public class DialogYesNo : DisplayClip
    {
        private RenderableFont      fontMessage_;
        private RenderableFont      fontButtons_;
        private RenderableFont      fontButtonsFocus_;

        /// <summary>
        /// The fonts are stored before any child is built because InitButton reads fontButtons_ and
        /// fontButtonsFocus_. A null or empty messageTextId gives empty text instead of a
        /// string-table lookup.
        /// </summary>
        public                      DialogYesNo(DisplayStage stage, string messageTextId,
                                                RenderableFont fontMessage, RenderableFont fontButtons, 
                                                RenderableFont fontButtonsFocus,
                                                UiActionEventHandler clickHandlerYes, 
                                                UiActionEventHandler clickHandlerNo) :
            base(stage)
        {
            fontMessage_ = fontMessage;
            fontButtons_ = fontButtons;
            fontButtonsFocus_ = fontButtonsFocus;

            // The grip clip is the single parent that the opacity and position changes act on.
            rusGrip_ = CreateChild();
            rusGfx_ = rusGrip_.CreateChild("rus_gfx");
            rusTitle_ = rusGrip_.CreateTextChild("rus_title_label", fontMessage_);
            rusTitle_.Text = string.IsNullOrEmpty(messageTextId) ? "" : Helpers.GetStringtableText(messageTextId);
            rusTitle_.TextAlignment = TextAlignment.Left;
            // Each button's label is looked up in the string table by its id, and the click
            // handler is attached as the button is built.
            rusYesBtn_ = InitButton(rusGrip_, "rus_yes_label", "yes_button", "yes_button_hover", "debriefing_rus_yes", clickHandlerYes);
            rusNoBtn_ = InitButton(rusGrip_, "rus_no_label", "no_button", "no_button_hover", "debriefing_rus_no", clickHandlerNo);
            rusYesBtn_.SetTextAlign(TextAlignment.Left);
            rusNoBtn_.SetTextAlign(TextAlignment.Left);
            // Both buttons get the same negative slide offset, BtnSlideOffset.
            rusYesBtn_.SlideOffsetY = BtnSlideOffset;
            rusNoBtn_.SlideOffsetY = BtnSlideOffset;
        }

        /// <summary>
        /// This runs after the children exist. It gives the grip a linear opacity animator and a
        /// spring Y animator. It then starts the grip at opacity 0, offset by RUS_OFFSET_Y, which
        /// are the same values Show(false) sets, so the dialog begins hidden.
        /// </summary>
        protected override void OnCreationCompleted()
        {
            base.OnCreationCompleted();
            rusGrip_.DynaOpacity.InitializeLinear(5);
            rusGrip_.Opacity = 0f;
            rusGrip_.DynaOpacity.Reset();
            rusGrip_.DynaPosY.InitializeSpring(50, 4, 0.5f);
            rusGrip_.PosY = GlobalConfig.RUS_OFFSET_Y;
            rusGrip_.DynaPosY.Reset();
            // Links Yes above No in both directions so up/down focus moves between the two
            // buttons.
            rusNoBtn_.FocusSiblingUp = rusYesBtn_;
            rusYesBtn_.FocusSiblingDown = rusNoBtn_;
        }

        /// <summary>
        /// Unlike the constructor's id, this setter takes the text as it is, with no string-table
        /// lookup.
        /// </summary>
        public string MessageText
        {
            set { rusTitle_.Text = value; }
            get { return rusTitle_.Text; }
        }

        public UiActionEventHandler ClickHandlerYes
        {
            set { rusYesBtn_.OnClick = value; }
            get { return rusYesBtn_.OnClick; }
        }

        public UiActionEventHandler ClickHandlerNo
        {
            set { rusNoBtn_.OnClick = value; }
            get { return rusNoBtn_.OnClick; }
        }

        /// <summary>
        /// Builds a GraphicsButton with the dialog's button fonts, adds it to the given parent,
        /// looks up its label by textId and attaches the click handler.
        /// </summary>
        protected GraphicsButton InitButton(DisplayClip parent, string labelLayerName, 
                                            string graphicsLayerName, string graphicsHoverLayerName,
                                            string textId, UiActionEventHandler clickHandler)
        {
            GraphicsButton result = new GraphicsButton(Stage, labelLayerName, graphicsLayerName, graphicsHoverLayerName,
                                                       null, fontButtons_, fontButtonsFocus_);
            parent.AddChild(result);
            result.Text = Helpers.GetStringtableText(textId);
            result.OnClick = clickHandler;
            return result;
        }

        internal bool IsShown()
        {
            return isShown_;
        }

        /// <summary>
        /// Show(true) sets the grip to opacity 1 and Y 0. Show(false) restores opacity 0 and the
        /// RUS_OFFSET_Y position. Both buttons are enabled or disabled to match.
        /// </summary>
        public void Show(bool show)
        {
            isShown_ = show;
            rusGrip_.Opacity = show ? 1f : 0f;
            rusGrip_.PosY = show ? 0 : GlobalConfig.RUS_OFFSET_Y;
            rusNoBtn_.SetEnable(show);
            rusYesBtn_.SetEnable(show);
        }

        /// <summary>
        /// Callers get the No button as the default button.
        /// </summary>
        public PushButton GetDefaultButton()
        {
            return rusNoBtn_;
        }

        public static readonly float        BtnSlideOffset = -10f;

        private DisplayClip                 rusGrip_;
        private DisplayClip                 rusGfx_;
        private TextClip                    rusTitle_;
        private PushButton                  rusYesBtn_;
        private PushButton                  rusNoBtn_;
        /// <summary>
        /// Holds the last value passed to Show and starts as false, matching the hidden start.
        /// </summary>
        private bool                        isShown_ = false;
    }
}
