/*
 * Placed object marking a slot where an item can be installed, typed as a range, power or health
 * boost. The type picks the model from the models config, the particle emitter suffix and the
 * effect played by StartUpgradeEffect. InstallItem only records the item, while UninstallItem
 * clears it and stops the effect. The slot appears on the minimap as a turret slot whose marker
 * turns critical while the installed item is a zombie. InitializeGuardian can spawn a turret from
 * a named pattern and link it back to this slot.
 */
using Engine.ObjectSystem;
using System;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Model.Patterns;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.Weapons;
using Engine.Physics;

namespace GartaLix.ObjectSystem
{
    [GameObjectComponent]
    public class UpgradeSlot : BulletRobot
    {
        #region Public Methods
        #endregion
        #region Type member
        public enum ObjectType
        {
            BoostRange = 0,
            BoostPower = 1,
            BoostHp = 2,
        }
        #endregion

        #region Property
        [System.ComponentModel.Category("Gameplay")]
        [System.ComponentModel.DisplayName("Object type")]
        public ObjectType ObjType
        {
            get { return objectType_; }
            set
            {
                objectType_ = value;
                UpdateGfx();
            }
        }
        #endregion
        #region Local Member
        
        /// <summary>
        /// installedItem_ is the only occupancy state; a non-null value means the slot is occupied.
        /// </summary>
        ObjectType objectType_ = ObjectType.BoostRange;
        MobileItem installedItem_ = null;

        // Pointer fx instance related vars
        VfxInstance fxInstance_ = null;
        #endregion
        #region Overriden methods
        /// <summary>
        /// The body is a fixed 1×1 non-capsule shape with zero mass, plus a zero friction
        /// coefficient set in RigidBodySetup, independent of any pattern.
        /// </summary>
        internal override float RigidBodyRadius
        {
            get { return 1.0f; }
        }

        protected override float RigidBodyHeight
        {
            get { return 1.0f; }
        }

        protected override float RigidBodyMass
        {
            get { return 0.0f; }
        }

        internal override bool RigidBodyShapeCapsule
        {
            get
            {
                return false;
            }
        }

        internal override bool IsSteerable()
        {
            return false;
        }

        protected override void RigidBodySetup(Engine.Physics.RigidBody body)
        {
            base.RigidBodySetup(body);
            body.FrictionCoefficient = 0.0f;
        }

        #region ModelName
        /// <summary>
        /// Falls back to the base model name while the config is not loaded. Null is returned only
        /// for a value outside the three enum members.
        /// </summary>
        public override string ModelName
        {
            get
            {
                if (GameModel.ConfigRaw == null)
                {
                    return base.ModelName;
                }
                switch (ObjType)
                {
                    case UpgradeSlot.ObjectType.BoostRange:
                        return GameModel.ConfigRaw.GetModelsSettings().ModelUpgradeSlotRange;
                    case UpgradeSlot.ObjectType.BoostPower:
                        return GameModel.ConfigRaw.GetModelsSettings().ModelUpgradeSlotPower;
                    case UpgradeSlot.ObjectType.BoostHp:
                        return GameModel.ConfigRaw.GetModelsSettings().ModelUpgradeSlotHp;
                }
                return null;
            }
        }
        #endregion

        /// <summary>
        /// The health boost has no suffix and gets an empty string, as would any other unlisted
        /// value.
        /// </summary>
        public string GetParticleEmitterSuffix()
        {
            switch (ObjType)
            {
                case UpgradeSlot.ObjectType.BoostRange:
                    return "_boost_range";
                case UpgradeSlot.ObjectType.BoostPower:
                    return "_boost_power";
                default:
                    return "";
            }
        }

        /// <summary>
        /// The rigid body is switched on only after base late initialization, together with
        /// DoNotAffectAnimationFlag.
        /// </summary>
        protected override void InitializeLate()
        {
            base.InitializeLate();

            UseRigidBody = true;
            DoNotAffectAnimationFlag = true;
        }

        #region Guardian
        [System.ComponentModel.Category("Gameplay")]
        [System.ComponentModel.DisplayName("Guardian turret pattern")]
        public string GuardianTurretPattern
        {
            get { return guardianTurretPattern_; }
            set
            {
                guardianTurretPattern_ = value;
            }
        }
        string guardianTurretPattern_ = null;

