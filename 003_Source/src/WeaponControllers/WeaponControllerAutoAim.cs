/*
 * Drives an automatically aimed weapon each frame. It stops firing when the owner leaves the
 * default gameplay state, and skips NPC owners that are not AI-controlled. Otherwise it aims at
 * the current target and turns the owner toward it. On a fixed refresh interval, it reacquires or
 * revalidates the target and decides whether to start or stop shooting. Start and stop use a cone
 * along the owner's flattened forward direction, or a radius around owner and target. The stop
 * cone and radius are wider, so shooting does not flicker at the boundary. Zombie towers with no
 * target turn to random yaws on a random timer.
 */
using System;
using Engine.Framework;
using Engine.Graphics;
using Engine.Math;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Bosses;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.WeaponControllers
{
    public class WeaponControllerAutoAim : WeaponController
    {
        /// <summary>
        /// Accumulates frame time until the rotation refresh interval is reached, and is reset to 0
        /// on each refresh.
        /// </summary>
        private float internalTimer_;
        private DestroyableComponent target_;

        /// <summary>
        /// Starts at 0, so a zombie tower with no target picks a random yaw on its first update.
        /// </summary>
        private float randomRotationTimer_ = 0;

        [NonSerializable]
        internal DestroyableComponent Target { get { return target_; } }

        [NonSerializable]
        internal override bool HasTarget { get { if (target_ == null) return false; return true; } }

        /// <summary>
        /// Returns the owner only when it is an NPC that is a player and is AI-controlled, and
        /// returns null otherwise. Rotation and the start and stop checks treat such owners
        /// separately.
        /// </summary>
        private NPCController GetOwnerAsPlayerAi()
        {
            NPCController npc = Weapon.Owner as NPCController;
            if (npc == null)
                return null;

            if (!npc.IsPlayer)
                return null;

            if (!npc.IsControlledByAi())
                return null;

            return npc;
        }

        internal override void OnUpdate(UpdateEventArgs e)
        {
            base.OnUpdate(e);

            if (Weapon == null)
                return;

            GameplayStatesUser gsu = Weapon.Owner as GameplayStatesUser;
            // Any non-default gameplay state stops shooting and skips aiming, target search and
            // the refresh timer for this frame.
            if (gsu != null && gsu.GetGameplayState() != GameplayStatesUser.GameplayStates.Default)
            {
                if (Weapon.IsShooting)
                    Weapon.StopShooting();

                return;
            }

            NPCController controllerNPC = Weapon.Owner as NPCController;
            if (controllerNPC != null)
            {
                if (!controllerNPC.IsControlledByAi())
                    return;
            }

            MobileTower tower = Weapon.Owner as MobileTower;
            // The aim point follows the target's current position every frame, not only on
            // refresh. The random zombie rotation runs only when there is no target.
            if (target_ != null)
            {
                Weapon.ShootingTargetPosition = target_.GameObject.Position;
            }
            else if (tower != null)
            {
                if (tower.IsZombie && !tower.IsStunned)
                {
                    randomRotationTimer_ -= e.TimeStep;
                    if (randomRotationTimer_ < 0)
                    {
                        randomRotationTimer_ = RndManager.GetRandomSingle(RndManager.GenType.Common, GlobalConfig.TURRET_RANDOM_ROTATION_TIMER_MIN, GlobalConfig.TURRET_RANDOM_ROTATION_TIMER_MAX);
                        tower.SetInputYaw(RndManager.GetRandomSingle(RndManager.GenType.Common, 0, 2 * Functions.Pi));
                    }
                }
            }

            // Turns the owner toward the aim point just set from the target. A turret-pattern
            // tower, an AI-controlled player NPC and a boss part each get their yaw from that
            // direction.
            if (Weapon.Pattern.IsUsingAutoRotation == true && target_ != null)
            {
                // rotate
                if (tower != null)
                {
                    if (tower.Pattern is Model.Patterns.PTurret)
                    {
                        Vector3 direction = Weapon.ShootingTargetPosition - tower.GameObject.Position;
                        YawPitchRoll ypr = YawPitchRoll.FromForward(direction);
                        tower.SetInputYaw(ypr.Yaw);
                    }
                }
                NPCController ctrl = GetOwnerAsPlayerAi();
                if (ctrl != null)
                {
                    var direction = Weapon.ShootingTargetPosition - ctrl.GameObject.Position;
                    YawPitchRoll ypr = YawPitchRoll.FromForward(direction);
                    ctrl.SetInputYaw(ypr.Yaw);
                }
                BossDestroyablePart bodyPart = Weapon.Owner as BossDestroyablePart;
                if (bodyPart != null)
                {
                    var direction = Weapon.ShootingTargetPosition - bodyPart.GameObject.Position;
                    YawPitchRoll ypr = YawPitchRoll.FromForward(direction);
                    bodyPart.SetInputYaw(ypr.Yaw);
                }
            }

            internalTimer_ += e.TimeStep;
            // For example, with a refresh time of 0.2 and steps of 0.016, the thirteenth frame
            // reaches 0.208 and runs the logic below.
            if (internalTimer_ < GlobalConfig.TURRET_ROTATION_REFRESH_TIME)
            {
                return;
            }
            internalTimer_ = 0;

            // flat projection in world space
            Vector3 forwardFlat = Weapon.Owner.GameObject.Forward;
            // Dropping Y and renormalizing keeps the cone test horizontal, whatever the owner's
            // pitch.
            forwardFlat.Y = 0;
            forwardFlat.Normalize();

            // For example, with a spread of 5 degrees, shooting starts inside a 15-degree cone and
            // stops outside a 20-degree cone.
            float coneAngleStartShooting = 1.0f * Weapon.SpreadAngle + Functions.Radians(10);
            float coneAngleStopShooting = 2.0f * Weapon.SpreadAngle + Functions.Radians(10);

            // Extra distance added to both approach radii for the close-range fallback. It is
            // larger for stopping, for the same reason the stop cone is wider.
            float radiusStartShooting = 0.5f;
            float radiusStopShooting = 1.0f;

            // The freezer turret discards its target and searches again on every refresh, with the
            // last flag set. If that finds nothing, the search below runs with the flag cleared.
            if (tower != null && tower.Pattern.PatternName == GlobalConfig.PATTERN_NAME_TURRET_FREEZER)
            {
                target_ = null;
                target_ = Weapon.Owner.FindDestroyableInRange(Weapon.DamageRangeMin, Weapon.DamageRangeMax, GlobalConfig.NPC_ZOMBIE_SPOT_TARGET_RANGE_Y, false, true, true, true);
            }

            if (target_ == null)
            {
                target_ = Weapon.Owner.FindDestroyableInRange(Weapon.DamageRangeMin, Weapon.DamageRangeMax, GlobalConfig.NPC_ZOMBIE_SPOT_TARGET_RANGE_Y, false, true, true, false);
            }
            else// else because previous find returns the closest one
            {
                // An existing target is kept while it passes validation against the same range
                // limits, and it is cleared otherwise, so the next refresh searches again.
                bool validated = WeaponOwner.ValidateDestroyableTarget(Weapon.Owner, target_, Weapon.DamageRangeMin, Weapon.DamageRangeMax, GlobalConfig.NPC_ZOMBIE_SPOT_TARGET_RANGE_Y);
                if (validated == false)
                    target_ = null;
            }


            if (CheckConditionsForStart(forwardFlat, coneAngleStartShooting, radiusStartShooting))
            {
                Weapon.StartShooting();
            }

            if (CheckConditionsForStop(forwardFlat, coneAngleStopShooting, radiusStopShooting))
            {
                // Clearing the target on stop forces a fresh search on the next refresh.
                target_ = null;
                Weapon.StopShooting();
            }
        }

        /// <summary>
        /// True when the target is inside the cone. Otherwise it is true only when the centres are
        /// within the sum of both approach radii plus the padding. For example, radii of 1.0 and
        /// 0.5 with 0.5 of padding allow up to 2.0.
        /// </summary>
        private bool IsInConeOrRadius(Vector3 coneStartPos, Vector3 coneDir, float coneAngle, float range, DestroyableComponent target, WeaponOwner weaponOwner, float distanceBetween)
        {
            if (target == null || weaponOwner == null)
                return false;

            if (!Helpers.IsPosInCone(coneStartPos, coneDir, coneAngle, range, target.GameObject.Position))
            {
                float distance = Vector3.Distance(weaponOwner.GameObject.Position, target.GameObject.Position);

                // shoot also in radius with small overlap (0.5m) - need this because we were too close to zombie and cone failed
                float coneRadiusStartShooting = weaponOwner.ApproachRadius + target.ApproachRadius + distanceBetween;

                if (distance > coneRadiusStartShooting)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Every listed condition must pass before the weapon starts; a weapon that is already
        /// shooting never restarts.
        /// </summary>
        private bool CheckConditionsForStart(Vector3 forwardFlat, float coneAngleStartShooting, float radiusStartShooting)
        {
            if (Weapon.Owner.IsStunned)
                return false;
            
            MobileTower tower = Weapon.Owner as MobileTower;
            if (tower != null && tower.GetGameplayState() != GameplayStatesUser.GameplayStates.Default)
                return false;

            if (Weapon.IsShooting == true)
                return false;

            if (target_ == null)
                return false;

            if (Weapon.IsAbleToShoot() == false)
                return false;

            if (Weapon.IsUsingAutoShooting && Weapon.IsStateInAutoPause)
                return false;

            // The cone or radius test applies only to auto-rotating patterns whose owner is not an
            // AI-controlled player. That kind of owner skips the test and is held back only while
            // its weapon builder is hacking.
            if (Weapon.Pattern.IsUsingAutoRotation)
            {
                NPCController playerNpc = GetOwnerAsPlayerAi();
                if (playerNpc == null)
                {
                    // Traps, and tower turret that's not automatically rotated (rotated manually)
                    if (!IsInConeOrRadius(Weapon.GunPosition, forwardFlat, coneAngleStartShooting, Weapon.DamageRangeMax, target_, Weapon.Owner, radiusStartShooting))
                        return false;
                }
                else
                {
                    // Shooting players controlled by weapon builder are done automatically
                    if (playerNpc.GetWeaponBuilder().IsHacking())
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Being stunned or a tower leaving the default state stops shooting outright. Otherwise, a
        /// weapon that is not shooting never reports a stop.
        /// </summary>
        private bool CheckConditionsForStop(Vector3 forwardFlat, float coneAngleStopShooting, float radiusStopShooting)
        {
            if (Weapon.Owner.IsStunned)
                return true;

            MobileTower tower = Weapon.Owner as MobileTower;
            if (tower != null && tower.GetGameplayState() != GameplayStatesUser.GameplayStates.Default)
                return true;

            if (Weapon.IsShooting == false)
                return false;

            if (target_ == null)
                return true;

            if (Weapon.IsUsingAutoShooting && Weapon.IsStateInAutoPause)
                return true;

            // AI-controlled player owners are not stopped for leaving the cone; they stop only
            // when their target is cleared or the pause, stun or state conditions above apply.
            if (Weapon.Pattern.IsUsingAutoRotation)
            {
                NPCController playerNpc = GetOwnerAsPlayerAi();
                if (playerNpc == null)
                {
                    // Traps, and tower turret that's not automatically rotated (rotated manually)
                    if (!IsInConeOrRadius(Weapon.GunPosition, forwardFlat, coneAngleStopShooting, Weapon.DamageRangeMax, target_, Weapon.Owner, radiusStopShooting))
                        return true;
                }
            }

            return false;
        }
    }
}
