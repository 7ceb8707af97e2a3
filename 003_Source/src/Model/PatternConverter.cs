/*
 * Type converter base for pattern objects. ConvertPattern renders a value of the requested pattern
 * type as "TypeName: PatternName" when the target is a string, and passes every other conversion
 * to the expandable-object converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace GartaLix.ObjectSystem.Model
{
	public abstract class PatternConverter : ExpandableObjectConverter
	{
		#region Internals
        
		public object ConvertPattern<T>(ITypeDescriptorContext context, CultureInfo culture,
            object value, Type destType) where T : PatternBase
		{
			if (destType == typeof(string) && value is T)
			{
				T pattern = (T)value;
				string typeName = value.GetType().Name;
				
				return typeName +": " + pattern.PatternName;
			}

			return base.ConvertTo(context, culture, value, destType);
		}
        
        #endregion
	}
}
