/*
 * Game object component that represents one pathfinder node in the editor and the scene, while all
 * its data and logic live in a PathfinderNodeRaw it holds. Nearly every property and method
 * forwards to that raw object. The component adds property-grid attributes, records whether it was
 * loaded in design mode, and writes debug search endpoints by game object name into the pathfinder
 * system. The raw object holds a back-reference to this component. It is set in the constructor
 * and again whenever SetRawData swaps in new data, so the component and its current raw object
 * always point at each other.
 */
using Engine;
using Engine.Framework;
using Engine.ObjectSystem;
using System.Collections.Generic;
using System.Linq;
using Engine.Math;
using Engine.Graphics;
using Engine.Physics;
using GartaLix.ObjectSystem.Utils;
using System.ComponentModel;
using System.Diagnostics.Contracts;
using GartaLix.ObjectSystem.Pathfinder;

namespace GartaLix.ObjectSystem.Pathfinder
{
    [GameObjectComponent]
    public class PathfinderNode : Engine.ObjectSystem.Component
    {

        /// <summary>
        /// Created eagerly so that the forwarding members never see a null raw object, even before
        /// SetRawData is called.
        /// </summary>
        private PathfinderNodeRaw rawData_ = new PathfinderNodeRaw();

        public PathfinderNode() 
        {
            rawData_.SetEditableNode(this);
        }

        /// <summary>
        /// Stays false until OnLoad copies the load mode. Both drawing paths read it.
        /// </summary>
        private bool designMode_ = false;
        protected override void OnLoad(LoadEventArgs e)
        {
            base.OnLoad(e);

            designMode_ = e.DesignMode;
        }

        /// <summary>
        /// The one browsable parameter without NonSerializable. The Information properties below
        /// are read back from the raw data and marked NonSerializable.
        /// </summary>
        [DisplayName("Base radius")]
        [Category("Parameters")]
        public float BaseRadius 
        {
            get { return rawData_.BaseRadius; }
            set 
            {
                rawData_.BaseRadius = value;
            }
        }

        
        [ReadOnly(true)]
        [Category("Information")]
        [DisplayName("Editable node")]
        [NonSerializable]
        public string EditableNodeName 
        {
            get { return rawData_.EditableNodeName; }
        }

        
        [DisplayName("Compound radius")]
        [ReadOnly(true)]
        [Category("Information")]
        [NonSerializable]
        public float CompoundRadius 
        {
            get { return rawData_.CompoundRadius; }
        }

        
        [Category("Information")]
        [NonSerializable]
        [ReadOnly(true)]
        [DisplayName("Number of links")]
        public int NumOfLinks 
        {
            get { return rawData_.NumOfLinks; }
        }

        
        /// <summary>
        /// CostFromStart, TotalCost and State are search values. They are read-only in the grid but
        /// can be set from code.
        /// </summary>
        [NonSerializable]
        [Category("Information")]
        [ReadOnly(true)]
        [DisplayName("Cost from start")]
        public float CostFromStart 
        {
            get { return rawData_.CostFromStart; }
            set { rawData_.CostFromStart = value; }
        }

        [Category("Information")]
        [DisplayName("Total cost")]
        [ReadOnly(true)]
        [NonSerializable]
        public float TotalCost 
        {
            get { return rawData_.TotalCost; }
            set { rawData_.TotalCost = value; }
        }

        [NonSerializable]
        [ReadOnly(true)]
        [DisplayName("State")]
        [Category("Information")]
        public PathfinderNodeRaw.NodeState State 
        {
            get { return rawData_.State; }
            set { rawData_.State = value; }
        }

        
        /// <summary>
        /// Null until assigned. The debug setters below return early without it, and OnDrawHelper
        /// draws nothing without it.
        /// </summary>
        [Browsable(false)]
        [NonSerializable]
        internal PathfinderSystem PfSystem 
        {
            get { return rawData_.PfSystem; }
            set { rawData_.PfSystem = value; }
        }

        
        [Browsable(false)]
        [NonSerializable]
        public PathfinderNodeRaw.DebugNodeType DebugPathInfo 
        {
            get { return rawData_.DebugPathInfo; }
            set { rawData_.DebugPathInfo = value; }
        }


        [Browsable(false)]
        [NonSerializable]
        public bool IsGoal 
        {
            get { return rawData_.IsGoal; }
            set { rawData_.IsGoal = value; }
        }

        
        /// <summary>
        /// Refers to a raw node rather than a component.
        /// </summary>
        [Browsable(false)]
        [NonSerializable]
        public PathfinderNodeRaw CameFrom 
        {
            get { return rawData_.CameFrom; }
            set { rawData_.CameFrom = value; }
        }
        
