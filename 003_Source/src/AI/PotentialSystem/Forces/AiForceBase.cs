/*
 * Computes weighted steering forces for the potential-field AI. The base class keeps a weight
 * clamped to 0..1 and stores the result of each Update in CalculatedForce. Update zeroes that
 * result and returns false when the relation is an obstacle; otherwise it stores the weight times
 * the subclass's CalculateForce. AiForceFollowPath is a non-blendable force that steers along an
 * A* path. Its interval action rebuilds that path toward the nodes of registered goal components.
 * Each update it blends the closest segment's direction with the direction back to the path, sways
 * it with a sine of elapsed time, and clears the path once its end is reached.
 */
using System;
using System.Collections.Generic;

using Engine.Math;
using Engine.ObjectSystem;
using Engine.Framework;

using GartaLix.ObjectSystem.AI.PotentialSystem.Users;
using GartaLix.ObjectSystem.AI.PotentialSystem.Relations;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Pathfinder;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.AI.PotentialSystem.Forces
{
    /// <summary>
    /// Base class for all kind of forces that are acting during potential AI simulation.
    /// 
    /// Every force has a weight that scales the calculated steering force.
    /// </summary>
    public abstract class AiForceBase
    {
        // =========================================================================================
        //  Private member data.
        // =========================================================================================

        private float weight_ = 0.25f;
        /// <summary>
        /// Result of the last Update. It is zero when the weight is 0, when the relation is an
        /// obstacle, or when the subclass returns zero. The public setter lets other code overwrite
        /// it between updates.
        /// </summary>
        private Vector3 calculatedForce_ = Vector3.Zero;

        // =========================================================================================
        //  Public properties.
        // =========================================================================================

        public float Weight
        {
            get { return weight_; }
            // Out-of-range weights are clamped, not rejected: 1.5 becomes 1 and -0.2 becomes 0.
            set { weight_ = Functions.Clamp( value, 0, 1 ); }
        }

        /// <summary>
        /// Return calculated unsteered acceleration vector.
        /// </summary>
        public Vector3 CalculatedForce
        {
            get { return calculatedForce_; }
            set { calculatedForce_ = value; }
        }

        // =========================================================================================
        //  Public methods.
        // =========================================================================================

        /// <summary>
        /// Return true if created force is blendable with other forces - i.e. hasn't a dominant role and can be finally blended.
        /// </summary>
        public abstract bool IsBlendable();
        /// <summary>
        /// Returns the unweighted force. The relation is null for free forces, so overrides must
        /// accept null; Update multiplies the result by Weight.
        /// </summary>
        protected abstract Vector3 CalculateForce( AiRelationBase relation );

        /// <summary>
        /// Update container force. Note that relation can be NULL in the case forces are free and not 
        /// strenghtened by certain users relation.
        /// </summary>
        public virtual bool Update( float timeStep, AiRelationBase relation )
        {
            // An obstacle relation clears the stored force so the previous step's value does not
            // linger. Returning false tells callers such as AiForceFollowPath.Update to stop their
            // own processing.
            if( relation != null && relation.ObstacleForMovement == true )
            {
                calculatedForce_ = Vector3.Zero;
                return false;
            }

            calculatedForce_ = CalculateWeightForce( relation );
            return true;
        }

        private Vector3 CalculateWeightForce( AiRelationBase relation )
        {
            // A weight of exactly 0 skips the subclass calculation altogether.
            if( weight_ == 0 )
            {
                return Vector3.Zero;
            }

            return ( weight_ * CalculateForce( relation ) );
        }

        /// <summary>
        /// The base class draws nothing; subclasses override this to draw their debug lines.
        /// </summary>
        internal virtual void DrawHelper( DebugDrawEventArgs e, Vector3 offset, Vector3 sourcePosition )
        {
        }
    }

    //----------------------------------------------------------------------------
    //-- AiForceFollowPath -------------------------------------------------------
    //----------------------------------------------------------------------------

    /// <summary>
    /// This force takes steering force only from AStar path data.
    /// </summary>
    public class AiForceFollowPath : AiForceBase
    {
        // =========================================================================================
        //  Private member data.
        // =========================================================================================

        AiUserComponent user_;
        NPCController userAsNpc_;
        float forceStrength_ = 100.0f;
        /// <summary>
        /// This default is replaced by the constructor argument.
        /// </summary>
        float sinDriftAmplitude_ = ((float)Math.PI / 2.0f);
        /// <summary>
        /// Seconds accumulated in Update, used as the phase of the sideways sway. It is seeded
        /// randomly in the constructor so that users created together do not sway in step.
        /// </summary>
        float time_;

        /// <summary>
        /// Holds the path-rebuild action. It only fires through the intervalActionsMgr_.Update call
        /// in Update.
        /// </summary>
        IntervalActionManager intervalActionsMgr_ = new IntervalActionManager();
        /// <summary>
        /// Goal components whose pathfinder nodes become A* targets. The list is kept across
        /// rebuilds until ClearGoals is called.
        /// </summary>
        List<DestroyableComponent> componentsForGoals_ = new List<DestroyableComponent>( 8 );
        ResultPath resultPath_ = new ResultPath();

        // =========================================================================================
        //  Public methods.
        // =========================================================================================

        public AiForceFollowPath( AiUserComponent user, float forceStrength, float sinDriftAmplitude )
        {
            user_ = user;
            // This is null when the wrapper is not an NPCController. In that case Update returns
            // false and OnIntervalResetPath returns without searching.
            userAsNpc_ = user_.Wrapper as NPCController;

            forceStrength_ = forceStrength;
            sinDriftAmplitude_ = sinDriftAmplitude;
            
            // Registers OnIntervalResetPath as a continuous interval action, with arguments 2.0
            // and 1.0 and no extra data.
            intervalActionsMgr_.RegisterContinuousAction( 2.0f, 1.0f, OnIntervalResetPath, null );
            // Random start phase between 0 and 10, drawn from the Animations generator.
            time_ = RndManager.GetRandomSingle( RndManager.GenType.Animations, 0.0f, 10.0f );
        }

        public override bool IsBlendable()
        {
            // Being non-blendable, this force is added to the attractive total in
            // AiUserBase.Update and competes there for ForceBestAttractive.
            return false;
        }

        protected override Vector3 CalculateForce( AiRelationBase relation )
        {
            // With no path, or no closest element, the force is zero until the next interval
            // rebuild sets a path.
            if( resultPath_.IsValid() == false )
                return Vector3.Zero;

            ResultPath.ResultPathElem closestElem = ResultPath.ResultPathElem.Empty;
            bool hasFoundClosestElem = resultPath_.FindClosestElem( out closestElem, user_.GetPosition() );
            if( hasFoundClosestElem == false )
                return Vector3.Zero;

            Vector3 positionOnPath = resultPath_.FindPositionOnPath( closestElem, user_.GetPosition() );
            // Vector from the user to the nearest point on the path. Its Y is zeroed so that the
            // correction stays horizontal.
            Vector3 dirPathToCurrPos = ( positionOnPath - user_.GetPosition() );
            dirPathToCurrPos.Y = 0;

            // The distance is taken before normalising and is what drives the blend below.
            float distance = dirPathToCurrPos.Length;
            dirPathToCurrPos.Normalize();

            //linear interpolation: distance is 0.0f -> steering direction is 100% (assume MaxDistance)
            //                      distance is MaxDistance -> steering direction is 0% (assume MinDistance 0.0f)
            const float CloestElemDistance = 3.0f;
            // Worked example: at a distance of 0, weightMin is 1, giving the pure segment
            // direction. At 1.5 it is 0.5, an even mix. At 3 or more it is 0, giving only the
            // direction back to the path.
            float weightMin = 1.0f - Functions.Clamp( distance, 0.0f, CloestElemDistance ) / CloestElemDistance;
            // The blend is not renormalised, so its length depends on how far apart the two
            // directions are.
            Vector3 finalShortestDir = weightMin * closestElem.MovementDir + ( 1 - weightMin ) * dirPathToCurrPos;

            // The sway angle is 0.5 × amplitude × sin(1.5 × time_). With the default amplitude of
            // PI/2 it swings between -PI/4 and +PI/4, and repeats every 2π/1.5 ≈ 4.19 seconds of
            // time_.
            float swayFactor = 0.5f * sinDriftAmplitude_ * Functions.Sin( 1.5f * time_ );
            finalShortestDir.Rotate( Axis.Y, swayFactor );

            // Scaled by forceStrength_ here; the base class then multiplies by Weight.
            return forceStrength_ * finalShortestDir;
        }

        internal void ClearGoals()
        {
            // Clearing goals does not touch the current path. It only affects the next interval
            // rebuild.
            componentsForGoals_.Clear();
        }

        public void AddPossibleGoal( DestroyableComponent goal )
        {
            // Duplicate goals are allowed here; SelectGoalsForAStar removes duplicate nodes.
            componentsForGoals_.Add( goal );
        }

        public override bool Update( float timeStep, AiRelationBase relation )
        {
            //interval actions must be called before user's wrapper check.
            intervalActionsMgr_.Update( timeStep );
            // time_ advances even when the checks below return false, so the sway phase keeps
            // running.
            time_ += timeStep;

            //currently functionality is supported only for NPC classes so:
            if( userAsNpc_ is NPCController == false )
                return false;

            // The force is computed before the end-position check below, so the step that reaches
            // the end still steers with the old path.
            bool isOk = base.Update( timeStep, relation );
            if( isOk == false )
                return false;

            //time to reset current path..
            if( resultPath_.CheckEndPosition( user_.GetPosition() ) )
                resultPath_.ClearPath();

            // Returns true even when the path was just cleared.
            return true;
        }

        internal void OnIntervalResetPath( IntervalActionEventArgs e )
        {
            if( userAsNpc_ == null )
                return;

            // A player under direct control is skipped, while an AI-controlled player still gets
            // paths.
            if( userAsNpc_.IsPlayer && userAsNpc_.IsControlledByAi() == false )
                return;

            TryToSetNewPath( userAsNpc_ );
        }

        internal void ClearPath()
        {
            resultPath_.ClearPath();
        }

        private void TryToSetNewPath( NPCController searcher )
        {
            PathfinderSystem pathfinder = searcher.GameWorld.Components.TryGetItemOfType<PathfinderSystem>();
            if( pathfinder == null )
                return;

            //if user is out of nodes, path for a.i. is not calculated..
            if( searcher.PathfinderNode == null )
                return;

            // The old path is dropped before the goals are checked. If there are no goals, or A*
            // finds no path, the user is left without a path and CalculateForce returns zero until
            // a later rebuild succeeds.
            ClearPath();

            List<PathfinderNodeRaw> goalNodes = SelectGoalsForAStar( searcher );
            if( goalNodes.Count == 0 )
                return;

            // Searches from the searcher's current node to any of the goal nodes, passing the
            // pattern's rigid-body radius and the searcher itself.
            List<PathfinderNodeRaw> path = pathfinder.AStarSearch( searcher.PathfinderNode, goalNodes, searcher.Pattern.RigidBodyRadius, searcher );
            if( path == null )
                return;

            resultPath_.Initialize( path );
        }

        private List<PathfinderNodeRaw> SelectGoalsForAStar( NPCController searcher )
        {
            List<PathfinderNodeRaw> selectedNodes = new List<PathfinderNodeRaw>();

            foreach( DestroyableComponent goal in componentsForGoals_ )
            {
                // Goals without a node are skipped, and goals that share a node add it only once.
                // For example, three goals on two nodes give two targets.
                if( goal.PathfinderNode != null && selectedNodes.Contains( goal.PathfinderNode ) == false )
                    selectedNodes.Add( goal.PathfinderNode );
            }

            return selectedNodes;
        }

        /// <summary>
        /// Draws the path, then a line to the nearest point on it, then CalculatedForce scaled by
        /// DRAW_FORCE_MULTIPLER from a start point at 1.1 times the offset.
        /// </summary>
        internal override void DrawHelper( DebugDrawEventArgs e, Vector3 offset, Vector3 sourcePosition )
        {
            base.DrawHelper( e, offset, sourcePosition );

            if( resultPath_.IsValid() == false )
                return;

            resultPath_.DrawHelper( e, offset );

            //try to draw closest elem..
            ResultPath.ResultPathElem closestElem = ResultPath.ResultPathElem.Empty;
            bool hasFoundClosestElem = resultPath_.FindClosestElem( out closestElem, user_.GetPosition() );
            if( hasFoundClosestElem == false )
                return;

            //loc dirs..
            Vector3 posSource = sourcePosition + offset;
            // This is a point on the path rather than a direction; the line below is drawn to it.
            Vector3 shortestDir = resultPath_.FindPositionOnPath( closestElem, user_.GetPosition() );

            e.DebugDrawer.DrawLine( posSource, shortestDir, new Engine.Imaging.Color4( 0.0f, 0.3f, 1.0f, 1.0f ) );
            Vector3 posForceSource = sourcePosition + offset * 1.1f;
            Vector3 posForceDest = posForceSource + AiRelationBase.DRAW_FORCE_MULTIPLER * CalculatedForce;
            e.DebugDrawer.DrawLine( posForceSource, posForceDest, new Engine.Imaging.Color4( 0.2f, 0.7f, 1.0f, 1.0f ) );
        }

        internal ResultPath GetResultPath()
        {
            // Returns the live instance, so callers see any later rebuild or ClearPath.
            return resultPath_;
        }

    } //class

}
