/*
 * Base for items the player can interact with, built on the potential AI wrapper. By default an
 * item cannot interact and ignores focus changes, so derived classes override both.
 */
using Engine;
using Engine.Math;
using Engine.Physics;
using Engine.Framework;
using Engine.ObjectSystem;
using Engine.Graphics;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.SoltaNia.Utils;
using GartaLix.ObjectSystem.AI.PotentialSystem.Users;
using GartaLix.ObjectSystem.AI.PotentialSystem;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.Weapons;

namespace GartaLix.ObjectSystem
{
	[GameObjectComponent]
	public abstract class InteractiveItem : PotentialAiUserWrapper
	{
		internal virtual bool IsAbleToInteract()
		{
			return false;
		}

		internal virtual void SetInteractiveFocus( bool focus )
		{
		}
	}
}
