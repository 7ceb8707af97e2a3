/*
 * UI marker that follows the level's player ressurector and shows a respawn countdown in whole
 * seconds.
 */
using Engine.ObjectSystem;
using Engine.Math;
using Engine.Graphics;
using Engine.Framework;
using GartaLix.ObjectSystem.UI.Generic.Stages;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.BasicComponents;

namespace GartaLix.ObjectSystem.UI.Components
{
    /// <summary>
    /// Displays correct place where player will be ressurected after timer is out.
    /// </summary>
    public class RespawnMarker : BindableMarker
    {
        LevelManager levelMgr_ = null;

        public RespawnMarker(DisplayStage stage, LevelManager levelMgr, RenderableFont font) : base(stage, levelMgr.GameWorld.Camera, font)
        {
            levelMgr_ = levelMgr;
        }

        protected override void Update(Engine.Framework.UpdateEventArgs e)
        {
            BaseComponent ressurector = levelMgr_.PlayerRessurector;
            SetTarget(ressurector);
            if (ressurector != null)
            {
                // Remaining seconds round up: with a 5 s respawn delay and the timer at 3.2, 1.8
                // becomes 2. The target is reassigned on every update, including to null, and the
                // text is then left unchanged.
                int secs = (int)Functions.Ceiling(GameModel.ConfigRaw.GetVariousSettings().PlayerRespawnDelay - levelMgr_.RessurectorTimer);
                SetText(Helpers.GetStringtableText("respawn_delay", secs.ToString()));
            }
            base.Update(e);
        }
    }
}
