/*
 * Named list type for WeaponPattern items from the Weapons namespace, with
 * Engine.ExpandableListConverter as its type converter.
 */
using System.ComponentModel;

namespace GartaLix.ObjectSystem.Model
{
    [TypeConverter(typeof(Engine.ExpandableListConverter))]
    public class WeaponPatternsCollection : ListEx<GartaLix.ObjectSystem.Model.Weapons.WeaponPattern>
    {

    }
}
