/*
 * An AI user with no game object behind it. SetData stores a position and radius, and the two
 * getters return them. It reports no relation to any other user and creates no relation instances.
 */
using Engine.Math;
using Engine.ObjectSystem;
using GartaLix.ObjectSystem.AI.PotentialSystem.Relations;

namespace GartaLix.ObjectSystem.AI.PotentialSystem.Users
{
    public class AiUserVirtual : AiUserBase
    {
        #region Fields
        protected Vector3 position_ = Vector3.Zero;
        protected float radius_;
        #endregion
        #region Constructors and Destructors
        public AiUserVirtual(GameWorld world) : base(world)
        {
        }
        #endregion

        #region PublicMethods
        /// <summary>
        /// Stores the values the getters return. Until this is called, the position is the origin
        /// and the radius is zero.
        /// </summary>
        internal void SetData(Vector3 pos,float rad)
        {
            position_ = pos;
            radius_ = rad;
        }
        #endregion

        #region AiUserBase
        internal override Vector3 GetPosition()
        {
            return position_;
        }

        internal override float GetRadius()
        {
            return radius_;
        }

        /// <summary>
        /// Constant false, so no target is ever treated as related to this user.
        /// </summary>
        internal override bool HasRelationTo(AiUserBase userTarget)
        {
            return false;
        }

        internal override AiRelationBase CreateAiRelationInstance(AiUserBase source, AiUserBase target, PotentialAiLink link)
        {
            return null;
        }
        #endregion
    }
}
