/*
 * Pools reusable visual effects and moves each one through a four-state machine: inactive, then a
 * show animation, a loop, a hide animation, and back to inactive. VfxPool builds a fixed number of
 * VfxInstance objects from one definition, hands out the first inactive one, and updates only the
 * active ones each frame. An instance renders either through a GameObject with a rigged mesh
 * renderer or through a raw RiggedObject that is added to the scene, and nearly every method
 * branches on the definition's UseGameObject flag. PlayOnce needs a successful Initialize first.
 * Entering the show state marks the instance active, and entering the inactive state releases the
 * effect and clears that flag.
 */
using Engine.Framework;
using Engine.Graphics;
using Engine.Math;
using Engine.ObjectSystem;
using System;
using System.Collections.Generic;
using System.Linq;
using GartaLix.ObjectSystem.AnimationUtils;
using GartaLix.ObjectSystem.Fx;
using GartaLix.ObjectSystem.Model.Vfx;
using GartaLix.ObjectSystem.StateMachines;

namespace GartaLix.ObjectSystem.Utils
{
    public class VfxFsm : Fsm
    {
        public VfxFsm(VfxInstance vfxInstance)
        {
            // All four states share one VfxInstance and read its definition and animation
            // controllers. Each state declares its outgoing transitions in its own constructor,
            // and every state is added before PrepareConnections is called.
            AddState(new StateInactive(vfxInstance));
            AddState(new StateShow(vfxInstance));
            AddState(new StateLoop(vfxInstance));
            AddState(new StateHide(vfxInstance));
            PrepareConnections();

            // If entering StateInactive runs its OnEnter here, SafeReleaseEffect dereferences the
            // rendering object. That works because VfxInstance builds this machine last in
            // Initialize, after the object and controllers exist.
            SetState<StateInactive>();
        }

        internal override void OnUpdate(UpdateEventArgs e)
        {
            base.OnUpdate(e);
        }

        /// <summary>
        /// Base for the four states. It only stores the shared instance that their enter, update
        /// and leave hooks act on.
        /// </summary>
        public abstract class VfxFsmState : FsmState
        {
            protected VfxInstance VfxInstance;

            public VfxFsmState(VfxInstance vfxInstance)
            {
                this.VfxInstance = vfxInstance;
            }
        }

        public class StateInactive : VfxFsmState
        {
            public StateInactive(VfxInstance vfxInstance)
                : base(vfxInstance)
            {
            }

            /// <summary>
            /// Reached at construction, from StopImmediately, and when the hide animation ends.
            /// Clearing the active flag hands the instance back to the pool: FindInstanceToPlay
            /// picks inactive instances, and VfxPool.Update stops calling UpdateActive on it.
            /// </summary>
            internal override void OnEnter()
            {
                base.OnEnter();

                VfxInstance.SafeReleaseEffect();
                VfxInstance.SetActive(false);
            }
        }

        public class StateShow : VfxFsmState
        {
            public StateShow(VfxInstance vfxInstance)
                : base(vfxInstance)
            {
                // Moves to the loop state when there is no show controller, or when the show
                // controller's normalized play-once time is at or below AppearToLoopBlendFactor.
                // For example, with a factor of 0.2, the transition fires once GetPlayOnceTime01
                // reports 0.2 or less.
                TransitionCondition CondFinishedAnimShow = new TransitionCondition(() =>
                {
                    if (vfxInstance.GetAnimCtrlShow() == null)
                        return true;

                    if (vfxInstance.GetAnimCtrlShow().GetPlayOnceTime01() <= vfxInstance.GetDefinition().AppearToLoopBlendFactor)
                        return true;

                    return false;
                });

                AddTransition<StateLoop>(new FsmTransition(CondFinishedAnimShow));
            }

            internal override void OnEnter()
            {
                base.OnEnter();

                // Setting the flag here makes VfxPool.Update start calling UpdateActive, which in
                // turn drives this machine every frame.
                VfxInstance.SetActive(true);

                if (VfxInstance.GetAnimCtrlShow() != null)
                    VfxInstance.GetAnimCtrlShow().PlayOnce(VfxInstance.GetWorld());
            }

            internal override void OnUpdate(UpdateEventArgs e)
            {
                base.OnUpdate(e);

                if (VfxInstance.GetDefinition().DissolveEnabled)
                {
                    if (VfxInstance.GetAnimCtrlShow() != null)
                    {
                        // Maps the show progress to a weight using the fade-in factor, then
                        // inverts it for the dissolve. For example, a mapped weight of 0.25 yields
                        // a dissolve of 0.75. PlayOnce sets the dissolve to 1 before this state is
                        // entered.
                        float mappedTime = AnimationHelpers.MapTimeToWeight(VfxInstance.GetAnimCtrlShow().GetPlayOnceTime01(), VfxInstance.GetDefinition().DissolveFactorFadeIn, 0);
                        float dissolveMapped = 1.0f - mappedTime;

                        VfxInstance.SetDissolve(dissolveMapped);
                    }
                }
            }
        }


