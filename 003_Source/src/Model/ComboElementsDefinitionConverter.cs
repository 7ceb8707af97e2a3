/*
 * Lets a property grid show a collapsed ComboElementsDefinition as its Name, which is the combo
 * type text; ExpandableObjectConverter still allows the entry to expand, and every other
 * conversion goes to the base converter.
 */
using System;
using System.ComponentModel;
using Engine.Framework;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Model.Weapons;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.Weapons;
using Engine;

namespace GartaLix.ObjectSystem.Model
{
    public class ComboElementsDefinitionConverter : ExpandableObjectConverter
	{
		public override object ConvertTo( ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destType )
		{
			if( ( destType == typeof( string ) ) && ( value is ComboElementsDefinition ) )
			{
                ComboElementsDefinition e = ( ComboElementsDefinition )value;
				return e.Name;
			}
			return base.ConvertTo( context, culture, value, destType );
		}
	}
}
