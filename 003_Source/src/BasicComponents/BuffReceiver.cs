/*
 * Turns weapon hits into timed status effects (freeze, stun, confusion, vulnerability, damage over
 * time), and also runs a boost meter, a power-up magnet and, when the element system is enabled,
 * elemental combos for the object it is attached to. Each effect is gated by a capability flag
 * that starts false, so a subclass must set the flag before that effect is applied. Weapon
 * callbacks check the flag, death and the friendly-fire rule, then work out a duration, optionally
 * rescaled by the weapon's linked power slot, and pass it to the matching Set...Timer call.
 * OnUpdate then ticks the boost timer and the element controllers, and starts or stops looping
 * visual effects to match each state. The magnet runs in two phases: an interval action rebuilds
 * the list of nearby power-ups, and each frame pushes those power-ups toward this object.
 */
using Engine.Framework;
using Engine.Math;
using Engine.ObjectSystem;
using Engine.Physics;
using Engine.Generics;
using System;
using System.Collections.Generic;
using GartaLix.ObjectSystem.SoltaNia.Utils;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.PowerUps;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.Weapons;
using GartaLix.ObjectSystem.Model.Weapons;
using System.ComponentModel;
using WeaponElementType = GartaLix.ObjectSystem.Model.Weapons.WeaponPattern.WeaponElementType;
namespace GartaLix.ObjectSystem.BasicComponents {

    [GameObjectComponent]
    abstract public class BuffReceiver : InteractiveItem {

        #region Serialized Fields

        /// <summary>
        /// Each capability flag below decides whether the matching weapon callback applies its
        /// effect, and whether OnUpdate manages the effect's looping VFX.
        /// </summary>
        [Browsable(false),NonSerializable]public bool IsFreezable { get { return isFreezable_; } set { isFreezable_ = value; } }
        /// <summary>
        /// Remaining boost seconds, where any positive value means the boost is active. It is
        /// counted down in OnUpdate and clamped at 0.
        /// </summary>
        protected float boostTimer_;
        [NonSerializable,Browsable(false)] public bool IsStunable { get { return isStunable_; } set { isStunable_ = value; } }
        [Browsable(false),NonSerializable] public bool IsBoostable { get { return isBoostable_; } set { isBoostable_ = value; } }
        /// <summary>
        /// Boost meter, capped at BOOST_POINTS_MAX by IncreaseBoostPoints and fully spent by
        /// ActionUseBoost.
        /// </summary>
        protected int boostPoints_;
        [NonSerializable,Browsable(false)] public bool IsTakingDamageOvertime { get { return isTakingDamageOvertime_; } set { isTakingDamageOvertime_ = value; } }
        [Browsable(false),NonSerializable] public bool IsConfusable { get { return isConfusable_; } set { isConfusable_ = value; } }
        [NonSerializable,Browsable(false)] public bool IsDisarmable { get { return isDisarmable_; } set { isDisarmable_ = value; } }
        [NonSerializable,Browsable(false)] public bool CanBeVulnerable { get { return canBeVulnerable_; } set { canBeVulnerable_ = value; } }
        
        
        protected bool isFreezable_ = false;
        protected bool isStunable_ = false;
        protected bool isBoostable_ = false;
        protected bool isTakingDamageOvertime_ = false;
        protected bool isPowerUpMagnetOn_ = false;
        /// <summary>
        /// Reads false whenever the object is outside the Default gameplay state or is a zombie,
        /// whatever the stored flag holds. Both the interval refresh and the per-frame push check
        /// it.
        /// </summary>
        [Browsable(false),NonSerializable] public bool IsPowerUpMagnetOn { get { if (GetGameplayState() != GameplayStatesUser.GameplayStates.Default) return false; if (IsZombie) return false; return isPowerUpMagnetOn_; } set { isPowerUpMagnetOn_ = value; } }
        protected bool isConfusable_ = false;
        protected bool isDisarmable_ = false;
        protected bool canBeVulnerable_ = false;




