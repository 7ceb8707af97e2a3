/*
 * Wraps an ordered list of inventory items. Items are appended, looked up by slot index or by
 * type, removed by equality, and copied out as a separate list.
 */
namespace GartaLix.ObjectSystem
{
 #region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

using Engine;
using Engine.ObjectSystem;
using Engine.Framework;
using GartaLix.ObjectSystem.Model.Weapons;





 #endregion

    // Manages the list of inventory items.
    public class InventorySet
    {
        private List<InventoryItem> inventory_ = new List<InventoryItem>();

        [Engine.Framework.NonSerializable]
        [Browsable(false)]
        public List<InventoryItem> InternalList
        {
            get { return inventory_; }
            // Replaces the backing list itself, so later changes through either reference affect
            // this set.
            set { inventory_ = value; }
        }

        [Browsable(false)]
        [Engine.Framework.NonSerializable]
        public int InventoryCount { get { return inventory_.Count; } }

        public bool HasAnyInvItem()
        {
            if (inventory_.Count > 0)
            {
                return true;
            }

            return false;
        }

        internal bool HasAnyInvItemOfType<T>() where T: InventoryItem
        {
            foreach (InventoryItem item in inventory_)
            {
                // The is test also matches subclasses of T.
                if (item is T)
                {
                    return true;
                }
            }

            return false;
        }

        internal void AddInvItem(InventoryItem item)
        {
            inventory_.Add(item);
        }

        /// <summary>
        /// Returns false and leaves the list unchanged when the item is absent; otherwise only the
        /// first matching entry is removed.
        /// </summary>
        internal bool RemoveInvItem(InventoryItem item)
        {
            if (!inventory_.Contains(item))
            {
                return false;
            }

            inventory_.Remove(item);
            return true;
        }

        /// <summary>
        /// Indices at or past the count give null; the index must not be negative.
        /// </summary>
        internal InventoryItem GetInvItemAt(int slotIndex)
        {
            if (slotIndex >= inventory_.Count)
            {
                return null;
            }

            return inventory_[slotIndex];
        }

        /// <summary>
        /// The new list holds the same item references. Adding or removing on the copy leaves the
        /// inventory alone, but changing an item is seen by both.
        /// </summary>
        internal List<InventoryItem> CopyInventory()
        {
            List<InventoryItem> list = new List<InventoryItem>();
            foreach (var item in inventory_)
            {
                list.Add(item);
            }
            return list;
        }
    }
}
