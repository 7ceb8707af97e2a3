/*
 * Implements launcher missiles as a timed state machine. InitShoot enters Flying, and OnUpdate
 * moves Flying to Arming to Exploding to Inactive each time the elapsed time reaches the current
 * maximum. SetState resets the timer and sets up each phase. Initialize must run before InitShoot,
 * ModelName or SetState, because they read the weapon pattern. Exploding applies the hit through
 * OnHit, hides the mesh and plays hit or miss effects; Inactive marks the object ready to reuse.
 * MissleSimple flies a sine-raised line from the gun to a point above its target and deals damage
 * on impact.
 */
using System;
using Engine;
using Engine.FileSystem;
using Engine.ObjectSystem;
using Engine.Math;
using Engine.Framework;
using Engine.Input;
using Engine.Graphics;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Model.Weapons;
using System.ComponentModel;


namespace GartaLix.ObjectSystem.Weapons
{
    /// <summary>
    /// The base class never moves the missile. It only orients the model and runs the phase timer,
    /// while derived classes set the flight time and position.
    /// </summary>
    public abstract class MissleBase : InventoryOwner
    {

        public enum MissleState
        {
            Inactive,
            Flying,
            Arming,
            Exploding
        }

        ParticleEmitter particleEmitter_;

        PMissleLauncherBase weaponPattern_;
        WeaponMissleLauncherBase launcher_;
        Vector3 initialPos_ = Vector3.Zero;
        /// <summary>
        /// Position at the previous fixed step while flying, used to face the model along its
        /// motion. At launch it is the owner's position at gun height.
        /// </summary>
        Vector3 flyingOldPos_ = Vector3.Zero;
        /// <summary>
        /// Random spin axis, set only when the launcher pattern uses missile rotation.
        /// </summary>
        Vector3 flyRotationVector_ = Vector3.Zero;

        MissleState state_;

        bool powerShoot_;

        float lifeTimeMax_;
        float lifeTime_;
        float armingTime_;

        DestroyableComponent hittedTarget_;

        /// <summary>
        /// Added to flyCurrentRotation_ on each fixed step while flying.
        /// </summary>
        float flyRotation_;
        float flyCurrentRotation_;
        

        [Browsable(false)]
        [NonSerializable]
        internal WeaponMissleLauncherBase Launcher
        {
            get { return launcher_; }
        }

        [Browsable(false)]
        [NonSerializable]
        internal MissleState State
        {
            get { return state_; }
        }

        [Browsable(false)]
        [NonSerializable]
        internal Vector3 InitialPos
        {
            get { return initialPos_; }
        }

        [Browsable(false)]
        [NonSerializable]
        internal bool IsInactive
        {
            get { return state_ == MissleBase.MissleState.Inactive; }
        }

        [NonSerializable]
        [Browsable(false)]
        internal bool IsPowerShoot
        {
            get { return powerShoot_; }
        }

        [Browsable(false)]
        [NonSerializable]
        internal float LifeTimeMax
        {
            get { return lifeTimeMax_; }
            set { lifeTimeMax_ = value; }
        }

        [Browsable(false)]
        [NonSerializable]
        internal float LifeTime
        {
            get { return lifeTime_; }
        }

        [Browsable(false)]
        [NonSerializable]
        internal float LifeTime01
        {
            // Flight progress from 0 to 1, for example 0.5 s of a 2 s flight gives 0.25. It
            // returns 0 when no maximum is set.
            get
            {
                if (lifeTimeMax_ > 0)
                {
                    return lifeTime_ / lifeTimeMax_;
                }
                return 0;
            }
        }

        [Browsable(false)]
        [NonSerializable]
        internal float ArmingTime
        {
            get { return armingTime_; }
            set { armingTime_ = value; }
        }

        [Browsable(false)]
        [NonSerializable]
        protected DestroyableComponent HittedTarget
        {
            get { return hittedTarget_; }
            set { hittedTarget_ = value; }
        }
        
        internal override float RigidBodyRadius
        {
            get { return 1; }
        }

        protected override float RigidBodyHeight
        {
            get { return 1; }
        }

        protected override float RigidBodyMass
        {
            get { return 100; }
        }
        
        internal override bool IsSteerable()
        {
            return false;
        }

        public override string ModelName
        {
            get
            {
                if (IsPowerShoot)
                {
                    return weaponPattern_.PowerMissleModelName;
                }
                return weaponPattern_.LauncherMissleModelName;
            }
        }

        protected override void InitializeLate()
        {
            base.InitializeLate();

            particleEmitter_ = GameObject.Components.TryGetItemOfType<ParticleEmitter>();
            AnimationsEnabled = true;
        }

        internal override bool IsValidAsTarget(WeaponOwner source)
        {
            return false;
        }

