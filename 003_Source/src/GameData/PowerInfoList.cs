/*
 * Gives a List of PowerInfo its own type name; it adds nothing beyond a parameterless constructor
 * and behaves exactly like the base list.
 */
using System.Collections.Generic;

using Engine.Graphics;
using Engine.Framework;
using Engine;

using GartaLix.ObjectSystem.Model;

namespace GartaLix.ObjectSystem.GameData
{
    public class PowerInfoList : List<PowerInfo>
    {
		//================================================================================
		//################################################################################
        public PowerInfoList() { }
        //================================================================================
    }
}
