/*
 * List of power upgrade definitions that a property grid shows as an expandable list.
 */
using System.Collections.Generic;
using Engine;
using System.ComponentModel;
using Engine.Framework;


namespace GartaLix.ObjectSystem.Model
{
    [TypeConverterAttribute( typeof( ExpandableListConverter ) )]
    public class PowerUpgradeCollection : List<PowerUpgradeDefinition>
    {
    }
}
