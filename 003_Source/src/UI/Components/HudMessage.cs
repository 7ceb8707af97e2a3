/*
 * HUD banner that slides a text label with up to two background clips between a hidden and a
 * visible screen position. One InitializeMessage overload must run first, because ShowMessage and
 * SetBackgroundMode use the label and first background without null checks. OnCreationCompleted
 * takes the clip's current position as the visible spot and sets spring dynamics for position and
 * a linear one for opacity. ShowMessage sets the text, an effect and a display time that Update
 * counts down before fading the banner out. The Hide methods send it back to the hidden position,
 * and a PushOverBar used as second background is shown or hidden along with it.
 */
using System;
using Engine;
using Engine.ObjectSystem;
using Engine.Graphics;
using Engine.Math;
using Engine.Framework;
using Engine.Imaging;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.UI.Generic;
using GartaLix.ObjectSystem.UI.Generic.Stages;
using GartaLix.ObjectSystem.UI.Generic.Components;

namespace GartaLix.ObjectSystem.UI.Components
{
    public class HudMessage : DisplayClip
    {
        /// <summary>
        /// Motion applied by ShowMessage and Update: ShakeOnce kicks the X position once, and
        /// Wiggle jitters the position on every frame while visible.
        /// </summary>
        public enum HudMsgEffect
        {
            None,
            ShakeOnce,
            Wiggle,
        }


        /// <summary>
        /// Selects which backgrounds SetBackgroundMode makes opaque.
        /// </summary>
        public enum BackgroundMode
        {
            FirstBG,
            SecondBG,
            Both
        }

        TextClip label_ = null;

        DisplayClip background_ = null;

        DisplayClip background2_ = null;

        HudMsgEffect effect_ = HudMsgEffect.None;

        /// <summary>
        /// Remaining display time; zero means no countdown is active and the message stays until
        /// hidden.
        /// </summary>
        float timer_ = 0f;

        public TextClip Label { get { return label_; } set { label_ = value; } }

        public DisplayClip Background { get { return background_; } set { background_ = value; } }

        public DisplayClip Background2 { get { return background2_; } set { background2_ = value; } }

        public Vector2 VisiblePos { get { return visiblePos_; } set { visiblePos_ = value; } }

        public Vector2 HiddenPos { get { return hiddenPos_; } set { hiddenPos_ = value; } }

        Vector2 hiddenPos_ = Vector2.Zero;

        Vector2 visiblePos_ = Vector2.Zero;

        public HudMessage(DisplayStage stage)
            : base(stage) { }

        public void InitializeMessage(String backgroundLayerName, String labelLayerName, RenderableFont font)
        {

            background_ = CreateChild(backgroundLayerName, true);
            label_ = CreateTextChild(labelLayerName, font, true);

            label_.TextAlignment = TextAlignment.Center;
        }

        public void InitializeMessage(String background2LayerName, String backgroundLayerName, String labelLayerName, RenderableFont font)
        {
            background2_ = CreateChild(background2LayerName, true);
            background_ = CreateChild(backgroundLayerName, true);
            label_ = CreateTextChild(labelLayerName, font, true);

            label_.TextAlignment = TextAlignment.Center;
        }

        /// <summary>
        /// Uses an existing clip as second background and adds it as a child; a PushOverBar here is
        /// what ShowMessage and the Hide methods toggle.
        /// </summary>
        public void InitializeMessage(String backgroundLayerName, DisplayClip bgClip, String labelLayerName, RenderableFont font)
        {
            background_ = CreateChild(backgroundLayerName, true);
            background2_ = bgClip;
            AddChild(background2_);
            label_ = CreateTextChild(labelLayerName, font, true);

            label_.TextAlignment = TextAlignment.Center;
        }

        public void InitializeMessage(String backgroundLayerName, String labelLayerName, String fontName, float fontSize)
        {
            // Builds a pixel-based, subpixel-accurate font and forwards to the font-taking
            // overload.
            RenderableFont font = new RenderableFont(fontName, fontSize);
            font.SubpixelAccuracy = true;
            font.CoordSystem = FontCoordSystem.PixelBased;
            InitializeMessage(backgroundLayerName, labelLayerName, font);
        }

        public void InitializeMessage(String background2LayerName, String backgroundLayerName, String labelLayerName, String fontName, float fontSize)
        {
            RenderableFont font = new RenderableFont(fontName, fontSize);
            font.SubpixelAccuracy = true;
            font.CoordSystem = FontCoordSystem.PixelBased;
            InitializeMessage(background2LayerName, backgroundLayerName, labelLayerName, font);
        }

        protected override void OnCreationCompleted()
        {
            base.OnCreationCompleted();
            // Wherever the clip was placed at creation becomes the visible position; the hidden
            // one is 100 less on both axes, so (400, 50) gives (300, -50).
            visiblePos_ = new Vector2(PosX, PosY);
            hiddenPos_ = new Vector2(visiblePos_.X - 100, visiblePos_.Y - 100);

            DynaPosX.InitializeSpring(10f, 300, 1f, true);
            DynaPosY.InitializeSpring(10f, 15f, 1.7f, true);
            DynaOpacity.InitializeLinear(4f, true);

            DynaPosX.SetCutoff(true, 1f, 0.2f);
            DynaPosY.SetCutoff(true, 1f, 0.2f);

            // Starts hidden and fully transparent, with each dynamic Reset after its value is set.
            DynaPosX.SetValue(hiddenPos_.X);
            DynaPosY.SetValue(hiddenPos_.Y);
            DynaOpacity.SetValue(0f);
            DynaPosX.Reset();
            DynaPosY.Reset();
            DynaOpacity.Reset();
        }

