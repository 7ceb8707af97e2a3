using Engine.Framework;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Model.Weapons;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.WeaponControllers;
using GartaLix.ObjectSystem.WeaponSlots;

namespace GartaLix.ObjectSystem.Weapons
{
    /// <summary>
    /// Base class for weapons that show visual effects bound to their owner:
    /// the pattern's "prepare shoot" effect plays while the trigger is held.
    /// </summary>
    public abstract class WeaponWithVfxs : WeaponLockable
    {
        /// <summary>
        /// Looped prepare-shoot effect, null while none is playing; it is set back to null whenever
        /// the effect is stopped.
        /// </summary>
        VfxInstance vfxPrepareShoot_;

        public WeaponWithVfxs(WeaponPattern pattern, WeaponOwner owner, WeaponSlot parentSlot, WeaponController controller)
            : base(pattern, owner, parentSlot, controller)
        {
        }

        /// <summary>
        /// Plays an effect bound to the owner; returns null when there is no effect or no effect manager.
        /// </summary>
        protected VfxInstance PlayVfxOnOwner(string vfxName, bool looped)
        {
            if (string.IsNullOrEmpty(vfxName))
                return null;

            // If any link needed to bind the effect is missing, nothing plays and no exception is
            // thrown.
            if (Owner == null || Owner.GameObject == null || Owner.LevelMgr == null || Owner.LevelMgr.VfxMgr == null)
                return null;

            return Owner.LevelMgr.VfxMgr.PlayAndBind(vfxName, Owner.GameObject.SpatialObject, looped);
        }

        void StopPrepareShootVfx()
        {
            if (vfxPrepareShoot_ == null)
                return;

            vfxPrepareShoot_.SetStopRequest(true);
            // Clearing the field lets the next StartShooting play a fresh effect and makes further
            // stop calls do nothing.
            vfxPrepareShoot_ = null;
        }

        public override bool StartShooting()
        {
            bool isSuccessfull = base.StartShooting();
            if (isSuccessfull == false)
                return false;

            // The null check stops a repeated StartShooting from stacking a second looped effect.
            if (vfxPrepareShoot_ == null)
                vfxPrepareShoot_ = PlayVfxOnOwner(Pattern.VfxPrepareShoot, true);

            return true;
        }

        public override void StopShooting()
        {
            base.StopShooting();

            StopPrepareShootVfx();
        }

        public override void OnUpdateAlways(UpdateEventArgs e)
        {
            base.OnUpdateAlways(e);

            if (vfxPrepareShoot_ == null)
                return;

            //the effect lives only while the owner is alive (StopShooting ends it otherwise)
            GameplayStatesUser gStatesUser = Owner as GameplayStatesUser;
            if (gStatesUser != null && gStatesUser.IsDyingOrDead)
                StopPrepareShootVfx();
        }

        internal override void OnChangeOwnersPattern()
        {
            base.OnChangeOwnersPattern();

            // A new owner pattern ends the effect; it comes back only on the next successful
            // StartShooting.
            StopPrepareShootVfx();
        }

        public override void Dispose()
        {
            // Ends the looped effect so it does not outlive the weapon.
            StopPrepareShootVfx();

            base.Dispose();
        }
    }
}
