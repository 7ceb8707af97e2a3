/*
 * Base for target selectors. It keeps a reference to the caller's relation list without copying
 * it, and a protected flag for skipping immortal targets that is true by default.
 */
using System.Collections.Generic;
using GartaLix.ObjectSystem.AI.PotentialSystem.Relations;

namespace GartaLix.ObjectSystem.AI.PotentialSystem
{
    // Template for all target selectors.
    //   It contains relations list.
    //
    public abstract class TargetsSelectorBase
    {
        protected List<AiRelationBase> relations_;

        protected bool skipImmortal_ = true;

        public TargetsSelectorBase(List<AiRelationBase> relations)
        {
            relations_ = relations;
        }
    }

}
