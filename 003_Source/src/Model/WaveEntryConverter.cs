/*
 * Shows a WaveEntry in a property grid as a single line, such as "3 x Drone" for Count 3 and
 * pattern Drone, while it can still be expanded into its properties.
 */
using System;
using System.ComponentModel;
using Engine;
using System.Globalization;
using GartaLix.ObjectSystem.BasicComponents;
using System.ComponentModel.Design;

namespace GartaLix.ObjectSystem.Model
{
    public class WaveEntryConverter : ExpandableObjectConverter
    {
		//================================================================================
		//################################################################################
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
        {
            if (destType == typeof(string) && value is GartaLix.ObjectSystem.Model.WaveEntry)
            {
                var wave = (WaveEntry)value;
                return wave.Count + " x " + wave.PatternName ;
            }
            // Any other value type or target type is handled by the base expandable-object
            // converter.
            return base.ConvertTo(context, culture, value, destType);
        }
        //================================================================================
    }
}
