/*
 * Holds a list of power equipment slots for one power class and lets callers fill, look up, clear
 * and tick them. Initialize builds the list. The searching, clearing, adding and cooldown methods
 * loop over it without a null check, so it must be set before they run. A slot whose ObjectType is
 * None counts as empty: adding takes the first such slot, and clearing resets every slot to None.
 * PowerEquipmentGroupConverter gives the group a short summary label in property grids.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Engine.Graphics;
using Engine.Framework;
using Engine;
using Engine.ObjectSystem;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.BasicComponents;
using Engine.Math;
using GartaLix.ObjectSystem.Utils;
using SteamApiNet;

namespace GartaLix.ObjectSystem.Model
{
    /// <exporttogde/>
    [Serializable]
    public class PowerEquipmentSlotList : List<PowerEquipmentSlot>
    {
        
    }

    /// <exporttogde />
    [Serializable]
    [SerializableType]
    [TypeConverter(typeof(PowerEquipmentGroupConverter))]
    public class PowerEquipmentGroup
    {
        /// <exporttogde/>
        private PowerDefinition.PowerClass groupClass_ = PowerDefinition.PowerClass.EquipmentPlayerChrome;
        /// <exporttogde/>
        private PowerEquipmentSlotList slots_ = null;

        /// <exporttogde/>
        public PowerDefinition.PowerClass GroupClass
        {
            get
            {
                return groupClass_;
            }
            set
            {
                groupClass_ = value;
            }
        }

        /// <exporttogde/>
        public PowerEquipmentSlotList Slots
        {
            get
            {
                return slots_;
            }
            set
            {
                slots_ = value;
            }
        }

        /// <exporttogde/>
        public void Initialize(PowerDefinition.PowerClass groupClass, int numOfSlots)
        {
            // Replaces any earlier list with new slots, so earlier contents are dropped; a
            // numOfSlots of zero or less gives an empty list.
            groupClass_ = groupClass;
            slots_ = new PowerEquipmentSlotList();

            for (int i = 0; i < numOfSlots; ++i)
            {
                PowerEquipmentSlot eqSlot = new PowerEquipmentSlot();
                slots_.Add(eqSlot);
            }
        }

        /// <exporttogde/>
        public PowerEquipmentSlot GetEquipmentSlot(int index)
        {
            // Returns null instead of throwing when the list is missing or the index falls outside
            // 0 to Count - 1, for example index 3 on three slots.
            if (slots_ == null)
            {
                return null;
            }

            if (index < 0)
            {
                return null;
            }

            if (index >= slots_.Count)
            {
                return null;
            }

            return slots_[index];
        }

        /// <exporttogde/>
        public PowerEquipmentSlot FindEmptyEquipmentSlot()
        {
            return FindEquipmentSlotByType(PowerDefinition.PowerType.None);
        }

        /// <exporttogde/>
        public PowerEquipmentSlot FindEquipmentSlotByType(PowerDefinition.PowerType type)
        {
            // Scans in list order and returns the first match, so when types repeat the lowest
            // index wins; null means no slot has that type.
            foreach (PowerEquipmentSlot eqSlot in slots_)
            {
                if (eqSlot.ObjectType == type)
                {
                    return eqSlot;
                }
            }

            return null; //no slot available
        }

        /// <exporttogde/>
        public void ClearEquipment()
        {
            foreach (PowerEquipmentSlot eqSlot in slots_)
            {
                eqSlot.ObjectType = PowerDefinition.PowerType.None;
            }
        }

        /// <exporttogde/>
        public bool TryToAddEquipment(PowerDefinition.PowerType objType)
        {
            // Adding fails without changing anything when no slot holds None.
            PowerEquipmentSlot eqSlot = FindEmptyEquipmentSlot();
            if (eqSlot == null)
            {
                return false;
            }

            eqSlot.ObjectType = objType;
            return true;
        }

        public void UpdateCooldown(float deltaTime)
        {
            foreach (PowerEquipmentSlot eqSlot in this.Slots)
            {
                // Each slot ticks its own cooldown with the same time step.
                eqSlot.UpdateCooldown(deltaTime);
            }
        }
    }

    /// <exporttogde/>
    public class PowerEquipmentGroupConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destType)
        {
            if (destType == typeof(string) && value is PowerEquipmentGroup)
            {
                PowerEquipmentGroup obj = (PowerEquipmentGroup)value;
                // Shown as, for example, "Slots: 4" for a group of four slots.
                return @"Slots: " + obj.Slots.Count;
            }

            return base.ConvertTo(context, culture, value, destType);
        }
    }
}
