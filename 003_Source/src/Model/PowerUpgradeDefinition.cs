/*
 * Serializable pair of an upgrade type and a parameter amount, edited in a property grid through
 * PowerUpgradeConverter.
 */
using System;
using Engine;
using System.ComponentModel;
using Engine.Framework;


namespace GartaLix.ObjectSystem.Model
{
    [TypeConverterAttribute( typeof( PowerUpgradeConverter ) )]
    [SerializableTypeAttribute]
    public class PowerUpgradeDefinition
    {
        PowerDefinition.PowerUpgradeType type_;
        float paramValue_;


        [NonSerializableAttribute]
        [ReadOnly( true )]
        [BrowsableAttribute( false )]
        public string Name
        {
            // Name is derived from the enum value's ToString. It is therefore not serialized, and
            // it changes whenever Type changes.
            get { return type_.ToString(); }
        }

        [DisplayName( "Power Upgrade Type" )]
        [CategoryAttribute( "(1) Basic parameters" )]
        public PowerDefinition.PowerUpgradeType Type
        {
		    get {return type_;}
		    set {type_ = value;}
	    }

        [CategoryAttribute( "(1) Basic parameters" )]
        [DisplayName( "Increase / Decrease Parameter Value" )]
	    public float ParamValue
        {
            get { return paramValue_; }
            set { paramValue_ = value; }
        }
    }
}
