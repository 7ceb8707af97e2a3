/*
 * Implements a deployable turret as a mobile item whose behaviour depends on whether it is a
 * zombie and on its gameplay state. A pattern change rebuilds four animation controllers and an
 * animation state machine, which OnUpdate ticks unless the tower is passive or skipped by state
 * optimisation. Zombie towers show no weapon ranges, cannot interact, get a critical minimap
 * marker and use a narrower collision mask. On destruction a tower counts player-turret losses,
 * credits the frag and plays sounds. The pathfinder is charged extra cost near towers for
 * searchers that avoid them.
 */
using Engine.Framework;
using Engine.Graphics;
using Engine.Math;
using Engine.ObjectSystem;
using System.Collections.Generic;
using GartaLix.ObjectSystem.AnimationUtils;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.SoltaNia.Utils;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Model.Patterns;
using GartaLix.ObjectSystem.Pathfinder;
using GartaLix.ObjectSystem.Tools;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.Weapons;
using BrowsableAttribute = System.ComponentModel.BrowsableAttribute;

namespace GartaLix.ObjectSystem
{
    [GameObjectComponent]
    public class MobileTower : MobileItem
    {
        /// <summary>
        /// Null until InitAnimations finds an idle animation; OnUpdate skips it while null.
        /// </summary>
        TurretAnimationsFsm fsm_;

        WeightAnimationController animIdleStandard_;
        WeightAnimationController animIdleUpgraded_;
        WeightAnimationController animStandardToUpgraded_;
        WeightAnimationController animUpgradedToStandard_;

        /// <summary>
        /// All four controllers are null until a pattern with an idle animation has been applied.
        /// </summary>
        public WeightAnimationController GetAnimCtrlIdleStandard()
        {
            return animIdleStandard_;
        }

        public WeightAnimationController GetAnimCtrlIdleUpgraded()
        {
            return animIdleUpgraded_;
        }

        public WeightAnimationController GetAnimCtrlStandardToUpgraded()
        {
            return animStandardToUpgraded_;
        }

        public WeightAnimationController GetAnimCtrlUpgradedToStandard()
        {
            return animUpgradedToStandard_;
        }

        public PTurret GetPattern()
        {
            return Pattern as PTurret;
        }

        internal override float SafeDistance
        {
            get
            {
                return GlobalConfig.PUT_TOWER_SAFE_DISTANCE;
            }
        }

        [Browsable(false)]
        [NonSerializable]
        internal override float WeaponRangeToShow
        {
            get
            {
                // Both range properties report 0 when there is no primary slot, no active weapon,
                // or the tower is a zombie. Otherwise they report the active weapon's maximum or
                // minimum damage range.
                if (WeaponSlotPrimary == null)
                    return 0.0f;

                Weapon weapon = WeaponSlotPrimary.GetActiveWeapon();
                if (weapon == null)
                    return 0.0f;

                if (IsZombie)
                    return 0.0f;

                return weapon.DamageRangeMax;
            }
        }

        [Browsable(false)]
        [NonSerializable]
        internal override float WeaponMinRangeToShow
        {
            get
            {
                if (WeaponSlotPrimary == null)
                    return 0.0f;

                Weapon weapon = WeaponSlotPrimary.GetActiveWeapon();
                if (weapon == null)
                    return 0.0f;

                if (IsZombie)
                    return 0.0f;

                return weapon.DamageRangeMin;
            }
        }

        internal override ElrelinCollisionCategories GhostCollisionMask
        {
            get
            {
                return (ElrelinCollisionCategories)ElrelinCollisionGroups.AllHostilesExceptPlayers;
            }
        }

        internal override bool IsAbleToInteract()
        {
            if (IsZombie)
                return false;
            return true;
        }

        protected override bool IsUsingHpBar()
        {
            return true;
        }

        internal override bool IsUsingUpgradeSlots()
        {
            return true;
        }

        internal override bool IsSteerable()
        {
            return true;
        }

        internal override bool IsValidAsTarget(WeaponOwner source)
        {
            // A tower still in hand cannot be targeted.
            if (GetGameplayState() == GameplayStates.InHand)
                return false;

            return base.IsValidAsTarget(source);
        }

        protected override void InitializeEarly(LoadEventArgs e)
        {
            base.InitializeEarly(e);

            InitSound("tower_lost", @"sounds\turrets\tower_lost.wav", 10.0f, 0.7f);

            InitSound("turret_destroyed", @"sounds\voices\turret_destroyed.wav", 10.0f, 0.7f);
            // The destruction voice line plays non-positionally, while the loss sound stays
            // positional.
            SetIsPositionalForSound("turret_destroyed", false);
        }

        protected override void InitializeLate()
        {
            base.InitializeLate();
            IsFreezable = true;
            IsDisarmable = true;
            CanBeVulnerable = true;
            IsStunable = true;
            IsTakingDamageOvertime = true;
            InitializeBlinkOnDamage();
            EnableSafeAreaSystem = true;
        }

        protected override void OnChangePattern()
        {
            base.OnChangePattern();

            // Animations depend on the model the pattern brings, so they are rebuilt on every
            // pattern change.
            InitAnimations();
        }

