/*
 * Each update while the owner is working, scans every game object in the world for a friendly
 * destroyable (same IsZombie value as the owner, not passive, enabled for weapons, not dying or
 * dead) within the absorber radius. For each such friend it compares current life with the value
 * recorded on the previous update, refunds part of any drop to the friend and takes the same
 * amount from the owner. A friend's record is dropped as soon as it fails a condition, and all
 * records are cleared on deactivation or while the owner is not working.
 */
using System.Collections.Generic;
using Engine.Framework;
using Engine.Math;
using Engine.ObjectSystem;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Model.Weapons;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.WeaponControllers;
using GartaLix.ObjectSystem.WeaponSlots;

namespace GartaLix.ObjectSystem.Weapons
{
    /// <summary>
    /// Takes over a part (the pattern's absorption level) of the damage that friendly units
    /// near its owner receive: the unit gets that part of its lost life back and the owner loses it.
    /// </summary>
    public class WeaponDamageAbsorber : Weapon
    {
        /// <summary>
        /// A friend is refunded only once it has a record from an earlier update, so damage taken
        /// on its first update in range is never absorbed.
        /// </summary>
        Dictionary<DestroyableComponent, float> lastLifePoints_ = new Dictionary<DestroyableComponent, float>();

        public WeaponDamageAbsorber(PDamageAbsorber pattern, WeaponOwner owner, WeaponSlot parentSlot, WeaponController controller)
            : base(pattern, owner, parentSlot, controller)
        {
        }

        public PDamageAbsorber GetPattern()
        {
            return Pattern as PDamageAbsorber;
        }

        protected override void InitWeaponGameObject()
        {
        }

        public override float GetEffectiveRange()
        {
            return GlobalConfig.TURRET_ABSORBER_PROXIMITY_RADIUS;
        }

        public override void OnDeactivate()
        {
            base.OnDeactivate();

            lastLifePoints_.Clear();
        }

        public override void OnUpdate(UpdateEventArgs e)
        {
            base.OnUpdate(e);

            AbsorbDamage();
        }

        private bool IsOwnerWorking()
        {
            if (Owner.IsPassive)
                return false;

            GameplayStatesUser gStatesUser = Owner as GameplayStatesUser;
            // Any gameplay state other than Default stops absorbing; owners that are not
            // GameplayStatesUser are checked only for IsPassive.
            if (gStatesUser != null && gStatesUser.GetGameplayState() != GameplayStatesUser.GameplayStates.Default)
                return false;

            return true;
        }

        private void AbsorbDamage()
        {
            if (!IsOwnerWorking())
            {
                // With the records gone, damage friends took while the owner was not working is
                // not refunded when it resumes.
                lastLifePoints_.Clear();
                return;
            }

            float absorptionLevel = GetPattern().AbsorptionLevel;
            float range = GetEffectiveRange();

            foreach (GameObject go in Owner.GameWorld.GameObjects)
            {
                DestroyableComponent friend = go.Components.TryGetItemOfType<DestroyableComponent>();
                if (friend == null || friend == Owner)
                    continue;

                if (friend.IsPassive || friend.IsZombie != Owner.IsZombie || !friend.IsEnabledForWeapons())
                {
                    lastLifePoints_.Remove(friend);
                    continue;
                }

                GameplayStatesUser gStatesUser = friend as GameplayStatesUser;
                if (gStatesUser != null && gStatesUser.IsDyingOrDead)
                {
                    lastLifePoints_.Remove(friend);
                    continue;
                }

                Vector3 toFriend = go.Position - Owner.GameObject.Position;
                toFriend.Y = 0.0f;
                // Height is ignored and the friend's radius widens the range: with range 10 and
                // radius 2, a friend 11.5 away counts and one 12.5 away does not.
                if (toFriend.Length > range + friend.GetPhysicalRadius())
                {
                    lastLifePoints_.Remove(friend);
                    continue;
                }

                float current = friend.LifePoints.Value;
                float last;
                // Example: last 100, current 70, level 0.25 gives 7.5 back to the friend and 7.5
                // taken from the owner. A rise in life only updates the record, and a friend whose
                // life is not above zero gets nothing.
                if (lastLifePoints_.TryGetValue(friend, out last) && current < last && current > 0.0f)
                {
                    float absorbed = (last - current) * absorptionLevel;
                    friend.IncreaseLifePoints(absorbed);
                    Owner.DecreaseLifePoints(null, absorbed);
                    // Re-read after the refund so the next drop is measured from the refunded
                    // life; recording 70 instead of about 77.5 would hide a later drop that stays
                    // above 70.
                    current = friend.LifePoints.Value;
                }

                lastLifePoints_[friend] = current;
            }
        }
    }
}
