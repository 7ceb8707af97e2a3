/*
 * Named list type for VfxDefinition items from the Vfx namespace, with
 * Engine.ExpandableListConverter as its type converter.
 */
using System.ComponentModel;

namespace GartaLix.ObjectSystem.Model
{
    [TypeConverter(typeof(Engine.ExpandableListConverter))]
    public class VfxDefinitionsCollection : ListEx<GartaLix.ObjectSystem.Model.Vfx.VfxDefinition>
    {
    }
}