        internal virtual void Initialize(PMissleLauncherBase weaponPattern, bool powerShoot)
        {
            weaponPattern_ = weaponPattern;
            powerShoot_ = powerShoot;
        }

        internal virtual void InitShoot(WeaponMissleLauncherBase launcher, DestroyableComponent target)
        {

            launcher_ = launcher;
            launcher_.PlaySoundShoot(powerShoot_);

            initialPos_ = Launcher.GunPosition;
            // The owner's position lifted to gun height, so the initial facing is the level
            // direction from the owner to the gun.
            flyingOldPos_ = launcher_.Owner.GameObject.Position;
            flyingOldPos_.Y = Launcher.GunPosition.Y;

            Vector3 vec = initialPos_ - flyingOldPos_; vec.Normalize();

            if (GameObject.MeshRenderer.Model != null)
            {
                GameObject.MeshRenderer.Model.Orientation = Matrix3.FromForward(vec);
            }

            // Entering Flying clears the hit target and the timer, so derived classes must set
            // their hit target and LifeTimeMax after calling this method.
            SetState(MissleState.Flying);
            if (launcher.GetPattern().IsUsingMissleRotation)
            {
                // The spin axis has no X part, and its Y and Z parts each lie between 0.5 and 1;
                // the per-step angle lies between 0.3 and 0.6.
                flyRotationVector_ = new Vector3(0
                    , RndManager.GetRandomSingle(RndManager.GenType.Animations, 0.5f, 1f)
                    , RndManager.GetRandomSingle(RndManager.GenType.Animations, 0.5f, 1f));
                flyRotation_ = RndManager.GetRandomSingle(RndManager.GenType.Animations, 0.3f, 0.6f);

            }
        }

        protected MissleState GetCurrentState()
        {
            return state_;
        }

        internal void SetState(MissleState newState)
        {
            // Every state change restarts the timer. Arming and Exploding also replace
            // LifeTimeMax, while Flying and Inactive keep the current value.
            state_ = newState;
            lifeTime_ = 0;

            if (newState == MissleState.Inactive)
            {
                // The hit target and emitter name are cleared here, so nothing from the last shot
                // carries over once the missile is ready to reuse.
                hittedTarget_ = null;
                SetGameplayState(GameplayStatesUser.GameplayStates.ReadyToReuse);
                if (particleEmitter_ != null)
                {
                    particleEmitter_.EmitterName = null;
                }
            }
            else if (newState == MissleState.Flying)
            {
                hittedTarget_ = null;
                SetGameplayState(GameplayStatesUser.GameplayStates.Default);
                if (particleEmitter_ != null)
                {
                    if (IsPowerShoot)
                    {
                        particleEmitter_.EmitterName = weaponPattern_.PowerMissleParticleName;
                    }
                    else
                    {
                        particleEmitter_.EmitterName = weaponPattern_.LauncherMissleParticleName;
                    }
                }
            }
            else if (newState == MissleState.Arming)
            {
                // Arming lasts ArmingTime seconds; with 0, the next update moves straight on to
                // Exploding.
                LifeTimeMax = armingTime_;
            }
            else if (newState == MissleState.Exploding)
            {
                // The hit is applied first. Whether a target was recorded then selects the hit or
                // miss particles and effects.
                OnHit(hittedTarget_);

                if (GameObject.MeshRenderer != null)
                {
                    GameObject.MeshRenderer.Visible = false;
                }
                // The explosion phase lasts 1.5 seconds before the missile becomes inactive.
                LifeTimeMax = 1.5f;

                if (particleEmitter_ != null)
                {
                    if (hittedTarget_ != null)
                    {
                        particleEmitter_.EmitterName = powerShoot_ ? weaponPattern_.PowerMissleParticleNameHit : weaponPattern_.LauncherMissleParticleNameHit;
                    }
                    else
                    {
                        particleEmitter_.EmitterName = powerShoot_ ? weaponPattern_.PowerMissleParticleNameHitMissed : weaponPattern_.LauncherMissleParticleNameHitMissed;
                    }
                }

                if (!string.IsNullOrEmpty(weaponPattern_.LauncherMissleFXNameHit) && hittedTarget_ != null)
                {
                    LevelMgr.VfxMgr.PlayOnPosition(weaponPattern_.LauncherMissleFXNameHit
                        , GameObject.Position
                        , false);
                }
                if (!string.IsNullOrEmpty(weaponPattern_.LauncherMissleFXNameHitMissed) && hittedTarget_ == null)
                {
                    LevelMgr.VfxMgr.PlayOnPosition(weaponPattern_.LauncherMissleFXNameHitMissed
                        , GameObject.Position
                        , false);
                }
            }
        }

        protected virtual void OnHit(DestroyableComponent target)
        {
            Launcher.TryToAddDamageField(GameObject.Position);
        }
        
