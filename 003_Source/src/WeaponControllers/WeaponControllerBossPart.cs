/*
 * Runs a boss part's weapon on each update. If the owner is in a non-default gameplay state, it
 * stops any shooting and does nothing else. Otherwise it keeps the weapon aimed at the current
 * target and, for auto-rotating patterns, turns the owning boss part toward it. Finding a target
 * and deciding whether to start or stop shooting happen only when the accumulated timer reaches
 * the refresh period. Starting uses a narrower cone than stopping, so a target near the cone edge
 * does not make the weapon flip between states on every refresh.
 */
using System;
using Engine.Framework;
using Engine.Math;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Bosses;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.WeaponControllers
{
    /// <summary>
    /// Weapon controller that controls <see cref="BossPart"/> <see cref="Weapon"/>.
    /// </summary>
    public class WeaponControllerBossPart : WeaponController
    {
        #region Fields
        /// <summary>
        /// Adds up time steps and is set back to zero once it reaches
        /// GlobalConfig.TURRET_ROTATION_REFRESH_TIME. Any overshoot is discarded, so refreshes can
        /// come slightly later than the period.
        /// </summary>
        private float internalTimer_;
        /// <summary>
        /// Shared by OnUpdate and both condition checks. It stays null until a refresh finds a
        /// target, and it is cleared when range validation fails or when the stop conditions hold.
        /// </summary>
        private DestroyableComponent target_;
        #endregion // Fields

        #region Properties
        [NonSerializable]
        internal DestroyableComponent Target { get { return target_; } }

        /// <summary>
        /// This shows only whether a target is held, not whether that target is still valid.
        /// Validity is rechecked only at a refresh.
        /// </summary>
        [NonSerializable]
        internal override bool HasTarget
        {
            get
            {
                if (target_ == null)
                {
                    return false;
                }

                return true;
            }
        }
        #endregion // Properties

        #region Internal Methods
        internal override void OnUpdate(UpdateEventArgs e)
        {
            base.OnUpdate(e);
            if (Weapon == null)
            {
                return;
            }

            // Owners that are not a GameplayStatesUser skip this gate entirely.
            GameplayStatesUser gsu = Weapon.Owner as GameplayStatesUser;
            if (gsu != null)
            {
                if (gsu.GetGameplayState() != GameplayStatesUser.GameplayStates.Default)
                {
                    if (Weapon.IsShooting)
                    {
                        Weapon.StopShooting();
                    }

                    return;
                }
            }

            BossPart owner = Weapon.Owner as BossPart;

            //Keep updating destination for turrets while shooting
            if (target_ != null)
            {
                // This runs on every update, not only at a refresh, so a moving target is followed
                // between refreshes.
                Weapon.ShootingTargetPosition = target_.GameObject.Position;
            }

            //Rotate turret to face target
            if (Weapon.Pattern.IsUsingAutoRotation && target_ != null && owner != null)
            {
                // Only the yaw of the owner-to-target direction is applied. Any pitch in that
                // direction is dropped.
                Vector3 targetDir = Weapon.ShootingTargetPosition - owner.GameObject.Position;
                YawPitchRoll ypr = YawPitchRoll.FromForward(targetDir);
                owner.SetInputYaw(ypr.Yaw);
            }

            //Throttle target refresh
            internalTimer_ += e.TimeStep;
            if (internalTimer_ < GlobalConfig.TURRET_ROTATION_REFRESH_TIME)
            {
                return;
            }

            internalTimer_ = 0.0f;
            // The forward vector is flattened to the horizontal plane so the cone tests ignore the
            // owner's pitch.
            Vector3 look = Weapon.Owner.GameObject.Forward;
            look.Y = 0.0f;
            look.Normalize();

            float heightDist = 0.5f;
            // For example, with a spread of 0.1 rad, the start cone is 0.1 + 0.1745 = 0.2745 rad
            // and the stop cone is 0.2 + 0.1745 = 0.3745 rad. The 0.5 and 1.0 values below are
            // passed as the extra approach slack for start and stop.
            float coneAngleStartShooting = Weapon.SpreadAngle * 1.0f + Functions.Radians(10.0f);
            float coneAngleStopShooting = Weapon.SpreadAngle * 2.0f + Functions.Radians(10.0f);
            if (target_ == null)
            {
                // A target found here is not validated until the next refresh. The start check may
                // still use it in this same refresh.
                target_ = Weapon.Owner.FindDestroyableInRange(Weapon.DamageRangeMin, Weapon.DamageRangeMax, GlobalConfig.NPC_ZOMBIE_SPOT_TARGET_RANGE_Y, false, true, true, false);
            }
            else
            {
                bool bIsInRange = WeaponOwner.ValidateDestroyableTarget(Weapon.Owner, target_,
                    Weapon.DamageRangeMin, Weapon.DamageRangeMax, GlobalConfig.NPC_ZOMBIE_SPOT_TARGET_RANGE_Y);

                if (bIsInRange == false)
                {
                    target_ = null;
                }
            }

            float distanceBetween = 1.0f;
            // The stop check runs after the start check in the same refresh, so it sees any
            // shooting state the start check has just set.
            if (CheckConditionsForStart(look, coneAngleStartShooting, heightDist))
            {
                Weapon.StartShooting();
            }
            if (CheckConditionsForStop(look, coneAngleStopShooting, distanceBetween))
            {
                target_ = null;
                Weapon.StopShooting();
            }
        }

        /// <summary>
        /// Returns true if the target is inside the cone. Failing that, it returns true if the
        /// target is within both approach radii plus distanceBetween of the owner. The cone is
        /// measured from coneStartPos, but the fallback distance is measured from the owner's
        /// position. For example, radii of 2 and 1.5 with distanceBetween 1 accept targets up to
        /// 4.5 away.
        /// </summary>
        private bool IsInConeOrRadius(Vector3 coneStartPos, Vector3 coneDir, float coneAngle, float range, 
            DestroyableComponent target, WeaponOwner weaponOwner, float distanceBetween)
        {
            if (target == null || weaponOwner == null)
            {
                return false;
            }

            bool bIsInCone = Helpers.IsPosInCone(coneStartPos, coneDir, coneAngle, range, target.GameObject.Position);
            if (!bIsInCone)
            {
                float distance = Vector3.Distance(weaponOwner.GameObject.Position, target.GameObject.Position);
                float distanceToStop = weaponOwner.ApproachRadius + target.ApproachRadius + distanceBetween;
                if (distance > distanceToStop)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Every gate must pass. The cone-or-radius test applies only to auto-rotating patterns, so
        /// other patterns start as soon as a target exists and the weapon is able to shoot.
        /// </summary>
        private bool CheckConditionsForStart(Vector3 forwardFlat, float coneAngleStartShooting, float radiusStartShooting)
        {
            if (Weapon.Owner.IsStunned)
            {
                return false;
            }

            MobileTower mbTower = Weapon.Owner as MobileTower;
            if (mbTower != null)
            {
                if (mbTower.GetGameplayState() != GameplayStatesUser.GameplayStates.Default)
                {
                    return false;
                }
            }

            if (Weapon.IsShooting)
            {
                return false;
            }

            if (target_ == null)
            {
                return false;
            }

            if (!Weapon.IsAbleToShoot())
            {
                return false;
            }

            if (Weapon.IsUsingAutoShooting && Weapon.IsStateInAutoPause)
            {
                return false;
            }

            bool isInRange = IsInConeOrRadius(Weapon.GunPosition, forwardFlat, coneAngleStartShooting,
                Weapon.DamageRangeMax, target_, Weapon.Owner, radiusStartShooting);

            if (Weapon.Pattern.IsUsingAutoRotation && !isInRange)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A stunned owner, or a MobileTower in a non-default state, returns true before the
        /// IsShooting check. In that case OnUpdate clears target_ and calls StopShooting even when
        /// the weapon is not shooting.
        /// </summary>
        private bool CheckConditionsForStop(Vector3 forwardFlat, float coneAngleStopShooting, float radiusStopShooting)
        {
            if (Weapon.Owner.IsStunned)
            {
                return true;
            }

            MobileTower mbTower = Weapon.Owner as MobileTower;
            if (mbTower != null)
            {
                if (mbTower.GetGameplayState() != GameplayStatesUser.GameplayStates.Default)
                {
                    return true;
                }
            }

            if (!Weapon.IsShooting)
            {
                return false;
            }

            if (target_ == null)
            {
                return true;
            }

            if (Weapon.IsUsingAutoShooting && Weapon.IsStateInAutoPause)
            {
                return true;
            }

            bool isInRange = IsInConeOrRadius(Weapon.GunPosition, forwardFlat, coneAngleStopShooting,
                Weapon.DamageRangeMax, target_, Weapon.Owner, radiusStopShooting);

            if (Weapon.Pattern.IsUsingAutoRotation && !isInRange)
            {
                return true;
            }

            return false;
        }
        #endregion // Internal Methods
    }
}
