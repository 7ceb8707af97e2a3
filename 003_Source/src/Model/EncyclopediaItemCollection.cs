/*
 * Named list type for EncyclopediaItem items, with Engine.ExpandableListConverter as its type
 * converter.
 */
using System.ComponentModel;

namespace GartaLix.ObjectSystem.Model
{
    [TypeConverter(typeof(Engine.ExpandableListConverter))]
    public class EncyclopediaItemCollection : ListEx<EncyclopediaItem>
    {
    }
}
