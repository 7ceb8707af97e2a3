/*
 * Holds the per-level equipment and controller choice for two players, Cye and Chrome. Each player
 * has an equipment group with GlobalConfig.NUM_OF_EQUIP_SLOTS slots. Lookups by power class or
 * power type go to the right group through GetEquipmentGroupByClass. Each player also has a
 * controller type, which static helpers turn into an input preset prefix and a mouse flag, and
 * CycleControllers steps through the four types in order. The type converter shows the object as a
 * fixed label in property grids.
 */
using System;
using System.Collections.Generic;
using Engine.ObjectSystem;
using GartaLix.ObjectSystem.Utils;
using Engine.Framework;
using System.ComponentModel;

namespace GartaLix.ObjectSystem.Model
{
    [Serializable]
    [SerializableType]
    [TypeConverter(typeof(LevelEquipmentConverter))]
    public class LevelEquipment
    {
        /// <summary>
        /// Starts true and never changes in this class, since TwoPlayersMode has no setter.
        /// </summary>
        private bool twoPlayersMode_ = true;

        private PowerEquipmentGroup equipmentPlayerCye_;

        private PowerEquipmentGroup equipmentPlayerChrome_;

        private ControllerType cyeControllerType_ = ControllerType.Keyboard;

        private ControllerType chromeControllerType_ = ControllerType.Pad1;



        [Browsable(false)]
        [NonSerializable]
        public bool TwoPlayersMode
        {
            get
            {
                return twoPlayersMode_;
            }
        }


        /// <summary>
        /// True if either player is AI-driven; with the constructor defaults (Keyboard and
        /// AiControl) it returns true.
        /// </summary>
        public bool UsePlayerAi
        {
            get
            {
                if (cyeControllerType_ == ControllerType.AiControl)
                {
                    return true;
                }
                if (chromeControllerType_ == ControllerType.AiControl)
                {
                    return true;
                }

                return false;
            }
        }

        public ControllerType CyeControllerType
        {
            get
            {
                return cyeControllerType_;
            }
            set
            {
                cyeControllerType_ = value;
            }
        }

        public ControllerType ChromeControllerType
        {
            get
            {
                return chromeControllerType_;
            }
            set
            {
                chromeControllerType_ = value;
            }
        }


        /// <summary>
        /// The callers below use the result without a null check, so they require one of the two
        /// player equipment classes.
        /// </summary>
        public PowerEquipmentGroup GetEquipmentGroupByClass(PowerDefinition.PowerClass powerClass)
        {
            // Return correct group
            switch (powerClass)
            {
                case PowerDefinition.PowerClass.EquipmentPlayerCye:
                    return equipmentPlayerCye_;
                case PowerDefinition.PowerClass.EquipmentPlayerChrome:
                    return equipmentPlayerChrome_;
                default:
                    return null;
            }
        }

        public LevelEquipment()
        {
            equipmentPlayerCye_ = new PowerEquipmentGroup();
            equipmentPlayerChrome_ = new PowerEquipmentGroup();

            CyeControllerType = ControllerType.Keyboard;
            // Overrides the field initialiser's Pad1, so a new object starts with Chrome under AI
            // control.
            ChromeControllerType = ControllerType.AiControl;


            // Initialize equipment groups with correct class
            equipmentPlayerCye_.Initialize(PowerDefinition.PowerClass.EquipmentPlayerCye, GlobalConfig.NUM_OF_EQUIP_SLOTS);
            equipmentPlayerChrome_.Initialize(PowerDefinition.PowerClass.EquipmentPlayerChrome, GlobalConfig.NUM_OF_EQUIP_SLOTS);
        }

        public PowerEquipmentSlot GetEquipmentSlot(PowerDefinition.PowerClass powerClass, int index)
        {
            PowerEquipmentGroup group = GetEquipmentGroupByClass(powerClass);
            PowerEquipmentSlot powerEquipSlot = group.GetEquipmentSlot(index);
            return powerEquipSlot;
        }

        public PowerEquipmentSlot FindEmptyEquipmentSlot(PowerDefinition.PowerClass powerClass)
        {
            PowerEquipmentGroup group = GetEquipmentGroupByClass(powerClass);

            return group.FindEmptyEquipmentSlot();
        }


