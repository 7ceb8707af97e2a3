/*
 * Type converter for MapDefinition: converting a map to string returns its Name as-is, so an empty
 * name gives an empty label. Every other conversion is left to ExpandableObjectConverter.
 */
using System;
using System.ComponentModel;

namespace GartaLix.ObjectSystem.Model
{
    public class MapDefinitionConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context,
    System.Globalization.CultureInfo culture,
    object value,
    Type destType)
        {
            if (destType == typeof(string) && value is MapDefinition)
            {
                MapDefinition map = (MapDefinition)value;

                return map.Name;
            }

            return base.ConvertTo(context, culture, value, destType);
        }

    }
}
