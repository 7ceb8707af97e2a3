/*
 * Gives damage fields their own AI user type; position, radius and relation behavior all come
 * unchanged from AiUserVirtual.
 */
using Engine.ObjectSystem;
using GartaLix.ObjectSystem.AI.PotentialSystem.Relations;

namespace GartaLix.ObjectSystem.AI.PotentialSystem.Users
{
    public class AiUserDamageField : AiUserVirtual
    {

        #region Constructors
        public AiUserDamageField( GameWorld world) : base(world)
        {
        }
        #endregion
    }
}
