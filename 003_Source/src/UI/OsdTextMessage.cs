/*
 * Animates one on-screen text message between a hidden and a visible screen position while fading
 * it in and out. Initialize must run first: it sets up spring-driven X and Y values and a linear
 * alpha, and parks them hidden and transparent. ShowMessage retargets the values toward the
 * visible position, HideMessage retargets them back, and Update advances them each frame, counts
 * down the display time and applies the wiggle.
 */
using System;
using System.ComponentModel;
using Engine.Framework;
using Engine.Math;
using Engine.Graphics;
using Engine.Imaging;
using GartaLix.ObjectSystem.SoltaNia.Utils;

namespace GartaLix.ObjectSystem.UI
{
    public class OsdTextMessage
    {
        /// <summary>
        /// Extra motion while a message is shown: ShakeOnce kicks the X value once at show time,
        /// and Wiggle jitters both axes every frame while visible.
        /// </summary>
        internal enum MsgEffect
        {
            None,
            ShakeOnce,
            Wiggle
        }

        #region [Interface] display text access
        string text_ = "asadf";
        Color4 color_ = Color4.White;
        #endregion

        #region [Interface] show/hide message

        bool visible_;
        DynamicFloat posX_ = new DynamicFloat(), posY_ = new DynamicFloat();
        DynamicFloat alpha_ = new DynamicFloat();
        Vector2 hiddenPos_ = Vector2.Zero, visiblePos_ = Vector2.Zero;
        TextAlignment alignment_;
        float timer_;
        MsgEffect effect_;
        bool hideInPlace_;

        Engine.Graphics.RenderableFont font_;

        [Browsable(false)]
        [NonSerializable]
        internal bool Visible
        {
            get
            {
                return visible_;
            }
        }

        internal void Initialize(RenderableFont font, TextAlignment alignment, Vector2 hiddenPos, Vector2 visiblePos)
        {
            font_ = font;

            alignment_ = alignment;

            hiddenPos_ = hiddenPos;

            visiblePos_ = visiblePos;
            
            // X and Y get different spring settings, so the two axes settle at different rates;
            // alpha changes linearly.
            posX_.InitializeSpring(10.0f, 300.0f, 1.0f, true);
            posY_.InitializeSpring(10.0f, 15.0f, 1.7f, true);
            alpha_.InitializeLinear(2.0f, true);
            posX_.SetCutoff(true, 1.0f, 0.2f);
            posY_.SetCutoff(true, 1.0f, 0.2f);

            // The starting values are set before Reset so the message begins hidden and fully
            // transparent.
            posX_.SetValue(hiddenPos.X);
            posY_.SetValue(hiddenPos.Y);
            alpha_.SetValue(0.0f);

            posX_.Reset();
            posY_.Reset();
            alpha_.Reset();
        }

        internal void SetColor(Color4 color)
        {
            color_ = color;
        }

        internal void ClearMessage()
        {
            HideMessage();
        }

        internal void ShowMessage(string msg, float time, MsgEffect effect, bool reset, bool hideInPlace)
        {
            text_ = msg;
            effect_ = effect;
            hideInPlace_ = hideInPlace;

            visible_ = true;
            timer_ = time;

            // With reset, the animation starts over from the hidden position at zero alpha;
            // without it, the values move toward the visible position from wherever they are now.
            if (reset)
            {
                posX_.SetValueWithDelay(hiddenPos_.X, 0.0f);
                posY_.SetValueWithDelay(hiddenPos_.Y, 0.0f);
                alpha_.SetValue(0.0f);
                posX_.Reset();
                posY_.Reset();
                alpha_.Reset();
            }

            posX_.SetValueWithDelay(visiblePos_.X, 0.0f);
            posY_.SetValueWithDelay(visiblePos_.Y, 0.0f);
            // The alpha target is the alpha of the colour from SetColor, so a later SetColor only
            // changes opacity at the next ShowMessage.
            alpha_.SetValue(color_.A);

            if(effect_ == MsgEffect.ShakeOnce)
            {
                posX_.SetVelocity(1000.0f);
            }
        }

        private void HideMessage()
        {
            visible_ = false;
            // With hideInPlace the text fades out where it stands instead of travelling back.
            if(!hideInPlace_)
            {
                posX_.SetValueWithDelay(hiddenPos_.X, 0.0f);
                posY_.SetValueWithDelay(hiddenPos_.Y, 0.0f);
            }
            alpha_.SetValue(0.0f);
        }
        #endregion

        #region [Interface] per frame processing

        internal void Update(float timeStep)
        {
            // A time of zero or less keeps the message up until ClearMessage. Example: time 1.0
            // with steps of 0.4 gives 0.6, 0.2, then -0.2, so HideMessage runs on the third Update
            // and the timer is clamped to 0.
            if (timer_ > 0.0f)
            {
                timer_ -= timeStep;
                if (timer_ < 0.0f)
                {
                    HideMessage();
                    timer_ = 0.0f;
                }
            }

            posX_.Update(timeStep);
            posY_.Update(timeStep);
            alpha_.Update(timeStep);

            if(visible_)
            {
                // Wiggle overwrites the values after they advance, placing the text up to 10 units
                // either side of the visible position on each axis, newly random every frame.
                if (effect_ == MsgEffect.Wiggle)
                {
                    posX_.SetValue(visiblePos_.X + 10.0f * Functions.Random(-1.0f, 1.0f));
                    posY_.SetValue(visiblePos_.Y + 10.0f * Functions.Random(-1.0f, 1.0f));
                }
            }
        }
        #endregion
    }
    
    
}
