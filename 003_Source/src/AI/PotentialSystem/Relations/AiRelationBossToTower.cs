/*
 * Relation from a boss to a mobile tower, built from both objects' AI users; its attack value is
 * fixed at 1, so FilterTargetsForAttack never drops it for a non-positive value.
 */
using GartaLix.ObjectSystem.AI.PotentialSystem.Forces;
using GartaLix.ObjectSystem.AI.PotentialSystem.Users;
using GartaLix.ObjectSystem.Bosses;

namespace GartaLix.ObjectSystem.AI.PotentialSystem.Relations
{
    internal class AiRelationBossToTower : AiRelationBase
    {
        public AiRelationBossToTower(Boss bossSource, MobileTower towerTarget, PotentialAiLink link) :
            base(bossSource.AiUser, towerTarget.AiUser, link)
        {
        }

        internal override float GetAttackValue()
        {
            return 1f;
        }
    }
}
