using System;
using Engine.Graphics;
using Engine.Framework;
using Engine.ObjectSystem;
using Engine.Math;
using ComponentModelExt = System.ComponentModel;

namespace GartaLix.ObjectSystem.Fx
{
	/// <summary>
	/// Base class for FxObject instances.
	/// </summary>
	public class FxInstance
	{
		/// <summary>		
		/// SpatialObject name. Base class for FxInstance.
		/// </summary>
		private string spatialObjectName_;

		/// <summary>		
		/// SpatialObject used by the FxInstance
		/// </summary>
		private Engine.Graphics.SpatialObject spatialObject_;

		/// <summary>
		/// Is FxInstance in the ON state (i.e. does it emit)
		/// </summary>
		private bool on_ = false;
		
        /// <summary>
        /// True between Start and Stop. Start and Stop check it so OnStart and OnStop don't run
        /// twice in a row through them.
        /// </summary>
        private bool started_ = false;

		private GameWorld gameWorld_;
		private GameObject gameObject_;
		private RiggedObject riggedObject_;

		/// <summary>
		/// Scale threshold above which fx will turn on
		/// </summary>
		public static readonly float SCALE_THRESHOLD_TURN_ON = 0.55f;

		/// <summary>
		/// Scale threshold below which fx will turn off
		/// </summary>
		public static readonly float SCALE_THRESHOLD_TURN_OFF = 0.45f;

		/// <summary>
		/// World object lives in.
		/// </summary>
		protected GameWorld GameWorld
		{
			get { return gameWorld_; }
		}

		/// <summary>
		/// GameObject instance attached to.
		/// </summary>
		protected GameObject GameObject
		{
			get { return gameObject_; }
		}

		/// <summary>
		/// RiggedObject instance attached to.
		/// </summary>
		protected RiggedObject RiggedObject
		{
			get { return riggedObject_; }
		}

		internal virtual void UpdateParameters() { }