        public class StateLoop : VfxFsmState
        {
            public StateLoop(VfxInstance vfxInstance)
                : base(vfxInstance)
            {
                // The loop holds until the stop request is set. PlayOnce sets it for non-looped
                // effects, so those pass straight from loop to hide on the first check. Looped
                // effects stay here until SetStopRequest(true) is called.
                TransitionCondition CondFinishedAnimLoop = new TransitionCondition(() =>
                {
                    return VfxInstance.GetStopRequest();
                });

                AddTransition<StateHide>(new FsmTransition(CondFinishedAnimLoop));
            }

            internal override void OnEnter()
            {
                base.OnEnter();

                // The loop animation's weight is 1 only while this state is current; OnLeave puts
                // it back to 0. The dissolve is forced to 0 for the whole loop.
                if (VfxInstance.GetAnimCtrlLoop() != null)
                    VfxInstance.GetAnimCtrlLoop().DynaWeight.SetValue(1);

                if (VfxInstance.GetDefinition().DissolveEnabled)
                    VfxInstance.SetDissolve(0);
            }

            internal override void OnLeave()
            {
                base.OnLeave();

                if (VfxInstance.GetAnimCtrlLoop() != null)
                    VfxInstance.GetAnimCtrlLoop().DynaWeight.SetValue(0);
            }
        }

        public class StateHide : VfxFsmState
        {
            public StateHide(VfxInstance vfxInstance)
                : base(vfxInstance)
            {
                // Moves to inactive when there is no hide controller or when the hide animation is
                // no longer playing once. Either way, the release in StateInactive follows.
                TransitionCondition CondFinishedAnimHide = new TransitionCondition(() =>
                {
                    if (vfxInstance.GetAnimCtrlHide() == null)
                        return true;

                    if (!vfxInstance.GetAnimCtrlHide().IsPlayingOnce())
                        return true;

                    return false;
                });

                AddTransition<StateInactive>(new FsmTransition(CondFinishedAnimHide));
            }

            internal override void OnEnter()
            {
                base.OnEnter();

                if (VfxInstance.GetAnimCtrlHide() != null)
                    VfxInstance.GetAnimCtrlHide().PlayOnce(VfxInstance.GetWorld());
            }

            internal override void OnUpdate(UpdateEventArgs e)
            {
                base.OnUpdate(e);

                if (VfxInstance.GetDefinition().DissolveEnabled)
                {
                    if (VfxInstance.GetAnimCtrlHide() != null)
                    {
                        // Mirrors the show state's mapping, but with the fade-out factor in the
                        // other argument slot. The weight is inverted the same way before
                        // SetDissolve.
                        float mappedTime = AnimationHelpers.MapTimeToWeight(VfxInstance.GetAnimCtrlHide().GetPlayOnceTime01(), 0, VfxInstance.GetDefinition().DissolveFactorFadeOut);
                        float dissolveMapped = 1.0f - mappedTime;
  
                        VfxInstance.SetDissolve(dissolveMapped);
                    }
                }
            }

            internal override void OnLeave()
            {
                base.OnLeave();

                // Leaves the dissolve at 1 when the hide ends, which matches the value PlayOnce
                // sets before the next show.
                if (VfxInstance.GetDefinition().DissolveEnabled)
                    VfxInstance.SetDissolve(1);
            }
        }
    }

    /// <summary>
    /// One pooled effect. It owns either a GameObject (which is added to the world once and only
    /// hidden between uses) or a raw RiggedObject (which is added to the scene on each play and
    /// removed on release), plus three weight animation controllers and the state machine that
    /// sequences them.
    /// </summary>
    public class VfxInstance
    {
        private GameWorld world_;
        private VfxDefinition definition_;

        private GameObject gameObject_;
        private RiggedObject riggedObject_;
        private FxBinderRaw fxBinderRaw_;
        /// <summary>
        /// Follow targets are copied into the object's position and orientation on each unpaused
        /// UpdateActive. SafeReleaseEffect clears both, so a reused instance does not follow the
        /// previous owner.
        /// </summary>
        private SpatialObject targetToBindPosition_ = null;
        private SpatialObject targetToBindOrientation_ = null;

        private WeightAnimationController animShow_;
        private WeightAnimationController animLoop_;
        private WeightAnimationController animHide_;

