/*
 * Gives a List of GameFeatureInfo its own type name; it adds nothing beyond a parameterless
 * constructor and behaves exactly like the base list.
 */
using System.Collections.Generic;

using Engine.Graphics;
using Engine.Framework;
using Engine;

using GartaLix.ObjectSystem.Model;

namespace GartaLix.ObjectSystem.GameData
{
    public class GameFeatureInfoList : List<GameFeatureInfo>
    {
		//================================================================================
		//################################################################################
        public GameFeatureInfoList() { }
        //================================================================================
    }
}
