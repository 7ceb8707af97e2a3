/*
 * Type converter that shows a pwnage definition in a property grid by its Name while still letting
 * the grid expand it. Other values and target types go to ExpandableObjectConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Engine;

namespace GartaLix.ObjectSystem.Model
{
    public class PwnageDefinitionConverter : ExpandableObjectConverter
    {
        #region ExpandableObjectConverter Members

        public override object ConvertTo( ITypeDescriptorContext context, CultureInfo culture, object value, Type destType )
        {
            if( destType == typeof( string ) && value is PwnageDefinition )
            {
                PwnageDefinition item = ( PwnageDefinition )value;
                return item.Name;
            }

            return base.ConvertTo( context, culture, value, destType );
        }

        #endregion
    }
}
