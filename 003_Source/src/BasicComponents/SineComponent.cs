/*
 * Moves and turns its game object around the pose it had at load time, using a separate sine wave
 * on each axis driven by a timer. OnLoad records the initial position and local rotation, and
 * OnStart seeds the timer with the time offset. Each OnUpdate advances the timer and rewrites
 * position and rotation as offsets from that recorded pose, rather than adding per-frame deltas.
 * Nothing moves while the level manager reports a paused game or while IsPassive is set. Every
 * numeric property setter clamps negative input to zero.
 */
using System;
using System.ComponentModel;
using Engine;
using Engine.Framework;
using Engine.Math;
using Engine.ObjectSystem;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.BasicComponents
{
    [GameObjectComponent]
    class SineComponent : Engine.ObjectSystem.Component
    {
        #region Fields
        /// <summary>
        /// Position captured in OnLoad. Every animated position is computed as an offset from it,
        /// so rounding errors do not pile up from frame to frame.
        /// </summary>
        private Vector3 initialPosition_;

        /// <summary>
        /// Local rotation captured in OnLoad, used as the base angle for every rotation frame.
        /// </summary>
        private Euler initialRotation_;
        
        /// <summary>
        /// Value the timer starts from in OnStart. Objects with equal speeds but different offsets
        /// move out of phase with each other.
        /// </summary>
        private float animTimeOffset_ = 0;

        /// <summary>
        /// Position amplitudes are peak-to-peak, because OnUpdate halves them: amplitude 1 moves an
        /// axis 0.5 either side of its start. Each speed multiplies the timer inside Math.Sin, so
        /// the period is 2π divided by the speed, about 3.43 timer units for 1.83. The three
        /// default speeds differ, so the axes do not cycle in step.
        /// </summary>
        private bool animPosEnabled_ = true;
        private float animPosAmplitudeX_ = 1f;
        private float animPosAmplitudeY_ = 1f;
        private float animPosAmplitudeZ_ = 1f;
        private float animPosSpeedX_ = 1.83f;
        private float animPosSpeedY_ = 1.72f;
        private float animPosSpeedZ_ = 1.61f;

        private bool animRotEnabled_ = true;
        /// <summary>
        /// When a linear flag is set, that axis ignores its amplitude and turns steadily at its
        /// speed instead of oscillating.
        /// </summary>
        private bool animRotLinearX_ = false;
        private bool animRotLinearY_ = false;
        private bool animRotLinearZ_ = false;
        /// <summary>
        /// Rotation amplitudes are also peak-to-peak: 0.1 swings the angle 0.05 either side of its
        /// initial value. The editor range for them runs from 0 to π.
        /// </summary>
        private float animRotAmplitudeX_ = 0.1f;
        private float animRotAmplitudeY_ = 0.1f;
        private float animRotAmplitudeZ_ = 0.1f;
        private float animRotSpeedX_ = 1.83f;
        private float animRotSpeedY_ = 1.72f;
        private float animRotSpeedZ_ = 1.61f;

        /// <summary>
        /// Accumulated time fed to every wave. It is set to the offset in OnStart and never
        /// wrapped, so linear rotations keep growing for as long as the object animates.
        /// </summary>
        private float timer_ = 0;
        /// <summary>
        /// While true, OnUpdate returns before touching the timer, so the object holds its last
        /// pose and resumes from the same phase.
        /// </summary>
        private bool isPassive_ = false;
        #endregion

        #region Properties

        /// <summary>
        /// Runtime-only switch, hidden from the property grid and excluded from serialization.
        /// </summary>
        [NonSerializable]
        [Browsable(false)]
        internal bool IsPassive
        {
            get { return isPassive_; }
            set { isPassive_ = value; }
        }

        [ValueRange(0.0f, 360.0f)]
		[Category( "Global" )]
		[TypeConverter( typeof( DegreeConverter ) )]
		[Editor( "Gde.Editors.NumberEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
			   "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" )]
		[DisplayName( "Time offset" )]
		[RightAngle]
		public float TimeOffset
		{
			get { return animTimeOffset_; }
			set {
                // Negative offsets become zero. The setter applies no upper bound, so the 360
                // limit is only declared in the attribute.
                animTimeOffset_ = Math.Max(value, 0);
            }
		}

		[Category("Position Anim")]
		[DisplayName( "Enabled" )]
		[Editor( "Gde.Editors.BooleanEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
			   "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" )]
		public bool PosAnimEnabled
		{
			get { return animPosEnabled_; }
			set { animPosEnabled_ = value; }
		}

		[Category("Position Anim")]
		[DisplayName( "Amplitude X" )]
		[ValueRange(0.0f, 20.0f)]
		[Editor( "Gde.Editors.NumberEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
			   "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" )]
		public float PosAmplitudeX
		{
			get { return animPosAmplitudeX_; }
            // Zero is the lowest stored amplitude and pins this axis to its initial coordinate. A
            // negative amplitude would only invert the wave.
            set { animPosAmplitudeX_ = Math.Max(value, 0); }

        }

		[Category("Position Anim")]
		[DisplayName( "Amplitude Y" )]
		[ValueRange(0.0f, 20.0f)]
		[Editor( "Gde.Editors.NumberEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
			   "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" )]
		public float PosAmplitudeY
		{
			get { return animPosAmplitudeY_; }
			set { animPosAmplitudeY_ = Math.Max(value, 0); ;}
		}

		[Category("Position Anim")]
		[DisplayName( "Amplitude Z" )]
		[ValueRange(0.0f, 20.0f)]
		[Editor( "Gde.Editors.NumberEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
			   "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" )]
		public float PosAmplitudeZ
		{
			get { return animPosAmplitudeZ_; }
			set { animPosAmplitudeZ_ = Math.Max(value, 0); ;}
		}

		[Category("Position Anim")]
		[DisplayName( "Speed X" )]
		[ValueRange(0.0f, 5.0f)]
		[Editor( "Gde.Editors.NumberEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
			   "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" )]
		public float PosSpeedX
		{
			get { return animPosSpeedX_; }
			// With speed zero, sin(0·t) stays zero, so this axis never leaves its start value
			// whatever the amplitude.
			set { animPosSpeedX_ = Math.Max(value, 0); ;}
		}

		[Category("Position Anim")]
		[DisplayName( "Speed Y" )]
		[ValueRange(0.0f, 5.0f)]
		[Editor( "Gde.Editors.NumberEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
			   "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" )]
		public float PosSpeedY
		{
			get { return animPosSpeedY_; }
			set { animPosSpeedY_ = Math.Max(value, 0); ;}
		}

		[Category("Position Anim")]
		[DisplayName( "Speed Z" )]
		[ValueRange(0.0f, 5.0f)]
		[Editor( "Gde.Editors.NumberEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
			   "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" )]
		public float PosSpeedZ
		{
			get { return animPosSpeedZ_; }
			set { animPosSpeedZ_ = Math.Max(value, 0); ;}
		}

		[Category("Rotation Anim")]
		[DisplayName( "Enabled" )]
		[Editor( "Gde.Editors.BooleanEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
			   "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" )]
		public bool RotAnimEnabled
		{
			get { return animRotEnabled_; }
			set { animRotEnabled_ = value; }
		}

		[Category("Rotation Anim")]
		[DisplayName( "Linear X" )]
		[Editor( "Gde.Editors.BooleanEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
			   "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" )]
		public bool RotAnimLinearX
		{
			get { return animRotLinearX_; }
			// Read on every update, so toggling it takes effect on the next frame. The switch
			// jumps straight from the sine offset to the linear angle, with no blending.
			set { animRotLinearX_ = value;}
		}

		[Category("Rotation Anim")]
		[DisplayName( "Linear Y" )]
		[Editor( "Gde.Editors.BooleanEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
			   "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" )]
		public bool RotAnimLinearY
		{
			get { return animRotLinearY_; }
			set { animRotLinearY_ = value; }
		}

		[Category("Rotation Anim")]
		[DisplayName( "Linear Z" )]
		[Editor( "Gde.Editors.BooleanEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
			   "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" )]
		public bool RotAnimLinearZ
		{
			get { return animRotLinearZ_; }
			set { animRotLinearZ_ = value; }
		}

		[Category("Rotation Anim")]
		[DisplayName( "Amplitude X" )]
		[ValueRange(0.0f, 3.1415927f)]
		[TypeConverter( typeof( DegreeConverter ) )]
		[Editor( "Gde.Editors.NumberEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
			   "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" )]
		[RightAngle]
		public float RotAmplitudeX
		{
			get { return animRotAmplitudeX_; }
			// Clamped like the position amplitudes. Zero keeps this axis at its initial angle
			// unless linear mode is on.
			set { animRotAmplitudeX_ = Math.Max(value, 0); ;}
		}

		[Category("Rotation Anim")]
		[DisplayName( "Amplitude Y" )]
		[ValueRange(0.0f, 3.1415927f)]
		[TypeConverter( typeof( DegreeConverter ) )]
		[Editor( "Gde.Editors.NumberEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
			   "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" )]
		[RightAngle]
		public float RotAmplitudeY
		{
			get { return animRotAmplitudeY_; }
			set { animRotAmplitudeY_ = Math.Max(value, 0); ;}
		}

		[Category("Rotation Anim")]
		[DisplayName( "Amplitude Z" )]
		[ValueRange(0.0f, 3.1415927f)]
		[TypeConverter( typeof( DegreeConverter ) )]
		[Editor( "Gde.Editors.NumberEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
			   "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" )]
		[RightAngle]
		public float RotAmplitudeZ
		{
			get { return animRotAmplitudeZ_; }
			set { animRotAmplitudeZ_ = Math.Max(value, 0); ;}
		}

		[Category("Rotation Anim")]
		[DisplayName( "Speed X" )]
		[ValueRange(0.0f, 5.0f)]
		[Editor( "Gde.Editors.NumberEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
			   "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" )]
		public float RotSpeedX
		{
			get { return animRotSpeedX_; }
			// Serves as the oscillation frequency, or as the turn rate per timer unit when
			// RotAnimLinearX is set.
			set { animRotSpeedX_ = Math.Max(value, 0); ;}
		}

		[Category("Rotation Anim")]
		[DisplayName( "Speed Y" )]
		[ValueRange(0.0f, 5.0f)]
		[Editor( "Gde.Editors.NumberEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
			   "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" )]
		public float RotSpeedY
		{
			get { return animRotSpeedY_; }
            set { animRotSpeedY_ = Math.Max(value, 0); ;}
		}

		[Category("Rotation Anim")]
		[DisplayName( "Speed Z" )]
		[ValueRange(0.0f, 5.0f)]
		[Editor( "Gde.Editors.NumberEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
			   "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" )]
		public float RotSpeedZ
		{
			get { return animRotSpeedZ_; }
            set { animRotSpeedZ_ = Math.Max(value, 0); ;}
		}
		#endregion

		#region Component Overrides

		/// <summary>
		/// Called to load the component, which happens right after all components have been created.
		/// Override to load objects and content.
		/// </summary>
		/// <param name="e">Event arguments. Is never null.</param>
		protected override void OnLoad( LoadEventArgs e )
		{
			// The pose is read after the base load, so the placement the object loaded with
			// becomes the center of the motion.
			base.OnLoad( e );

			initialPosition_ = GameObject.Position;
            initialRotation_ = GameObject.LocalRotation;
        }

		/// <summary>
		/// Called to start the component, which happens after all components have been loaded.
		/// Override to initialize objects.
		/// </summary>
		/// <param name="e">Event arguments. Is never null.</param>
		protected override void OnStart( StartEventArgs e )
		{
			base.OnStart( e );

			// Starting from the offset instead of zero shifts the phase of all six waves at once.
			timer_ = animTimeOffset_;
		}

		/// <summary>
		/// Called every time the component updates
		/// </summary>
		/// <param name="e">Event arguments. Is never null.</param>
		protected override void OnUpdate( UpdateEventArgs e )
		{
			// The pause check runs before base.OnUpdate, so a paused game skips the base update as
			// well as the animation. A missing level manager counts as not paused.
			LevelManager lvlManager = GameWorld.Components.TryGetItemOfType<LevelManager>();
			if (lvlManager != null && lvlManager.IsGamePaused)
			{
				return;
			}
            base.OnUpdate(e);

			if (isPassive_ == true)
			{
				//don't update if passive
				return;
			}

			// Advancing by each frame's time step ties the motion to elapsed time rather than to
			// the frame count.
			timer_ += e.TimeStep;
			float t = timer_;

			if (animPosEnabled_)
			{
				Vector3 pos = GameObject.Position;
				// Worked example: amplitude 2, speed 1.83 and t = 1 give X = start + 1·sin(1.83) ≈
				// start + 0.967.
				pos.X = initialPosition_.X + (float)(0.5f * animPosAmplitudeX_ * Math.Sin(animPosSpeedX_ * t));
				pos.Y = initialPosition_.Y + (float)(0.5f * animPosAmplitudeY_ * Math.Sin(animPosSpeedY_ * t));
				pos.Z = initialPosition_.Z + (float)(0.5f * animPosAmplitudeZ_ * Math.Sin(animPosSpeedZ_ * t));
				GameObject.Position = pos;
			}

			if (animRotEnabled_)
			{
				// Each axis picks linear or oscillating mode independently, so one axis can spin
				// while the others wobble.
				Euler rot = GameObject.LocalRotation;

				if (animRotLinearX_)
				{
					// Unbounded growth: speed 1.83 after t = 10 adds 18.3 to the initial X angle.
					rot.X = initialRotation_.X + animRotSpeedX_ * t;
				}
				else
				{
					rot.X = initialRotation_.X + (float)(0.5f * animRotAmplitudeX_ * Math.Sin(animRotSpeedX_ * t));
				}
				if (animRotLinearY_)
				{
					rot.Y = initialRotation_.Y + animRotSpeedY_ * t;
				}
				else
				{
					rot.Y = initialRotation_.Y + (float)(0.5f * animRotAmplitudeY_ * Math.Sin(animRotSpeedY_ * t));
				}
				if (animRotLinearZ_)
				{
					rot.Z = initialRotation_.Z + animRotSpeedZ_ * t;
				}
				else
				{
					rot.Z = initialRotation_.Z + (float)(0.5f * animRotAmplitudeZ_ * Math.Sin(animRotSpeedZ_ * t));
				}
				GameObject.LocalRotation = rot;
			}
        }
        #endregion


    }



}