        /// <summary>
        /// Speed multiplier that rests at 1 and is set to the configured boost multiplier while a
        /// boost runs.
        /// </summary>
        protected DynamicFloat powerupBoostMultipler_ = new DynamicFloat();
        /// <summary>
        /// The radius bounds the proximity search in OnIntervalUpdatePowerUpList, and the speed
        /// scales the force applied in UpdatePowerUpMagnet.
        /// </summary>
        protected float powerUpMagnetRadius_ = 13f;
        protected float powerUpMagnetSpeed_ = 0.7f;
        /// <summary>
        /// Created in InitializeLate and refilled by the interval action, so it is null before late
        /// initialization.
        /// </summary>
        protected List<PowerUp> powerUpMagnetList_;
        /// <summary>
        /// Holds one controller per element type except Regeneration. It is only created when
        /// WEAPON_ELEMENT_SYSTEM_ON is set, so every path that uses it sits behind that flag.
        /// </summary>
        protected Dictionary<WeaponPattern.WeaponElementType, WeaponElementController> weaponElements_;

        /// <summary>
        /// Handles to looping effects, where null means nothing is playing. Only UpdateLoopedVfx
        /// assigns them.
        /// </summary>
        private VfxInstance vfxFreeze_;
        private VfxInstance vfxStun_;
        private VfxInstance vfxDamageOvertime_;
        private VfxInstance vfxBoost_;
        private VfxInstance vfxConfused_;
        private VfxInstance vfxVulnerable_;
        private VfxInstance vfxDisarmed_;

        public virtual float PowerUpMagnetRadius { get { return powerUpMagnetRadius_; } set { powerUpMagnetRadius_ = value; } }

        #endregion

        #region Gettable Parameters

        [NonSerializable, Browsable(false)] public int BoostPoints { get { return boostPoints_; } }

        #endregion

        #region Initialization

        /// <summary>
        /// Prepares the boost multiplier, the magnet list and refresh, the element controllers and,
        /// for some object kinds, the combo sounds.
        /// </summary>
        protected override  void InitializeLate()
        {
            base.InitializeLate();

            // Puts the boost multiplier at its rest value of 1 before any boost can change it.
            powerupBoostMultipler_.InitializeLinear(0.5f, true);
            powerupBoostMultipler_.SetValue(1f);
            powerupBoostMultipler_.Reset();
            powerUpMagnetList_ = new List<PowerUp>();
            // Refreshes the magnet candidates on an interval, so the radius search does not run
            // every frame.
            IntervalActionsMgr.RegisterContinuousAction(0.5f, 0.25f, OnIntervalUpdatePowerUpList);

            if (GlobalConfig.WEAPON_ELEMENT_SYSTEM_ON)
            {
                weaponElements_ = new Dictionary<WeaponPattern.WeaponElementType, WeaponElementController>();
                foreach (WeaponPattern.WeaponElementType type in Enum.GetValues(typeof(WeaponPattern.WeaponElementType)))
                {
                    // Regeneration gets no controller, and OnElementByWeapon also rejects it
                    // before any lookup.
                    if (type == WeaponElementType.Regeneration)
                        continue;
                    weaponElements_.Add(type, new WeaponElementController(type));
                }

            }


            // Sounds are loaded only for player NPCs, non-zombie mobile items and throwables. Any
            // one of the three checks is enough.
            bool initSounds = false;
            if (this is NPCController)
            {
                if ((this as NPCController).IsPlayer)
                    initSounds = true;
            }
            if (this is MobileItem)
            {
                if (!(this as MobileItem).IsZombie)
                    initSounds = true;
            }
            if (this is ThrowableItem)
            {
                initSounds = true;
            }
            if (initSounds)
            {
                foreach (var item in GameModel.ConfigRaw.ComboElementsDefinitions)
                {
                    // The "combo_snd_" + Type key must match the name ApplyComboEffect passes to
                    // LevelMgr.PlaySound. The sound is made non-positional, and a replay does not
                    // restart it while it is already playing.
                    InitSound("combo_snd_" + item.Type, "sounds\\combos\\combo_"+item.Type+".wav", 15f, 1f);
                    SetIsPositionalForSound("combo_snd_" + item.Type, false);
                    SetDontResetIfPlaying("combo_snd_" + item.Type, true);
                }
                foreach (var item in GameModel.ConfigRaw.PwnagesDefinitions)
                {
                    InitSound("pwnage_snd_" + item.Name, "sounds\\combos\\" + item.Name + ".wav", 15f, 1f);
                    SetIsPositionalForSound("pwnage_snd_" + item.Name, false);
                }
            }
        }

