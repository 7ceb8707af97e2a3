/*
 * Converter attached to WeaponPattern. ConvertTo delegates to ConvertPattern restricted to
 * WeaponPattern values, producing "SubclassName: PatternName" for strings.
 */
using System;
using System.ComponentModel;
using System.Globalization;

using GartaLix.ObjectSystem.BasicComponents;


namespace GartaLix.ObjectSystem.Model.Weapons
{
	public class WeaponPatternConverter : PatternConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
		{
			return ConvertPattern<WeaponPattern>(context, culture, value, destType);
		}
	}
}