        protected override void Update(UpdateEventArgs e)
        {
            base.Update(e);

            if (timer_ > 0f)
            {
                timer_ -= e.TimeStep;
                // Once the countdown drops below zero, the opacity target goes to 0 and the timer
                // is cleared, so this runs only once per message.
                if (timer_ < 0f)
                {
                    DynaOpacity.SetValue(0f);
                    timer_ = 0f;
                }
            }

            if (Visible())
            {
                // Wiggle picks a fresh random target within ±5 units of the visible position on
                // every frame, so the springs keep the banner jittering.
                if (effect_ == HudMsgEffect.Wiggle)
                {
                    DynaPosX.SetValue(visiblePos_.X + 5f * Functions.Random(-1f, 1f));
                    DynaPosY.SetValue(visiblePos_.Y + 5f * Functions.Random(-1f, 1f));
                }
            }

        }

        public bool Visible()
        {
            return Opacity > 0f;
        }

        public void SetColor(Color3 col3)
        {
        }

        /// <summary>
        /// Each target is followed by Reset, which HideMessageWithFade leaves out.
        /// </summary>
        public void HideMessage()
        {
            DynaOpacity.SetValue(0);
            DynaOpacity.Reset();
            DynaPosX.SetValue(hiddenPos_.X);
            DynaPosX.Reset();
            DynaPosY.SetValue(hiddenPos_.Y);
            DynaPosY.Reset();

            if (background2_ != null)
            {
                PushOverBar bar = background2_ as PushOverBar;
                if (bar != null)
                    bar.Show(false);
            }
        }

        /// <summary>
        /// Shows a PushOverBar background before delegating with both backgrounds enabled; the
        /// five-argument overload does not touch the bar.
        /// </summary>
        internal void ShowMessage(String msg, float time, HudMsgEffect effect, bool reset = false)
        {
            if (background2_ != null)
            {
                PushOverBar bar = background2_ as PushOverBar;
                if (bar != null)
                    bar.Show(true);
            }
            ShowMessage(msg, time, effect, reset, BackgroundMode.Both);
        }

        internal void ShowMessage(String msg, float time, HudMsgEffect effect, bool reset, BackgroundMode mode)
        {
            SetBackgroundMode(mode);
            label_.Text = msg;
            effect_ = effect;
            DynaOpacity.SetValue(1f);
            // A time of 0 leaves the countdown idle, so the message stays until a Hide call.
            timer_ = time;

            // With reset, the position dynamics restart from the hidden spot, so the banner slides
            // in again even if it was already showing.
            if (reset)
            {
                DynaPosX.SetValueWithDelay(hiddenPos_.X, 0.0f);
                DynaPosY.SetValueWithDelay(hiddenPos_.Y, 0.0f);
                DynaOpacity.SetValue(1f);
                DynaPosX.Reset();
                DynaPosY.Reset();
                DynaOpacity.Reset();
            }

            DynaPosX.SetValueWithDelay(visiblePos_.X, 0f);
            DynaPosY.SetValueWithDelay(visiblePos_.Y, 0f);

            // ShakeOnce restarts X at the hidden value, then targets the visible one with a
            // starting velocity of 1000 on the X spring.
            if (effect_ == HudMsgEffect.ShakeOnce)
            {
                DynaPosX.SetValue(hiddenPos_.X);
                DynaPosX.Reset();
                DynaPosX.SetValue(visiblePos_.X);
                DynaPosX.SetVelocity(1000f);
            }
        }

        public void SetBackgroundMode(BackgroundMode mode)
        {
            // The second background is optional; the first must exist.
            switch (mode)
            {
                case BackgroundMode.FirstBG:
                    background_.Opacity = 1f;
                    if (background2_ != null)
                        background2_.Opacity = 0f;
                    break;

                case BackgroundMode.SecondBG:
                    background_.Opacity = 0f;
                    if (background2_ != null)
                        background2_.Opacity = 1f;
                    break;

                case BackgroundMode.Both:
                    background_.Opacity = 1f;
                    if (background2_ != null)
                        background2_.Opacity = 1f;
                    break;

            }
        }

        public bool IsVisible() { return Opacity > 0f; }

        /// <summary>
        /// Sets only the targets, without the Reset calls that HideMessage makes.
        /// </summary>
        internal void HideMessageWithFade()
        {
            DynaOpacity.SetValue(0);
            DynaPosX.SetValue(hiddenPos_.X);
            DynaPosY.SetValue(hiddenPos_.Y);

            if (background2_ != null)
            {
                PushOverBar bar = background2_ as PushOverBar;
                if (bar != null)
                    bar.Show(false);
            }
        }
    }
}