        protected override void OnFixedUpdate(Engine.Framework.UpdateEventArgs e)
        {
            base.OnFixedUpdate(e);

            if (state_ == MissleState.Flying)
            {
                
                // Facing comes from the movement since the previous fixed step, not from a stored
                // velocity.
                Vector3 forward = GameObject.Position - flyingOldPos_;
                forward.Normalize();
                if (GameObject.MeshRenderer.Model != null)
                {
                    if (launcher_.GetPattern().IsUsingMissleRotation)
                    {
                        // Each fixed step rotates the current orientation by the accumulated
                        // angle, which grows by flyRotation_ on every step.
                        flyCurrentRotation_ += flyRotation_;
                        Matrix3 orient = GameObject.MeshRenderer.Model.Orientation;
                        orient.Rotate(flyRotationVector_, flyCurrentRotation_);
                        GameObject.MeshRenderer.Model.Orientation = orient;
                    }
                    else
                    {
                        GameObject.MeshRenderer.Model.Orientation = Matrix3.FromForward(forward);
                    }
                }

                flyingOldPos_ = GameObject.Position;
            }
        }

        protected override void OnUpdate(Engine.Framework.UpdateEventArgs e)
        {
            base.OnUpdate(e);
            // Nothing advances while the game is paused or the missile is inactive.
            if (IsGamePaused)
            {
                return;
            }

            if (IsInactive)
            {
                return;
            }

            bool result = true;
            // A flying missile only counts time once LifeTimeMax is positive; with 0, it stays in
            // Flying until its state is changed elsewhere.
            if (state_ == MissleState.Flying)
            {
                result = lifeTimeMax_ > 0;
            }

            if (result)
            {
                lifeTime_ += e.TimeStep;
                // Overshoot is clamped before switching: 2.1 s against a 2 s flight becomes 2 s,
                // and SetState then resets the timer to 0.
                if (lifeTime_ >= lifeTimeMax_)
                {
                    lifeTime_ = lifeTimeMax_;
                    if (state_ == MissleState.Flying)
                    {

                        SetState(MissleState.Arming);
                    }
                    else if (state_ == MissleState.Arming)
                    {

                        SetState(MissleState.Exploding);
                    }
                    else if (state_ == MissleState.Exploding)
                    {
                        SetState(MissleState.Inactive);
                    }
                }
            }
        }
    }


    /// <summary>
    /// Its start and end points are read live from the launcher's gun and the target each time they
    /// are accessed.
    /// </summary>
    class MissleSimple : MissleBase
    {

        internal Vector3 StartPos
        {
            get { return Launcher.GunPosition; }
        }

        internal Vector3 TargetPos
        {
            // Aim point 1.5 units above the target's position.
            get { return target_.GameObject.Position + 1.5f * Vector3.UnitY; }
        }

        internal override void InitShoot(WeaponMissleLauncherBase launcher, DestroyableComponent target)
        {
            base.InitShoot(launcher, target);
            // The target is stored after the base call, because entering Flying there clears the
            // hit target.
            target_ = target;

            HittedTarget = target;
            Vector3 x = TargetPos - StartPos; float l = x.Length;


            // Flight time is distance divided by missile velocity: 20 units at 10 units per second
            // gives 2 seconds. A zero distance gives 0, which keeps the missile in Flying in the
            // base update.
            LifeTimeMax = (float)l / Launcher.GetPattern().LauncherMissleVelocity;
        }

        DestroyableComponent target_;

        protected override void OnUpdate(Engine.Framework.UpdateEventArgs e)
        {
            // When UseStrongStateOptimisation returns true, the whole update is skipped, including
            // the base timer.
            if (UseStrongStateOptimisation())
            {
                return;
            }

            base.OnUpdate(e);
            if (State == MissleState.Flying)
            {
                // Progress from 0 to 1 sets the point along the straight line from the gun to the
                // aim point.
                float vx = LifeTime01;

                Vector3 diff = TargetPos - StartPos;

                Vector3 pos = StartPos + vx * diff;

                // pohupkani
                float alt = 1 * Functions.Sin(vx * 3.1415926535f);
                // The arc adds sin(pi * t) units of height: 0 at both ends and 1 at the middle of
                // the flight.
                pos += alt * Vector3.UnitY;

                SetPhysicsPosition(pos);

            }
            else if (State == MissleState.Exploding || State == MissleState.Arming)
            {
                // While arming and exploding, the missile stays pinned to the target's aim point
                // and follows it if it moves.
                SetPhysicsPosition(TargetPos);
            }
        }

        protected override void OnHit(DestroyableComponent target)
        {
            // Damage goes straight to the stored target, and the base then adds a damage field at
            // the missile's position.
            Launcher.DoDamageSimple(target_, IsPowerShoot);
            base.OnHit(target);
        }
    }
}