        #endregion

        #region Weapon Interaction 

        /// <summary>
        /// The base handler always runs first. The freeze is then skipped if the object is not
        /// freezable, the pattern has no freeze, the object is dying or dead, or the hit is
        /// friendly. Example: FreezeDuration 2 with no linked power slot gives SetFreezeTimer(2).
        /// </summary>
        internal override void OnFreezeByWeapon(Weapon weapon)
        {
            base.OnFreezeByWeapon(weapon);
            if (!IsFreezable)
                return;
            if (weapon.Pattern.FreezeDuration <= 0f) { return; }
            if (IsDyingOrDead) return;
            // Friendly-fire rule: unless the pattern may hit friendly units, a weapon on the same
            // zombie side as this object has no effect.
            if (!weapon.Pattern.CanDamageFriendlyUnits && IsZombie == weapon.IsZombie) return;

            float freezeDuration = weapon.Pattern.FreezeDuration;
            PowerEquipmentSlot powerSlot = weapon.GetLinkedPowerSlot();
            if (powerSlot != null)
            {
                // A linked power slot replaces the base duration with the upgraded value for its
                // slot type and the SlowdownEffect upgrade.
                freezeDuration = PowerInfo.GetCalculatedUpgradeValue(
                    powerSlot.ObjectType,
                    PowerDefinition.PowerUpgradeType.SlowdownEffect,
                    freezeDuration);
            }
            SetFreezeTimer(freezeDuration);

        }

        /// <summary>
        /// Same guard order as the freeze handler, using CanBeVulnerable, VulnerableDuration and
        /// the VulnerableEffect upgrade.
        /// </summary>
        internal override void OnVulnerableByWeapon(Weapon weapon)
        {
            base.OnVulnerableByWeapon(weapon);
            if (!CanBeVulnerable) 
                return;
            if (weapon.Pattern.VulnerableDuration <= 0f) { return; }
            if (IsDyingOrDead) return;
            if (!weapon.Pattern.CanDamageFriendlyUnits && IsZombie == weapon.IsZombie) return;


            float vulnerableDuration = weapon.Pattern.VulnerableDuration;
            PowerEquipmentSlot powerSlot = weapon.GetLinkedPowerSlot();
            if (powerSlot != null)
            {
                vulnerableDuration = PowerInfo.GetCalculatedUpgradeValue(
                    powerSlot.ObjectType,
                    PowerDefinition.PowerUpgradeType.VulnerableEffect,
                    vulnerableDuration);
            }
            SetVulnerableTimer(vulnerableDuration);
        }

