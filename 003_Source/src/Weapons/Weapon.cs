using System;
using Engine;
using Engine.Framework;
using Engine.ObjectSystem;
using Engine.Math;
using Engine.Graphics;
using Engine.Imaging;
using SteamApiNet;
using GartaLix.ObjectSystem.GameData;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Model.Weapons;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.WeaponControllers;
using GartaLix.ObjectSystem.WeaponSlots;
using GartaLix.ObjectSystem.UI.Components;
using GartaLix.ObjectSystem.AnimationUtils;

namespace GartaLix.ObjectSystem.Weapons
{
	#region Weapon


	/// <summary>
	/// Defines the weapon.
	/// </summary>
	public abstract class Weapon
	{
        WeaponPattern pattern_;
        WeaponOwner owner_;
        WeaponController controller_;
        WeaponSlot parentSlot_;
        bool isShooting_;

        public GameObject WeaponGameObject;
        Joint jointGun1_; //primary joint used to connect weapon to hand 
        Joint jointGun2_; //secondary joint used in weapons with two barrels
        Joint jointGunCurrent_; //current joint used to connect weapon to hand 
        PowerEquipmentSlot linkedPowerSlot_;

        // Counter for Auto Shooting
        protected float autoShootingTime_;
        protected float autoPauseTime_;

        Vector3 shootingTargetPos_ = Vector3.Zero;


        /// <summary>
        /// Virtual function to override and create the weapon's game object.
        /// </summary>
        protected abstract void InitWeaponGameObject();

        /// <summary>
        /// Gets the effective range of the weapon.
        /// </summary>
        public abstract float GetEffectiveRange();

        /// <summary>
        /// Gets the joint currently used to connect the weapon to the hand.
        /// </summary>
        public Joint JointGunCurrent
        {
            get { return jointGunCurrent_; }
        }

        /// <summary>
        /// Prevent initiation without the parameterized constructor.
        /// </summary>
        Weapon()
        {
        }

        /// <summary>
        /// Gets Weapon's Pattern.
        /// </summary>
        [NonSerializable]
        [System.ComponentModel.Browsable(false)]
        public WeaponPattern Pattern
        {
            get { return pattern_; }
        }

        /// <summary>
        /// Gets the max range of the weapon.
        /// </summary>
        [NonSerializable]
        public float DamageRangeMax
        {
            get
            {
                //Check if the owner has an upgrade slot.
                float modifier = 1.0f;
                MobileItem mobileItem = Owner as MobileItem;
                if (mobileItem != null)
                {
                    UpgradeSlot s = mobileItem.GetUpgradeSlot();
                    if (s != null && s.ObjType == UpgradeSlot.ObjectType.BoostRange)
                        modifier = 2.0f;
                }

                float baseDamageRange = Pattern.DamageRange;

                // The upgrade replaces the base, computed from the pattern's range. The two thrown
                // powers scale by ThrowRange, all others by Range.
                if (linkedPowerSlot_ != null) //linkedPowerSlot_ is set for zombies / human with power equipmentSlot only
                {
                    switch (linkedPowerSlot_.ObjectType)
                    {
                        case PowerDefinition.PowerType.LightningOrb:
                            baseDamageRange = PowerInfo.GetCalculatedUpgradeValue(linkedPowerSlot_.ObjectType, PowerDefinition.PowerUpgradeType.ThrowRange, Pattern.DamageRange);
                            break;
                        case PowerDefinition.PowerType.Thundershock:
                            baseDamageRange = PowerInfo.GetCalculatedUpgradeValue(linkedPowerSlot_.ObjectType, PowerDefinition.PowerUpgradeType.ThrowRange, Pattern.DamageRange);
                            break;
                        default :
                            baseDamageRange = PowerInfo.GetCalculatedUpgradeValue(linkedPowerSlot_.ObjectType, PowerDefinition.PowerUpgradeType.Range, Pattern.DamageRange);
                            break;
                    }

                }
                // The range boost is applied after the power upgrade. Example: pattern range 10,
                // upgraded to 12, BoostRange slot gives 24.
                return baseDamageRange * modifier;
            }
        }

        /// <summary>
        /// Gets the min range of the weapon.
        /// </summary>
        [NonSerializable]
        public float DamageRangeMin
        {
            get { return Pattern.DamageRangeMin; }
        }

