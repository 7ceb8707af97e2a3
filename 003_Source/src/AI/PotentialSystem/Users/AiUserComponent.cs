/*
 * Drives an AI actor each frame from the potential-field system. After the base update it skips
 * human-controlled players, stunned or AI-disabled NPCs and mobile items. It then refreshes
 * targets, picks a best primary weapon target, decides whether to pull the primary and secondary
 * triggers, and finally sets movement and facing. The wrapper is the shared hub: position, radius,
 * relations and weapon slots are read from it, and steering flags, move direction, yaw and shoot
 * actions are written back to it. Targeting runs before movement and orientation, so facing uses
 * this frame's best target.
 */
using System;
using System.Collections.Generic;
using Engine.Math;
using Engine.Imaging;
using Engine.Framework;
using Engine.ObjectSystem;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Bosses;
using GartaLix.ObjectSystem.Tools;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.Weapons;
using GartaLix.ObjectSystem.WeaponSlots;

namespace GartaLix.ObjectSystem.AI.PotentialSystem.Users
{
    public class AiUserComponent : AiUserBase
    {
        /// <summary>
        /// Below this steering speed, forward steering is switched off. With 0.5, a steering
        /// velocity of length 0.3 leaves SteerForward false, though MoveDir is still updated.
        /// </summary>
        float steerVelocityThreashold_ = 0.5f;
        PotentialAiUserWrapper wrapper_;
        List<TargetDescriptor> weaponTargets_ = new List<TargetDescriptor>();
        /// <summary>
        /// Chosen from weaponTargets_ on each primary update. It is null when no target was found,
        /// which keeps the trigger released and makes orientation fall back to the steering
        /// direction, or for bosses to the middle between players.
        /// </summary>
        TargetDescriptor bestWeaponTarget_;
        /// <summary>
        /// Seconds left of a forced stop set by SetTemporaryStop; counted down in Update and
        /// clamped at 0.
        /// </summary>
        float temporaryStopTimer_;
        /// <summary>
        /// Threshold used by WillUsePowerShot. GetWeaponTriggerState overwrites it on every call
        /// that has a target, so a value set through the property only lasts until then.
        /// </summary>
        float powerShotAffinity = 0.5f;
        /// <summary>
        /// Kept between frames: while a lockable weapon is in the first half of its charge delay it
        /// is re-rolled on every call, and after that it stays true.
        /// </summary>
        bool powerShotUnlocked;
        protected TargetsSelector targetSelectorForAttack_;
        protected TargetsSelectorForPathfinder targetSelectorForPathfinder_;

        public PotentialAiUserWrapper Wrapper
        {
            get { return wrapper_; }
        }

        public List<TargetDescriptor> WeaponTargets
        {
            get { return weaponTargets_; }
        }


        public TargetDescriptor BestWeaponTarget
        {
            get { return bestWeaponTarget_; }
        }

        public float PowerShotAffinity
        {
            get { return powerShotAffinity; }
            set { powerShotAffinity = value; }
        }

        internal override Vector3 GetPosition()
        {
            return wrapper_.GameObject.Position;
        }

        internal override float GetRadius() 
        {
            return wrapper_.RigidBodyRadius;
        }

        internal override bool HasRelationTo(AiUserBase userTarget)
        {
            return wrapper_.HasRelationTo(userTarget);

        }

        internal override Relations.AiRelationBase CreateAiRelationInstance(AiUserBase source, AiUserBase target, PotentialAiLink link)
        {
            return wrapper_.CreateAiRelationInstance(source, target, link);
        }

        internal Vector3 GetForwardDir()
        {
            return Wrapper.GameObject.Forward;
        }

        public TargetsSelectorForPathfinder TargetsSelectorForPathFinder
        {
            get { return targetSelectorForPathfinder_; }
        }

        protected float SteerVelocityThreashold
        {
            get { return steerVelocityThreashold_; }
            set { steerVelocityThreashold_ = value; }
        }
        
        public AiUserComponent(PotentialAiUserWrapper wrapper)
            : base(wrapper.GameWorld)
        {
            wrapper_ = wrapper;
        }

        public virtual WeaponSlot GetWeaponSlotPrimaryForAi()
        {
            return wrapper_.WeaponSlotPrimary;
        }

        internal override void Update(Engine.Framework.UpdateEventArgs e)
        {
            base.Update(e);

            NPCController controller = Wrapper as NPCController;
            if (controller != null)
            {
                // A human-controlled player keeps its own input: velocity steering is turned off
                // and none of the AI steps run.
                if (controller.IsPlayer && !controller.IsControlledByAi())
                {
                    Wrapper.UseVelocitySteering = false;
                    return;
                }
                // Stunned NPCs stop moving forward; other steering state is left as it was.
                if (controller.IsStunned)
                {
                    controller.SteerForward = false;
                    return;
                }
                if (!controller.CanUseAI)
                {
                    return;
                }
            }
            // Mobile items get only the base update, with no targeting or steering from this
            // component.
            MobileItem mobileItem = Wrapper as MobileItem;
            if (mobileItem != null)
            {
                return;
            }

            // The timer is decremented before UpdateMovement checks it. A stop of 0.25 s with 0.1
            // s steps blocks two frames; on the third frame it clamps to 0 and the actor moves.
            if (temporaryStopTimer_ > 0)
            {
                
                temporaryStopTimer_ -= e.TimeStep;
                if (temporaryStopTimer_ < 0)
                {
                    temporaryStopTimer_ = 0;
                }                
            }
                        
            UpdatePathfinderTargets();
            UpdateWeaponTargetsPrimary();
            UpdateWeaponTargetsSecondary();

            UpdateMovement();
            UpdateOrientation();
            
        }

