/*
 * Shows one power's equip slot on the overview page. The constructor builds an empty grip clip
 * and, for unlocked slots, a hover-icon child named after the power type. `UpdateFromData` moves
 * the grip onto a given slot clip and shows the icon only when the active profile has an equipment
 * slot for this power and a slot clip was passed. `OnCreationCompleted` calls it with null, so
 * every slot starts with its icon hidden.
 */
using Engine.Framework;
using Engine.Graphics;
using Engine.Math;
using GartaLix.ObjectSystem;
using GartaLix.ObjectSystem.GameData;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.UI.Generic.Components;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.UI;
using GartaLix.ObjectSystem.UI.Generic.Events;
using GartaLix.ObjectSystem.UI.Generic.Stages;

namespace GartaLix.UI.Components
{
	public class EquipSlotForOverview : InteractiveClip
	{
		public bool Enabled
		{
			get
			{
				return this.isEnabled_;
			}
			set
			{
				this.isEnabled_ = value;
			}
		}

		/// <summary>
		/// `locked` sets `Enabled` to its inverse. The hover icon is created only when the slot is
		/// not locked, so `iconFull_` stays null for locked slots.
		/// </summary>
		public EquipSlotForOverview(DisplayStage stage, int index, bool trapSlot, bool locked, PowerDefinition powerDef) : base(stage)
		{
			this.index_ = index;
			this.isTrapSlot_ = trapSlot;
			this.powerDef_ = powerDef;
			this.gfxGrip_ = base.CreateChild(null, false);
			this.Enabled = !locked;
			if (!locked)
			{
				this.iconFull_ = this.gfxGrip_.CreateChild(this.powerDef_.ObjectType.ToString() + "_icon_hover", false);
			}
		}

		protected override void OnCreationCompleted()
		{
			base.OnCreationCompleted();
			if (this.Enabled)
			{
				this.iconFull_.PosX = 0f;
				this.iconFull_.PosY = 0f;
				// Only unlocked slots get here, because `Enabled` was set to `!locked` in the
				// constructor.
				this.iconFull_.DynaOpacity.InitializeLinear(4f, true);
			}
			this.UpdateFromData(null);
		}

		/// <summary>
		/// Returns true only when both checks pass: the profile's `LevelEquipment` holds a slot for
		/// this power's type, and `slotGrip` is non-null. With a null `slotGrip` the icon is hidden
		/// and the grip stays where it is. `iconFull_` is a child of `gfxGrip_`, so moving the grip
		/// moves the icon with it.
		/// </summary>
		internal bool UpdateFromData(DisplayClip slotGrip)
		{
			if (this.powerDef_ == null)
			{
				return false;
			}
			PlayerProfile activeProfile = AppSession.Instance.ActiveProfile;
			LevelEquipment levelEquip = activeProfile.LevelEquip;
			PowerEquipmentSlot powerEquipmentSlot = levelEquip.FindEquipmentSlotByType(this.powerDef_.ObjectType);
			bool isEquipped = powerEquipmentSlot != null && slotGrip != null;
			if (this.iconFull_ != null)
			{
				this.iconFull_.Opacity = (isEquipped ? 1f : 0f);
			}
			if (slotGrip != null)
			{
				this.gfxGrip_.PosX = slotGrip.PosX;
				this.gfxGrip_.PosY = slotGrip.PosY;
			}
			return isEquipped;
		}

		private DisplayClip gfxGrip_;

		private DisplayClip iconFull_;

		private int index_;

		private bool isTrapSlot_;

		private PowerDefinition powerDef_;

		private bool isEnabled_ = true;
	}
}
