using Engine;
using Engine.Manipulator;
using Engine.Math;
using Engine.Physics;
using Engine.Framework;
using Engine.ObjectSystem;
using Engine.MapSystem;
using Engine.Graphics;
using Engine.Sound;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Collectables;
using GartaLix.ObjectSystem.SoltaNia.Utils;
using GartaLix.ObjectSystem.HUDComponents;
using GartaLix.ObjectSystem.Interface;
using GartaLix.ObjectSystem.AI.PotentialSystem.Users;
using GartaLix.ObjectSystem.AI.PotentialSystem;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.Weapons.WeaponEffects;
using GartaLix.ObjectSystem.Weapons.WeaponElements;
using GartaLix.ObjectSystem.Weapons.WeaponLogic;
using GartaLix.ObjectSystem.Weapons.WeaponPowerSources;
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
