/*
 * Serializable encyclopedia entry for a pwnage, identified only by its name. Localisation keys are
 * built from that name, and the description is looked up in the stringtable by its key. The other
 * entry members give fixed answers: an empty price, price hidden, no element.
 */
using Engine.Framework;
using System.ComponentModel;
using Engine.ObjectSystem;
using Engine;
using GartaLix.ObjectSystem.Model.Weapons;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.Model
{
    [SerializableType]
    [TypeConverterAttribute( typeof( PwnageDefinitionConverter ) )]
    public class PwnageDefinition : IEncyclopediaEntry
    {
        #region IEncyclopediaEntry Members

        string name_ = "";
        public string Name
        {
            get { return name_; }
            set { name_ = value; }
        }

        [NonSerializable]
        [DisplayName( "StringId Name" )]
        [CategoryAttribute( "Generated id's" )]
        public string StringIdName
        {
            // Each key is a prefix plus the name; Name "x" gives "pwnage_name_x" and
            // "pwnage_desc_1_x". Renaming the entry changes both keys, so the stringtable entries
            // must follow.
            get { return "pwnage_name_" + Name; }
        }

        [NonSerializable]
        [DisplayName( "StringId Description 1" )]
        [CategoryAttribute( "Generated id's" )]
        public string StringIdDescription1
        {
            get { return "pwnage_desc_1_" + Name; }
        }

        public string GetTypeName()
        {
            return Name;
        }

        public string GetStringIdName()
        {
            return StringIdName;
        }

        public string GetDescription()
        {
            string description = Helpers.GetStringtableText( StringIdDescription1 );
            return description;
        }

        public string GetStringPrice()
        {
            return "";
        }

        public bool ShouldDisplayPrice()
        {
            return false;
        }

        public WeaponPattern.WeaponElementType GetElementType()
        {
            return WeaponPattern.WeaponElementType.NoElement;
        }

        #endregion
    }
}
