/*
 * Sets up the AI user for a player-controlled NPC: a follow-path force whose goal is the other
 * player, plus attack targeting that scores NPCs and towers but not players. The same force
 * supplies the current path. Debug drawing happens only when the inspector shows this wrapper.
 */
using Engine.ObjectSystem;
using GartaLix.ObjectSystem.AI.PotentialSystem.Forces;
using GartaLix.ObjectSystem.Pathfinder;
using GartaLix.ObjectSystem.Tools;
using Engine.Math;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.AI.PotentialSystem.Users
{
    public class AiUserPlayer : AiUserComponent
    {
        #region members
        AiForceFollowPath forceFollowPath_;
        #endregion

        public AiUserPlayer(NPCController wrapper)
            : base(wrapper)
        {
            forceFollowPath_ = new AiForceFollowPath(this, 100, 0.7853982f);
            // The other player is the only goal this class adds, so the follow-path force heads
            // toward the partner.
            NPCController npc = Wrapper.LevelMgr.GetOtherPlayer(wrapper);
            forceFollowPath_.AddPossibleGoal(npc);

            AddFreeForce(forceFollowPath_);



            targetSelectorForAttack_ = new TargetsSelector(Relations);

            // Both player weights are 0, keeping this AI from choosing either player as an attack
            // target; NPCs and towers weigh 1.
            targetSelectorForAttack_.SetWeightsSetByType(new TargetsSelector.WeightsSetByType(weightPlayer1: 0.0f, weightPlayer2: 0.0f,
                weightNpc: 1.0f, weightTower: 1.0f / 1.0f, 0.0f, 0, 1.0f));

            targetSelectorForAttack_.SetWeightsSetForAttack(new TargetsSelector.WeightsSetForAttack(maxValuableDistance: 10.0f, weightDistance: 0.42f, weightAngle: 0.28f, weightHealth: 0.30f, weightPromotion: 0.1f));
        }

        #region debug
        internal override void DrawHelper(DebugDrawEventArgs e, RealTimeDebugInspector debugInspector, Vector3 offset)
        {
            if (!RealTimeDebugInspector.IsObjectVisibleByInspector(debugInspector, Wrapper))
                return;

            base.DrawHelper(e, debugInspector, offset);
        }
        #endregion debug

        /// <summary>
        /// Returns the follow-path force's result, the route toward the other player.
        /// </summary>
        internal override ResultPath GetCurrentPath()
        {
            return forceFollowPath_.GetResultPath();
        }
    }
}
