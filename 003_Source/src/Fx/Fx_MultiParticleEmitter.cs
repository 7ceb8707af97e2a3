/*
 * Plays a named particle emitter, or every emitter of a named emitter group, as copies owned by
 * this effect. When the base effect starts, OnStart clones the template into a private list and
 * registers the clones with the world particle system. It then places them on the parent object
 * and starts them. OnStop stops the clones but keeps them, and CleanUp removes and disposes them
 * so the next start clones again. Changing the name, offset or velocity inheritance updates the
 * clones as needed.
 */
using System;
using System.Collections.Generic;
using Engine.Graphics;
using Engine.Framework;
using Engine.ObjectSystem;
using Engine.Math;
using ComponentModelExt = System.ComponentModel;

namespace GartaLix.ObjectSystem.Fx
{
    /// <summary>
    /// Multi particle emitter effect.
    /// </summary>
    public class MultiParticleEmitter : FxInstance
    {
        /// <summary>
        /// When true, clones take the game object's velocity. When false, UpdateVelocity gives them
        /// zero.
        /// </summary>
        private bool inheritVelocity_ = true;

        /// <summary>
        /// This lazily created static empty list is shared by every instance and is returned by
        /// Emitters when no clones exist.
        /// </summary>
        private static List<Emitter> emptyEmitters_;

        private string emitterName_;
        private List<Emitter> emitters_;
        /// <summary>
        /// This is the emitter's local translation, relative to the spatial object or the parent
        /// transform.
        /// </summary>
        private Vector3 offset_;