        void UpdateMovement()
        {
            // Movement is cut while the weapon is shooting or locked, or during a temporary stop;
            // MoveDir then keeps its previous value.
            if (!IsMovementAllowedByWeapon())
            {
                Wrapper.SteerForward = false;
                return;
            }
            if (IsTemporaryStopped())
            {
                Wrapper.SteerForward = false;
                return;
            }
            Wrapper.SteerForward = SteeringVelocity.Length > steerVelocityThreashold_;
            Wrapper.MoveDir = SteeringVelocity;
        }

        bool IsTemporaryStopped()
        {
            if (temporaryStopTimer_ > 0)
            {
                return true;
            }
            return false;
        }

        internal void SetTemporaryStop(float time)
        {
            temporaryStopTimer_ = time;
        }

        void UpdateOrientation()
        {
            // Bosses only steer their yaw when UseAiSteering is on. Without a target they face the
            // point between the players rather than their steering direction.
            if (this is AiUserBoss)
            {
                Boss boss = Wrapper as Boss;
                if (!boss.UseAiSteering)
                {
                    return;
                }

                if (bestWeaponTarget_ != null)
                {
                    Vector3 aimDir = bestWeaponTarget_.GetDirToTarget();
                    Wrapper.SetInputYaw(YawPitchRoll.FromForward(aimDir).Yaw);
                    return;
                }

                // if there is no target, turn to middle path between players
                Vector3 dirToMiddle = Wrapper.LevelMgr.CalculatePosBetweenPlayers() - Wrapper.GameObject.Position;
                dirToMiddle.Normalize();

                Wrapper.SetInputYaw(YawPitchRoll.FromForward(dirToMiddle).Yaw);
                return;
            }

            if (bestWeaponTarget_ != null)
            {
                Vector3 aimDir = bestWeaponTarget_.GetDirToTarget();

                Wrapper.SetInputYaw(YawPitchRoll.FromForward(aimDir).Yaw);
                return;
            }
            // With no target, the actor faces the way it is moving.
            Wrapper.SetInputYaw(YawPitchRoll.FromForward(SteeringVelocity).Yaw);
        }

        /// <summary>
        /// Empty hook for derived users that keep pathfinder targets; it runs first in each AI
        /// step.
        /// </summary>
        protected virtual void UpdatePathfinderTargets()
        {            
        }

        void UpdateWeaponTargetsPrimary()
        {
            // Without an attack selector, a primary slot or an active weapon, the targets, best
            // target, trigger and aim point all keep their previous values.
            if (targetSelectorForAttack_ == null)
            {
                return;
            }

            WeaponSlot weaponSlot = GetWeaponSlotPrimaryForAi();
            if (weaponSlot == null)
            {
                return;
            }
            Weapon weapon = weaponSlot.GetActiveWeapon();
            if (weapon == null)
            {
                return;
            }

            // The previous best target is passed to the selector together with the weapon. The
            // best target is then picked from the new list by value.
            weaponTargets_ = targetSelectorForAttack_.FindTargetsForAttack(weapon, this, true, bestWeaponTarget_);
            bestWeaponTarget_ = TargetsSelector.SelectBestTargetByValue(weaponTargets_);

            Wrapper.SteerActionShoot = GetWeaponTriggerState(weapon);

            // The aim point is set even when no target was found.
            weapon.ShootingTargetPosition = GetShootingTargetPositionForAi(bestWeaponTarget_);
        }

        protected virtual Vector3 GetShootingTargetPositionForAi(TargetDescriptor bestWeaponTarget)
        {
            // Aims one unit ahead along the actor's facing and ignores the target; derived users
            // can override this.
            return Wrapper.GameObject.Position + Wrapper.GameObject.Forward;
        }
        void UpdateWeaponTargetsSecondary()
        {         
            if (Wrapper.WeaponSlotSecondary == null)
            {
                return;
            }
                        
            Weapon weapon = Wrapper.WeaponSlotSecondary.GetActiveWeapon();
            if (weapon == null)
            {
                return;
            }            
            // The secondary trigger is held whenever an active secondary weapon exists; nothing
            // here releases it.
            Wrapper.SteerActionShootSecondary = true;
        }

