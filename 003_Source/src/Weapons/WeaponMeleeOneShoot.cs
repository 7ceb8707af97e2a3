using Engine.Math;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Model.Weapons;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.WeaponControllers;
using GartaLix.ObjectSystem.WeaponSlots;

namespace GartaLix.ObjectSystem.Weapons
{
    /// <summary>
    /// Melee weapon good for a single blow: the hit comes after the pattern's shoot delay,
    /// shows the shoot effect, and then the slot returns to its default weapon.
    /// </summary>
    public class WeaponMeleeOneShoot : WeaponMeleeSimple
    {
        public WeaponMeleeOneShoot(PMeleeOneShoot pattern,
            WeaponOwner owner, WeaponSlot parentSlot, WeaponController controller)
            : base(pattern, owner, parentSlot, controller)
        {
        }

        public new PMeleeOneShoot GetPattern()
        {
            return Pattern as PMeleeOneShoot;
        }

        protected override void DoDamageDelayed(float damageMultipler)
        {
            PlaySoundShoot(false);
            damageMultipler_ = damageMultipler;

            // A pattern delay of zero or less falls back to HIT_DELAY (0.15 s).
            float delay = GetPattern().ShootDelay > 0.0f ? GetPattern().ShootDelay : HIT_DELAY;

            // Unlike the base, no damage field is placed at press time; it is placed when the
            // delayed hit fires.
            Owner.IntervalActionsMgr.RegisterOneTimeAction(IntervalActionId.WeaponMeeleOneShootDelayedHit, delay, 0.0f, true, OnDelayedHit);
        }

        protected override void OnDelayedHit(IntervalActionEventArgs e)
        {
            // The effect and damage field use the owner's position when the hit fires, not when
            // the button was pressed.
            PlayVfxOnOwner(GetPattern().VfxShootEffect, false);
            TryToAddDamageField(Owner.GameObject.Position);

            base.OnDelayedHit(e);

            // single use: give the slot back to its default weapon
            BuyCancellableWeapon();
        }
    }
}
