using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Utils;
using Engine.ObjectSystem;
using Engine.Math;
using Engine.Framework;

namespace GartaLix.ObjectSystem.Pathfinder
{
    [GameObjectComponent]
    public abstract class PathfinderUser : SpringyComponent
    {
        private PathfinderSystem pfSystem_;
        private PathfinderNodeRaw pfNode_;


        [NonSerializable]
        [System.ComponentModel.Browsable(false)]
        public PathfinderNodeRaw PathfinderNode
        {
            get { return pfNode_; }
        }



        protected override void InitializeLate()
        {
            base.InitializeLate();


            if (GameWorld != null)
            {
                pfSystem_ = GameWorld.Components.TryGetItemOfType<PathfinderSystem>();
            }
        }



        /// <summary>
        /// Rebinding runs as a repeated interval action rather than on every update.
        /// </summary>
        protected void RegisterPathfinderBindingUpdate(float intervalTimerMin, float intervalTimerRnd)
        {
            IntervalActionsMgr.RegisterContinuousAction(
                intervalTimerMin, 
                intervalTimerRnd, 
                new IntervalActionEventHandler(OnIntervalBindToPathfinder), 
                null
            );
        }



        protected void OnIntervalBindToPathfinder(IntervalActionEventArgs e)
        {
            // This is null when there was no GameWorld or no PathfinderSystem at late init, and
            // then binding never happens.
            if (pfSystem_ == null)
                return;


            // Passive users keep whatever node they already had. They are never rebound or unbound
            // here.
            if (IsPassiveForPathfinder() == true) {
                return;
            }




            if (pfNode_ != null)
            { // Check object containment
                // Containment is tested at the position shifted by the system's obstacle offset.
                // If that point is still on the current node, the closest-node search is skipped.
                Vector3 val = GameObject.Position + PathfinderSystem.ObstaclesTestOffset;

                if (pfNode_.IsPositionOnNode(val) == true) {
                    return;
                }
            }



            PathfinderNodeRaw prevNode_ = pfNode_;
            // FindClosestNodeForUser may return null, in which case the user is unbound from its
            // old node and left with no node.
            pfNode_ = pfSystem_.FindClosestNodeForUser(this);
            

            // Binding changes only when the node changes, so the old node is always unbound before
            // the new one is bound, and the same node is never bound twice.
            if (pfNode_ != prevNode_)
            {
                if (prevNode_ != null) prevNode_.UnbindUser(this);
                if (pfNode_ != null) pfNode_.BindUser(this);
            }
        }



        protected virtual bool IsPassiveForPathfinder()
        {
            return false;
        }



        /// <returns>
        /// Modificator that affects the way the object is searched: 
        /// 1. Positive values increase the cost of passing the node for the given object 
        ///    while searching.
        /// 2. Negative values decrease the cost of passing the node for the given object 
        ///    while searching.
        /// 3. Returning 0f makes this user ignored by the searcher in case it's passive, and 
        /// do not modify the searching procedure otherwise.
        /// </returns>
        internal virtual float CalculateCostModifier(PathfinderUser searcher)
        {
            return 0f; // Ignore
        }
    }
}
