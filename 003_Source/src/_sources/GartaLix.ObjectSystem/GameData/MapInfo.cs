using System.Collections.Generic;

using Engine.Graphics;
using Engine.UI;
using Engine.SoundSystem;
using Engine.Framework;
using Engine;
using Engine.Dependency;

using GartaLix.ObjectSystem.Model;
using Engine.Files;

namespace GartaLix.ObjectSystem.GameData
{
    public class MapInfoList : List<MapInfo>
    {
		//================================================================================
		//################################################################################
        public MapInfoList() { }
        //================================================================================
    }
}
