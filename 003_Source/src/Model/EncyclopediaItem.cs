/*
 * Models the entries of an in-game encyclopedia as editable, serializable objects whose localized
 * text keys all come from one internal name. The abstract EncyclopediaItem builds every
 * string-table id by appending InternalName to a fixed prefix. GetDescription resolves those ids
 * through Helpers.GetStringtableText and joins the results with line breaks. Subclasses fix the
 * ItemType, and the enemy, boss and feature variants change how the description is assembled or
 * where the internal name comes from. EncyclopediaItemConverter gives property grids the same
 * "[Type] name" label that Name returns.
 */
using System;



using Engine.Framework;
using ComponentStringId = Engine.Framework.StringTable.ComponentStringId;
using MathHelper = Engine.Math.Functions;

using GartaLix.ObjectSystem.Model.Weapons;
using GartaLix.ObjectSystem.Utils;


using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;
using System.Drawing.Design;


namespace GartaLix.ObjectSystem.Model
{
  #region Base classes
  
  /// <summary>
  /// The converter attribute makes property grids label an item by its type and name and still let
  /// it expand into its properties.
  /// </summary>
  [TypeConverter(typeof(EncyclopediaItemConverter))]
  [SerializableType]
  public abstract class EncyclopediaItem : IEncyclopediaEntry
  {
    public enum ItemType
    {
      Character,
      Enemy,
      Turret,
      Power,
      Combo,
      FeatureInfo
    }

    /// <summary>
    /// Backing store for InternalName, starting as an empty string rather than null; every
    /// generated id and label reads it through GetTypeName.
    /// </summary>
    private string internalName_ = "";

    /// <summary>
    /// Each subclass computes this value, so it is only displayed and never saved.
    /// </summary>
    [Category( "Main" )]
    [DisplayName( "Type" )]
    [NonSerializable]
    [NotifyParentProperty( true )]
    public abstract ItemType Type { get; }

    [DisplayName( "Internal name" )]
    [Category( "Main" )]
    [NotifyParentProperty( true )]
    public virtual string InternalName
    {
      get { return internalName_; }
      set { internalName_ = value; }
    }

    /// <summary>
    /// Each generated id is a fixed prefix plus the internal name, so renaming an item changes
    /// every key it looks up. For InternalName "Tank" this yields "encyclopedia_name_Tank" and
    /// description ids "encyclopedia_desc_1_Tank" through "encyclopedia_desc_10_Tank".
    /// </summary>
    [Category( "Generated id's" )]
    [DisplayName( "StringId Name" )]
    [NonSerializable]
    public string StringIdName
    {
      get { return "encyclopedia_name_" + GetTypeName().ToString(); }
    }

    [Category( "Generated id's" )]
    [DisplayName( "StringId Description 1" )]
    [NonSerializable]
    public string StringIdDescription1
    {
      get { return "encyclopedia_desc_1_" + GetTypeName().ToString(); }
    }

    [Category( "Generated id's" )]
    [DisplayName( "StringId Description 2" )]
    [NonSerializable]
    public string StringIdDescription2
    {
      get { return "encyclopedia_desc_2_" + GetTypeName().ToString(); }
    }

    [Category( "Generated id's" )]
    [DisplayName( "StringId Description 3" )]
    [NonSerializable]
    public string StringIdDescription3
    {
      get { return "encyclopedia_desc_3_" + GetTypeName().ToString(); }
    }

    [Category( "Generated id's" )]
    [DisplayName( "StringId Description 4" )]
    [NonSerializable]
    public string StringIdDescription4
    {
      get { return "encyclopedia_desc_4_" + GetTypeName().ToString(); }
    }

    [Category( "Generated id's" )]
    [DisplayName( "StringId Description 5" )]
    [NonSerializable]
    public string StringIdDescription5
    {
      get { return "encyclopedia_desc_5_" + GetTypeName().ToString(); }
    }

    [Category( "Generated id's" )]
    [DisplayName( "StringId Description 6" )]
    [NonSerializable]
    public string StringIdDescription6
    {
      get { return "encyclopedia_desc_6_" + GetTypeName().ToString(); }
    }

    [Category( "Generated id's" )]
    [DisplayName( "StringId Description 7" )]
    [NonSerializable]
    public string StringIdDescription7
    {
      get { return "encyclopedia_desc_7_" + GetTypeName().ToString(); }
    }

    [Category( "Generated id's" )]
    [DisplayName( "StringId Description 8" )]
    [NonSerializable]
    public string StringIdDescription8
    {
      get { return "encyclopedia_desc_8_" + GetTypeName().ToString(); }
    }

    [Category( "Generated id's" )]
    [DisplayName( "StringId Description 9" )]
    [NonSerializable]
    public string StringIdDescription9
    {
      get { return "encyclopedia_desc_9_" + GetTypeName().ToString(); }
    }

    [Category( "Generated id's" )]
    [DisplayName( "StringId Description 10" )]
    [NonSerializable]
    public string StringIdDescription10
    {
      get { return "encyclopedia_desc_10_" + GetTypeName().ToString(); }
    }

    /// <summary>
    /// Hidden and unsaved, and formatted exactly as EncyclopediaItemConverter does, for example
    /// "[Enemy] Tank".
    /// </summary>
    [Browsable( false )]
    [NonSerializable]
    public string Name
    {
      get { return "[" + Type.ToString() + "] " + GetTypeName(); }
    }

    /// <summary>
    /// All ids and labels go through this method, so a subclass that overrides InternalName, as the
    /// feature-info item does, redirects every one of them.
    /// </summary>
    public string GetTypeName()
    {
      return InternalName;
    }

    public string GetStringIdName()
    {
      return StringIdName;
    }

