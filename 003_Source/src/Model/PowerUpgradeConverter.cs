/*
 * Type converter that lets a property grid expand an object into its properties and otherwise
 * handles string conversion through ExpandableObjectConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Engine;

namespace GartaLix.ObjectSystem.Model
{
    public class PowerUpgradeConverter : ExpandableObjectConverter
    {
        #region ExpandableObjectConverter Members

        public override object ConvertTo( ITypeDescriptorContext context, CultureInfo culture, object value, Type destType )
        {
            // The custom string path is taken only when the value itself is a
            // PowerUpgradeConverter; any other value falls through to the base.
            if( destType == typeof( string ) && value is PowerUpgradeConverter )
            {
                PowerUpgradeConverter item = ( PowerUpgradeConverter )value;
                return item.ToString();
            }

            return base.ConvertTo( context, culture, value, destType );
        }

        #endregion
    }
}
