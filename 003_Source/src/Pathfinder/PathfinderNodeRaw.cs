/*
 * Stores one pathfinding node: its saved position and base radius, the links built from it and the
 * users currently bound to it. It also keeps the per-search bookkeeping: open or closed state,
 * goal flag, predecessor and costs. The owning PathfinderSystem supplies radius scaling, size
 * thresholds and debug state; while it is unset, the node falls back to its own base radius and
 * skips the small-size check and all drawing. An optional editable node ties the data to a scene
 * object whose position takes precedence over the saved one and can be copied in either direction.
 * ClearBuildedData must run before links are added, and ClearSearchData resets a node between
 * searches.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Resources;

using Engine;
using Engine.Framework;
using Engine.ObjectSystem;
using Engine.Math;
using Engine.Imaging;
using GartaLix.ObjectSystem.Utils;


namespace GartaLix.ObjectSystem.Pathfinder
{
    [SerializableType]
    public class PathfinderNodeRaw
    {
        /// <summary>
        /// Set by the owning system through PfSystem; CompoundRadius, IsNodeTooSmall and DrawHelper
        /// behave differently while it is null.
        /// </summary>
        PathfinderSystem pfSystem_ = null;
        PathfinderNode editableNode_ = null; // runtime only 
        Vector3 centerPosition_ = Vector3.Zero;
        float baseRadius_ = 1.0f;
        bool builded_ = false;
        /// <summary>
        /// Starts null, so AddLink needs ClearBuildedData to have replaced it with an empty list
        /// first; NumOfLinks and DrawHelper tolerate the null state.
        /// </summary>
        List<PathfinderLink> links_ = null;
        List<PathfinderUser> users_ = new List<PathfinderUser>(); // build only and runtime 

        public enum NodeState
        {
            Intact,
            Opened,
            Closed
        }
        /// <summary>
        /// These search fields are runtime only and are reset together by ClearSearchData.
        /// </summary>
        NodeState state_ = NodeState.Intact;
        bool isGoal_ = false;
        PathfinderNodeRaw cameFrom_ = null;
        float costFromStart_ = 0;
        float totalCost_ = 0;

        //
        // GETTERS & SETTERS
        //

        [NonSerializable]
        [Browsable(false)]
        internal PathfinderSystem PfSystem
        {
            get { return pfSystem_; }
            set { pfSystem_ = value; }
        }

        [ReadOnly(true), DisplayName("Editable node")]
        [Category("Information")]
        [NonSerializable]
        public string EditableNodeName
        {
            get 
            { 
                // Null when no scene object is linked; otherwise the name of the linked node's
                // game object.
                if( editableNode_ == null )
                    return null;
                return editableNode_.GameObject.Name;
            }
        }

        [DisplayName("Position")]
        [Category("Parameters")]
        public Vector3 CenterPosition
        {
            get { return centerPosition_; }
            set { centerPosition_ = value; }
        }

        [DisplayName("Base radius")]
        [Category("Parameters")]
        public float BaseRadius
        {
            get { return baseRadius_; }
            set 
            { 
                baseRadius_ = value;

                // ha a szerkesztés alatt az AutoRebuild nincs tiltva, akkor itt is újraépítem a pályát          
                if ( pfSystem_ != null && pfSystem_.DebugAutoRebuild == true )
                    pfSystem_.RebuildAll();
            }
        }

        // this is computed on the fly !
        [Category("Information"), ReadOnly(true)]
        [DisplayName("Compound radius")]
        [NonSerializable]
        public float CompoundRadius
        {
            get 
            {
                if( pfSystem_ == null )
                    return baseRadius_;

                // The base radius is shrunk by RadiusSub and then scaled by RadiusMultipler: a
                // base of 3 with sub 0.5 and multiplier 2 gives 5. A base at or below RadiusSub
                // gives zero or a negative radius, for which DrawHelper draws no circle.
                float r = 
                    (baseRadius_ - pfSystem_.RadiusSub) * pfSystem_.RadiusMultipler;
                return r;   
                
            }
        }

        [Category("Information"), ReadOnly(true)]
        [DisplayName("Number of links")]
        [NonSerializable]
        public int NumOfLinks
        {
            get 
            {
                if( links_ == null )
                    return 0;
                
                return links_.Count;
            }
        }

        [Category("Information"), ReadOnly(true)]
        [DisplayName("Cost from start")]
        [NonSerializable]
        public float CostFromStart
        {
            // The costs are written during a search and shown read only, and they are not saved.
            get { return costFromStart_; }
            set { costFromStart_ = value; }
        }

        [Category("Information"), ReadOnly(true)]
        [DisplayName("Total cost")]
        [NonSerializable]
        public float TotalCost
        {
            get { return totalCost_; }
            set { totalCost_ = value; }
        }


        public enum DebugNodeType
        {
            Default,
            Path
        }

        DebugNodeType debugPathInfo_ = DebugNodeType.Default; 

        [Browsable(false), NonSerializable]
        public DebugNodeType DebugPathInfo
        {
            get { return debugPathInfo_; }
            set { debugPathInfo_ = value; }
        }

        [Browsable(false), NonSerializable]
        public PathfinderNodeRaw CameFrom
        {
            get { return cameFrom_; }
            set { cameFrom_ = value; }
        }


        [Browsable(false)] // for operator
        [NonSerializable]
        public bool Builded
        {
            get { return builded_; } 
            set { builded_ = value; }
        }

        [Category("Information"), ReadOnly(true)]
        [DisplayName("State")]
        [NonSerializable]
        public NodeState State
        {
            get { return state_; }
            set { state_ = value; }
        }

        [Browsable(false), NonSerializable]
        public bool IsIntact
        {
            // The three Is... properties only test state_, so exactly one of them is true at a
            // time.
            get { return state_ == NodeState.Intact; }
        }

        [Browsable(false), NonSerializable]
        public bool IsOpened 
        {
            get { return state_ == NodeState.Opened; }
        }

        [Browsable(false), NonSerializable]
        public bool IsClosed
        {
            get { return state_ == NodeState.Closed; }
        }

        [Browsable(false), NonSerializable]
        public bool IsGoal
        {
            get { return isGoal_; }
            set { isGoal_ = value; }
        }


        //
        // FUNKCIOK
        //

        // A runtime node beállítása, felépítéskor, de nem mentésre XML-be 
        internal void SetEditableNode(PathfinderNode editableNode)
        {
            editableNode_ = editableNode;
        }

        // Runtime node lekérése         
        internal PathfinderNode GetEditableNode()
        {
            return editableNode_;
        }

        // Valós pozíció lekérdezése 
        internal Vector3 GetTestPosition()
        {
            // Prefers the live scene object's local position, so moved nodes are tested where they
            // now stand, and falls back to the saved position; both get ObstaclesTestOffset added.
            if (editableNode_ == null || editableNode_.GameObject == null)
                return centerPosition_ + PathfinderSystem.ObstaclesTestOffset;  
           
            return editableNode_.GameObject.LocalPosition + PathfinderSystem.ObstaclesTestOffset;
        }

        // Runtime pozíció mentése centerPosition_-ben
        internal void SavePosition()
        {
            if (editableNode_ == null)
            {
                System.Console.WriteLine(
                    "WARNING: PathfinderNodeRaw:SavePosition() editableNode_ = null");
                return;
            }

            // Copies the scene position into the saved field; LoadPosition does the reverse, and
            // both only warn and return when no editable node is set.
            centerPosition_ = editableNode_.GameObject.LocalPosition;
        }

        // Mentett pozíció visszaállítása a node-ra
        internal void LoadPosition()
        {
            if (editableNode_ == null)
            {
                System.Console.WriteLine(
                    "WARNING: PathfinderNodeRaw:LoadPosition() editableNode_ = null");
                return;
            }

            editableNode_.GameObject.LocalPosition = centerPosition_;
        }

        // link-ek listájának elérése 
        internal List<PathfinderLink> GetLinks()
        {
            return links_;
        }

        // Link-ek törlése, illetve a build állapot alaphelyzetbe állítása
        internal void ClearBuildedData()
        {
            // ez a művelet törlése az összes buildelt információt erről a node-ról 

            Builded = false;
            // Replaces the list rather than clearing it, so a list obtained earlier from GetLinks
            // keeps its old links.
            links_ = new List<PathfinderLink>();
        }

        internal void AddLink(PathfinderLink link)
        {
            // Links are appended without a duplicate check.
            links_.Add(link);
        }

        // Node-on lévő userek lekérése 
        internal List<PathfinderUser> GetUsers() 
        {
            // Returns the live list, so callers see the node's users directly and any change they
            // make applies to this node.
            return users_;
        }

        // users-ben CALLBACK regisztrálása, hogy a node legyen tudatva 
        internal void BindUser(PathfinderUser user)
        {
            // No duplicate check: a user bound twice is counted twice in CalculateCostModifier
            // until it is unbound twice, since Remove drops only one occurrence.
            users_.Add(user);
        }

        // users-ben CALLBACK regisztrálásának törlése
        internal void UnbindUser(PathfinderUser user) 
        {
            users_.Remove(user);
        }

        internal float CalculateCostModifier(PathfinderUser searcher)
        {
            float modifier = 0;
            
            // Sums each bound user's contribution for this searcher; with no users the modifier is
            // 0.
            foreach(PathfinderUser user in users_)
            {
                modifier += user.CalculateCostModifier(searcher);
            }

            return modifier;
        }

        // Keresési státusz törlése 
        internal void ClearSearchData()
        {
            // ez a művelet törli az ezen a node-on naplózott információkat a stacionárius kereséssel kapcsolatban
            state_ = NodeState.Intact;
            // With Intact state, no predecessor and zero costs, the node looks unvisited to the
            // next search.
            isGoal_ = false;
            cameFrom_ = null;
            costFromStart_ = 0;
            totalCost_ = 0;
        }

        public bool IsErrorNode()
        {
            // A node with no links, including one never built, counts as an error node and is
            // drawn in the error colour.
            if (NumOfLinks > 0)
                return false;

            return true;
        }

        public bool IsNodeTooSmall()
        {
            if (pfSystem_ == null)
            {
                //kilépünk ha még nincs meg a base objektum 
                return false;
            }
            // Compared against the system's debug bot radius: a compound radius of 0.4 against a
            // bot radius of 0.5 is too small.
            return (CompoundRadius < pfSystem_.DebugBotRadius);
        }

        public bool IsNodeTooLarge()
        {    
            // The limit is half the zombie target range minus 0.5; if that range were 20 the limit
            // would be 9.5, and only a compound radius strictly above it counts as too large.
            return (CompoundRadius > ( 0.5f*GlobalConfig.NPC_ZOMBIE_SPOT_TARGET_RANGE_XZ - 0.5f ) );
        }

        internal float HeuristicCostEstimate( List<PathfinderNodeRaw> goals)
        {
            float hce = 0;
            foreach( PathfinderNodeRaw goal in goals )
            {
                // Averages straight-line distances between test positions from this node to every
                // goal: goals at 3 and 5 give 4, and an empty list gives 0 without dividing.
                Vector3 plus = goal.GetTestPosition() - GetTestPosition();
                hce += plus.Length;
            }
            if( goals.Count>0 )
                hce/=goals.Count;
            return hce;
        }

        public float CalculateDistanceToBorder(Vector3 pos) 
        {
            Vector3 plus = GetTestPosition() - pos;
            // Negative inside the node, zero on the rim and positive outside; a point 2 away from
            // a node of compound radius 3 gives -1, measured in full 3D.
            float distance = plus.Length - CompoundRadius; 
            return distance;         
        }

        internal bool IsPositionOnNode(Vector3 userPosition)
        {
            float distanceToBorder = CalculateDistanceToBorder(userPosition);

            // Points exactly on the rim count as on the node.
            if (distanceToBorder <= 0)
                return true;

            return false; 
        }

        public bool TestApproachRadiusFlat(Vector3 posToTest) 
        {
            Vector3 diff = posToTest - GetTestPosition();

            // Ignoring height means a difference of (3, 10, 4) has a flat length of 5 and passes
            // for any compound radius of 5 or more, unlike IsPositionOnNode, which measures in 3D.
            diff.Y = 0; // XZ tesztet csinálunk 

            if (diff.Length <= CompoundRadius)
            {
                return true;
            }

            return false;
        }

        public void DrawHelper( DebugDrawEventArgs e, bool drawLinks, bool handleAutoRebuild, bool designMode )
        {
            if( pfSystem_!=null )
            {
			    float circleRadius = CompoundRadius;
			    // A non-positive radius skips only the circle; links and user lines are still
			    // drawn.
			    if( circleRadius>0 )
                {
				    // rajzoljunk kört a node-ra
				    Color4 colorCircle = 
					    pfSystem_.IsLocked                 ? 
					    PathfinderSystem.HelpersNodesColorLocked : 
					    PathfinderSystem.HelpersNodesColorEditable;

				    // The colour is settled by later assignments overriding earlier ones: lock
				    // state first, then too large, too small, and the design-mode path, start and
				    // goal markers, with the error colour last so it wins over all others.
				    if (IsNodeTooLarge())
				    {
					    colorCircle = PathfinderSystem.HelpersNodesColorTooLarge;
				    }

				    if (IsNodeTooSmall())
				    {
					    colorCircle = PathfinderSystem.HelpersNodesColorTooSmall;
				    }

				    if( designMode == true )
                    {
				        if( DebugPathInfo == DebugNodeType.Path )
					        colorCircle = PathfinderSystem.HelpersPathColorPath;
        				
				        // ha debugger keresezte végig ebben a node-ban, akkor írjuk le máshogy 				
				        if( pfSystem_.IsDebugStart(this) )
					        colorCircle = PathfinderSystem.HelpersPathColorStart;
        				
				        if( pfSystem_.IsDebugGoalA(this) )
					        colorCircle = PathfinderSystem.HelpersPathColorGoalA;
        				
				        if( pfSystem_.IsDebugGoalB(this) )
					        colorCircle = PathfinderSystem.HelpersPathColorGoalB;
                    }
        			
				    if( IsErrorNode() )
					    colorCircle = PathfinderSystem.HelpersNodesColorError;
        			
				    // Alpha is forced to fully opaque, whatever colour was picked.
				    colorCircle.A = 1;
    					    
				    Helpers.DebugDrawCircleXZ( e.DebugDrawer, GetTestPosition(), circleRadius, 20, colorCircle ); 
			    }   

			    // rajzoljuk meg a node-ból kivezető összes vonalat  			
			    List<PathfinderLink> links = GetLinks();
			    if( links!=null ) 
			    {
				    // Each link draws itself and receives the owning system.
				    foreach( PathfinderLink link in links )
					    link.DrawHelper( e, PfSystem ); 
			    }

			    // rajzoljunk vonalat a node-ból a userekig
			    List<PathfinderUser> tempUsers = GetUsers();
			    if( tempUsers!=null )
			    {
				    Vector3 userPos;
				    foreach( PathfinderUser user in tempUsers )
				    {
					    // User lines run from the node's test position to each user's world
					    // position, raised by the same obstacle offset.
					    userPos = user.GameObject.Position + PathfinderSystem.ObstaclesTestOffset;
					    e.DebugDrawer.DrawLine( GetTestPosition(), userPos, PathfinderSystem.HelpersUsersLinesColor );
				    }
			    }

			    // ez egy kicsit nem ide való, hogy meghívjuk az AutoBuild-et, de mégis megcsináljuk 
			    if( handleAutoRebuild && PfSystem!=null )
			    {
				    // Runs only when the caller asks for it and a system is set, after all of this
				    // node's drawing is done.
				    PfSystem.HandleAutoRebuild(); 
			    }
            }
        }
    }

} // Pathfinder