        /// <summary>
        /// Does nothing without a pattern name. The pattern must be a PTurret; the turret is
        /// created through the reusable object manager, named after this slot plus
        /// "_guardian_turret", and given this slot as its initial slot. A missing or mismatched
        /// pattern only logs a warning.
        /// </summary>
        public void InitializeGuardian()
        {
            if (guardianTurretPattern_ == null)
            {
                return;
            }

            PTurret turretPattern = GameModel.GetCharacterPattern(guardianTurretPattern_, false) as PTurret;

            if (turretPattern != null) // turret skins have separate pattern files!
            {
                MobileTower newTurret = (MobileTower)ReusableObjectsManager.InitSingleReusableMobileItem(this.GameWorld, turretPattern, null, this.GameObject.Name + "_guardian_turret", true); // always respawn
                newTurret.SetInitialUpgradeSlot(this);
            }
            else
            {
                Console.WriteLine("WARNING: Guardian turret pattern not found: " + guardianTurretPattern_ + ", turret: " + this.GameObject.Name);
            }


        }
        #endregion

        public override bool IsUsingMinimap()
        {
            return true;
        }
        internal override MiniMapUser.IndicatorType MiniMapUserType
        {
            get
            {
                return MiniMapUser.IndicatorType.TurretSlot;
            }
        }
        #endregion
        #region Public Methods
        public bool IsOccupied()
        {
            return (installedItem_ != null);
        }
        #endregion
        #region Internal Methods
        internal MobileItem GetInstalledItem()
        {
            return installedItem_;
        }
        /// <summary>
        /// Only records the item; it does not start the upgrade effect.
        /// </summary>
        internal void InstallItem(MobileItem mobileItem)
        {
            installedItem_ = mobileItem;
        }
        internal void UninstallItem()
        {
            installedItem_ = null;
            StopUpgradeEffect();
        }
        internal override string GetDebugLabel()
        {
            string label = base.GetDebugLabel();
            label += "\nItem: " + ((installedItem_ != null) ? installedItem_.GameObject.Name : "None");
            return label;
        }
        /// <summary>
        /// The minimap marker state is recomputed on every update: Critical while the installed
        /// item is a zombie, and Normal otherwise, including when the slot is empty.
        /// </summary>
        protected override void OnUpdate(Engine.Framework.UpdateEventArgs e)
        {
            base.OnUpdate(e);
            if (installedItem_ != null)
            {
                if (installedItem_.IsZombie)
                {
                    miniMapUserState_ = MiniMapUser.MarkerState.Critical;
                }
                else
                {
                    miniMapUserState_ = MiniMapUser.MarkerState.Normal;
                }
            }
            else
            {
                miniMapUserState_ = MiniMapUser.MarkerState.Normal;
            }
        }


        /// <summary>
        /// Only one effect runs at a time: while fxInstance_ is set, this logs and returns. The
        /// effect kind follows the type, defaults to the range effect, and plays at the slot's
        /// current position. A null result is logged and leaves fxInstance_ null, so a later call
        /// can try again.
        /// </summary>
        public void StartUpgradeEffect()
        {
            if(fxInstance_!=null)
            {
                Console.WriteLine("Vfx Instance occupied!");
                return;
            }
            string type = VfxType.UpgradeSlotEffectRange.ToString();
            switch(objectType_)
            {
                case ObjectType.BoostHp:
                    {
                        type = VfxType.UpgradeSlotEffectHP.ToString();
                        break;
                    }
                case ObjectType.BoostPower:
                    {
                        type = VfxType.UpgradeSlotEffectDamage.ToString();
                        break;
                    }
                case ObjectType.BoostRange:
                    {
                        type = VfxType.UpgradeSlotEffectRange.ToString();
                        break;
                    }
            }
            
            fxInstance_ = LevelMgr.VfxMgr.PlayOnPosition(type,GameObject.Position, true);
            
            if (fxInstance_ == null)
            {
                Console.WriteLine("WARNING: No more instances for PathFx");
            }

        }

        /// <summary>
        /// Requests a stop and drops the reference at once, so a new effect can start before the
        /// old one finishes.
        /// </summary>
        public void StopUpgradeEffect()
        {
            if (fxInstance_ != null)
            {
                fxInstance_.SetStopRequest(true);
                fxInstance_ = null;
            }
        }
        #endregion
    }
}
