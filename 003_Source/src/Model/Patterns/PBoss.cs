/*
 * An empty subclass that adds nothing to CharacterPattern.
 */
using Engine;
using Engine.ObjectSystem;
using Engine.Framework;


namespace GartaLix.ObjectSystem.Model.Patterns
{
    public class PBoss : CharacterPattern
	{
	}                         
}
