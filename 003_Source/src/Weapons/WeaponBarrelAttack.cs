/*
 * Makes a barrel attack with a single cone strike. Each accepted trigger press plays the shot
 * sound, tries to add a damage field at the owner's position and deals one cone hit. The weapon
 * then locks for LOCK_TIME seconds, and the lock lasts longer by the configured multiplier while
 * the owner is frozen. The gun position sits above the owner's position by the configured height
 * offset.
 */
using Engine.Math;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Model.Weapons;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.WeaponSlots;

namespace GartaLix.ObjectSystem.Weapons
{
    /// <summary>
    /// Blast of a barrel: one hit in the pattern's cone per attack, then locked.
    /// Its kills score for the players even when its owner is a zombie.
    /// </summary>
    public class WeaponBarrelAttack : WeaponDirCone
    {
        protected static readonly float LOCK_TIME = 1.0f;

        internal override Vector3 GunPosition
        {
            get
            {
                return Owner.GameObject.Position + Vector3.UnitY * GlobalConfig.WEAPON_GUN_OFFSET_Y;
            }
        }

        public WeaponBarrelAttack(PBarrelAttack pattern, WeaponOwner owner, WeaponSlot parentSlot)
            : base(pattern, owner, parentSlot, null)
        {
            InitSounds();
        }

        protected override void InitWeaponGameObject()
        {
        }

        public override bool StartShooting()
        {
            bool startSuccessful = base.StartShooting();
            if (!startSuccessful)
            {
                return false;
            }
            // The lock is checked after base.StartShooting has already run, so a locked barrel
            // still goes through the base call before it turns the press down.
            if (IsLocked())
            {
                return false;
            }

            float lockTimerSet = LOCK_TIME;
            // For example, with a freeze multiplier of 2, a frozen owner stays locked for 2
            // seconds instead of 1.
            lockTimerSet *= Owner.IsFreezed ? GameModel.ConfigRaw.GetVariousSettings().FreezedActionsMultiplier : 1.0f;
            LockTimer = lockTimerSet;

            PlaySoundShoot(false);
            TryToAddDamageField(Owner.GameObject.Position);

            bool hit = DoDamageInCone(1.0f, false);
            // The hit sound plays only when the cone damage call reports a hit. The shot sound
            // plays on every accepted press.
            if (hit)
            {
                PlaySoundHit(false);
            }

            return startSuccessful;
        }
    }
}
