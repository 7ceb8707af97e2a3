/*
 * Lets an inventory item hold other items, which are stored in a private InventorySet. Every
 * addition and removal passes the list through an overridable sort hook. The release methods throw
 * items out of this owner's cocon and return them to the caller. Money rewards are created through
 * the reusable objects manager and put straight into this owner.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Engine.ObjectSystem;
using Engine.Framework;
using Engine.Graphics;
using System.Windows.Forms;
using Engine.Math;

namespace GartaLix.ObjectSystem
{
	/// <summary>
	/// Obiekty dysponuj¹ce pojemnoœci¹.
	/// </summary>
	public abstract class InventoryOwner : InventoryItem
	{
		[NonSerializable, Browsable(false)]
		public int InventoryCount { get { return invItems_.InventoryCount; } }
	
		
		// ===================== private =====================

		private InventorySet invItems_ = new InventorySet();

		internal virtual void AddInvItem(InventoryItem item)
		{
			invItems_.AddInvItem(item);
			// The list is re-sorted after every add. SortInventoryItems returns its input
			// unchanged here, so the order only changes when a subclass overrides it.
			invItems_.InternalList = SortInventoryItems(invItems_.InternalList);
		}

		internal virtual List<InventoryItem> SortInventoryItems(List<InventoryItem> inventory)
		{
			return inventory;
		}

		internal virtual void RemoveInvItem(InventoryItem item)
		{
			// When the item is not found, a warning is logged and the re-sort is skipped.
			if (!invItems_.RemoveInvItem(item))
			{
				LogWarning("item not found.");
				return;
			}		

			invItems_.InternalList = SortInventoryItems(invItems_.InternalList);
		}

		internal InventoryItem GetInvItemAt(int slotIndex)
		{
			return invItems_.GetInvItemAt(slotIndex);
		}

		/// <summary>
		/// Throws out all items in cocon.
		/// </summary>
		internal List<InventoryItem> ReleaseCoconTotal()
		{
			// The list from CopyInventory is both iterated and returned, so every item thrown out
			// also appears in the result.
			List<InventoryItem> resultList = invItems_.CopyInventory();

			foreach (var item in resultList)
			{
				item.ThrowOutFromCocon(this);
			}

			return resultList;
		}

		/// <summary>
		/// Releases all items (put in cocon) of type T.
		/// </summary>
		internal List<InventoryItem> ReleaseCoconByType<T>() where T : InventoryItem
		{
			// Only items whose runtime type is T or derives from T are thrown out and collected.
			// All other items stay in the inventory.
			var invCopy = invItems_.CopyInventory();
			var resultList = new List<InventoryItem>();

			foreach (var item in invCopy)
			{
				if (item is T)
				{
					item.ThrowOutFromCocon(this);
					resultList.Add(item);
				}
			}

			return resultList;
		}

		/// <summary>
		/// Creates object to hold internal money reward.
		/// </summary>
		protected PowerUps.PowerUpMoney InitInternalReward(string nameSuffix, PowerUps.PowerUpMoney.MoneyPackType packType)
		{
			// For example, an owner named Crate with the suffix A gives the name Crate_reward_A.
			string rewardCompName = GameObject.Name + "_reward_" + nameSuffix;

			PowerUps.PowerUpMoney rewardComp = Utils.ReusableObjectsManager.InitReward(GameWorld, rewardCompName, packType);
			
			// A null from InitReward is passed on, and nothing is put into the cocon.
			if( rewardComp == null )
				return null;
			
			rewardComp.PutIntoCocon(this);

			return rewardComp;
		}

		// Debug 
		internal override string GetDebugLabel()
		{
			string lb = "";
			lb += base.GetDebugLabel();
			// The inventory count is appended only when the debug category is the basic one.
			if (Debug.Category == Utils.GlobalConfig.DEBUG_CATEGORY_BASIC)
			{
				lb += "\nInventory count: " + invItems_.InventoryCount;
			}
			return lb;
		}

		/// <summary>
		/// Use for debug. Shows danger marker above owner head.
		/// </summary>
		internal virtual void ShowDangerMarker(bool show) { }
	}
}