        internal virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only references are dropped here; OnStop is not called.
                spatialObjectName_ = null;
                spatialObject_ = null;
            }
        }

		/// <summary>
		/// Set/Get SpatialObject name.
		/// </summary>
		[ComponentModelExt.DisplayName("SpatialObject"), ComponentModelExt.Category("Source")]
		public string SpatialObjectName
		{
			get { return spatialObjectName_; }
			set
			{
				if (spatialObjectName_ != value)
				{
					spatialObjectName_ = value;
					RefreshSpatialObject();
					UpdateTransformAndVelocity();
				}
			}
		}

		/// <summary>
		/// Enable/disable particle effect.
		/// </summary>
		[ComponentModelExt.Editor("Gde.Editors.BooleanEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[ComponentModelExt.Category("Emission")]		
		public bool TurnedOn
		{
			get { return on_; }
			set
			{
				// Turning off stops the effect at once. Turning on only sets the flag, and
				// OnUpdate starts the effect on its next call.
				on_ = value;
				if (!on_) Stop();
			}
		}

		/// <summary>
		/// Turns on particle effect.
        /// Forces the particle effect to turn ON, an auto turn on could be done when
        /// object scale threshold will be fulfilled <see cref="FxInstance.SCALE_THRESHOLD_TURN_ON"/>.
		/// </summary>
		public void TurnOn()
		{
			TurnedOn = true;
		}

		/// <summary>
		/// Turns off particle effect.
        /// Forces the particle effect to turn OFF - automatic turn off could be done also when
        /// object scale threshold will be fulfilled <see cref="FxInstance.SCALE_THRESHOLD_TURN_OFF"/>.
		/// </summary>
		public void TurnOff()
		{
			TurnedOn = false;
		}

		/// <summary>
		/// FxInstance update procedure.
		/// </summary>
		/// <param name="e">Event arguments for the FrameLoop's Update event.</param>
		internal virtual void OnUpdate(UpdateEventArgs e)
		{
            // Visibility and scale may change TurnedOn first, so a newly turned-on effect starts
            // in this same update.
            UpdateTurnOnByScale();

            if (on_ && !started_) Start();
			UpdateTransformAndVelocity();
		}


        /// <summary>
		/// Checks if the parent object is visible.
		/// </summary>
		/// <returns>
        /// If is the GameObject return its visibility state, otherwise checks if the RiggedObject is visible and has an owner.
        /// </returns>
        protected bool IsParentVisible()
		{
			// A GameObject with no MeshRenderer counts as visible. A RiggedObject also needs an
			// owner.
			if (IsUsingGameObject()) return GameObject.MeshRenderer == null || GameObject.MeshRenderer.Visible;
			return RiggedObject.Visible && RiggedObject.HasOwner;
		}

		/// <summary>
		/// Retrieves dissolve from parent object (maximum is used when multiple geometric objects are used).
		/// </summary>
		/// <returns>Dissolve value.</returns>
		protected float GetDissolveFromParent()
		{
			if (IsUsingGameObject())
			{
				// No renderer means no dissolve (0). A hidden renderer means fully dissolved (1).
				if (GameObject.MeshRenderer == null)
					return 0.0f;

				if (!GameObject.MeshRenderer.Visible)
					return 1.0f;

				return GameObject.MeshRenderer.Dissolve;
			}

			if (!RiggedObject.Visible)
				return 1.0f;

			return RiggedObject.Dissolve;
		}

		/// <summary>
		/// Update turn on based on scaling.
		/// FxInstance is turned off if its emitter's scale is close to zero.
		/// </summary>
		internal void UpdateTurnOnByScale()
		{
			// Does nothing until RefreshSpatialObject has found an object, that is, after
			// SpatialObjectName has been set.
			if (spatialObject_ == null) return;

			// A hidden parent always turns the effect off, whatever the scale.
			bool ok = IsParentVisible();
			bool newTurnOn = ok;

			if (ok)
			{
				float scaleX = spatialObject_.Transformation.ScaleComponent.X;

				// The gap between the two thresholds gives hysteresis. A scale X of 0.5 keeps the
				// current state, so a scale hovering near one threshold won't toggle every frame.
				// Only the X component is tested.
				if (scaleX > SCALE_THRESHOLD_TURN_ON) newTurnOn = true;
				else if (scaleX < SCALE_THRESHOLD_TURN_OFF) newTurnOn = false;
				else return;
			}

			TurnedOn = newTurnOn;
		}

		/// <summary>
		/// Update transformation and velocity of emitter.
		/// </summary>
		internal virtual void UpdateTransformAndVelocity()
		{
		}

        /// <summary>
		/// Finds SpatialObject with a given name.
		/// </summary>
		/// <param name="name">SpatialObject's name.</param>
		/// <returns>Found SpatialObject or root's SpatialObject if there is no such with given name</returns>
        private SpatialObject FindSpatialObject(string name)
        {
            // Rigged objects look up joints by name with no fallback. A GameObject falls back to
            // its own SpatialObject for an empty or unknown name.
            if (gameObject_ == null) return riggedObject_.Joints.FindByName(name);

            if (!string.IsNullOrEmpty(name) && gameObject_.SpatialComponent != null)
            {
                SpatialObject spatialObject = gameObject_.SpatialComponent.FindAggregatedObjectByName(name);
                if (spatialObject != null)
                    return spatialObject;
            }

            return gameObject_.SpatialObject;
        }

		/// <summary>
		/// Sets reference to SpatialObject emitter.
		/// </summary>
		internal virtual void RefreshSpatialObject()
		{
            spatialObject_ = FindSpatialObject(spatialObjectName_);
        }

		/// <summary>
		/// Gets reference to SpatialObject emitter.
		/// </summary>
		/// <returns>Found SpatialObject.</returns>
		protected SpatialObject GetSpatialObject()
		{
			return spatialObject_;
		}

		/// <summary>
		/// Initializes FxInstance.
		/// </summary>
		/// <param name="gameWorld">Handled world.</param>
		/// <param name="gameObject">GameObject to use.</param>
		internal virtual void Initialize(GameWorld gameWorld, GameObject gameObject)
		{
			// After either overload exactly one of gameObject_ and riggedObject_ is set.
			// IsUsingGameObject and every branch on it rely on this.
			gameWorld_ = gameWorld;
			gameObject_ = gameObject;
			riggedObject_ = null;
		}

		/// <summary>
		/// Initializes FxInstance. GameObject is null THEN use RiggedObject.
		/// </summary>
		/// <param name="gameWorld">Handled world.</param>
		/// <param name="riggedObject">RiggedObject to use.</param>
		internal virtual void Initialize(GameWorld gameWorld, RiggedObject riggedObject)
		{
			gameWorld_ = gameWorld;
			gameObject_ = null;
			riggedObject_ = riggedObject;
		}

		/// <summary>
		/// Checks if GameObject is used.
		/// </summary>
		/// <returns>
		/// Returns true if is used else false.
		/// </returns>
		protected bool IsUsingGameObject()
		{
			return gameObject_ != null;
		}

		/// <summary>
		/// Starts particle effect.
		/// </summary>
		private void Start()
		{
			if (started_) return;
			started_ = true;
			OnStart();
		}

		/// <summary>
		/// Stops particle effect.
		/// </summary>
		protected void Stop()
		{
			if (!started_) return;
			started_ = false;
			OnStop();
		}


		/// <summary>
		/// Called when GameObject is started.
		/// </summary>
		protected virtual void OnStart()
		{
		}


		/// <summary>
		/// Called when GameObject is stopped.
		/// </summary>
		protected virtual void OnStop()
		{
		}


		/// <summary>
		/// Cleans up the object.
		/// </summary>
		internal virtual void CleanUp()
		{
            // Resetting started_ lets the next OnUpdate call Start again while TurnedOn is still
            // true.
            started_ = false;
		}

		/// <summary>
		/// Turns on/off the effect.
		/// </summary>
		/// <param name="turnOn">New state of the TurnedOn property</param>
		internal virtual void TurnOnOffForEditor(bool turnOn)
		{
			TurnedOn = turnOn;

			// OnStart and OnStop are called directly, regardless of started_, which this leaves
			// unchanged.
			if (turnOn) OnStart();
			else OnStop();
		}

		/// <summary>
		/// Called by GUI when the TurnOn property needs updating.
		/// </summary>
		internal virtual void ForceUpdateTurnOnOff()
		{
			UpdateTurnOnByScale();
		}
	}
}