        /// <summary>
        /// Gets the strength of the weapon.
        /// </summary>
        [NonSerializable]
        public float DamageStrength
        {
            get
            {
                //Check if the owner has an upgrade slot.
                float modifier = 1.0f;
                MobileItem mobileItem = Owner as MobileItem;
                if (mobileItem != null)
                {
                    UpgradeSlot s = mobileItem.GetUpgradeSlot();
                    if (s != null && s.ObjType == UpgradeSlot.ObjectType.BoostPower)
                        modifier = GlobalConfig.POWER_UPGRADE_SLOT_MULTIPLIER;
                }
                float baseDamageStrength = Pattern.DamageStrength;

                if (linkedPowerSlot_ != null) //linkedPowerSlot_ is set for zombies / human with power equipmentSlot only
                {
                    // The healing powers scale by HealingPower, because for them this value is
                    // used as a healing amount. All others scale by Damage.
                    switch (linkedPowerSlot_.ObjectType)
                    {
                        case PowerDefinition.PowerType.TurretHealer:
                            baseDamageStrength = PowerInfo.GetCalculatedUpgradeValue(linkedPowerSlot_.ObjectType, PowerDefinition.PowerUpgradeType.HealingPower, Pattern.DamageStrength);
                            break;
                        case PowerDefinition.PowerType.RejuvenatingAura:
                            baseDamageStrength = PowerInfo.GetCalculatedUpgradeValue(linkedPowerSlot_.ObjectType, PowerDefinition.PowerUpgradeType.HealingPower, Pattern.DamageStrength);
                            break;
                        default:
                            baseDamageStrength = PowerInfo.GetCalculatedUpgradeValue(linkedPowerSlot_.ObjectType, PowerDefinition.PowerUpgradeType.Damage, Pattern.DamageStrength);
                            break;
                    }
                }

                // Power upgrade first, then the upgrade-slot multiplier. Without a BoostPower slot
                // the multiplier stays 1.
                return baseDamageStrength * modifier;
            }
        }

        /// <summary>
        /// Gets the spread angle of the weapon.
        /// </summary>
        [NonSerializable]
        public float SpreadAngle
        {
            get
            {
                float baseSpreadAngle = Pattern.SpreadAngle;

                // Without a linked power slot the pattern's spread angle is returned unchanged.
                if (linkedPowerSlot_ != null) //linkedPowerSlot_ is set for zombies / human with power equipmentSlot only
                    baseSpreadAngle = PowerInfo.GetCalculatedUpgradeValue(linkedPowerSlot_.ObjectType, PowerDefinition.PowerUpgradeType.AttackCone, baseSpreadAngle);

                return baseSpreadAngle;
            }
        }

        /// <summary>
        /// Gets the blow strength of the weapon.
        /// </summary>
        [NonSerializable]
        public float BlowStrength
        {
            get { return Pattern.BlowStrength; }
        }

        /// <summary>
        /// Gets if the weapon is in the state where auto shooting can occur.
        /// </summary>
        [NonSerializable]
        public bool IsStateAutoShooting
        {
            get
            {
                // Positive means a timer is still running; zero or below means it is idle.
                return (autoShootingTime_ > 0.0f);
            }
        }

        /// <summary>
        /// Gets if the weapon is in pause time between auto shootings.
        /// </summary>
        [NonSerializable]
        public bool IsStateInAutoPause
        {
            get
            {
                return (autoPauseTime_ > 0.0f);
            }
        }

        /// <summary>
        /// Gets if the weapon uses auto shooting.
        /// </summary>
        [NonSerializable]
        public bool IsUsingAutoShooting
        {
            get
            {
                // A pattern with zero auto-shooting time never auto-shoots.
                return (Pattern.AutoShootingTime > 0.0f);
            }
        }

        /// <summary>
        /// Gets or sets the shooting target position.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [NonSerializable]
        public Vector3 ShootingTargetPosition
        {
            get { return shootingTargetPos_; }
            set { shootingTargetPos_ = value; }
        }

        /// <summary>
        /// Gets if the owner of the weapon is a zombie, else it's a human.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [NonSerializable]
        public bool IsZombie
        {
            // Needs an owner; a null owner throws here.
            get { return owner_.IsZombie; }
        }