    /// <summary>
    /// Looks up all ten description ids and joins them with Helpers.EOL, giving nine separators.
    /// Only the first lookup omits the false argument that the other nine pass. The enemy and boss
    /// subclasses replace this with shorter layouts.
    /// </summary>
    public virtual string GetDescription()
    {
      string toReturn = Helpers.GetStringtableText( StringIdDescription1 ) + Helpers.EOL +
                                                Helpers.GetStringtableText( StringIdDescription2, false ) + Helpers.EOL +
                                                Helpers.GetStringtableText( StringIdDescription3, false ) + Helpers.EOL +
                                                Helpers.GetStringtableText( StringIdDescription4, false ) + Helpers.EOL +
                                                Helpers.GetStringtableText( StringIdDescription5, false ) + Helpers.EOL +
                                                Helpers.GetStringtableText( StringIdDescription6, false ) + Helpers.EOL +
                                                Helpers.GetStringtableText( StringIdDescription7, false ) + Helpers.EOL +
                                                Helpers.GetStringtableText( StringIdDescription8, false ) + Helpers.EOL +
                                                Helpers.GetStringtableText( StringIdDescription9, false ) + Helpers.EOL +
                                                Helpers.GetStringtableText( StringIdDescription10, false );
      return toReturn;
    }

    /// <summary>
    /// These three answers are the same for every encyclopedia item: an empty price, price display
    /// off, and no element.
    /// </summary>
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
  }
  
  #endregion

  #region Type Info Classes
  
  public class EncyclopediaItemCharacter : EncyclopediaItem
  {
    public override ItemType Type
    {
      get { return ItemType.Character; }
    }
  }

  public class EncyclopediaItemEnemy : EncyclopediaItem
  {
    /// <summary>
    /// Set in the grid; its enum name is appended to "encyclopedia_attack_type_" when the
    /// description is built.
    /// </summary>
    private EncyclopediaAttackType attackType_;

    public override ItemType Type
    {
      get { return ItemType.Enemy; }
    }

    [Category( "Main" )]
    [DisplayName( "Attack type" )]
    public EncyclopediaAttackType AttackType
    {
      get { return attackType_; }
      set { attackType_ = value; }
    }

    /// <summary>
    /// Uses description 1, a blank-line separator (EOL2), then an attack-type line and a
    /// special-ability line. Each looked-up text is passed as the second argument of its label
    /// lookup. The special-ability key uses the internal name, so an enemy named "Tank" reads
    /// "encyclopedia_special_ability_Tank".
    /// </summary>
    public override string GetDescription()
    {
      string sAttackType = Helpers.GetStringtableText( "encyclopedia_attack_type_" + AttackType.ToString() );
      string sSpecialAbility = Helpers.GetStringtableText( "encyclopedia_special_ability_" + GetTypeName().ToString() );
      string toReturn = Helpers.GetStringtableText( StringIdDescription1 ) + Helpers.EOL2 +
                                                Helpers.GetStringtableText( "encyclopedia_attack_type_label", sAttackType ) + Helpers.EOL +
                                                Helpers.GetStringtableText( "encyclopedia_special_ablility_label", sSpecialAbility );
      return toReturn;
    }
  }

  /// <summary>
  /// Reports ItemType.Enemy, so boss entries carry the "[Enemy]" prefix; the enum has no member of
  /// its own for them.
  /// </summary>
  public class EncyclopediaItemBoss : EncyclopediaItem
  {
    public override ItemType Type
    {
      get { return ItemType.Enemy; }
    }

    /// <summary>
    /// Only the first three description ids are looked up, separated by EOL2 rather than EOL, so
    /// descriptions 4 to 10 never appear for a boss.
    /// </summary>
    public override string GetDescription()
    {
      string toReturn = Helpers.GetStringtableText( StringIdDescription1 ) + Helpers.EOL2 +
                                                Helpers.GetStringtableText( StringIdDescription2, false ) + Helpers.EOL2 +
                                                Helpers.GetStringtableText( StringIdDescription3, false );
      return toReturn;
    }
  }

  public class EncyclopediaItemFeatureInfo : EncyclopediaItem
  {
    public override ItemType Type
    {
      get { return ItemType.FeatureInfo; }
    }

    private GameFeatureInfo gameFeatureInfo_;

    [Category( "Main" )]
    [DisplayName( "Feature type" )]
    [ReadOnly( true )]
    public GameFeatureInfo GameFeatureInfo
    {
      get { return gameFeatureInfo_; }
      set { gameFeatureInfo_ = value; }
    }

    /// <summary>
    /// The name comes from the feature's ToString text, so all string ids follow the chosen
    /// feature. The setter discards assigned values, and the property is neither shown nor saved.
    /// </summary>
    [Browsable( false )]
    [NonSerializable]
    public override string InternalName
    {
      get { return this.gameFeatureInfo_.ToString(); }
      set { }
    }
  }
  
  #endregion

  #region Classes for Editor and called converter

  public class EncyclopediaItemConverter : ExpandableObjectConverter
  {
    /// <summary>
    /// Only string conversion of an EncyclopediaItem is customised, using the same format as Name.
    /// Every other request falls through to ExpandableObjectConverter, which keeps the item
    /// expandable in the grid.
    /// </summary>
    public override object ConvertTo( ITypeDescriptorContext context, CultureInfo culture, object value, Type destType )
    {
      if ( destType == typeof( string ) && value is EncyclopediaItem )
      {
        EncyclopediaItem item = (EncyclopediaItem)value;
        return "[" + item.Type.ToString() + "] " + item.GetTypeName();
      }
      return base.ConvertTo( context, culture, value, destType );
    }    
  }
    
  #endregion

}