        private VfxFsm fsm_;

        /// <summary>
        /// Set true only by StateShow's entry and false by StateInactive's entry. The pool uses
        /// this flag both to pick free instances and to decide which instances to update.
        /// </summary>
        private bool active_ = false;
        private bool stopRequest_ = false;

        public void SetActive(bool active)
        {
            active_ = active;
        }

        public bool IsActive()
        {
            return active_;
        }

        public VfxDefinition GetDefinition()
        {
            return definition_;
        }

        public bool GetStopRequest()
        {
            return stopRequest_;
        }

        public void SetStopRequest(bool stopRequest)
        {
            stopRequest_ = stopRequest;
        }

        public WeightAnimationController GetAnimCtrlShow()
        {
            return animShow_;
        }

        public WeightAnimationController GetAnimCtrlLoop()
        {
            return animLoop_;
        }

        public WeightAnimationController GetAnimCtrlHide()
        {
            return animHide_;

        }


        /// <summary>
        /// Returns false only when the raw path's model does not load as a RiggedObject; in that
        /// case no controllers or machine are created. Either path then clears all animation
        /// weights on the rigged object, builds the show, loop and hide controllers at weight 0,
        /// and creates the state machine last.
        /// </summary>
        public bool Initialize(GameWorld world, VfxDefinition definition, string uniqueName)
        {
            world_ = world;
            definition_ = definition;

        
            string modelFilename = definition_.ModelFileName;

            if (definition_.UseGameObject)
            {
                gameObject_ = InitGameObject(definition, uniqueName);
                world_.GameObjects.Add(gameObject_);

                // The GameObject stays in the world for the instance's whole life. Hiding the
                // renderer here and in SafeReleaseEffect stands in for removing it.
                gameObject_.MeshRenderer.Visible = false;
                gameObject_.MeshRenderer.AffectedByFog = definition_.AffectedByFog;
                gameObject_.MeshRenderer.Lighting = definition_.UseLighting;
            }
            else
            {
                riggedObject_ = AssetLoader.LoadModel(modelFilename) as RiggedObject;

                if (riggedObject_ == null)
                {
                    Console.WriteLine("Unable to load vfx: " + modelFilename + ", Check object type, should be RiggedObject.");
                    return false;
                }

                riggedObject_.AffectedByFog = definition_.AffectedByFog;
                riggedObject_.Lighting = definition_.UseLighting;

                // The raw path gets its own FxBinderRaw. UpdateActive updates it only while
                // unpaused, and SafeReleaseEffect forces it to switch its nodes off.
                fxBinderRaw_ = new FxBinderRaw();
                fxBinderRaw_.ParseJointsNames(world_, riggedObject_, null);
            }

            RiggedObject animObject = GetRiggedObjectToAnimate();

            // Init animation controllers
            AnimationHelpers.ClearAllAnimationsWeights(animObject);

            // Show and hide play once, while the loop repeats. All three start at weight 0 after
            // the weights were cleared above, so nothing shows until a state raises a weight or
            // plays a controller.
            animShow_ = AnimationHelpers.CreateWeightAnimationController(VfxDefinition.ANIM_NAME_SHOW, animObject, definition_.Name,
                    min: 0f, dynaWeight: 0f, loop: false);

            animLoop_ = AnimationHelpers.CreateWeightAnimationController(VfxDefinition.ANIM_NAME_LOOP, animObject, definition_.Name,
                    min: 8f, dynaWeight: 0f, loop: true);

            animHide_ = AnimationHelpers.CreateWeightAnimationController(VfxDefinition.ANIM_NAME_HIDE, animObject, definition_.Name,
                min: 0f, dynaWeight: 0f, loop: false);

            // Init state machine
            fsm_ = new VfxFsm(this);

            return true;
        }

        /// <summary>
        /// Builds a GameObject with two components: a rigged mesh renderer whose model path is the
        /// definition's model file, and an FxBinder.
        /// </summary>
        private GameObject InitGameObject(VfxDefinition definition, string gameObjectName)
        {
            Engine.ObjectSystem.Component[] components = new Engine.ObjectSystem.Component[2];

            RiggedMeshRenderer riggedMeshRenderer = new RiggedMeshRenderer();
            riggedMeshRenderer.ModelPath = definition_.ModelFileName;
            components[0] = riggedMeshRenderer;

            FxBinder fxBinder = new FxBinder();
            components[1] = fxBinder;

            GameObject gameObj = new GameObject(gameObjectName, components);
            return gameObj;
        }

