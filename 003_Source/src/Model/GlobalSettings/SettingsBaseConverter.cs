/*
 * Type converter that shows a settings object in a property grid by its runtime type's full name,
 * namespace included. Every other conversion is left to ExpandableObjectConverter, so the object
 * still expands into its properties.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Engine;

namespace GartaLix.ObjectSystem.Model.GlobalSettings
{
    public class SettingsBaseConverter : ExpandableObjectConverter
    {
        #region ExpandableObjectConverter Members

        public override object ConvertTo( ITypeDescriptorContext context, CultureInfo culture, object value, Type destType )
        {
            if( destType == typeof( string ) && value is SettingsBase )
            {
                SettingsBase item = ( SettingsBase )value;
                return item.GetType().ToString();
            }

            return base.ConvertTo( context, culture, value, destType );
        }

        #endregion
    }
}