        /// <summary>
        /// Gets if weapon reports it is shooting.
        /// </summary>
        [NonSerializable]
        [System.ComponentModel.Browsable(false)]
        public bool IsShooting
        {
            get { return isShooting_; }
        }

        /// <summary>
        /// Gets weapon's parent slot.
        /// </summary>
        [NonSerializable]
        [System.ComponentModel.Browsable(false)]
        public WeaponSlot ParentSlot
        {
            get { return parentSlot_; }
        }

        /// <summary>
        /// Gets weapon's owner.
        /// </summary>
        [NonSerializable]
        [System.ComponentModel.Browsable(false)]
        public WeaponOwner Owner
        {
            get { return owner_; }
        }

        /// <summary>
        /// Gets weapon's controller.
        /// </summary>
        [NonSerializable]
        [System.ComponentModel.Browsable(false)]
        public WeaponController Controller
        {
            get { return controller_; }
        }

        [NonSerializable]
        [System.ComponentModel.Browsable(false)]
        protected Joint JointGun
        {
            get { return jointGunCurrent_; }
        }

        /// <summary>
        /// Gets the gun position: the current gun joint's world position,
        /// or the owner's position raised by the gun offset if there is no joint.
        /// </summary>
        [NonSerializable]
        [System.ComponentModel.Browsable(false)]
        internal virtual Vector3 GunPosition
        {
            get 
            { 
                // Falls back to the owner position raised by the gun offset when no gun joint was
                // found.
                if (JointGun != null)
                    return JointGun.WorldPosition;
                else
                    return Owner.GameObject.Position + Vector3.UnitY * GlobalConfig.WEAPON_GUN_OFFSET_Y; 
            }
        }

        /// <summary>
        /// Used only in the gun-joint error messages, where a missing model path must not throw.
        /// </summary>
        public string GetModelPathSafe()
        {
            string modelPath = "";

            // Returns an empty string when any link in the chain is missing, so the log lines
            // above never throw.
            if (Owner != null && Owner.GameObject != null && Owner.GameObject.MeshRenderer != null)
            {
                modelPath = Owner.GameObject.MeshRenderer.ModelPath;
            }

            return modelPath;
        }

        public bool FindGunBone(bool logErrors)
        {
            // Only the primary joint decides success; a missing secondary joint is logged but
            // still returns true.
            jointGun1_ = AnimationHelpers.FindJoint(Owner.GameObject, Pattern.GunJointName);
            if (jointGun1_ == null)
                if (logErrors){
                Console.WriteLine("Gun joint not found: " + Pattern.GunJointName + " (model: " + GetModelPathSafe() + ")");
                }

            // A null or empty secondary name skips the lookup, for single-barrel weapons.
            if (Pattern.GunJointName2 != null && Pattern.GunJointName2 != "")
            {
                jointGun2_ = AnimationHelpers.FindJoint(Owner.GameObject, Pattern.GunJointName2);
                if (jointGun2_ == null)
                    if (logErrors)
                {
                    Console.WriteLine("Gun joint (secondary) not found: " + Pattern.GunJointName2 + " (model: " + GetModelPathSafe() + ")");
                    }
            }

            // Every call resets the current joint to the primary, so a cycled secondary is dropped
            // on reactivation.
            jointGunCurrent_ = jointGun1_;

            if (jointGun1_ == null)
                return false;
            return true;
        }

        /// <summary>
        /// Initiates the weapon with its owner and parent slot controller.
        /// </summary>
        /// <param name="pattern">weapon patter</param>
        /// <param name="owner">weapon owner</param>
        /// <param name="parentSlot">parent slot</param>
        /// <param name="controller">weapon controller</param>
        public Weapon(WeaponPattern pattern, WeaponOwner owner, WeaponSlot parentSlot, WeaponController controller)
        {
            pattern_ = pattern;
            owner_ = owner;
            parentSlot_ = parentSlot;
            controller_ = controller;

            // The controller is initialised before InitWeaponGameObject, so the override can rely
            // on it.
            if (controller_ != null)
                controller_.Initialize(this);

            // This virtual call runs the derived override before the derived constructor body, so
            // derived fields are still at their defaults there.
            InitWeaponGameObject();
        }

