/*
 * Base for in-game dialog stages: it sets up shared fonts, centres the root clip on the reference
 * screen and fades the whole dialog in and out. The constructor loads a plain and a focused
 * variant of a main font and of a button font, choosing the files by the level manager's language
 * code. Subclasses build buttons through the two helpers, which hand those fonts to each button
 * and wire up its text and click handler. Show drives the fade through the root clip's opacity and
 * switches input along with it.
 */
using Engine.Graphics;

using GartaLix.ObjectSystem.UI.Components;
using GartaLix.ObjectSystem.UI.Generic.Components;
using GartaLix.ObjectSystem.UI.Generic.Events;
using GartaLix.ObjectSystem.UI.Generic.Stages;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.UI.Stages
{
    public abstract class DisplayStageIngameDlgBase : DisplayStage
    {
        // Resources:
        private RenderableFont      fontCommon_;
        /// <summary>
        /// Each focus variant uses the same file and size as its plain counterpart and differs only
        /// by a blurred coloured outline.
        /// </summary>
        private RenderableFont      fontFocus_;
        private RenderableFont      fontButtons_;
        private RenderableFont      fontButtonsFocus_;
        /// <summary>
        /// Supplies the language code for the font path properties, so it must be set before any of
        /// them is read.
        /// </summary>
        private LevelManager        levelMgr_;

        /// <summary>
        /// Recomputed on every read from the current language code; a null or empty result means
        /// the main fonts are not created.
        /// </summary>
        protected string MainFontFilePath => FontsManager.GetFontPath(levelMgr_.GetLanguageCode(), FontsManager.FontsPathType.MainMenu);
        protected float MainFontSize => 40f;

        protected string ButtonsFontFilePath => FontsManager.GetFontPath(levelMgr_.GetLanguageCode(), FontsManager.FontsPathType.Buttons);
        protected float ButtonsFontSize => 50f;

        public RenderableFont FontCommon => fontCommon_;
        public RenderableFont FontFocus => fontFocus_;
        public RenderableFont FontButtons => fontButtons_;
        public RenderableFont FontButtonsFocus => fontButtonsFocus_;

        public LevelManager LevelMgr => levelMgr_;

        public DisplayStageIngameDlgBase(LevelManager levelMgr)
        {
            // Must be assigned first, because the path properties read just below dereference it.
            levelMgr_ = levelMgr;

            // When no path exists for the language, the fonts stay null, and buttons built later
            // through the helpers receive those null fonts.
            if (!string.IsNullOrEmpty(MainFontFilePath))
            {
                fontCommon_ = new RenderableFont(MainFontFilePath, MainFontSize);
                fontCommon_.SubpixelAccuracy = true;
                fontCommon_.CoordSystem = FontCoordSystem.RelativeToHudClip;

                fontFocus_ = new RenderableFont(MainFontFilePath, MainFontSize);
                fontFocus_.SubpixelAccuracy = true;
                fontFocus_.CoordSystem = FontCoordSystem.RelativeToHudClip;
                fontFocus_.OutlineColor = new Engine.Imaging.Color3(0.11f, 1f, 0.77f);
                fontFocus_.OutlineWidth = 5;
                fontFocus_.OutlineOpacity = 0.5f;
                fontFocus_.OutlineBlurRadius = 15;
                fontFocus_.FontEffects = Engine.Imaging.FontEffects.OutlineBlur;
            }

            if (!string.IsNullOrEmpty(ButtonsFontFilePath))
            {
                fontButtons_ = new RenderableFont(ButtonsFontFilePath, ButtonsFontSize);
                fontButtons_.SubpixelAccuracy = true;
                fontButtons_.CoordSystem = FontCoordSystem.RelativeToHudClip;
                fontButtons_.FontEffects = Engine.Imaging.FontEffects.OutlineBlur;
                fontButtons_.OutlineColor = Engine.Imaging.Color3.Black;
                fontButtons_.OutlineOpacity = 1;
                fontButtons_.OutlineWidth = 2;
                // On top of the black outline, the plain button font gets a solid black drop
                // shadow 3 units right and 3 down; the focus variant has no shadow.
                fontButtons_.ShadowOffsetX = 3;
                fontButtons_.ShadowOffsetY = 3;
                fontButtons_.ShadowColor = Engine.Imaging.Color3.Black;
                fontButtons_.ShadowOpacity = 1;

                fontButtonsFocus_ = new RenderableFont(ButtonsFontFilePath, ButtonsFontSize);
                fontButtonsFocus_.SubpixelAccuracy = true;
                fontButtonsFocus_.CoordSystem = FontCoordSystem.RelativeToHudClip;
                fontButtonsFocus_.OutlineColor = new Engine.Imaging.Color3(0.11f, 1f, 0.77f);
                fontButtonsFocus_.OutlineWidth = 5;
                fontButtonsFocus_.OutlineOpacity = 0.5f;
                fontButtonsFocus_.OutlineBlurRadius = 15;
                fontButtonsFocus_.FontEffects = Engine.Imaging.FontEffects.OutlineBlur;
            }
        }

        protected override void InitDisplayClips(DisplayClip rootClip)
        {
            base.InitDisplayClips(rootClip);

            // Puts the root clip at half the reference screen width and height.
            rootClip.PosX = 0.5f*GlobalConfig.REFERENCE_SCREEN_SIZE_X;
            rootClip.PosY = 0.5f*GlobalConfig.REFERENCE_SCREEN_SIZE_Y;
        }

        protected override void OnCreationCompleted()
        {
            base.OnCreationCompleted();

            // The dialog starts invisible, and every later opacity change moves linearly through
            // the DynaOpacity set up here rather than snapping.
            RootClip.Opacity = 0;
            RootClip.DynaOpacity.InitializeLinear(6.0f, true);
        }

        /// <summary>
        /// Fades in after a 0.2 delay or fades out at once, while input follows the flag
        /// immediately. A shown dialog therefore accepts input during its delay while still
        /// invisible, and a hidden one stops taking input while it is still fading out.
        /// </summary>
        internal virtual void Show(bool show)
        {
            if (show)
            {
                float delay = 0.2f;
                RootClip.DynaOpacity.SetValueWithDelay(1, delay);
            }
            else
            {
                RootClip.DynaOpacity.SetValueWithDelay(0, 0);
            }

            InputEnabled = show;
        }

        /// <summary>
        /// Creates a SlideButton with the button fonts, attaches it to parent and sets its click
        /// handler. When textId is null, no string-table text is assigned.
        /// </summary>
        protected SlideButton InitSlideButton(DisplayClip parent, string labelLayerName, string textId, bool vertical, UiActionEventHandler clickHandler)
        {
            var btn = new SlideButton(this, labelLayerName, FontButtons, FontButtonsFocus, 0f, 0f);
            parent.AddChild(btn);

            if (textId != null)
                btn.Text = Helpers.GetStringtableText(textId);
            btn.OnClick = clickHandler;
            return btn;
        }

        /// <summary>
        /// Same pattern for a GraphicsButton with a normal and a hover graphics layer. Here textId
        /// is always looked up in the string table.
        /// </summary>
        protected GraphicsButton InitGraphicsButton(DisplayClip parent, string labelLayerName, string graphicsLayerName, string graphicsHoverLayerName, string textId, UiActionEventHandler clickHandler)
        {
            var btn = new GraphicsButton(this, labelLayerName, graphicsLayerName, graphicsHoverLayerName, null, FontButtons, FontButtonsFocus);
            parent.AddChild(btn);

            btn.Text = Helpers.GetStringtableText(textId);
            btn.OnClick = clickHandler;
            return btn;
        }
    }
}
