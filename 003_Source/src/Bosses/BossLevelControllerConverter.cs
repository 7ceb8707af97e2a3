/*
 * Gives boss level controllers a one-line label in a property grid, for example "Boss level
 * (BossAntQueenLevelController)". Any other value or target type goes to the expandable converter
 * unchanged.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace GartaLix.ObjectSystem.Bosses
{
    public class BossLevelControllerConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context,
            CultureInfo culture, object value, Type destType)
        {
            if (destType == typeof(string) &&
                value is BossLevelController)
            {
                return "Boss level (" + value.GetType().Name + ")";
            }
            return base.ConvertTo(context, culture, value, destType);
        }
    }
}