        protected virtual void InitSounds()
        {
            // Without an owner no sounds are registered.
            if (owner_ == null)
                return;

            float radiusSnd = 20.0f;

            // These keys must match the names built in PlaySoundShoot, StopSoundShoot and
            // PlaySoundHit. Only the shoot sound may loop, which is why only that key has a stop
            // method.
            owner_.InitSound(
                "weapon_shoot_" + Pattern.PatternName,
                @"sounds\weapons\weapon_shoot_" + Pattern.PatternName + ".wav",
                radiusSnd, 1.0f, Pattern.UseLoopedSoundShoot);

            owner_.InitSound(
                "weapon_hit_" + Pattern.PatternName,
                @"sounds\weapons\weapon_hit_" + Pattern.PatternName + ".wav",
                radiusSnd, 1.0f);

            // The power-shot sounds are registered only for a player-controlled NPC owner.
            NPCController npcOwner = owner_ as NPCController;
            if (npcOwner != null && npcOwner.IsPlayer)
            {
                owner_.InitSound(
                    "weapon_power_shoot_" + Pattern.PatternName,
                    @"sounds\weapons\weapon_power_shoot_" + Pattern.PatternName + ".wav",
                    radiusSnd, 1.0f);

                owner_.InitSound(
                    "weapon_power_hit_" + Pattern.PatternName,
                    @"sounds\weapons\weapon_power_hit_" + Pattern.PatternName + ".wav",
                    radiusSnd, 1.0f);
            }
        }

        /// <summary>
        /// Sets shooting flag true.
        /// !!!!!IMPORTANT!!!!! call base.StartShooting() in the end of the returning overloader
        /// </summary>
        /// <returns>Returns if shooting has begun successfully.</returns>
        public virtual bool StartShooting()
        {
            isShooting_ = true;

            return true;
        }

        /// <summary>
        /// Sets shooting flag false.
        /// Ends shooting.
        /// !!!!!IMPORTANT!!!!! call base.StopShooting() in the end of the overridden function
        /// </summary>
        public virtual void StopShooting()
        {
            isShooting_ = false;
        }

