/*
 * Named list type for SettingsBase items from the GlobalSettings namespace, with
 * Engine.ExpandableListConverter as its type converter.
 */
using System.ComponentModel;
using GartaLix.ObjectSystem.Model.GlobalSettings;

namespace GartaLix.ObjectSystem.Model
{
    [TypeConverter(typeof(Engine.ExpandableListConverter))]
    public class GlobalSettingsCollection : ListEx<SettingsBase>
    {
    }
}