        void InitAnimations()
        {
            // Old controllers and weights are cleared first, so a pattern without an idle clip
            // ends up with no animation weights set.
            RemoveAllAnimControllers();

            AnimationHelpers.ClearAllAnimationsWeights(GameObject.RiggedObject);

            Animation animTest = AnimationHelpers.FindAnimation("idle", GameObject);
            // Without an idle clip, AnimationsEnabled is not turned on and no controllers or state
            // machine are created here.
            if (animTest == null)
                return;

            AnimationsEnabled = true;

            // Clip names must match the model: 'idle' and 'up_idle' are the looped idles, while
            // 'upgrade' and 'downgrade' are the transitions, set below to play once with 0.1
            // attack and release.
            animIdleStandard_ = RegisterAnimController("idle", 4.0f);
            animIdleUpgraded_ = RegisterAnimController("up_idle", 4.0f);
            animStandardToUpgraded_ = RegisterAnimController("upgrade", 4.0f);
            animUpgradedToStandard_ = RegisterAnimController("downgrade", 4.0f);

            animStandardToUpgraded_.Looped = false;
            animStandardToUpgraded_.SetPlayOnceBlendTimes(0.1f, 0.1f);

            animUpgradedToStandard_.Looped = false;
            animUpgradedToStandard_.SetPlayOnceBlendTimes(0.1f, 0.1f);

            // The standard idle starts at full weight, with Reset applied right after setting it;
            // the other three controllers keep their initial weights.
            animIdleStandard_.DynaWeight.SetValue(1.0f);
            animIdleStandard_.DynaWeight.Reset();

            // Built last, once all four controllers exist.
            fsm_ = new TurretAnimationsFsm(this);
        }

        public override bool IsUsingMinimap()
        {
            return true;
        }

        internal override MiniMapUser.IndicatorType MiniMapUserType
        {
            get
            {
                return MiniMapUser.IndicatorType.Turret;
            }
        }

        protected override void OnUpdate(UpdateEventArgs e)
        {
            if (IsZombie)
            {
                // The marker state is set before the optimisation early return, so it stays
                // current even on frames that skip the rest.
                miniMapUserState_ = MiniMapUser.MarkerState.Critical;
            }
            else
            {
                miniMapUserState_ = MiniMapUser.MarkerState.Normal;
            }

            if (UseStrongStateOptimisation())
                return;

            base.OnUpdate(e);

            // Passive towers still run the base update but do not advance the animation state
            // machine.
            if (IsPassive)
            {
                return;
            }

            if (fsm_ != null)
                fsm_.OnUpdate(e);
        }

        internal override void InitAdditionalComponents(List<Component> componentsList)
        {
            base.InitAdditionalComponents(componentsList);

            // Detection-only collider: it reports contacts without a physical response.
            CylinderCollider col = new CylinderCollider();
            col.CollisionDetection = true;
            col.CollisionResponse = false;

            // A zombie tower collides only with fighting living objects; an active one collides
            // with everything grouped against player towers, plus the players themselves.
            if (IsZombie)
            {
                col.CollisionCategory = (Engine.Physics.CollisionCategories)ElrelinCollisionCategories.Tower;
                col.CollisionMask = (Engine.Physics.CollisionCategories)ElrelinCollisionGroups.FightingLivingObjects;
            }
            else
            {
                col.CollisionCategory = (Engine.Physics.CollisionCategories)ElrelinCollisionCategories.Tower;
                col.CollisionMask = (Engine.Physics.CollisionCategories)ElrelinCollisionGroups.AllAgainstPlayerTower;
                col.CollisionMask |= (Engine.Physics.CollisionCategories)ElrelinCollisionCategories.Player;
            }

            col.Radius = RigidBodyRadius;
            col.Height = 2.0f;

            // Raised by half the height, which is 1 for this 2-unit cylinder.
            col.Center = 0.5f * col.Height * Vector3.UnitY;

            componentsList.Add(col);
        }

        protected override void OnLifePointsReachesZero(GameplayStatusEventArgs e)
        {
            // Only a tower in the Default state reacts, so a tower in any other state ignores
            // further zero-life events.
            if (GetGameplayState() != GameplayStates.Default)
                return;

            if (!IsZombie)
            {
                // Only non-zombie towers count toward the level's killed-turret tally and play the
                // destruction voice line.
                LevelMgr.PlayerTurretsKilled++;
            }

            base.OnLifePointsReachesZero(e);

            if (e.Weapon != null)
            {
                e.Weapon.Owner.AddFrag();
            }

            PlaySound("tower_lost");

            if (!IsZombie)
            {
                PlaySound("turret_destroyed");
            }
        }

        internal override float CalculateCostModifier(PathfinderUser searcher)
        {
            // Adds a path cost of 200 for a searcher whose pattern avoids towers, but only while
            // this tower's pattern targets other NPCs. The cost is 0 otherwise, including for
            // searchers that are not pattern owners.
            if (Pattern.AiTargetOtherNpcs == false)
                return 0.0f;

            PatternOwner npc = searcher as PatternOwner;
            if (npc == null)
                return 0.0f;

            if (npc.Pattern.AiAvoidTowers)
                return 200.0f;

            return 0.0f;
        }
        #region debug
        internal override string GetDebugLabel()
        {
            string s = base.GetDebugLabel();
            return s;
        }
        #endregion debug
    }
}
