/*
 * Marker that follows a world object and, each frame, shows a prompt chosen from the string table
 * by the target's type: one text for a MobileTower and another for a ThrowableItem. Switching the
 * target to a different throwable item also asks the level manager to show the barrels hint.
 */
using Engine.Framework;
using Engine.Graphics;
using Engine.Math;
using GartaLix.ObjectSystem.Fx;
using Engine.ObjectSystem;
using GartaLix.ObjectSystem.UI.Generic.Stages;

namespace GartaLix.ObjectSystem.UI.Components
{
    public class TurretInfoMarker : BindableMarker
    {
        LevelManager levelMgr_;

        public TurretInfoMarker(DisplayStage stage, LevelManager levelMgr, RenderableFont font)
            : base(stage, levelMgr.GameWorld.Camera, font)
        {
            levelMgr_ = levelMgr;
            LabelInfo.InitAllControlsSymbols(1);
        }

        protected override void Update(UpdateEventArgs e)
        {
            // Targets of any other type, and a null target, leave the text that was last set.
            if (target_ != null)
            {
                if (target_ is MobileTower)
                {
                    SetText(Utils.Helpers.GetStringtableText("move_turret_msg"));
                }
                else if (target_ is ThrowableItem)
                {
                    SetText(Utils.Helpers.GetStringtableText("pickup_barrel_msg"));
                }
            }

            base.Update(e);
        }

        public void SetInfoTarget(MobileItem target)
        {
            // Compared before SetTarget changes target_, so the hint is requested only when a
            // throwable becomes the new target, not again on each call with the same one.
            if (target_ != target && target is ThrowableItem)
            {
                levelMgr_.TryToAddHint(Model.GameFeatureInfo.Barrels);
            }

            SetTarget(target);
        }
    }
}