        bool GetWeaponTriggerState(Weapon weapon)
        {
            if (bestWeaponTarget_ == null)
            {
                return false;
            }

            // A target that regenerates life raises the power shot chance to 0.75; any other
            // target lowers it to 0.25. This runs before the attack and weapon checks, so it
            // changes even when the trigger stays released.
            PowerShotAffinity = bestWeaponTarget_.Target.LifePoints.AutoRegenerationSpeed > 0 ? .75f : 0.25f;

            if (!IsAbleToAttack())
            {
                return false;
            }

            if (!weapon.IsAbleToShoot())
            {
                return false;
            }
            WeaponLockable weaponLockable = weapon as WeaponLockable;
            if (weaponLockable != null)
            {

                // During the first half of the charge delay the decision is re-rolled on each
                // call. Past half it is fixed to true: with a delay of 1 s, a hold of 0.6 s always
                // counts as unlocked.
                if (weaponLockable.HoldTimer < GlobalConfig.WEAPON_CHARGE_DELAY * 0.5f)
                {
                    powerShotUnlocked = WillUsePowerShot();
                }
                else
                {
                    powerShotUnlocked = true;
                }
                bool usePowerShot = CanUsePowerShot(weapon) && powerShotUnlocked;

                // A power shot releases the trigger once the hold exceeds the full charge delay. A
                // normal shot releases it as soon as the weapon locks.
                if (usePowerShot && weaponLockable.HoldTimer > GlobalConfig.WEAPON_CHARGE_DELAY)
                {
                    return false;
                }

                if (!usePowerShot && weaponLockable.IsLocked())
                {
                    return false;
                }
            }


            // The allowed cone is the weapon spread widened by 30 degrees, about 0.52 rad; a
            // spread of 0.1 rad gives roughly 0.62 rad.
            float gunDispersionAngle = 1 * weapon.SpreadAngle + Engine.Math.Functions.Radians(30);  // maximal dispersion angle for maximal prefered distance
            float sourceRadius = bestWeaponTarget_.Relation.Source.GetRadius();
            float targetRadius = bestWeaponTarget_.Relation.Target.GetRadius();

            // Fires only if the target lies inside this cone from the gun along the actor's facing
            // and within effective range, with both radii taken into account.
            if (!Helpers.IsPosInConeWithRadius(
                weapon.GunPosition,
                Wrapper.GameObject.Forward,
                gunDispersionAngle,
                weapon.GetEffectiveRange(),
                bestWeaponTarget_.Target.GameObject.Position,
                
                sourceRadius,
                targetRadius
                ))
            {
                return false;
            }

            return true;
        }

        protected virtual bool IsAbleToAttack()
        {
            return true;
        }

        bool IsMovementAllowedByWeapon()
        {
            // A long-distance weapon never blocks movement, and neither does a missing slot or
            // weapon.
            if(Wrapper.HasLongDistanceWeapon())
            {
                return true;
            }

            WeaponSlot weaponSlot = GetWeaponSlotPrimaryForAi();
            if (weaponSlot == null)
            {
                return true;
            }
            Weapon weapon = weaponSlot.GetActiveWeapon();
            if (weapon == null)
            {
                return true;
            }

            if (weapon.IsShooting)
            {
                return false;
            }

            WeaponLockable weaponLockable = weapon as WeaponLockable;
            if (weaponLockable != null)
            {
                if (weaponLockable.IsLocked())
                {
                    return false;
                }
            }
            return true;
        }

        internal override void DrawHelper(DebugDrawEventArgs e, RealTimeDebugInspector debugInspector, Vector3 offset)
        {
            if (!RealTimeDebugInspector.IsObjectVisibleByInspector(debugInspector, Wrapper))
            {
                return;
            }
            base.DrawHelper(e, debugInspector, offset);

            offset += 0.5f * Vector3.UnitY;
            Vector3 pos = GetPosition() + offset;

            // draw weapon targets, the best one in white
            foreach (TargetDescriptor tv in weaponTargets_)
            {
                Vector3 targetPos = tv.Target.GameObject.Position + offset;
                // Alpha scales with target value: a value of 0 gives 0.3 and a value of 1 gives
                // 1.0.
                float val = 0.3f + 0.7f * tv.Value;
                Color4 color = new Color4(1, 0, 0, val);
                // This is a reference comparison, so only the exact descriptor chosen as best is
                // drawn white.
                if (ReferenceEquals(bestWeaponTarget_, tv))
                {
                    color = new Color4(1, 1, 1, val);
                }
                e.DebugDrawer.DrawLine(pos, targetPos, color);
            }
        }

        internal bool CanUsePowerShot(Weapon weapon)
        {
            // Power shots are allowed only for NPCController owners that are players and have
            // CanUsePowerShot set.
            NPCController controller = weapon.Owner as NPCController;
            if (controller == null)
            {
                return false;
            }
            if (!controller.CanUsePowerShot)
            {
                return false;
            }
            if (!controller.IsPlayer)
            {
                return false;
            }
            return true;
        }

        internal bool WillUsePowerShot()
        {
            // A draw of 0.6 passes with an affinity of 0.75 and fails with 0.25.
            if (Functions.Random(0, 1) <= powerShotAffinity)
            {
                return true;
            }
            return false;
        }
    }

}