        /// <summary>
        /// Returns the rigged object that the controllers, the pause flag and the dissolve act on.
        /// In the GameObject path, this is the object the renderer exposes.
        /// </summary>
        public Engine.Graphics.RiggedObject GetRiggedObjectToAnimate()
        {
            if (definition_.UseGameObject)
                return gameObject_.RiggedObject;
            else
                return riggedObject_;
        }

        /// <summary>
        /// Returns early with a message if the show controller was not created. For example,
        /// PlayOnce(p, pos, false) sets the stop request, so the effect runs show, loop, hide and
        /// inactive with no further calls. With looped set to true, it stays in the loop. The
        /// parent is applied only in the raw path.
        /// </summary>
        public void PlayOnce(SpatialObject parent, Vector3 position, bool looped)
        {
            if (animShow_ == null)
            {
                Console.WriteLine("Unable to play fx '" + definition_.Name + "' - animation '" + VfxDefinition.ANIM_NAME_SHOW + "' not found.");
                return;
            }

            stopRequest_ = !looped;

            if (definition_.UseGameObject)
            {
                gameObject_.MeshRenderer.Visible = true;
                gameObject_.Position = position;
            }
            else
            {
                world_.Scene.Objects.Add(riggedObject_);

                riggedObject_.Position = position;
                riggedObject_.Parent = parent;
            }

            if (definition_.DissolveEnabled)
                SetDissolve(1);

            fsm_.SetState<VfxFsm.StateShow>();
        }

        /// <summary>
        /// The machine is updated even while paused, so its transition conditions are still
        /// checked. The rigged object's animation is frozen while paused, and the early return also
        /// skips the binder, the controllers and the follow-target copying.
        /// </summary>
        public void UpdateActive(UpdateEventArgs e, bool isGamePaused)
        {
            fsm_.OnUpdate(e);

            GetRiggedObjectToAnimate().Animated = !isGamePaused;

            if (isGamePaused == true)
                return;

            if (!definition_.UseGameObject)
                if (fxBinderRaw_ != null)
                    fxBinderRaw_.OnUpdate(e);

            if (animShow_ != null)
                animShow_.Update(e);

            if (animLoop_ != null)
                animLoop_.Update(e);

            if (animHide_ != null)
                animHide_.Update(e);

            // Follow-target copying runs after the controllers update, so this frame's world
            // position and orientation override any earlier SetPosition or PlayOnce position.
            if (targetToBindPosition_ != null)
            {
                if (definition_.UseGameObject)
                    gameObject_.Position = targetToBindPosition_.WorldPosition;
                else
                    riggedObject_.Position = targetToBindPosition_.WorldPosition;
            }

            if (targetToBindOrientation_ != null)
            {
                if (definition_.UseGameObject)
                    gameObject_.Orientation = targetToBindOrientation_.WorldOrientation;
                else
                    riggedObject_.Orientation = targetToBindOrientation_.WorldOrientation;
            }
        }

        /// <summary>
        /// Both paths go through the same helper; the GameObject path passes the renderer and an
        /// extra true argument.
        /// </summary>
        internal void SetDissolve(float dissolve)
        {
            if (definition_.UseGameObject)
                Helpers.SetDissolveWithShaderTechnique(gameObject_.MeshRenderer, dissolve, true);
            else
                Helpers.SetDissolveWithShaderTechnique(riggedObject_, dissolve);
        }

        /// <summary>
        /// The GameObject is hidden and stops animating but stays in the world, while the raw
        /// object is unparented and taken out of the scene. The follow targets are cleared in both
        /// cases.
        /// </summary>
        public void SafeReleaseEffect()
        {
            if (definition_.UseGameObject)
            {
                gameObject_.MeshRenderer.Visible = false;
                gameObject_.MeshRenderer.Animated = false;
            }
            else
            {
                riggedObject_.Unparent();
                world_.Scene.Objects.Remove(riggedObject_);
            }

            // Forcing update to turn off all dynamic nodes, so animations won't get messed up
            if (fxBinderRaw_ != null)
                fxBinderRaw_.ForceUpdateTurnOnOff();

            targetToBindPosition_ = null;
            targetToBindOrientation_ = null;
        }

        public GameWorld GetWorld()
        {
            return world_;
        }

        /// <summary>
        /// Enters StateInactive directly, so the hide animation and its dissolve fade are skipped.
        /// </summary>
        internal void StopImmediately()
        {
            fsm_.SetState<VfxFsm.StateInactive>();
        }

        internal void SetTargetToBindPosition(SpatialObject target)
        {
            this.targetToBindPosition_ = target;
        }

        internal void SetTargetToBindOrientation(SpatialObject target)
        {
            this.targetToBindOrientation_ = target;
        }

