/*
 * Engine game-object component that hooks the load and start events. On load it queries the world
 * components for a LevelManager.
 */
using Engine.ObjectSystem;




namespace GartaLix.ObjectSystem.Tests
{
    [GameObjectComponent]
    public class HierarchyTester : Component
    {
        protected override void OnLoad(LoadEventArgs e)
        {
            base.OnLoad(e);

            LevelManager mgr = GameWorld.Components.TryGetItemOfType<LevelManager>();
        }

		protected override void OnStart(StartEventArgs e)
		{
			base.OnStart(e);
		}
    }
}
