/*
 * Holds the editable data of one marker: color map, color, intensity, center, radius and angle.
 * Every setter compares with the stored value and raises PropertyChanged with the property name
 * only on a real change. Listeners therefore do not react to repeated assignments of the same
 * value. Attributes on the properties choose the editors and converters used in the property grid.
 */
using Engine;
using Engine.FileSystem;
using Engine.Framework;
using Engine.Imaging;
using Engine.Math;
using Engine.ObjectSystem;

using System;
using System.ComponentModel;

using Engine.Graphics;

namespace GartaLix.ObjectSystem.Fx
{
	/// <summary>
	/// This class represents a marker on a cone.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
    [SerializableType]
    public sealed class MarkerElement : INotifyPropertyChanged
    {
        /// <summary>
        /// Defaults: white, full intensity, unit radius, centered at the origin, zero angle.
        /// </summary>
        Color3 color_ = Color3.White;
        string colorMapPath_;
        float intensity_ = 1.0f;
        float radius_ = 1.0f;
        Vector3 center_ = Vector3.Zero;
        float angle_ = 0.0f;

        #region events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Public method

        /// <summary>
        /// Returns the color map path, which is null until one is assigned.
        /// </summary>
        public override string ToString()
        {
            return colorMapPath_;
        }

        #endregion

        #region Public properties

		[Editor("Gde.Editors.PathEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [DisplayName("ColorMap")]
		[Category("Material")]
		[ImagePath]
		public string ColorMapPath
		{
			get { return colorMapPath_; }
			set
			{
				// Assigning the same path again, including null over null, raises nothing.
				if (colorMapPath_ != value)
				{
					colorMapPath_ = value;
                    RaisePropertyChangedEvent("ColorMapPath");
				}
			}
		}

		[Category("Material")]
		public Color3 Color
		{
			get { return color_; }
			set
			{
				if (color_ != value)
				{
					color_ = value;
                    RaisePropertyChangedEvent("Color");
				}
			}
		}

		[Category("Material")]
		[Editor("Gde.Editors.NumberEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[Percentage]
		[TypeConverter(typeof(PercentageConverter))]
		public float Intensity
		{
			get { return intensity_; }
			set
			{
				if (intensity_ != value)
				{
					intensity_ = value;
                    RaisePropertyChangedEvent("Intensity");
				}
			}
		}

		[Category("Transformation")]
		public Vector3 Center
		{
			get { return center_; }
			set
			{
				if (center_ != value)
				{
					center_ = value;
                    RaisePropertyChangedEvent("Center");
				}
			}
		}

		[Category("Transformation")]
		public float Radius
		{
			get { return radius_; }
			set
			{

				// Negative radii are stored as 0. Example: setting -3 when the radius is 1 stores
				// 0 and raises the event; setting -3 again compares 0 with 0 and raises nothing.
				if (radius_ != Math.Max(value, 0.0f))
				{
                    radius_ = Math.Max(value, 0.0f);
                    RaisePropertyChangedEvent("Radius");
				}
			}
		}

		[Category("Transformation")]
		[Editor("Gde.Editors.NumberEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[FullAngle]
		[TypeConverter(typeof(DegreeConverter))]
		public float Angle
		{
			get { return angle_; }
			set
			{
				if (angle_ != value)
				{
					angle_ = value;
                    RaisePropertyChangedEvent("Angle");
				}
			}
		}

        #endregion

        #region Private Fuunctions

        void OnPropertyChanged(PropertyChangedEventArgs e) {
            // With no subscribers the event is null, and nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }

        void RaisePropertyChangedEvent(String name) {
            OnPropertyChanged(new PropertyChangedEventArgs(name));
        }

        #endregion
    }

}
