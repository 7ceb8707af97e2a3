/*
 * Editor-facing settings for the game camera: spring-arm distances, pitch limits, and perspective
 * zoom and clip planes. Defaults sit in the field initializers. Setters store values exactly as
 * given. Angles are kept in radians and shown in degrees through DegreeConverter. The settings
 * name is fixed as "Camera" and kept out of the editor and serialization.
 */
using System;
using Engine;
using Engine.Math;
using System.ComponentModel;
using Engine.ObjectSystem;
using Engine.Framework;
using Engine.Graphics;
using GartaLix.ObjectSystem.Weapons;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.WeaponSlots;


namespace GartaLix.ObjectSystem.Model.GlobalSettings
{
    public class CameraSettings : SettingsBase
    {
        #region settings
        //..spring arm camera
        [Category("Parameters")]
        [DisplayName("Length max")]
        public float LengthMax
        {
            // Together with LengthMin, the defaults give an arm length range of 20 to 35. Neither
            // setter compares the two values.
            get { return lengthMax_; }
            set { lengthMax_ = value; }
        } float lengthMax_ = 35f;

        [DisplayName("Length min")]
        [Category("Parameters")]
        public float LengthMin
        {
            get { return lengthMin_; }
            set { lengthMin_ = value; }
        } float lengthMin_ = 20.00f;

        [Category("Parameters")]
        [DisplayName("Ahead length")]
        public float AheadLength
        {
            get { return aheadLength_; }
            set { aheadLength_ = value; }
        } float aheadLength_ = 4f;

        [DisplayName("Flat offset forward")]
        [Category("Parameters")]
        public float FlatOffsetForward
        {
            get { return flatOffsetForward_; }
            set { flatOffsetForward_ = value; }
        } float flatOffsetForward_;

        /// <summary>
        /// 1.5707964 is π/2 as a float, so the editor range is 0 to 90 degrees. ValueRange only
        /// limits editing; the setter stores any value unchanged.
        /// </summary>
        [RightAngle]
        [Category("Parameters")]
        [Editor("Gde.Editors.NumberEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [ValueRange(0f, 1.5707964f)]
        [TypeConverter(typeof(DegreeConverter))]
        [DisplayName("Pitch")]
        public float Pitch
        {
            // Stored in radians: the default Radians(40) is about 0.698.
            get { return pitch_; }
            set { pitch_ = value; }
        } float pitch_ = Engine.Math.Functions.Radians(40);

        /// <summary>
        /// Uses the same 0 to π/2 editor range as Pitch; the default of Radians(0) is 0.
        /// </summary>
        [ValueRange(0f, 1.5707964f)]
        [Category("Parameters")]
        [Editor("Gde.Editors.NumberEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [DisplayName("Safe pitch low")]
        [TypeConverter(typeof(DegreeConverter))]
        [RightAngle]
        public float SafePitchLow
        {
            get { return safePitchLow_; }
            set { safePitchLow_ = value; }
        } float safePitchLow_ = Engine.Math.Functions.Radians(0);

        /// <summary>
        /// The default of 1.5 is a plain multiplier with no range attribute, so any float is
        /// accepted.
        /// </summary>
        [Category("PerspectiveCamera settings")]
        [DisplayName("Zoom factor")]
        public float ZoomFactor
        {
            get { return zoomFactor_; }
            set { zoomFactor_ = value; }
        } float zoomFactor_ = 1.5f;

        [Category("PerspectiveCamera settings")]
        [DisplayName("Near clip plane")]
        public float NearClipPlane
        {
            // With the defaults of 1 and 1000, the clip range spans a 1000:1 ratio of far to near
            // distance.
            get { return nearClipPlane_; }
            set { nearClipPlane_ = value; }
        } float nearClipPlane_ = 1f;

        [Category("PerspectiveCamera settings")]
        [DisplayName("Far clip plane")]
        public float FarClipPlane
        {
            get { return farClipPlane_; }
            set { farClipPlane_ = value; }
        } float farClipPlane_ = 1000f;

        /// <summary>
        /// Read-only and constant; the attributes keep it out of serialization and hidden in the
        /// property grid.
        /// </summary>
        [NonSerializable]
        [Browsable(false)]
        public override string Name
        {
            get { return "Camera"; }
        }
        #endregion settings
    }
}