        /// <summary>
        /// Same guard order as the freeze handler, using IsStunable, StunDuration and the
        /// StunEffect upgrade.
        /// </summary>
        internal override void OnStunByWeapon(Weapon weapon)
        {
            base.OnStunByWeapon(weapon);
            if (!IsStunable)
                return;
            if (weapon.Pattern.StunDuration <= 0f) { return; }
            if (IsDyingOrDead) return;
            if (!weapon.Pattern.CanDamageFriendlyUnits && IsZombie == weapon.IsZombie) return;

            float stunDuration = weapon.Pattern.StunDuration;
            PowerEquipmentSlot powerSlot = weapon.GetLinkedPowerSlot();
            if (powerSlot != null)
            {
                stunDuration = PowerInfo.GetCalculatedUpgradeValue(
                    powerSlot.ObjectType,
                    PowerDefinition.PowerUpgradeType.StunEffect,
                    stunDuration);
            }

            SetStunTimer(stunDuration);
        }
        /// <summary>
        /// While stunned, every steering input is cleared so the unit stops moving and shooting,
        /// and its wobble is raised to 0.05. When the stun ends, the wobble goes back to 0.
        /// </summary>
        internal override void OnChangeStunnedState()
        {
            base.OnChangeStunnedState();
            if (IsStunned)
            {
                SteerForward = false;
                SteerActionShoot = false;
                SteerActionShootSecondary = false;
                SteerActionWalkToPos = false;
                WobbleAmplitude.InitializeLinear(0.02f, false);
                WobbleAmplitude.SetValue(0.05f);
            }
            else
            {
                WobbleAmplitude.InitializeLinear(0.1f, false);
                WobbleAmplitude.SetValue(0f);
            }
        }
        /// <summary>
        /// Unlike the freeze and stun handlers, the death and friendly checks run before the
        /// capability flag, and the side comes from weapon.Owner rather than weapon.
        /// </summary>
        internal override void OnConfuseByWeapon(Weapon weapon)
        {
            base.OnConfuseByWeapon(weapon);
            if (IsDyingOrDead) return;
            if(!weapon.Pattern.CanDamageFriendlyUnits && weapon.Owner.IsZombie == IsZombie) return;
            if (!IsConfusable)
                return;
            if (weapon.Pattern.ConfusedDuration <= 0f) { return; }

            float confusedDuration = weapon.Pattern.ConfusedDuration;
            PowerEquipmentSlot powerSlot = weapon.GetLinkedPowerSlot();
            if (powerSlot != null)
            {
                confusedDuration = PowerInfo.GetCalculatedUpgradeValue(
                    powerSlot.ObjectType,
                    PowerDefinition.PowerUpgradeType.ConfusionEffect,
                    confusedDuration);
            }

            SetConfusedTimer(confusedDuration);
        }
        /// <summary>
        /// There is no death check here. A tower owner with a BoostPower upgrade slot multiplies
        /// the per-tick damage, so 4 per tick with a multiplier of 2 becomes 8. The damage is only
        /// applied when the pattern uses damage over time.
        /// </summary>
        internal override void OnOvertimeDamageByWeapon(Weapon weapon)
        {
            base.OnOvertimeDamageByWeapon(weapon);
            if (!IsTakingDamageOvertime)
                return;
            if(!weapon.Pattern.CanDamageFriendlyUnits && weapon.Owner.IsZombie == IsZombie) return;
            float damagePerTick = weapon.Pattern.DotDamagePerTick;
            MobileTower tower = weapon.Owner as MobileTower;
            if(tower != null && tower.GetUpgradeSlot() != null && tower.GetUpgradeSlot().ObjType == UpgradeSlot.ObjectType.BoostPower)
                    damagePerTick *= GlobalConfig.POWER_UPGRADE_SLOT_MULTIPLIER;
            if (weapon.Pattern.IsUsingDamageOvertime)
            {
                SetOvertimeDamage(
                 damagePerTick,
                 weapon.Pattern.DotTimePerTick,
                 weapon.Pattern.DotTickCount);
            }
        }
        /// <summary>
        /// Both controllers' timers are reset even when no combo matches, so the pair is used up
        /// either way. The first definition whose elements match wins, plays its sound and applies
        /// its effect. Both types must be keys in weaponElements_, or the indexer throws.
        /// </summary>
        internal bool ApplyComboEffect(WeaponElementType firstEffect, WeaponElementType secondEffect,Weapon weapon)
        {
            weaponElements_[firstEffect].ResetTimer();
            weaponElements_[secondEffect].ResetTimer();
            foreach (var combo in GameModel.ConfigRaw.ComboElementsDefinitions)
            {
                if (combo.UsesElements(firstEffect, secondEffect))
                {
                    LevelMgr.PlaySound("combo_snd_" + combo.Type);
                    combo.UseCombo(this, weapon);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Looks for an active controller of a different source that can combine with firstEffect.
        /// Only the first one found is tried, and its result is returned even when that result is
        /// false.
        /// </summary>
        internal bool FindAndApplyComboEffect(WeaponElementType firstEffect, WeaponElementController.WeaponElementSource firstSource, Weapon weapon)
        {
            WeaponElementType secondEffect = WeaponElementType.NoElement;
            foreach (var item in weaponElements_)
            {
                if (item.Value.IsActive() && item.Value.HasComboEffect(firstEffect) && item.Value.Source != firstSource)
                {
                    secondEffect = item.Key;
                    return ApplyComboEffect(firstEffect, secondEffect, weapon);
                }
            }
            return false;
        }
        /// <summary>
        /// damageMultiplier stays 1 on every path except a triggered combo. A true return means a
        /// combo was applied.
        /// </summary>
        internal override bool OnElementByWeapon(Weapon weapon, out float damageMultiplier)
        {
            damageMultiplier = 1f;
            if (!GlobalConfig.WEAPON_ELEMENT_SYSTEM_ON)
                return false;
            if (IsDyingOrDead) return false;
            if (!weapon.Pattern.CanDamageFriendlyUnits && weapon.Owner.IsZombie == IsZombie) return false;
            WeaponElementType elementType = weapon.Pattern.WeaponElement;
            if (elementType == WeaponElementType.NoElement)
                return false;
            if (elementType == WeaponElementType.Regeneration)
                return false;
            if (!weaponElements_.ContainsKey(elementType))
                return false;

            WeaponElementController receivedElement = weaponElements_[elementType];

            WeaponElementController.WeaponElementSource elementSource = WeaponElementController.WeaponElementSource.None;
            // Player1 and traps count as the Power source, and every other owner counts as Turret.
            // Combos are only sought across different sources.
            if (weapon.Owner == LevelMgr.Player1 || weapon.Owner is MobileTrap)
                elementSource = WeaponElementController.WeaponElementSource.Power;
            else
                elementSource = WeaponElementController.WeaponElementSource.Turret;
            
                // The element is already active from the other source, so this hit may complete a
                // combo.
                if (receivedElement.IsActive() && receivedElement.Source != elementSource)
                {
                    if (FindAndApplyComboEffect(elementType, elementSource, weapon))
                    {
                        // The combo multiplier replaces 1 only when a combo actually fired.
                        damageMultiplier = GlobalConfig.WEAPON_ELEMENT_COMBO_MULTIPLIER;
                        return true;
                    }
                    return false;
                }
                else if (receivedElement.IsActive() && receivedElement.Source == elementSource)
                {
                    // A repeat hit from the same source only raises the timer to at least the
                    // combo window and never shortens it. It never triggers a combo.
                    if (receivedElement.EffectTimer < weapon.Pattern.WeaponElementComboTime)
                        receivedElement.EffectTimer = weapon.Pattern.WeaponElementComboTime;
                    return false;
                }
                else
                {
                    // An inactive element is armed for this source. For example, a timer of 0.3
                    // with a combo window of 2 becomes 2, and the code then checks whether another
                    // active element completes a combo.
                    if (receivedElement.EffectTimer < weapon.Pattern.WeaponElementComboTime)
                        receivedElement.EffectTimer = weapon.Pattern.WeaponElementComboTime;
                    receivedElement.Source = elementSource;
                    return FindAndApplyComboEffect(elementType, elementSource, weapon);
                }
           
        }


        #endregion

        /// <summary>
        /// stopRequest hides every effect VFX while the object is dying, dead or passive, even if
        /// the timers behind them still run.
        /// </summary>
        protected override void OnUpdate(UpdateEventArgs e)
        {
            base.OnUpdate(e);
            bool stopRequest = IsDyingOrDead || IsPassive;

            if (IsFreezable)
            {
                UpdateLoopedVfx(ref  vfxFreeze_, VfxType.Freeze.ToString(), !stopRequest && IsFreezed);
            }

            if (IsStunable)
            {
                UpdateLoopedVfx(ref  vfxStun_, VfxType.Stun.ToString(), !stopRequest && IsStunned);
            }

            if (IsTakingDamageOvertime)
            {
                UpdateLoopedVfx(ref  vfxDamageOvertime_, VfxType.DamageOverTime.ToString(), !stopRequest && IsTakingOvertimeDamage);
            }

            if (IsBoostable)
            {

                // The boost countdown pauses while the object is passive. Example: a timer of 0.1
                // with a step of 0.25 clamps to 0, and since the previous value was positive the
                // multiplier goes back to 1 exactly once.
                if (!IsPassive)
                {
                    float previousBoostTime = boostTimer_;
                    boostTimer_ -= e.TimeStep;
                    boostTimer_ = Functions.Max(boostTimer_, 0.0f);
                    if (previousBoostTime > 0f && boostTimer_ == 0f)
                        powerupBoostMultipler_.SetValue(1f);


                    powerupBoostMultipler_.Update(e.TimeStep);
                }
                UpdateLoopedVfx(ref  vfxBoost_, VfxType.Boost.ToString(), !stopRequest && IsBoostActive());
            }

            if (IsPowerUpMagnetOn)
            {
                UpdatePowerUpMagnet(e.TimeStep);
            }

            if (IsConfusable)
            {
                UpdateLoopedVfx(ref  vfxConfused_, VfxType.Confused.ToString(), !stopRequest && IsConfused);
            }

            if (GlobalConfig.WEAPON_ELEMENT_SYSTEM_ON)
            {
                if (CanBeVulnerable)
                {
                    UpdateLoopedVfx(ref  vfxVulnerable_, VfxType.Vulnerable.ToString(), !stopRequest && IsVulnerable);
                }
                if (IsDisarmable)
                {
                    UpdateLoopedVfx(ref  vfxDisarmed_, VfxType.Disarmed.ToString(), !stopRequest && IsDisarmed);
                }
                // Element controllers only tick while the element system is on, matching the
                // condition under which they were created.
                foreach (var item in weaponElements_)
                {
                    item.Value.Update(e.TimeStep);
                }
            }
        }
        /// <summary>
        /// Keeps at most one instance per handle. It spawns an effect bound to this object only
        /// when one is needed and none exists, and otherwise requests a stop and drops the handle.
        /// The handle is passed by ref so the caller's field is updated.
        /// </summary>
        protected void UpdateLoopedVfx(ref VfxInstance vfx , string vfxName, bool shouldShow)
        {
            if (shouldShow)
            {
                if (vfx== null)
                {
                    vfx = LevelMgr.VfxMgr.PlayAndBind(vfxName, GameObject.SpatialObject, true);
                }
            }
            else
            {
                if (vfx != null)
                {
                    vfx.SetStopRequest(true);
                    vfx = null;
                }
            }
        }

        /// <summary>
        /// Overwrites any remaining boost time instead of adding to it, and sets the multiplier to
        /// the configured boost speed.
        /// </summary>
        internal void SetTemporaryBoost(float time)
        {
            boostTimer_ = time;
            powerupBoostMultipler_.SetValue(GameModel.ConfigRaw.GetVariousSettings().BoostMultiplierSpeed);
        }

        /// <summary>
        /// Ignored while a boost runs. The hooks fire only when the meter crosses a threshold, and
        /// clamping happens after them. With MIN_TO_USE 50 and MAX 100, going from 40 by +70 fires
        /// both hooks and then clamps 110 to 100. Negative values are not clamped.
        /// </summary>
        public virtual void IncreaseBoostPoints(int value)
        {
            if (IsBoostActive())
                return;
            float previousPoints = boostPoints_;
            boostPoints_ += value;
            if (previousPoints < GlobalConfig.BOOST_POINTS_MIN_TO_USE && boostPoints_ >= GlobalConfig.BOOST_POINTS_MIN_TO_USE)
                OnBoostPointsReady();
            if (previousPoints < GlobalConfig.BOOST_POINTS_MAX && boostPoints_ >= GlobalConfig.BOOST_POINTS_MAX)
                OnBoostPointsFull();
            if (boostPoints_ >= GlobalConfig.BOOST_POINTS_MAX)
                boostPoints_ = GlobalConfig.BOOST_POINTS_MAX;
        }
        /// <summary>
        /// Empty hooks for subclasses, called by IncreaseBoostPoints when a threshold is crossed.
        /// </summary>
        protected virtual void OnBoostPointsReady()
        {

        }
        protected virtual void OnBoostPointsFull()
        {

        }
        protected virtual void DecreaseBoostPoints(int value)
        {
        }


        /// <summary>
        /// Return time of boost activation between 0 and 1 (0 : no boost).
        /// </summary>
        /// <returns></returns>
        public float GetBoostTime01()
        {
            // The timer starts at a fraction of the max duration, so a partial meter starts below
            // 1.
            return boostTimer_ / GameModel.ConfigRaw.GetVariousSettings().BoostMaxDuration;
        }

        virtual internal void ActionUseBoost()
        {
            // The duration grows with the meter. For example, a 10-second max with 60 of 100
            // points gives 6 seconds. The float factor comes first, so the division is not integer
            // division.
            float duration = GameModel.ConfigRaw.GetVariousSettings().BoostMaxDuration * boostPoints_ / GlobalConfig.BOOST_POINTS_MAX;
            SetTemporaryBoost(duration);
            boostPoints_ = 0;
            if (this is NPCController)
                (this as NPCController).HasUsedBoost = true;

        }
        internal bool IsBoostActive()
        {
            return boostTimer_ > 0f;
        }

        /// <summary>
        /// Death empties the meter and clears every effect timer before the base handler runs, so
        /// nothing carries over.
        /// </summary>
        protected override void OnLifePointsReachesZero(GameplayStatusEventArgs e)
        {
            boostPoints_ = 0;
            boostTimer_ = 0f;
            ClearStunTimer();
            ClearFreezeTimer();
            ClearConfusedTimer();
            ClearDisarmTimer();
            ClearOvertimeDamage();
            ClearVulnerableTimer();
            base.OnLifePointsReachesZero(e);

        }

        /// <summary>
        /// Leaves the list unchanged when the magnet is off, and empty when money cannot be
        /// collected. Only power-ups in the Default state are kept.
        /// </summary>
        protected void OnIntervalUpdatePowerUpList(IntervalActionEventArgs e)
        {
            if (!IsPowerUpMagnetOn)
                return;
            powerUpMagnetList_.Clear();
            if (!LevelMgr.IsAbleToCollectMoney())
                return;
            var nearestNeighbor = GameObject.ProximitySensor.FindAllNeighborsWithinRadius(powerUpMagnetRadius_, typeof(PowerUp));
            PowerUp pup;
            foreach (var go in nearestNeighbor)
            {
                pup = go.Components.TryGetItemOfType<PowerUp>();
                if (pup.GetGameplayState() == GameplayStatesUser.GameplayStates.Default)
                    powerUpMagnetList_.Add(pup);
            }
        }
        /// <summary>
        /// Each frame, every still-available listed power-up is woken and pushed toward this object
        /// with a force of 10000 times the speed, so 0.7 gives a magnitude of 7000. The force is
        /// zero while money cannot be collected.
        /// </summary>
        protected void UpdatePowerUpMagnet(float deltaTime)
        {
            if (!IsPowerUpMagnetOn)
                return;
            if (powerUpMagnetList_.Count == 0)
                return;
            Vector3 vel;
           
            foreach (var pup in powerUpMagnetList_)
            {
                // Entries can go stale between interval refreshes, so power-ups that have left the
                // Default state are skipped.
                if (pup.GetGameplayState() != GameplayStatesUser.GameplayStates.Default)
                    continue;
                vel = GameObject.Position - pup.GameObject.Position;
                vel.Normalize();
                if (pup.InternalRigidBody != null)
                {
                    pup.InternalRigidBody.WakeUp();
                    pup.InternalRigidBody.Force = LevelMgr.IsAbleToCollectMoney()?vel * 10000f * powerUpMagnetSpeed_ : Vector3.Zero;
                }
            }
        }

    }
}
