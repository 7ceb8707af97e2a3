/*
 * An ExpandableObjectConverter for property displays that produces a custom string only when asked
 * to turn one of its own instances into a string.
 */
using System;
using System.ComponentModel;
using Engine.Framework;
using Engine.ObjectSystem;
using Engine.Math;
using Engine.Graphics;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.Model.Challenges
{
public class ChallengePatternConverter : ExpandableObjectConverter
{
	//**************************************************************************
    public override object ConvertTo(ITypeDescriptorContext context, 
                                     System.Globalization.CultureInfo culture, 
                                     object value, 
                                     Type destType)
    {
        // Both tests must hold: the target type is string and the value is a
        // ChallengePatternConverter, whose ToString() is then returned.
        if (destType == typeof(string) && value is ChallengePatternConverter) 
        {
            ChallengePatternConverter dr = (ChallengePatternConverter)value;
            return dr.ToString();
        }
		// Every other value or target type gets the default expandable-object conversion.
		return base.ConvertTo(context, culture, value, destType);
    }
}
}
