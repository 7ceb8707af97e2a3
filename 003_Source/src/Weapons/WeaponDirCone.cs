/*
 * Base for weapons that hit everything inside a flat cone in front of the owner. Each update
 * recomputes a horizontal forward direction towards the shooting target, then moves the owner's
 * weapon ghost, if there is one, to the gun position facing that way. DoDamageInCone, called by
 * subclasses, gathers targets either from the ghost's collisions or from a proximity search tested
 * against the cone. It then applies damage and the other weapon effects to each target and reports
 * whether anything took damage.
 */
using System.Collections.Generic;
using GartaLix.ObjectSystem.BasicComponents;
using Engine.Framework;
using Engine.Generics;
using GartaLix.ObjectSystem.Model.Weapons;
using GartaLix.ObjectSystem.WeaponControllers;
using GartaLix.ObjectSystem.WeaponSlots;
using Engine.Math;
using Engine.ObjectSystem;
using Engine.Physics;
using Engine.Imaging;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.Weapons
{
    public abstract class WeaponDirCone : WeaponAnimated
    {
        /// <summary>
        /// Zero until the first OnUpdate computes it.
        /// </summary>
        private Vector3 forwardFlat_ = Vector3.Zero;

        public WeaponDirCone(PDirCone pattern,
            WeaponOwner owner, WeaponSlot parentSlot, WeaponController controller) :
            base(pattern, owner, parentSlot, controller)
        {
        }

        public PDirCone GetPattern()
        {
            return this.Pattern as PDirCone;
        }

        /// <summary>
        /// A cone weapon reports its maximum damage range as its effective range, and
        /// TargetsSelector uses this value as the outer limit in its distance test.
        /// </summary>
        public override float GetEffectiveRange()
        {
            return this.DamageRangeMax;
        }

        /// <summary>
        /// The flat forward is refreshed after the base update and before the ghost is moved, so
        /// the ghost and any later cone test this frame use the same direction.
        /// </summary>
        public override void OnUpdate(UpdateEventArgs e)
        {
            base.OnUpdate(e);

            this.UpdateForwardFlat();

            Ghost ghost = this.Owner.WeaponGhost;
            if (ghost != null)
            {
                this.UpdateGhostCollider(ghost);
            }
        }

        private void UpdateForwardFlat()
        {
            // The Y component is cleared before normalizing, so the cone and the ghost stay level
            // even when the target is higher or lower than the owner.
            Vector3 forward = this.ShootingTargetPosition - this.Owner.GameObject.Position;
            forward.Y = 0f;
            forward.Normalize();
            this.forwardFlat_ = forward;
        }

        protected Vector3 ForwardFlat => this.forwardFlat_;

        private void UpdateGhostCollider(Ghost weaponGhost)
        {
            if (weaponGhost == null)
            {
                return;
            }

            weaponGhost.Position = this.GunPosition;
            weaponGhost.Orientation = Matrix3.FromForward(this.ForwardFlat);
        }

        /// <summary>
        /// Returns true when at least one target reports damage; blows and status effects are
        /// applied to every enabled target whether or not it was damaged.
        /// </summary>
        protected bool DoDamageInCone(float damageMultipler, bool powerShot)
        {
            List<DestroyableComponent> targets = null;

            Ghost ghost = this.Owner.WeaponGhost;
            if (this.IsGhostColliderAllowed() && ghost != null)
            {
                targets = this.SelectTargetsByGhostCollider(ghost);
            }
            else
            {
                targets = this.SelectTargetsInCone();
            }

            bool hitSomething = false;
            int killedBy = 0;
            foreach (DestroyableComponent target in targets)
            {
                if (!target.IsEnabledForWeapons())
                {
                    continue;
                }
                
                // Example: multiplier 1 and DamageStrength 20 give T = 20; an elemental factor f
                // of 1.5 makes the damage 30, while healing still uses the unscaled 20.
                float T = damageMultipler * this.DamageStrength;
                // Push direction from the gun to the target with height removed; it is not
                // normalized, so its length is the horizontal distance.
                Vector3 d = target.GameObject.Position - this.GunPosition;
                d.Y = 0f;
                
                float f = 1.0f;
                bool elementalWeaponHit = false;
                // With the element system off, f stays 1 and no elemental hit is reported.
                if (GlobalConfig.WEAPON_ELEMENT_SYSTEM_ON)
                {
                    elementalWeaponHit = target.OnElementByWeapon(this, out f);
                }
                bool damaged = target.OnDamageByWeapon(this, T * f, powerShot, elementalWeaponHit);
                
                if (damaged)
                {
                    hitSomething = true;
                }
                target.OnBlowByWeapon(this, d);
                
                target.OnFreezeByWeapon(this);
                target.OnVulnerableByWeapon(this);
                target.OnHealByWeapon(this, T);
                target.OnStunByWeapon(this);
                target.OnOvertimeDamageByWeapon(this);
                target.OnConfuseByWeapon(this);

                // Counts ZombieController targets whose life fraction is zero or below after this
                // hit's effects; the total goes to ShowPwnage once, after the loop.
                if (target is ZombieController && target.LifePoints.Value01 <= 0)
                {
                    killedBy++;
                }
            }
            
            this.ShowPwnage(killedBy);
            
            return hitSomething;
        }

        /// <summary>
        /// The search radius adds the owner's radius and the largest robot radius to the damage
        /// range, so bodies whose centre lies past the range but whose edge reaches into the cone
        /// are still gathered. For example, range 3, own radius 0.5 and robot radius 1 give a
        /// search radius of 4.5. IsPosInConeWithRadius then does the exact test.
        /// </summary>
        private List<DestroyableComponent> SelectTargetsInCone()
        {
            float myRadius = this.Owner.GetPhysicalRadius();
            float maxRadius = this.DamageRangeMax + myRadius + GlobalConfig.MAX_GAME_ROBOT_RADIUS;
            NearestNeighborCollection<GameObject> nearest = null;
            // A TargetsLimit of zero or below means no limit. Otherwise the limit is applied to
            // the nearest neighbours before the passive, owner and cone filters run, so fewer
            // targets than the limit can remain.
            if (this.GetPattern().TargetsLimit <= 0)
            {
                nearest =
                    this.Owner.GameObject.ProximitySensor.FindAllNeighborsWithinRadius(maxRadius,
                        typeof(DestroyableComponent));
            }
            else
            {
                nearest =
                    this.Owner.GameObject.ProximitySensor.FindNearestNeighborsWithinRadius(maxRadius,
                        this.GetPattern().TargetsLimit, typeof(DestroyableComponent));
            }

            var targets = new List<DestroyableComponent>();
            foreach (GameObject go in nearest)
            {
                DestroyableComponent target = go.Components.TryGetItemOfType<DestroyableComponent>();
                if (target == null)
                {
                    continue;
                }

                if (target.IsPassive)
                {
                    continue;
                }

                if (target == this.Owner)
                {
                    continue;
                }

                bool inCone =
                    Helpers.IsPosInConeWithRadius(this.GunPosition, this.ForwardFlat, this.SpreadAngle, this.DamageRangeMax,
                        go.Position, myRadius, target.GetPhysicalRadius());
                if (!inCone)
                {
                    continue;
                }

                targets.Add(target);
            }

            return targets;
        }

        /// <summary>
        /// The second collider's name in each collision is used as the key into the world's game
        /// objects, so the ghost's collision partners must be named after their objects. The same
        /// passive and owner filters apply here, but there is no cone test and no TargetsLimit.
        /// </summary>
        private List<DestroyableComponent> SelectTargetsByGhostCollider(Ghost weaponGhost)
        {
            var targets = new List<DestroyableComponent>();
            if (weaponGhost == null)
            {
                return targets;
            }

            GameWorld world = this.Owner.GameWorld;
            weaponGhost.DispatchCollisions((colliderA, colliderB, contactPoints) =>
            {
                GameObject gameObject = world.GameObjects[colliderB.Name];
                DestroyableComponent target = gameObject.Components.TryGetItemOfType<DestroyableComponent>();
                if (target == null)
                {
                    return;
                }

                if (target.IsPassive)
                {
                    return;
                }

                if (target == this.Owner)
                {
                    return;
                }

                targets.Add(target);
            });

            if (Debug.Category == GlobalConfig.DEBUG_CATEGORY_WEAPONS)
            {
                foreach (DestroyableComponent target in targets)
                {
                    Debug.WriteLine("Target: {0}", target.GameObject.Name);
                }
            }

            return targets;
        }

        /// <summary>
        /// Draws the centre line and both cone edges, rotated by plus and minus SpreadAngle, orange
        /// while shooting and green otherwise.
        /// </summary>
        public override void OnDrawHelper(DebugDrawEventArgs e)
        {
            Vector3 a = this.ForwardFlat * this.DamageRangeMax;
            Vector3 b = a;
            Vector3 c = a;
            b.Rotate(Axis.Y, -this.SpreadAngle);
            c.Rotate(Axis.Y, this.SpreadAngle);

            Color4 color = this.IsShooting ? new Color4(1f, 0.5f, 0f, 1f) : new Color4(0f, 1f, 0.5f, 1f);
            e.DebugDrawer.DrawLine(this.GunPosition, this.GunPosition + a, color);
            e.DebugDrawer.DrawLine(this.GunPosition, this.GunPosition + b, color);
            e.DebugDrawer.DrawLine(this.GunPosition, this.GunPosition + c, color);
        }
    }
}