        /// <summary>
        /// Finds the group from the power definition's own class, so the caller needs only the
        /// type. Returns null when no definition exists for that type.
        /// </summary>
        public PowerEquipmentSlot FindEquipmentSlotByType(PowerDefinition.PowerType type)
        {
            // find suitable power definition
            PowerDefinition pd = GameModel.FindPowerDefinition(type);

            // Not found?
            if (pd == null)
                return null;

            PowerEquipmentGroup group = GetEquipmentGroupByClass(pd.ObjectClass);
            PowerEquipmentSlot powerEquipSlot = group.FindEquipmentSlotByType(type);

            return powerEquipSlot;
        }


        public PowerEquipmentGroup EquipmentPlayerCye
        {
            get
            {
                return equipmentPlayerCye_;
            }
            // A group assigned here skips the Initialize call made in the constructor and keeps
            // whatever class and slots it already had.
            set
            {
                equipmentPlayerCye_ = value;
            }
        }

        public PowerEquipmentGroup EquipmentPlayerChrome
        {
            get
            {
                return equipmentPlayerChrome_;
            }
            set
            {
                equipmentPlayerChrome_ = value;
            }
        }

        public PowerDefinition.PowerType GetEquipmentType(PowerDefinition.PowerClass powerClass, int index)
        {
            PowerEquipmentSlot powerEquipSlot = GetEquipmentSlot(powerClass, index);

            // A null slot from the group reads as PowerType.None.
            if (powerEquipSlot == null)
                return PowerDefinition.PowerType.None;

            return powerEquipSlot.ObjectType;
        }

        /// <summary>
        /// Keyboard maps to keyboard preset 0, and the pads shift down by one: Pad1 uses pad preset
        /// 0 and Pad2 uses pad preset 1. AI control has no input preset and returns null, as does
        /// any unlisted value.
        /// </summary>
        public static string GetInterfacePrefix(ControllerType controllerType)
        {
            switch (controllerType)
            {
                case ControllerType.AiControl:
                    return null;
                case ControllerType.Keyboard:
                    return InputManager.PresetPrefixKeyboard0;
                case ControllerType.Pad1:
                    return InputManager.PresetPrefixPad0;
                case ControllerType.Pad2:
                    return InputManager.PresetPrefixPad1;
                default:
                    return null;
            }
        }


        /// <summary>
        /// Only the keyboard setup uses the mouse.
        /// </summary>
        public static bool GetInterfaceUseMouse(ControllerType controllerType)
        {
            switch (controllerType)
            {
                case ControllerType.AiControl:
                    return false;
                case ControllerType.Keyboard:
                    return true;
                case ControllerType.Pad1:
                    return false;
                case ControllerType.Pad2:
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The order is AiControl, Keyboard, Pad1, Pad2 and back to AiControl; for example,
        /// Keyboard becomes Pad1. Each player cycles on their own, so both can land on the same
        /// device. A value outside the four is left unchanged.
        /// </summary>
        public void CycleControllers(bool playerCye)
        {
            if (playerCye)
            {
                switch (cyeControllerType_)
                {
                    case ControllerType.AiControl:
                        cyeControllerType_ = ControllerType.Keyboard;
                        break;
                    case ControllerType.Keyboard:
                        cyeControllerType_ = ControllerType.Pad1;
                        break;
                    case ControllerType.Pad1:
                        cyeControllerType_ = ControllerType.Pad2;
                        break;
                    case ControllerType.Pad2:
                        cyeControllerType_ = ControllerType.AiControl;
                        break;
                }
            }
            else
            {
                switch (chromeControllerType_)
                {
                    case ControllerType.AiControl:
                        chromeControllerType_ = ControllerType.Keyboard;
                        break;
                    case ControllerType.Keyboard:
                        chromeControllerType_ = ControllerType.Pad1;
                        break;
                    case ControllerType.Pad1:
                        chromeControllerType_ = ControllerType.Pad2;
                        break;
                    case ControllerType.Pad2:
                        chromeControllerType_ = ControllerType.AiControl;
                        break;
                }
            }
        }

        public enum ControllerType
        {
            AiControl,
            Keyboard,
            Pad1,
            Pad2
        }
    }


    // Our custom hierarchical converter for an LevelEquipment object
    //
    public class LevelEquipmentConverter : ExpandableObjectConverter
    {
        /// <summary>
        /// Shows a fixed label instead of the type name. All other conversions go to the expandable
        /// base, which lets the grid expand the object's properties.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destType)
        {
            if (destType == typeof(string) && value is LevelEquipment)
            {
                return "LevelEquipment";
            }
            return base.ConvertTo(context, culture, value, destType);
        }
    }


    [Serializable]
    public class PowerEquipmentGroupList : List<PowerEquipmentGroup>
    {
        
    }
}
