/*
 * A money pickup whose pack type sets how much money it gives, which model it shows and which
 * sounds it plays. InitializeLate gives the pickup a random spin through an optional SineComponent
 * and registers a one-shot "jump" animation. CollisionReaction asks the level manager whether
 * money can still be collected. If it can, the base reaction runs and the amount is added and
 * shown as a label. If it cannot, the pickup only jumps, warns on the HUD and plays a "max" sound.
 * Releasing the pickup from a cocoon container starts its money timeout.
 */
using System.ComponentModel;
using Engine.Imaging;
using Engine.Math;
using Engine.ObjectSystem;
using GartaLix.ObjectSystem.AI.PotentialSystem.Users;
using GartaLix.ObjectSystem.AnimationUtils;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.UI.Components;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.PowerUps
{
	[GameObjectComponent()]
	public class PowerUpMoney : PowerUp
	{
		public enum MoneyPackType
		{
			Tiny,
			Small,
			Medium
		}
		/// <summary>
		/// The PackType setter calls UpdateGfx after storing the value, so the model follows a
		/// change of type.
		/// </summary>
		private PowerUpMoney.MoneyPackType packType_ = PowerUpMoney.MoneyPackType.Tiny;
		private WeightAnimationController animJump_;
		[Category("Power up"), DisplayName("Pack type")]
		public PowerUpMoney.MoneyPackType PackType
		{
			get
			{
				return this.packType_;
			}
			set
			{
				this.packType_ = value;
				this.UpdateGfx();
			}
		}
		/// <summary>
		/// Tiny gives 10, Small gives 20 and Medium gives 50. Any other enum value gives 0.
		/// </summary>
		protected int GetMoneyValue()
		{
			switch(this.packType_)
			{
			case PowerUpMoney.MoneyPackType.Tiny:
				return 10;
			case PowerUpMoney.MoneyPackType.Small:
				return 20;
			case PowerUpMoney.MoneyPackType.Medium:
				return 50;
			default:
				return 0;
			}
		}
		/// <summary>
		/// An unknown pack type gives an empty model path.
		/// </summary>
		public override string ModelName
		{
			get
			{
				switch(this.packType_)
				{
				case PowerUpMoney.MoneyPackType.Tiny:
					return "models\\resources\\resources1.lxo";
				case PowerUpMoney.MoneyPackType.Small:
					return "models\\resources\\resources2.lxo";
				case PowerUpMoney.MoneyPackType.Medium:
					return "models\\resources\\resources3.lxo";
				default:
					return "";
				}
			}
		}
		protected override void InitializeLate()
		{
			base.InitializeLate();
			// The SineComponent is optional. Without it the pickup does not spin, but the jump
			// animation below is still registered.
			SineComponent sineComponent = ((ComponentObject)base.GameObject).Components.TryGetItemOfType<SineComponent>();
			if(sineComponent != null)
			{
				sineComponent.PosAnimEnabled = false;
				sineComponent.RotAnimEnabled = true;
				sineComponent.RotAnimLinearX = true;
				sineComponent.RotAnimLinearY = true;
				sineComponent.RotAnimLinearZ = true;
				// Each axis spins at its base speed plus a random share of that speed. For
				// example, if getRandom01 returns 0.5, X becomes 0.4 + 0.2 = 0.6.
				sineComponent.RotSpeedX = 0.4f + 0.4f*Helpers.getRandom01();
				sineComponent.RotSpeedY = 0.8f + 0.8f*Helpers.getRandom01();
				sineComponent.RotSpeedZ = 0.4f + 0.4f*Helpers.getRandom01();
			}
			this.AnimationsEnabled = true;
			this.animJump_ = base.RegisterAnimController("jump", 0f);
			// The controller is set to play once with 0.1 blend-in and blend-out times, as
			// PlayOnce in CollisionReaction expects.
			this.animJump_.Looped = false;
			this.animJump_.SetPlayOnceBlendTimes(0.1f, 0.1f);
		}
		public override void CollisionReaction(ZombieController collider)
		{
			// The capped branch returns before base.CollisionReaction, so no money is added and
			// the base pickup reaction does not run.
			if (!this.LevelMgr.IsAbleToCollectMoney())
			{
				// The warning, jump and sound are skipped while the HUD's info-number manager
				// already holds this pickup.
				if (!this.LevelMgr.UiWrapper.Hud.InfoNumManager.HasComponent(this))
				{
					// animJump_ is null until InitializeLate has run.
					if (this.animJump_ != null)
					{
						this.animJump_.PlayOnce(base.GameWorld);
					}
					this.LevelMgr.UiWrapper.Hud.ShowMaxMoneyWarning();
					this.ShowLabelBonus(Helpers.GetStringtableText("money_cap_max"), false, this.ChooseLabelBonusColor(), GlobalConfig.OSD_LABEL_BONUS_DURATION, GlobalConfig.OSD_LABEL_BONUS_OFFSET, GlobalConfig.OSD_LABEL_BONUS_ANIM_OFFSET, Vector2.Zero);
					this.PlayPickupMaxSound();
				}
				return;
			}
			// The base reaction runs first, then the amount from GetMoneyValue is added and shown
			// with the money background style.
			base.CollisionReaction(collider);
			int moneyValue = this.GetMoneyValue();
			this.LevelMgr.IncreaseMoney(moneyValue);
			this.ShowLabelBonus(moneyValue.ToString(), false, this.ChooseLabelBonusColor(), GlobalConfig.OSD_LABEL_BONUS_DURATION, GlobalConfig.OSD_LABEL_BONUS_OFFSET, GlobalConfig.OSD_LABEL_BONUS_ANIM_OFFSET, Vector2.Zero, InfoNumber.InfoSize.Medium, InfoNumber.Behavior.Default, false, InfoNumber.InfoBGType.Money);
		}
		internal Color4 ChooseLabelBonusColor()
		{
			return new Color4(0.13f, 0.75f, 0.75f, 1f);
		}
		protected override void PlayPickupSound()
		{
			switch(this.packType_)
			{
			case PowerUpMoney.MoneyPackType.Tiny:
				base.PlaySound("powerup_pickup_tiny");
				return;
			case PowerUpMoney.MoneyPackType.Small:
				base.PlaySound("powerup_pickup_small");
				return;
			case PowerUpMoney.MoneyPackType.Medium:
				base.PlaySound("powerup_pickup_medium");
				return;
			default:
				base.PlayPickupSound();
				return;
			}
		}
		protected override void PlayPickupMaxSound()
		{
			switch(this.packType_)
			{
			case PowerUpMoney.MoneyPackType.Tiny:
				base.PlaySound("powerup_pickup_tiny_max");
				return;
			case PowerUpMoney.MoneyPackType.Small:
				base.PlaySound("powerup_pickup_small_max");
				return;
			case PowerUpMoney.MoneyPackType.Medium:
				base.PlaySound("powerup_pickup_medium_max");
				return;
			default:
				// An unknown pack type falls back to the ordinary base pickup sound, not a max
				// variant.
				base.PlayPickupSound();
				return;
			}
		}
		internal override void OnReleaseCocon(InventoryOwner coconContainer)
		{
			base.OnReleaseCocon(coconContainer);
			// The timeout starts only after the base release handling has run.
			base.SetTimeout(GlobalConfig.POWERUP_TIMEOUT_MONEY);
		}
		protected override bool IsUsingPotentialAi()
		{
			return true;
		}
		/// <summary>
		/// The potential AI is enabled, yet this pickup reports no relation to any AI target.
		/// </summary>
		internal override bool HasRelationTo(AiUserBase userTarget)
		{
			return false;
		}
	}
}
