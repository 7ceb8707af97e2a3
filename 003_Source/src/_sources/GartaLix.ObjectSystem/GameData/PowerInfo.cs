using System.Collections.Generic;

using Engine.Graphics;
using Engine.UI;
using Engine.SoundSystem;
using Engine.Framework;
using Engine;
using Engine.Dependency;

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
