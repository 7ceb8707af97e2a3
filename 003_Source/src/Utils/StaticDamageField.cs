/*
 * Fires its primary weapon in repeating bursts, alternating a shooting phase of the pattern's
 * ShootingTimeInterval with a pause of PauseTimeInterval. It starts paused, and only its first
 * pause is lengthened by InitialTimeOffset, which shifts the whole cycle in time. It takes no part
 * in steering, weapon targeting, power-up magnetism or AI relations.
 */
using System.ComponentModel;

using Engine.Framework;
using Engine.ObjectSystem;

using GartaLix.ObjectSystem.AI.PotentialSystem.Users;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Model.Patterns;

namespace GartaLix.ObjectSystem.Utils
{
    [GameObjectComponent]
    public class StaticDamageField : PatternOwner
    {
        private float initialTimeOffset_;

        private float pauseTimer_;
        private float shootingTimer_;
        /// <summary>
        /// False by default, so every field begins in the pause phase.
        /// </summary>
        private bool isWorking_;
        
        public PStaticDamageField GetPattern() { return Pattern as PStaticDamageField; }

        [NonSerializable]
        [Browsable(false)]
        public override float PowerUpMagnetRadius { get => 0; }

        [Category("Gameplay")]
        [DisplayName("Initial time offset")]
        public float InitialTimeOffset { get => initialTimeOffset_; set => initialTimeOffset_ = value; }

        internal override bool IsSteerable() { return false; }

        internal override bool IsEnabledForWeapons() { return false; }

        protected override void InitializeLate()
        {
            base.InitializeLate();

            InitWeapons();

            shootingTimer_ = GetPattern().ShootingTimeInterval;
            // With a pause of 2, shooting of 1 and an offset of 0.5, shooting starts at 2.5 s,
            // stops at 3.5 s and restarts at 5.5 s.
            pauseTimer_ = GetPattern().PauseTimeInterval + initialTimeOffset_;

        }


        internal override bool IsValidAsTarget(WeaponOwner source)
        {

            return false;
        }

        protected override void OnUpdate(UpdateEventArgs e)
        {
            base.OnUpdate(e);

            // Without an active primary weapon, both timers freeze until one appears.
            if (WeaponSlotPrimary == null || WeaponSlotPrimary.GetActiveWeapon() == null)
                return;

            if (isWorking_)
            {
                // Time left over past zero is dropped when a timer resets, so each phase lasts at
                // least its full interval and at most one switch happens per update.
                shootingTimer_ -= e.TimeStep;

                if (shootingTimer_ <= 0)
                {
                    WeaponSlotPrimary.GetActiveWeapon().StopShooting();
                    pauseTimer_ = GetPattern().PauseTimeInterval;
                    isWorking_ = false;
                }
            }
            else
            {
                pauseTimer_ -= e.TimeStep;

                if (pauseTimer_ <= 0)
                {
                    WeaponSlotPrimary.GetActiveWeapon().StartShooting();
                    shootingTimer_ = GetPattern().ShootingTimeInterval;
                    isWorking_ = true;
                }
            }
        }

        protected override bool IsUsingPotentialAi() { return true; }

        internal override bool HasRelationTo(AiUserBase userTarget)
        {
            return false;
        }

    }
}
