/*
 * Lets a property grid expand an EnemiesManager and show it as text such as "EnemiesManager (3
 * groups)"; other values and target types go to the base converter.
 */
using System;
using System.ComponentModel;
using GartaLix.ObjectSystem.Model;

namespace GartaLix.ObjectSystem.Utils
{
	public class EnemiesManagerConverter : ExpandableObjectConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, Object value, Type destType)
		{
			if (destType == typeof(string) && value is EnemiesManager)
			{
				EnemiesManager enMgr = (EnemiesManager)value;

				string s = "EnemiesManager (" + enMgr.GetNumOfGroups() + " groups)";
				return s;
			}

			return base.ConvertTo(context, culture, value, destType);
		}
	}
}
