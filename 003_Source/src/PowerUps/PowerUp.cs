/*
 * Defines a world pickup that a player-controlled zombie collects by touching it. InitializeLate
 * reads EnabledOnStart to place the pickup in the Default state or send it to Dying. It also
 * starts an opacity pulse, registers the pickup sounds and optionally offsets the mesh animation
 * time. On a valid contact, CollisionReaction moves the pickup to Dying, plays a sound and
 * re-enables reproduction on the generator set through SetGenerator. A subclass that calls
 * SetTimeout gets a countdown in OnUpdate that blinks the mesh in its last 40% and kills the
 * pickup at zero. PowerUpHealth adds a full refill of the collector's life points on top of this.
 */
using System;

using Engine.Physics;
using Engine.ObjectSystem;
using Engine.Math;
using Engine.Framework;
using Engine.Graphics;
using System.ComponentModel;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Interfaces;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.PowerUps
{
    /// <summary>
    /// Base for all pickups; subclasses supply the model and add their effect by overriding
    /// CollisionReaction after calling the base.
    /// </summary>
    [GameObjectComponent]
    public abstract class PowerUp : InventoryOwner, IInteractiveForRobot
    {
        public enum SpawnEffectType
        {
            None
        }

        #region Properties

        /// <summary>
        /// The physics body is a fixed 0.35 by 0.35 shape with mass 80, shared by every pickup.
        /// </summary>
        internal override float RigidBodyRadius
        {
            get { return 0.35f; }
        }

        protected override float RigidBodyHeight
        {
            get { return 0.35f; }
        }

        protected override float RigidBodyMass
        {
            get { return 80; }
        }

        protected override float RigidBodyOffsetY
        {
            get { return GlobalConfig.POWERUP_GENERATOR_OFFSET_Y; }
        }

        protected override float DyingDissolveSpeed
        {
            get { return 10; }
        }


        internal override bool IsSteerable()
        {
            return false;
        }

        private bool enabledOnStart_ = true;
        /// <summary>
        /// The generator stored here is the one told to resume reproduction when this pickup is
        /// collected; without a generator, collection only kills the pickup.
        /// </summary>
        internal void SetGenerator(PowerUpGenerator generator)
        {
            parentGenerator_ = generator;
        }

        /// <summary>
        /// Read once in InitializeLate: true puts the pickup in Default at its current position,
        /// false sends it straight to Dying.
        /// </summary>
        [DisplayName("Enabled on start")]
        [Category("Power up")]
        public bool EnabledOnStart
        {
            get { return enabledOnStart_; }
            set { enabledOnStart_ = value; }
        }

        /// <summary>
        /// Only takes effect when the object has a MeshRenderer at InitializeLate.
        /// </summary>
        private bool randomizeAnimations_ = true;
        [Category("Power up")]
        [DisplayName("Randomize animations")]
        public bool RandomizeAnimations
        {
            get { return randomizeAnimations_; }
            set { randomizeAnimations_ = value; }
        }

        /// <summary>
        /// Kept out of the editor and serialization; the getter and setter pass straight through to
        /// the base value.
        /// </summary>
        [NonSerializable]
        [Browsable(false)]
        public override float MaxLifePoints
        {
            get
            {
                return base.MaxLifePoints;
            }
            set
            {
                base.MaxLifePoints = value;
            }
        }
        [NonSerializable]
        [Browsable(false)]
        public override bool IsZombie
        {
            get
            {
                return base.IsZombie;
            }
            set
            {
                base.IsZombie = value;
            }
        }

        private PowerUpGenerator parentGenerator_ = null;

        #endregion

        #region Methods        

        protected override void RigidBodySetup(Engine.Physics.RigidBody body)
        {
            base.RigidBodySetup(body);

            // should only collide with zombies
            body.CollisionMask = (int)CollisionFilters.Zombie;                
        }

        /// <summary>
        /// The gameplay state is chosen before the rigid body is switched on and the visuals and
        /// sounds are set up.
        /// </summary>
        protected override void InitializeLate()
        {
            base.InitializeLate();

            if (enabledOnStart_)
            {
                SetInfinityWorkingState(GameObject.Position);
            }
            else
            {
                SetDeadState();
            }

            UseRigidBody = true;

            OpacityPulser.Enabled = true;
            // A random phase between 0 and 2π keeps nearby pickups from pulsing in step; with
            // Frequency 3 and Amplitude 1, UpdateTimeout reads this value for blinking.
            OpacityPulser.PhaseOffset = RndManager.GetRandomSingle(RndManager.GenType.MoneyRewards, 0, (float)Math.PI * 2.0f);
            OpacityPulser.Amplitude.SetValue(1);
            OpacityPulser.Frequency = 3;

            InitSound("powerup_pickup_tiny", "sounds\\player\\player_pickup_01.wav", 20.0f, 1.0f);
            InitSound("powerup_pickup_small", "sounds\\player\\player_pickup_02.wav", 20.0f, 1.0f);
            InitSound("powerup_pickup_medium", "sounds\\player\\player_pickup_03.wav", 20.0f, 1.0f);
            InitSound("powerup_pickup_tiny_max", "sounds\\player\\player_pickup_01_max.wav", 20.0f, 1.0f);
            InitSound("powerup_pickup_small_max", "sounds\\player\\player_pickup_02_max.wav", 20.0f, 1.0f);
            InitSound("powerup_pickup_medium_max", "sounds\\player\\player_pickup_03_max.wav", 20.0f, 1.0f);

            // randomize rigged animations, to don't make it look like sheep
            if (randomizeAnimations_ && GameObject.MeshRenderer != null)
            {
                // Shifts the rigged animation by a random 0 to 10 seconds, so identical pickups do
                // not animate in unison.
                GameObject.MeshRenderer.TimeOffset = RndManager.GetRandomSingle(RndManager.GenType.Animations, 0, 10.0f);
            }
        }
        
        #region IInteractiveForRobot Members

        /// <summary>
        /// Collection is allowed only for an active pickup, a player collider and the Default
        /// state, so a pickup already in Dying cannot be collected again.
        /// </summary>
        public bool IsAbleToCollide(ZombieController collider)
        {
            if (IsPassive)
                return false;

            if (collider.IsPlayer == false)
                return false;

            if (GetGameplayState() != GameplayStatesUser.GameplayStates.Default)
                return false;

            return true;
        }

        /// <summary>
        /// Subclasses call this first and then apply their effect, as PowerUpHealth does.
        /// </summary>
        public virtual void CollisionReaction(ZombieController collider)
        {
            SetDeadState();
            PlayPickupSound();

            if (parentGenerator_ != null)
            {
                parentGenerator_.SetReproductionEnabled(true);
            }
        }

        protected virtual void PlayPickupSound()
        {
            PlaySound("powerup_pickup");
        }

        /// <summary>
        /// Has an empty body here; subclasses may override it with a sound of their own.
        /// </summary>
        protected virtual void PlayPickupMaxSound()
        {
        }

        #endregion

        public void SetDeadState()
        {
            SetGameplayState(GameplayStatesUser.GameplayStates.Dying);
        }

        /// <summary>
        /// The offset is always zero, so the physics position becomes basePosition exactly.
        /// </summary>
        public void SetInfinityWorkingState(Vector3 basePosition)
        {
            SetGameplayState(GameplayStatesUser.GameplayStates.Default);

            Vector3 randOffset = Vector3.Zero;            
            SetPhysicsPosition(basePosition + randOffset);
        }

        /// <summary>
        /// Pickups are never chosen as weapon targets.
        /// </summary>
        internal override bool IsValidAsTarget(GartaLix.ObjectSystem.BasicComponents.WeaponOwner source)
        {
            return false;
        }

        protected override void OnDeadLevelReached()
        {
            base.OnDeadLevelReached();
            SetDeadState();
        }

        public override bool ShouldDisplayLabel
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// timeout_ holds the seconds left and timeoutMax_ the full length; at 0 both leave the
        /// countdown and blinking off, and only SetTimeout refills them.
        /// </summary>
        private float timeout_ = 0;
        private float timeoutMax_ = 0;
        protected void SetTimeout(float timeout)
        {
            timeoutMax_ = timeout;
            timeout_ = timeout;
        }

        /// <summary>
        /// A pickup under strong state optimisation or held in an inventory skips the base update
        /// as well as the timeout.
        /// </summary>
        protected override void OnUpdate(UpdateEventArgs e)
        {
            if (UseStrongStateOptimisation())
                return;

            if (GetGameplayState() == GameplayStatesUser.GameplayStates.InInventory)
                return;

            base.OnUpdate(e);
            
            UpdateTimeout(e.TimeStep);
        }

        /// <summary>
        /// The countdown runs only in Default, so it pauses while the pickup is Dying or in another
        /// state.
        /// </summary>
        private void UpdateTimeout(float timeStep)
        {
            if (GetGameplayState() != GameplayStatesUser.GameplayStates.Default)
                return;

            // die after timeout
            if (timeout_ > 0)
            {
                timeout_ -= timeStep;
                // The death step and the blink check below run in the same pass; once in Dying,
                // later updates return at the top.
                if (timeout_ <= 0)
                {
                    SetDeadState();
                }
            }

            // blink before timeout
            if (timeout_ < 0.4f * timeoutMax_)
            {                                                
                // Example: after SetTimeout(10), blinking starts once fewer than 4 seconds remain,
                // and the mesh shows only while the pulser value is above 0.75.
                GameObject.MeshRenderer.Visible = OpacityPulser.Value > 0.75f;
            }
            else
            {
                GameObject.MeshRenderer.Visible = true;
            }

        }
        #endregion
    }

    /// <summary>
    /// 
    /// health power-up
    /// 
    /// </summary>
    [GameObjectComponent]
    public class PowerUpHealth : PowerUp
    {
        #region Properties

        [NonSerializable]
        [Browsable(false)]
        public override string ModelName
        {
            // The model name comes from the models section of the raw game config.
            get { return GameModel.ConfigRaw.GetModelsSettings().ModelPowerupHealth; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The base runs first, putting the pickup into Dying and playing the sound, then the
        /// collector is healed to full.
        /// </summary>
        public override void CollisionReaction(ZombieController collider)
        {
            base.CollisionReaction(collider);
            collider.SetFullLifePoints();
        }

        #endregion
    }
}
