/*
 * Abstract component that owns a preview FxInstance supplied by the subclass. OnLoad creates it
 * through CreatePreviewInstance, initializes it with the component's GameWorld and GameObject,
 * then pushes the current settings into it. PreviewEnabled switches the preview on or off for the
 * editor. The radius, speed and time offset properties are read by GetPreviewPosition, which
 * subclasses call to get a point moving on a bounded three-axis sine path.
 */
using System;
using Engine.ObjectSystem;
using System.ComponentModel;
using Engine.Math;
using GartaLix.ObjectSystem.Fx;

namespace GartaLix.ObjectSystem.Templates
{
    [Engine.ObjectSystem.GameObjectComponent]
    public abstract class TemplateWithPreview : TemplateBase
    {
        protected abstract FxInstance CreatePreviewInstance();

        [Category("(a) Preview"), Editor("Gde.Editors.BooleanEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
            "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, " +
                                "PublicKeyToken=b03f5f7f11d50a3a"), Engine.ValueRange(0f, 1f)]
        public bool PreviewEnabled
        {
            get { return previewEnabled_; }
            // The setter forwards the new flag immediately. Before OnLoad there is no preview yet,
            // and UpdatePreviewParameters skips it, so the stored value is applied when OnLoad
            // runs.
            set
            {
                previewEnabled_ = value;
                UpdatePreviewParameters();
            }
        }

        /// <summary>
        /// Unlike PreviewEnabled, these three setters only store the value. The new value takes
        /// effect on the next GetPreviewPosition call.
        /// </summary>
        [Category("(a) Preview"), Editor("Gde.Editors.NumberEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
            "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, " +
                                "PublicKeyToken=b03f5f7f11d50a3a")]
        public float PreviewTimeOffset
        {
            get { return previewTimeOffset_; }
            set { previewTimeOffset_ = value; }
        }

        [Category("(a) Preview"), Editor("Gde.Editors.NumberEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
            "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, " +
                                "PublicKeyToken=b03f5f7f11d50a3a")]
        public float PreviewRadius
        {
            get { return previewRadius_; }
            set { previewRadius_ = value; }
        }

        [Category("(a) Preview"), Editor("Gde.Editors.NumberEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
            "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, " +
                                "PublicKeyToken=b03f5f7f11d50a3a")]
        public float PreviewSpeed
        {
            get { return previewSpeed_; }
            set { previewSpeed_ = value; }
        }

        protected FxInstance GetPreviewObject()
        {
            return preview_;
        }

        protected override void OnLoad(Engine.ObjectSystem.LoadEventArgs e)
        {
            base.OnLoad(e);

            // CreatePreviewInstance must return a non-null instance, because Initialize is called
            // on the result with no check. A fresh preview is created on every load.
            preview_ = CreatePreviewInstance();
            preview_.Initialize(GameWorld, GameObject);

            UpdatePreviewParameters();
        }

        /// <summary>
        /// Refreshes the preview's parameters and then applies the enabled flag. When no preview
        /// exists yet, it does nothing.
        /// </summary>
        protected void UpdatePreviewParameters()
        {
            if (preview_ != null)
            {
                preview_.UpdateParameters();
                preview_.TurnOnOffForEditor(previewEnabled_);
            }
        }

        /// <summary>
        /// Each axis computes radius × sin(frequency × speed × time + phase + offset × 6.2831855),
        /// with frequencies 0.13, 0.24 and 0.39. Every coordinate therefore stays within
        /// ±PreviewRadius. Since 6.2831855 is 2π, an offset of 1 shifts the path by a whole cycle
        /// and gives the same positions as 0. With the defaults (radius 10, speed 1, offset 0) at
        /// time 0, y = 10 × sin(1.5707964) = 10.
        /// </summary>
        protected Vector3 GetPreviewPosition(float time)
        {
            Vector3 pos = new Vector3((previewRadius_ * Engine.Math.Functions.Sin(0.13f * previewSpeed_ * time + 4.08407f + previewTimeOffset_ * 6.2831855f)),
                                      (previewRadius_ * Engine.Math.Functions.Sin(0.24f * previewSpeed_ * time + 1.5707964f + previewTimeOffset_ * 6.2831855f)),
                                      (previewRadius_ * Engine.Math.Functions.Sin(0.39f * previewSpeed_ * time + 2.1991148f + previewTimeOffset_ * 6.2831855f)));

            return pos;
        }

        /// <summary>
        /// Defaults: the preview starts disabled, with radius 10, speed 1 and no time offset.
        /// </summary>
        private FxInstance preview_ = null;
        private bool previewEnabled_ = false;
        private float previewTimeOffset_ = 0;
        private float previewRadius_ = 10;
        private float previewSpeed_ = 1;
    }
}
