using Engine;
using Engine.ObjectSystem;
using Engine.Framework;
using Engine.Visuals;
using Engine.Scene;


namespace GartaLix.ObjectSystem.Model.Patterns
{
    public class PBoss : CharacterPattern
	{
	}                         
}
