/*
 * Lets an object decide whether a ZombieController may collide with it, and react to that
 * collision.
 */
#region References
#endregion

namespace GartaLix.ObjectSystem.Interfaces
{
	interface IInteractiveForRobot
	{
		bool IsAbleToCollide(ZombieController collider);

		void CollisionReaction(ZombieController collider);
	}
}