        [Browsable(false)]
        [NonSerializable]
        public bool Builded 
        {
            get { return rawData_.Builded; }
            set { rawData_.Builded = value; }
        }

        [Browsable(false)]
        [NonSerializable]
        public bool IsIntact 
        {
            get { return rawData_.IsIntact; }
        }

        
        [Browsable(false)]
        [NonSerializable]
        public bool IsOpened 
        {
            get { return rawData_.IsOpened; }
        }

        
        [Browsable(false)]
        [NonSerializable]
        public bool IsClosed 
        {
            get { return rawData_.IsClosed; }
        }

        public PathfinderNodeRaw GetRawData() 
        {
            return rawData_;
        }

        /// <summary>
        /// The field is overwritten before SetEditableNode is called on the argument, so a null
        /// argument leaves rawData_ null and then throws.
        /// </summary>
        public void SetRawData(PathfinderNodeRaw data) 
        {
            rawData_ = data;
            data.SetEditableNode(this);
        }

        public bool IsErrorNode() 
        {
            return rawData_.IsErrorNode();
        }

        public bool IsNodeTooSmall() 
        {
            return rawData_.IsNodeTooSmall();
        }

        public bool IsNodeTooLarge() 
        {
            return rawData_.IsNodeTooLarge();
        }

        internal List<PathfinderLink> GetLinks() 
        {
            return rawData_.GetLinks();
        }

        internal float CalculateCostModifier(PathfinderUser searcher) 
        {
            return rawData_.CalculateCostModifier(searcher);
        }

        internal void ClearBuildedData() 
        {
            rawData_.ClearBuildedData();
        }

        internal void ClearSearchData() 
        {
            rawData_.ClearSearchData();
        }

        internal void AddLink(PathfinderLink link) 
        {
            rawData_.AddLink(link);
        }

        internal void BindUser(PathfinderUser user) 
        {
            rawData_.BindUser(user);
        }

        internal void UnbindUser(PathfinderUser user) 
        {
            rawData_.UnbindUser(user);
        }

        /// <summary>
        /// Debug endpoints are recorded by game object name, so the name must identify this node.
        /// Without a system the call does nothing.
        /// </summary>
        public void SetAsDebugSearchStart() 
        {
            if (PfSystem == null) return;
            PfSystem.DebugStart = GameObject.Name;
        }

        public void SetAsDebugSearchGoalA()
        {
            if (PfSystem == null) return;
            PfSystem.DebugGoalA = GameObject.Name;
        }

        public void SetAsDebugSearchGoalB()
        {
            if (PfSystem == null) return;
            PfSystem.DebugGoalB = GameObject.Name;
        }

        /// <summary>
        /// Drawing happens only in design mode with a system attached. Outside design mode the
        /// method either returns at the category check or fails the second test. The true argument
        /// asks the system to draw the whole pathfinder.
        /// </summary>
        protected override void OnDrawHelper(DebugDrawEventArgs e)
        {
            base.OnDrawHelper(e);

            if (!designMode_ && Debug.Category != GlobalConfig.DEBUG_CATEGORY_PATHFINDER)
                return;

            if (designMode_ && PfSystem != null)
                PfSystem.DebugDrawPathfinder(e,true);
        }

        /// <summary>
        /// Forwards the design-mode flag recorded at load, so a call before OnLoad passes false.
        /// </summary>
        public void DrawHelper(DebugDrawEventArgs e, bool drawLinks, bool handleAutoRebuild)
        {
                rawData_.DrawHelper(e, drawLinks, handleAutoRebuild, designMode_);
        }

        /// <summary>
        /// Estimates against a list of goal raw nodes rather than a single goal.
        /// </summary>
        internal float HeuristicCostEstimate(List<PathfinderNodeRaw> goals)
        {
            return rawData_.HeuristicCostEstimate(goals);
        }

        public float CalculateDistanceToBorder(Vector3 pos) 
        {
            return rawData_.CalculateDistanceToBorder(pos);
        }

        internal void SavePosition() 
        {
            rawData_.SavePosition();
        }

        internal bool IsPositionOnNode(Vector3 userPosition)
        {
            return rawData_.IsPositionOnNode(userPosition);
        }

        public bool TestApproachRadiusFlat(Vector3 posToTest)
        {
            return rawData_.TestApproachRadiusFlat(posToTest);
        }

        /// <summary>
        /// Comes from the raw data's test position, not straight from the game object's transform.
        /// </summary>
        [NonSerializable]
        [Browsable(false)]
        public Vector3 Position 
        {
            get { return rawData_.GetTestPosition(); }
        }

    }  // class PathfinderNode
} // namespace GartaLix.ObjectSystem.Pathfinder