        /// <summary>
        /// Cleans the emitter up.
        /// </summary>
        internal override void Dispose(bool disposing)
        {
            // CleanUp has to run while emitters_ still holds the clones so it can remove and
            // dispose them. The base then drops the spatial object.
            if (disposing)
            {
                CleanUp();

                emitterName_ = null;
                emitters_ = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Set/Get ParticleEmitter name.
        /// </summary>
        public string EmitterName
        {
            get { return emitterName_; }
            set
            {
                // A new name drops the current clones. Because emitters_ becomes null, the next
                // OnStart clones the new template, and the base start flag is reset so the effect
                // can start again.
                if (emitterName_ != value)
                {
                    CleanUp();
                    emitterName_ = value;
                }
            }
        }

        /// <summary>
        /// Retrieves list of cloned emitters.
        /// </summary>
        /// <returns>
        /// List of cloned emitters
        /// </returns>
        [ComponentModelExt.Browsable(false), NonSerializable]
        public IEnumerable<Emitter> Emitters
        {
            get
            {
                // Callers always get a sequence, never null.
                if (emitters_ == null)
                {
                    if (emptyEmitters_ == null)
                        emptyEmitters_ = new List<Emitter>();

                    return emptyEmitters_;
                }

                return emitters_;
            }
        }

        /// <summary>
        /// Local emitter offset.
        /// </summary>
        [ComponentModelExt.Category("Source")]
        public Vector3 Offset
        {
            get { return offset_; }
            set
            {
                if (offset_ != value)
                {
                    offset_ = value;
                    UpdateTransformAndVelocity();
                }
            }
        }

        /// <summary>
        /// Enable/disable velocity inheritance.
        /// </summary>
        [ComponentModelExt.Editor("Gde.Editors.BooleanEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
             "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [ComponentModelExt.Category("Source")]
        public bool InheritVelocity
        {
            get
            {
                return inheritVelocity_;
            }
            set
            {
                // Turning this off immediately writes zero velocity to every clone. This works
                // only in game object mode.
                if (inheritVelocity_ != value)
                {
                    inheritVelocity_ = value;
                    UpdateVelocity();
                }
            }
        }

        /// <summary>
        /// Retrieves if at least one emitter is alive.
        /// </summary>
        [NonSerializable, ComponentModelExt.Browsable(false)]
        public bool IsActive
        {
            get
            {
                // This is true if any clone reports active, and false when there are no clones.
                if (emitters_ != null)
                {
                    foreach (Emitter emitter in emitters_)
                        if (emitter.IsActive)
                            return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Resets to default state.
        /// </summary>
        public void Reset()
        {
            if (emitters_ != null)
                foreach (Emitter emitter in emitters_)
                    emitter.Reset();
        }

        /// <summary>
        /// Checks if an emitter or an emitter group with a given name exists.
        /// </summary>
        /// <param name="world">GameWorld instance.</param>
        /// <param name="name">ParticleEmitter name.</param>
        /// <returns>
        /// Returns true if such an emitter or emitter group exists.
        /// </returns>
        public static bool CheckIfParticleExists(GameWorld world, string name)
        {
            // A single emitter with the name wins over an emitter group of the same name.
            Emitter em = world.ParticleSystem.Emitters.TryGetNamedItem(name);
            if (em != null) return true;

            EmitterGroup emGroup = world.ParticleSystem.EmitterGroups.TryGetNamedItem(name);
            if (emGroup != null) return true;

            return false;
        }

        /// <summary>
        /// Cloning happens only when emitters_ is null, so a start after a stop reuses the existing
        /// clones. An empty name or a missing world or particle system leaves an empty list, and no
        /// new lookup happens until CleanUp clears it.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();

            if (emitters_ == null)
            {
                emitters_ = new List<Emitter>();

                if (!string.IsNullOrEmpty(emitterName_) &&
                    GameWorld != null &&
                    GameWorld.ParticleSystem != null)
                {
                    string emName = emitterName_;

                    Emitter em = GameWorld.ParticleSystem.Emitters.TryGetNamedItem(emName);
                    if (em != null)
                    {
                        Emitter emInst = em.Clone() as Emitter;
                        // The clone is detached from its template's group. It is added to the
                        // particle system so that it gains the owner that CleanUp later removes it
                        // from.
                        emInst.GroupName = null;

                        emitters_.Add(emInst);
                        GameWorld.ParticleSystem.Emitters.Add(emInst);
                    }
                    else
                    {
                        EmitterGroup emGroup = GameWorld.ParticleSystem.EmitterGroups.TryGetNamedItem(emName);
                        if (emGroup != null)
                            foreach (Emitter emm in emGroup.Emitters)
                            {
                                Emitter emInst = emm.Clone() as Emitter;
                                emInst.GroupName = null;

                                emitters_.Add(emInst);
                                GameWorld.ParticleSystem.Emitters.Add(emInst);
                            }
                    }
                }
            }

            // Clones are placed before they start, so the first particles come from the right
            // spot.
            UpdateTransformAndVelocity();

            if (emitters_ != null)
                foreach (Emitter emitter in emitters_)
                    emitter.Start();
        }

        protected override void OnStop()
        {
            base.OnStop();

            // Clones stay allocated after a stop, so IsActive may still report particles that are
            // alive.
            if (emitters_ != null)
                foreach (Emitter emitter in emitters_)
                    emitter.Stop();
        }

        internal override void UpdateTransformAndVelocity()
        {
            base.UpdateTransformAndVelocity();

            // A rigged object with no owner leaves the clones exactly where they were.
            if (RiggedObject != null && !RiggedObject.HasOwner)
                return;

            AffineTransform transformation = IsUsingGameObject() ? GameObject.Transformation :
                                     RiggedObject.Transformation;

            if (emitters_ != null)
            {
                SpatialObject spatialObject = GetSpatialObject();

                foreach (Emitter emitter in emitters_)
                {
                    emitter.Parent = spatialObject;
                    // With a spatial object as parent, only the local offset is applied. Without
                    // one, the owner's world transform is used, with the offset translation
                    // concatenated in front of it when the offset is non-zero.
                    emitter.Transformation = (spatialObject != null ?
                                               AffineTransform.Translation(offset_) :
                                               offset_ != Vector3.Zero ? AffineTransform.Concat(AffineTransform.Translation(offset_),
                                                                      transformation) : transformation);
                }

                if (inheritVelocity_)
                    UpdateVelocity();
            }
        }

        private void UpdateVelocity()
        {
            // With only a rigged object there is no velocity source, so clone velocities are left
            // as they are.
            if (emitters_ != null)
                if (GameObject != null)
                    foreach (Emitter emitter in emitters_)
                        emitter.Velocity = inheritVelocity_ ? GameObject.Velocity : Vector3.Zero;
        }

        internal override void CleanUp()
        {
            base.CleanUp();

            if (emitters_ != null)
            {
                foreach (Emitter emitter in emitters_)
                {
                    // Each clone is taken out of its owning particle system before it is disposed.
                    // Setting emitters_ to null then makes the next OnStart clone again.
                    if (emitter.HasOwner) emitter.Owner.Emitters.Remove(emitter);
                    emitter.Dispose();
                }

                emitters_.Clear();
                emitters_ = null;
            }
        }
    }
}
