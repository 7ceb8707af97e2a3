/*
 * A missile launcher that can fire physical missiles with a charged attack. Holding past a global
 * charge delay plays a ready sound once and weights a charge animation, and releasing then fires a
 * power shot with a punch animation. For a player not controlled by AI, the normal shot fires on
 * release instead of on press. A pattern shoot delay defers the launch through a one-time interval
 * action, and no new shot is allowed while one is pending.
 */
using Engine.Graphics;
using Engine.Math;
using Engine.ObjectSystem;
using GartaLix.ObjectSystem.WeaponSlots;
using GartaLix.ObjectSystem.Model.Weapons;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.AnimationUtils;
using GartaLix.ObjectSystem.WeaponControllers;
using Engine.Framework;

namespace GartaLix.ObjectSystem.Weapons
{
    /// <summary>
    /// Implementation of physical missle launcher.
    /// </summary>
    internal class WeaponMissleLauncherPhysical : WeaponMissleLauncherBase
    {
        public PMissleLauncherPhysical GetPattern() { return Pattern as PMissleLauncherPhysical; }

        public WeaponMissleLauncherPhysical(PMissleLauncherPhysical pattern, WeaponOwner owner, WeaponSlot parentSlot, WeaponController controller)
            : base(pattern, owner, parentSlot, controller)
        {
            // Charged-attack patterns need an NPCController owner, since this cast result is used
            // without a null check.
            NPCController ownerAsNpc = owner as NPCController;

            if (pattern.IsUsingChargedAttack)
            {
                        animPowerCharge_ = ownerAsNpc.RegisterAnimController("PowerShot_charge", 5.0f);
                        animPowerPunch_  = ownerAsNpc.RegisterAnimController("PowerShot_shot",   10.0f);

                        if (animPowerPunch_ != null)
                        {
                            animPowerPunch_.Looped = false;
                            animPowerPunch_.SetPlayOnceBlendTimes(0.05f, 0.5f);
                        }
            }

        }

        protected override void InitSounds()
        {
            base.InitSounds();

            if (this.GetPattern().IsUsingChargedAttack)
            {
                // The sound key must match the one played in OnUpdate when the charge becomes
                // ready.
                Owner.InitSound("weapon_charge_ready_" + Pattern.PatternName, "sounds\\weapons\\weapon_charge_ready_"+Pattern.PatternName+".wav", 5.0f, 1.0f);
            }
        }

        public override bool IsAbleToShoot()
        {
            // While a delayed launch is pending no new shot starts, so at most one delayed shot
            // waits at a time.
            if (Owner.IntervalActionsMgr.HasOneTimeAction(IntervalActionId.DoDelayedShoot)) return false;

            return base.IsAbleToShoot();
        }

        public override bool StartShooting()
        {
            bool retVal = base.StartShooting();

            if (!retVal) return false;

            // With shoot-on-release the press only starts shooting, and StopShooting fires the
            // shot.
            if (!IsShootOnReleaseEnabled())
            {
                DoSingleShoot(false);
            }

            return true;
        }

        private bool IsShootOnReleaseEnabled()
        {
            //in weapon released event
            NPCController ownerAsNpc = Owner as NPCController;
            if (ownerAsNpc == null) return false;
            if (!ownerAsNpc.IsPlayer) return false;
            if (!this.GetPattern().IsUsingChargedAttack) return false;
            if (ownerAsNpc.IsControlledByAi()) return false;
            return true;
        }

        public override void StopShooting()
        {
            bool oldIsShooting = IsShooting;

            base.StopShooting();

            // A power shot needs a charged attack, no repetition, and a hold of at least the
            // charge delay. Otherwise a release that ends active shooting fires a normal shot when
            // shoot-on-release applies.
            if (this.GetPattern().IsUsingChargedAttack && !this.GetPattern().LauncherUseRepetition && HoldTimer >= GlobalConfig.WEAPON_CHARGE_DELAY)
            {
                if (animPowerPunch_ != null) animPowerPunch_.PlayOnce(Owner.GameWorld);
                DoSingleShoot(true);
            }
            else
            {
                if (oldIsShooting && (IsShooting == false) && IsShootOnReleaseEnabled())
                {
                    DoSingleShoot(false);
                }
            }
        }

        public override void DoSingleShoot(bool powerShoot)
        {
            // The missile is checked before the base behavior, so nothing happens when none is
            // available. With a delay, OnDelayedShoot looks the missile up again, since the one
            // found here is not passed along.
            MissleBase missle = FindMissleToShoot(powerShoot);

            if (missle == null) return;

            //do also the base behavior!
            base.DoSingleShoot(powerShoot);

            if (this.GetPattern().ShootDelay > 0.0f)
            {
                Owner.IntervalActionsMgr.RegisterOneTimeAction(
                    IntervalActionId.DoDelayedShoot,
                    this.GetPattern().ShootDelay, 0.0f, true,
                    OnDelayedShoot,
                    new DelayedShootEventArgs(powerShoot));
            }
            else
            {
                missle.InitShoot(this, null);
            }
        }

        public void OnDelayedShoot(IntervalActionEventArgs e)
        {
            DelayedShootEventArgs eDelayedShoot = e as DelayedShootEventArgs;

            if (eDelayedShoot == null) return;

            bool powerShoot = eDelayedShoot.PowerShoot;

            MissleBase missle = FindMissleToShoot(powerShoot);

            if (missle == null) return;

            missle.InitShoot(this, null);

        }

        public override void OnUpdate(UpdateEventArgs e)
        {
            // Comparing HoldTimer before and after the base update finds the one frame it crosses
            // the charge delay, so the ready sound plays once per hold.
            float oldHoldTimer = HoldTimer;

            base.OnUpdate(e);

            if (this.GetPattern().IsUsingChargedAttack)
            {
                if ((oldHoldTimer < GlobalConfig.WEAPON_CHARGE_DELAY) && (HoldTimer >= GlobalConfig.WEAPON_CHARGE_DELAY))
                {
                    Owner.PlaySound("weapon_charge_ready_" + Pattern.PatternName);
                }

            }

            // The charge animation weight is 1 once charged and 0 otherwise.
            if (animPowerCharge_ != null)  animPowerCharge_.DynaWeight.SetValue(HoldTimer >= GlobalConfig.WEAPON_CHARGE_DELAY ? 1.0f : 0.0f);
        }

        WeightAnimationController animPowerCharge_;
        WeightAnimationController animPowerPunch_;

    }


}
