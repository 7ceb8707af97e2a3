/*
 * Turns joint names on a rigged object into effect instances and forwards lifecycle calls to all
 * of them. ParseJointsNames reads each joint name. For the fx, trail and light kinds it builds a
 * particle emitter, trail or light holder bound to that joint by its full name and adds it to one
 * list. The other internal methods loop over that list in insertion order, forwarding refresh,
 * transform, update, cleanup, on/off and disposal calls. Only Dispose empties the list.
 */
using System;
using System.Collections.Generic;
using Engine.Graphics;
using Engine.ObjectSystem;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Templates;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.Fx
{
    public class FxBinderRaw
    {
        /// <summary>
        /// Holds every instance created by the Add methods; it grows during parsing and is cleared
        /// only in Dispose.
        /// </summary>
        List<FxInstance> fxInstances_ = new List<FxInstance>();

        /// <summary>
        /// Appends to fxInstances_ without clearing it, so a second call on the same joints adds a
        /// second set of instances. The debug flag turns parsing off entirely.
        /// </summary>
        internal void ParseJointsNames(GameWorld world, RiggedObject riggedObj, GameObject go)
        {
            if (GlobalConfig.DEBUG_NO_FX_BINDER) return;

            char[] sep = new char[] { ';' };
            char[] sep2 = new char[] { ':' };

            foreach (Joint joint in riggedObj.Joints)
            {
                string name = joint.Name;
                // Example: "arm;fx:sparks" splits into ["arm", "fx:sparks"], then the second token
                // splits into ["fx", "sparks"], giving AddMultiEmitter("sparks", "arm;fx:sparks").
                // Empty entries are dropped, so ";fx:sparks" yields one token and is skipped,
                // while "arm;;fx:sparks" still works; tokens after the second are ignored.
                string[] firstSplit = name.Split(sep, StringSplitOptions.RemoveEmptyEntries);
                if (firstSplit.Length >= 2)
                {
                    string secondTag = firstSplit[1];

                    string[] secondSplit = secondTag.Split(sep2, StringSplitOptions.RemoveEmptyEntries);
                    if (secondSplit.Length >= 2)
                    {
                        string firstEl = secondSplit[0];
                        string secondEl = secondSplit[1];

                        // The kind match is exact and case-sensitive; any other kind adds nothing.
                        if (firstEl == "fx")
                        {
                            // The full joint name, not the short effect name, becomes the spatial
                            // object name the instance binds to.
                            AddMultiEmitter(secondEl, name, world, riggedObj, go);
                        }
                        else if (firstEl == "trail")
                        {
                            AddTrailInstance(secondEl, name, world, riggedObj, go);
                        }
                        else if (firstEl == "light")
                        {
                            AddLightHolder(secondEl, name, world, riggedObj, go);
                        }
                    } 
                }
            }
        }

        /// <summary>
        /// Needs at least one of go and riggedObj; when both are given, the game object wins. An
        /// emitter name the world does not know is reported on the console and skipped, with no
        /// exception.
        /// </summary>
        private void AddMultiEmitter(string emitterName, string spatialObjectName,
            GameWorld world, RiggedObject riggedObj, GameObject go)
        {
            if (go == null && riggedObj == null)
            {
                Console.WriteLine("WARNING: [FxBinder] AddMultiEmitter() failed. " + emitterName);
                return;
            }

            bool emitterOk = MultiParticleEmitter.CheckIfParticleExists(world, emitterName);
            if (!emitterOk)
            {
                string culpritsName = (go != null) ? go.Name : riggedObj.Name;
                Console.WriteLine("WARNING: [FxBinder] Particle emitter not defined: " + emitterName
                    + ", object: "+culpritsName);
                return;
            }
            MultiParticleEmitter e = new MultiParticleEmitter();
            if (go == null)
            {
                e.Initialize(world, riggedObj);
            }
            else
            {
                e.Initialize(world, go);
            }
            e.EmitterName = emitterName;
            e.SpatialObjectName = spatialObjectName;
            e.InheritVelocity = false;
            fxInstances_.Add(e);
        }

        private void AddTrailInstance(string templateName, string spatialObjectName,
            GameWorld world, RiggedObject riggedObj, GameObject go)
        {

            // Returns silently while templates are not loaded; an unknown template name is
            // reported and skipped.
            if (!GameModel.TemplatesLoaded()) return;
            TemplateTrail tt = GameModel.FindTemplate<TemplateTrail>(templateName);
            if (tt == null)
            {
                Console.WriteLine("WARNING: [FxBinder] template not defined: " + templateName);
                return;
            }
            // The instance is built before the object check, so if both go and riggedObj are null
            // it is created and then dropped without being added.
            TrailInstance e = new TrailInstance(tt);


            if (go == null)
            {
                if (riggedObj == null)
                {
                    Console.WriteLine("WARNING: [FxBinder] AddTrailInstance() failed. " + templateName);
                    return;
                }
                e.Initialize(world, riggedObj);
            }
            else
            {
                e.Initialize(world, go);
            }
            e.SpatialObjectName = spatialObjectName;
            fxInstances_.Add(e);
        }

        /// <summary>
        /// Follows the same flow as AddTrailInstance, using a light template and a LightHolder
        /// instance.
        /// </summary>
        private void AddLightHolder(string templateName, string spatialObjectName,
            GameWorld world, RiggedObject riggedObj, GameObject go)
        {
            if (!GameModel.TemplatesLoaded()) return;
            TemplateLight tl = GameModel.FindTemplate<TemplateLight>(templateName);
            if (tl == null)
            {
                Console.WriteLine("WARNING: [FxBinder] template not defined: " + templateName);
                return;
            }
            LightHolder e = new LightHolder(tl);

            if (go == null)
            {
                if (riggedObj == null)
                {
                    Console.WriteLine("WARNING: [FxBinder] AddTrailInstance() failed. " + templateName);
                    return;
                }
                e.Initialize(world, riggedObj);
            }
            else
            {
                e.Initialize(world, go);
            }
            e.SpatialObjectName = spatialObjectName;
            fxInstances_.Add(e);
        }

        /// <summary>
        /// Disposes each instance and then clears the list, so every later call forwarded through
        /// this object does nothing until joints are parsed again.
        /// </summary>
        internal void Dispose(bool disposing)
        {
            foreach (FxInstance instance in fxInstances_)
            {
                instance.Dispose(disposing);
            }
            fxInstances_.Clear();
        }
 
        internal void RefreshAllReferences()
        {
            foreach (FxInstance fxInstance in fxInstances_)
            {
                fxInstance.RefreshSpatialObject();
            }
        }

        internal void UpdateTransformAndVelocity()
        {
            foreach (FxInstance fxInstance in fxInstances_)
            {
                fxInstance.UpdateTransformAndVelocity();
            }
        }

        /// <summary>
        /// Unlike Dispose, this keeps the instances in the list, so they still receive later
        /// refresh and update calls.
        /// </summary>
        internal void CleanUp()
        {
            foreach (FxInstance fxInstance in fxInstances_)
            {
                fxInstance.CleanUp();
            }
        }

        internal void OnUpdate(Engine.Framework.UpdateEventArgs e)
        {
            foreach (FxInstance fxInstance in fxInstances_)
            {
                fxInstance.OnUpdate(e);
            }
        }

        internal void ForceUpdateTurnOnOff()
        {
            foreach (FxInstance fxInstance in fxInstances_)
            {
                fxInstance.ForceUpdateTurnOnOff();
            }
        }

      

    }
}