        /// <summary>
        /// Queries weather the weapon is able to shoot at the time of the query.
        /// Allter shoot results if holder is in dying/dead state or hacking.
        /// </summary>
        /// <returns>Returns if weapon is able to shoot.</returns>
        public virtual bool IsAbleToShoot()
        {
            // A dying or dead holder, or an NPC that is hacking, cannot shoot. Any other owner
            // type passes.
            GameplayStatesUser gStatesUser = Owner as GameplayStatesUser;
            if (gStatesUser != null && gStatesUser.IsDyingOrDead)
            {
                return false;
            }

            NPCController ctrl = Owner as NPCController;
            if (ctrl != null && ctrl.IsHacking())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates the weapon - only base class.
        /// </summary>
        /// <returns>Returns if shooting is valid.</returns>
        public virtual bool ValidateShooting()
        {
            return true;
        }


        /// <summary>
        /// Called when weapon is picked up and used.
        /// Finds gun bone for weapon attachment - only base class.
        /// </summary>
        public virtual void OnActivate()
        {
            // Errors are not logged here; a missing joint leaves GunPosition on its fallback.
            FindGunBone(false); // do not log errors
        }

        /// <summary>
        /// Called when weapon is switch off as the active one.
        /// Stops shooting - only base class.
        /// </summary>
        public virtual void OnDeactivate()
        {
            StopShooting();
        }

        /// <summary>
        /// Called when initiating the refill of weapon..
        /// </summary>
        public virtual void OnRefill() {}

        internal virtual void OnChangeOwnersPattern()
        {
        }

        internal virtual void RefreshParameters()
        {
        }

        /// <summary>
        /// Checks if weapon is active in its slot.
        /// </summary>
        /// <returns>Weapon is active.</returns>
        public bool IsActive()
        {
            // Needs a parent slot; a null slot throws here.
            return ParentSlot.GetActiveWeapon() == this;
        }

        /// <summary>
        /// Frame update called, even if weapon in inactive - only base class.
        /// </summary>
        /// <param name="e">UpdateEventArgs</param>
        public virtual void OnUpdateAlways(UpdateEventArgs e)
        {
        }

        /// <summary>
        /// Frame update, updates the weapon controller - only base class.
        /// </summary>
        /// <param name="e">UpdateEventArgs</param>
        public virtual void OnUpdate(UpdateEventArgs e)
        {
            if (controller_ != null)
                controller_.OnUpdate(e);
        }

        /// <summary>
        /// Dispose method - only base class.
        /// </summary>
        public virtual void Dispose()
        {
        }
        public virtual void OnDrawHelper(DebugDrawEventArgs e)
        {
            GameObject wpnGO = Owner.GameObject;
        }

        /// <summary>
        /// Gets debug label for in-game debug - only base class.
        /// </summary>
        /// <returns>Returns weapon name.</returns>
        public virtual string GetDebugLabel()
        {
            return this.GetType().Name;
        }

        internal void DoDamageSimple(DestroyableComponent target, bool isPowerShoot)
        {
            // Targets not enabled for weapons get no damage, effects or hit sound.
            if (!target.IsEnabledForWeapons())
                return;

            float dmgMltpl;
            bool isFromOpposingElement = false;
            if (GlobalConfig.WEAPON_ELEMENT_SYSTEM_ON)
                isFromOpposingElement = target.OnElementByWeapon(this, out dmgMltpl);
            else
                dmgMltpl = 1f;

            // The multiplier comes from the element check above, or is 1 when the element system
            // is off. Healing below always uses the plain DamageStrength.
            target.OnDamageByWeapon(this, DamageStrength * dmgMltpl, isPowerShoot, isFromOpposingElement);
            target.OnFreezeByWeapon(this);
            target.OnVulnerableByWeapon(this);
            target.OnHealByWeapon(this, DamageStrength);
            target.OnStunByWeapon(this);
            target.OnOvertimeDamageByWeapon(this);
            target.OnConfuseByWeapon(this);

            PlaySoundHit(isPowerShoot);
        }

        internal void DoAreaDamage(Vector3 explosionPos, float damageMultipler, float areaDamageRangeClose, float areaDamageRangeFar, bool isPowerShoot)
        {
            // Played once per explosion, before any target is found, so it sounds even when
            // nothing is in range.
            PlaySoundHit(isPowerShoot);

            int instantKillCounter = 0; // for counting how many Zombies were killed by this explosion
            foreach (GameObject go in Owner.GameWorld.GameObjects)
            {
                DestroyableComponent destroyable = go.Components.TryGetItemOfType<DestroyableComponent>();
                if (destroyable == null || !destroyable.IsEnabledForWeapons())
                    continue;

                //Get optional bullet robot radius of target for special target collission adaption
                BulletRobot tgtBR = go.Components.TryGetItemOfType<BulletRobot>();
                Vector3 toDest = destroyable.GameObject.Position - explosionPos;
                // Height is dropped so range is measured on the ground plane only; a target
                // directly above or below the blast counts as distance 0.
                toDest.Y = 0.0f;
                float targetRadius = 0f;
                if (tgtBR != null)
                    targetRadius = tgtBR.RigidBodyRadius;

                float distance = toDest.Length;
                // Adding the target's rigid-body radius lets a large target be hit when its edge,
                // not its centre, is inside the far range.
                if (distance > areaDamageRangeFar + targetRadius)
                    continue;

                // Full damage applies out to the close range and fades to 0 at the far range, both
                // widened by the target's radius. Example: close 2, far 6, radius 1 gives a fade
                // from 3 to 7 units from the centre.
                float partialDamage = DamageStrength * Helpers.EasyFade(distance, areaDamageRangeClose + targetRadius, areaDamageRangeFar + targetRadius, 1.0f, 0.0f);
                partialDamage *= damageMultipler;

                // Starts at 1 because the ternary's false branch never assigns it, and the
                // compiler needs it definitely assigned.
                float dmgMltpl = 1f;
                bool isFromOpposingElement = GlobalConfig.WEAPON_ELEMENT_SYSTEM_ON ? destroyable.OnElementByWeapon(this, out dmgMltpl) : false;
                // The element multiplier scales only the damage; the heal call below gets the
                // un-multiplied partial damage.
                destroyable.OnDamageByWeapon(this, partialDamage * dmgMltpl, isPowerShoot, isFromOpposingElement);
                destroyable.OnBlowByWeapon(this, toDest);
                destroyable.OnFreezeByWeapon(this);
                destroyable.OnVulnerableByWeapon(this);
                destroyable.OnHealByWeapon(this, partialDamage);
                destroyable.OnStunByWeapon(this);
                destroyable.OnOvertimeDamageByWeapon(this);
                destroyable.OnConfuseByWeapon(this);

                // Life is read after the whole effect chain, so this counts zombies left at zero
                // life by this explosion.
                if (destroyable is ZombieController && destroyable.LifePoints.Value01 <= 0f)
                    instantKillCounter++;
            }

            // Called even when nothing died; ShowPwnage returns early below the low threshold.
            ShowPwnage(instantKillCounter);
        }

        internal void ShowPwnage(int simultaneousKills)
        {
            if (simultaneousKills < GameModel.ConfigRaw.GetScoreSystemSettings().PwnageLowCount)
                return;

            // pwnage applies only for riflers (players not zombies) OR for self-damaging zombies
            if (Owner.IsZombie && !(this is WeaponBarrelAttack))
                return;

            //pushInfo
            Owner.LevelMgr.TryToAddHint(GameFeatureInfo.Pwnage);

            Owner.LevelMgr.UiWrapper.Hud.ShowPwnage(simultaneousKills);
            // The owner must be a DestroyableComponent, or this cast throws.
            Owner.LevelMgr.UiWrapper.Hud.InfoNumManager.ShowLabel((DestroyableComponent)Owner, simultaneousKills.ToString(), Color4.White,
                GlobalConfig.OSD_LABEL_BONUS_DURATION, GlobalConfig.OSD_LABEL_BONUS_OFFSET,
                GlobalConfig.OSD_LABEL_BONUS_ANIM_OFFSET, Vector2.Zero, false, InfoNumber.InfoSize.Medium, InfoNumber.Behavior.Default,
                false, true, InfoNumber.InfoBGType.Pwnage, false);
            // Thresholds are tested from high to low so a burst gets exactly one sound and one
            // stat increment, for the highest tier it reaches.
            if (simultaneousKills >= GameModel.ConfigRaw.GetScoreSystemSettings().PwnageHighCount)
            {
                Owner.PlaySound("pwnage_snd_PwnageTotal");
                // The stat is incremented only with a live session, Steam running and outside the
                // tutorial level.
                if (AppSession.Instance != null && SteamApi.IsSteamRunning && !Owner.LevelMgr.TutorialLevel)
                    AppSession.Instance.ActiveSteamData.IncrementSteamStat(SteamData.SteamStats.count_PwnageTotal.ToString());
            }
            else if (simultaneousKills >= GameModel.ConfigRaw.GetScoreSystemSettings().PwnageMidCount)
            {
                Owner.PlaySound("pwnage_snd_PwnageMassive");
                if (AppSession.Instance != null && SteamApi.IsSteamRunning && !Owner.LevelMgr.TutorialLevel)
                    AppSession.Instance.ActiveSteamData.IncrementSteamStat(SteamData.SteamStats.count_PwnageMassive.ToString());
            }
            else if (simultaneousKills >= GameModel.ConfigRaw.GetScoreSystemSettings().PwnageLowCount)
            {
                Owner.PlaySound("pwnage_snd_PwnageBasic");
                if (AppSession.Instance != null && SteamApi.IsSteamRunning && !Owner.LevelMgr.TutorialLevel)
                    AppSession.Instance.ActiveSteamData.IncrementSteamStat(SteamData.SteamStats.count_PwnageBasic.ToString());
            }
        }

        internal static void DoAreaHealing(GameWorld world, PatternOwner healer, float healingStrength, float timeStep, float areaRangeClose, float areaRangeFar)
        {
            // Turrets get healing only once the HealingForTurrets upgrade has a rank. At rank 0
            // they are still visited but healed by 0.
            int upRank = PowerInfo.GetUpgradeRankValue(PowerDefinition.PowerType.RejuvenatingAura, PowerDefinition.PowerUpgradeType.HealingForTurrets);
            float healingForTurrets = 0f;

            if (upRank > 0)
                healingForTurrets = PowerInfo.GetCalculatedUpgradeValue(PowerDefinition.PowerType.RejuvenatingAura, PowerDefinition.PowerUpgradeType.HealingForTurrets, healingStrength);

            float healingForEnemies = PowerInfo.GetCalculatedUpgradeValue(PowerDefinition.PowerType.RejuvenatingAura, PowerDefinition.PowerUpgradeType.HealingPower, healingStrength);

            foreach (GameObject go in world.GameObjects)
            {
                DestroyableComponent destroyable = go.Components.TryGetItemOfType<DestroyableComponent>();
                // Only active destroyables on the healer's own side are healed;
                // IsEnabledForWeapons is not checked here.
                if (destroyable == null || destroyable.IsPassive || destroyable.IsZombie != healer.IsZombie)
                    continue;

                //Get optional bullet robot radius of target for special target collission adaption
                BulletRobot tgtBR = go.Components.TryGetItemOfType<BulletRobot>();
                Vector3 toDest = destroyable.GameObject.Position - healer.GameObject.Position;
                toDest.Y = 0.0f;
                float targetRadius = 0.0f;
                if (tgtBR != null)
                    targetRadius = tgtBR.RigidBodyRadius;

                float distance = toDest.Length;
                if (distance > areaRangeFar + targetRadius)
                    continue;

                // Scaled by timeStep so the amount per call tracks frame time. Example: strength
                // 10, timeStep 0.016, target inside close range heals 0.16.
                float modifier = timeStep * Helpers.EasyFade(distance, areaRangeClose + targetRadius, areaRangeFar + targetRadius, 1.0f, 0.0f);
                // NPCControllers take the HealingPower value; every other destroyable takes the
                // turret value.
                float healing = destroyable is NPCController ? healingForEnemies : healingForTurrets;
                healing *= modifier;
                // No weapon is passed, because this static path has no weapon instance.
                destroyable.OnHealByWeapon(null, healing);
            }
        }

        protected void CycleGunJoints()
        {
            // Toggles between the two joints; with no secondary joint it stays on the primary.
            if (jointGunCurrent_ == jointGun1_)
            {
                if (jointGun2_ != null) jointGunCurrent_ = jointGun2_;
            }
            else if (jointGunCurrent_ == jointGun2_)
                jointGunCurrent_ = jointGun1_;
        }

        internal void SetLinkedPowerSlot(PowerEquipmentSlot powerSlot)
        {
            linkedPowerSlot_ = powerSlot;
        }

        internal PowerEquipmentSlot GetLinkedPowerSlot()
        {
            return linkedPowerSlot_;
        }

        internal void TryToAddDamageField(Vector3 pos)
        {
            // A damage field is added only when both the per-tick damage and the range are
            // positive.
            if (Pattern.DFDamagePerTick <= 0f)
                return;

            if (Pattern.DFDamageRange <= 0f)
                return;

            Owner.LevelMgr.DamageFieldMgr.AddDamageField(Pattern, pos, Owner.IsZombie);
        }

        /// <summary>
        /// Switches the slot back to its default weapon and, for cancelable patterns, buys the linked power again for the player.
        /// </summary>
        internal void BuyCancellableWeapon()
        {
            // 1. switch back to the default weapon
            ParentSlot.SetDefaultWeapon();

            // 2. for cancelable patterns, buy the linked power again
            if (Pattern.IsCancelable())
            {
                PowerEquipmentSlot power = GetLinkedPowerSlot();
                if (power != null)
                {
                    NPCController npc = Owner as NPCController;
                    //only player behavior
                    if (npc != null && npc.IsPlayer)
                        npc.BuyPower(power);
                }
            }
        }

        protected virtual bool IsGhostColliderAllowed()
        {
            return true;
        }

        internal void PlaySoundShoot(bool isPowerShoot)
        {
            Owner.PlaySound((isPowerShoot ? "weapon_power_shoot_" : "weapon_shoot_") + Pattern.PatternName);
        }

        internal void StopSoundShoot()
        {
            Owner.StopSound("weapon_shoot_" + Pattern.PatternName);
        }

        internal void PlaySoundHit(bool isPowerShoot)
        {
            Owner.PlaySound((isPowerShoot ? "weapon_power_hit_" : "weapon_hit_") + Pattern.PatternName);
        }
    }

	#endregion Weapon
}
