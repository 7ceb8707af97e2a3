/*
 * Physical missile that takes its arming time from the mine launcher's pattern and, while in the
 * Arming state, shows a red label with the lifetime left, rounded up to a whole number. InitShoot
 * resets the last shown value so that the first countdown update always shows a label.
 */
using Engine.Framework;
using Engine.Imaging;
using System;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.Weapons
{
    class MissleMine : MisslePhysical
    {
        int timeToExplode_;

        protected WeaponMissleLauncherMines GetLauncher()
        {
            return Launcher as WeaponMissleLauncherMines;
        }

        internal override void InitShoot(WeaponMissleLauncherBase launcher, DestroyableComponent target)
        {
            base.InitShoot(launcher, target);

            ArmingTime = GetLauncher().GetPattern().ArmingDuration;
            timeToExplode_ = 0;
        }

        protected override void OnUpdate(UpdateEventArgs e)
        {
            // When the optimisation applies, all updating is skipped, including the base update
            // and the countdown.
            if (UseStrongStateOptimisation())
            {
                return;
            }

            base.OnUpdate(e);

            if (GetCurrentState() == MissleState.Arming)
                UpdateArmingCounter();
        }

        private void UpdateArmingCounter()
        {
            // Rounded up: 2.3 left gives 3, and exactly 2.0 gives 2.
            int timeToExplode = (int)Math.Ceiling(LifeTimeMax - LifeTime);

            // The label is shown again only when the whole number changes, not on every frame.
            if (timeToExplode_ == timeToExplode)
                return;

            timeToExplode_ = timeToExplode;
            ShowLabelBonus(timeToExplode_.ToString(), false, new Color4(1, 0, 0, 1), GlobalConfig.OSD_LABEL_BONUS_DURATION, GlobalConfig.OSD_LABEL_BONUS_OFFSET, GlobalConfig.OSD_LABEL_BONUS_ANIM_OFFSET, Engine.Math.Vector2.Zero);
        }
    }
}
