using System;
using GartaLix.ObjectSystem.GameData;

namespace GartaLix.ObjectSystem.Network
{
	/// <summary>
	/// Subclasses supply Connect and a per-frame OnUpdate driven by the game loop.
	/// </summary>
	public abstract class NetworkWrapper
	{
		public abstract void Connect();

		// override this method and call when OnUpdate method of game is called
		public abstract void OnUpdate(EventArgs e);
	}
}
