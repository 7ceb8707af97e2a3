/*
 * A HUD marker that follows hack targets each frame. While a hack is running, the marker is bound
 * to the target only for the player who is hacking, and it shows the remaining time. When no hack
 * is running, it moves to this player's potential target and shows a hint text.
 */
using Engine.Framework;
using Engine.Graphics;
using Engine.Math;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.UI.Generic.Components;
using GartaLix.ObjectSystem.UI.Generic.Stages;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.UI.Components
{
	public class HackMarker : BindableMarker
	{
		private LevelManager levelMgr_;
		private NPCController player_;
		private bool reset_;
		public HackMarker(DisplayStage stage, LevelManager levelMgr, RenderableFont font, NPCController player) : base(stage, levelMgr.GameWorld.Camera, font)
		{
			this.levelMgr_ = levelMgr;
			this.player_ = player;
			this.reset_ = false;
			base.LabelInfo.InitAllControlsSymbols(1);
		}
		protected override void Update(UpdateEventArgs e)
		{
			BaseComponent baseComponent = this.levelMgr_.GetHackTarget();
			// This is a reference comparison, so only the player object that is the current hacker
			// sees the marker on the target.
			if((object)this.player_ == (object)this.levelMgr_.GetHacker())
			{
				base.SetTarget(baseComponent);
			}
			else
			{
				base.SetTarget(null);
			}
			if(baseComponent != null)
			{
				// reset_ makes ResetMarkerState run once each time a hack target appears. It is
				// cleared again when there is no target.
				if (!this.reset_)
				{
					this.reset_ = true;
					this.ResetMarkerState();
				}
				// The remaining time is rounded up to whole seconds. For example, a limit of 10
				// and a timer of 7.3 gives Ceiling(2.7) = 3.
				int value = (int)Functions.Ceiling(GlobalConfig.HACKING_TIME_LIMIT - this.levelMgr_.GetHacker().GetWeaponBuilder().GetHackTimer());
				base.SetText(Helpers.GetStringtableText("hack_msg", value.ToString()));
				base.Update(e);
				return;
			}
			this.reset_ = false;
			baseComponent = this.levelMgr_.GetPotentialHackTarget(this.player_);
			base.SetTarget(baseComponent);
			// The text is changed only when a candidate exists, so the previous text stays on the
			// clip otherwise.
			if(baseComponent != null)
			{
				base.SetText(Helpers.GetStringtableText("hack_msg_candidate"));
			}
			base.Update(e);
		}
	}
}