        public void SetPosition(Vector3 position)
        {
            if (definition_.UseGameObject)
                gameObject_.Position = position;
            else
                riggedObject_.Position = position;
        }

        /// <summary>
        /// Decomposes the current orientation, swaps in the new yaw, and rebuilds the orientation,
        /// so pitch and roll are kept.
        /// </summary>
        public void SetOrientationYaw(float yaw)
        {
            if (definition_.UseGameObject)
            {
                YawPitchRoll rot = YawPitchRoll.FromMatrix(gameObject_.Orientation);
                rot.Yaw = yaw;
                gameObject_.Orientation = Matrix3.FromYawPitchRoll(rot);
            }
            else
            {
                YawPitchRoll rot = YawPitchRoll.FromMatrix(riggedObject_.Orientation);
                rot.Yaw = yaw;
                riggedObject_.Orientation = Matrix3.FromYawPitchRoll(rot);
            }
        }

        /// <summary>
        /// Affects only the GameObject path; Y scale is left unchanged. For a raw RiggedObject, the
        /// call does nothing.
        /// </summary>
        public void SetScaleXZ(float scale)
        {
            if (definition_.UseGameObject)
            {
                Vector3 localScale = gameObject_.LocalScale;
                localScale.X = scale;
                localScale.Z = scale;
                gameObject_.LocalScale = localScale;
            }
        }

        /// <summary>
        /// Tests the field rather than the definition flag. After Initialize the two agree, because
        /// gameObject_ is assigned only in the UseGameObject path.
        /// </summary>
        internal bool IsUsingGameObject()
        {
            if (gameObject_ != null)
                return true;
            
            return false;
        }
    }

    public class VfxPool
    {
        private List<VfxInstance> instances_ = new List<VfxInstance>();
        private VfxDefinition definition_;

        /// <summary>
        /// Creates NumOfInstances instances named fx_instance_&lt;Name&gt;_&lt;i&gt;; for example,
        /// Name "spark" with 3 gives fx_instance_spark_0 to fx_instance_spark_2. It stops and
        /// returns false at the first failed Initialize, leaving the earlier instances in the list.
        /// A count of 0 returns true with an empty pool.
        /// </summary>
        public bool Initialize(GameWorld world, VfxDefinition definition)
        {
            definition_ = definition;

            for (int i = 0; i < definition.NumOfInstances; ++i)
            {
                string uniqueName = "fx_instance_" + definition.Name + "_" + i.ToString();

                VfxInstance vfxInstance = new VfxInstance();

                bool success = vfxInstance.Initialize(world, definition, uniqueName);
                if (!success)
                    return false;

                instances_.Add(vfxInstance);
            }

            return true;
        }

        internal void DisplayDebug()
        {
            int numOfActiveInstances = CountActiveInstances();
            // Reports how many instances are active out of the whole pool, under the definition's
            // name.
            Debug.WriteLine("Pool: " + definition_.Name + " - active instances: " + numOfActiveInstances + "/" + instances_.Count);
        }

        private int CountActiveInstances()
        {
            int numOfInstances = 0;

            foreach (VfxInstance instance in instances_)
                if (instance.IsActive())
                    ++numOfInstances;

            return numOfInstances;
        }

        /// <summary>
        /// Counts instances whose rendering path matches the argument: true counts
        /// GameObject-backed instances, false counts raw ones.
        /// </summary>
        internal int CountInstancesByType(bool gameObjectInstances)
        {
            int numOfInstances = 0;

            foreach (VfxInstance instance in instances_)
            {
                if (gameObjectInstances == true)
                {
                    if (instance.IsUsingGameObject())
                        ++numOfInstances;
                }
                else
                {
                    if (!instance.IsUsingGameObject())
                        ++numOfInstances;
                }
            }

            return numOfInstances;
        }

        /// <summary>
        /// Returns the first inactive instance in creation order, or null when every instance is
        /// active, so callers must check for null. An instance turns active only once PlayOnce
        /// enters the show state, so two lookups before that return the same instance.
        /// </summary>
        internal VfxInstance FindInstanceToPlay()
        {
            foreach (VfxInstance instance in instances_)
                if (!instance.IsActive())
                    return instance;

            return null;
        }

        /// <summary>
        /// Only active instances are updated, so inactive ones do not run their state machine at
        /// all until PlayOnce is called on them again.
        /// </summary>
        internal void Update(UpdateEventArgs e, bool isGamePaused)
        {
            foreach (VfxInstance instance in instances_)
            {
                if (instance.IsActive())
                    instance.UpdateActive(e, isGamePaused);
            }
        }
    }
}
