/*
 * Builds a navigation graph from pathfinder nodes in the game world and runs A* searches over it
 * for bots of a given radius. RebuildAll collects raw node data, either from PathfinderNode
 * components or from the serialized locked list, and links each pair whose border gap fits
 * MaxLinkLength and whose corridor passes ray casts. It then counts error nodes. AStarSearch
 * closes nodes too narrow for the bot, re-costs links for the searcher and expands open nodes
 * until a goal is popped. Lock turns the editable node objects into stored raw data and removes
 * them from the world, and Unlock recreates them. Editor setters rebuild the graph so it follows
 * every change.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ComponentModel;
using Engine;
using Engine.Framework;
using Engine.Generics;
using Engine.ObjectSystem;
using Component = Engine.ObjectSystem.Component;
using Engine.Math;
using Engine.Physics;
using Engine.Imaging;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.SoltaNia.Utils;



namespace GartaLix.ObjectSystem.Pathfinder
{
//==============================================================================================================
[GameWorldComponent]
public class PathfinderSystem : Component
{
	/// <summary>
	/// Added to the bot radius in AStarSearch, so a node closes only when CompoundRadius &lt;
	/// botRadius - 0.15; a bot of radius 1.0 closes nodes under 0.85.
	/// </summary>
	public static readonly float            BOT_TO_NODE_SKIN                        = -0.15f;

	/// <summary>
	/// Drawing colors with alpha as the last component; none of them is read inside this class.
	/// </summary>
	public static readonly Color4           HelpersNodesColorEditable               = new Color4(1.0f, 1.0f, 1.0f,  0.2f);
	public static readonly Color4           HelpersLinksColorEditable               = new Color4(1.0f, 1.0f, 1.0f,  0.5f);
	public static readonly Color4           HelpersLinksLinesColorEditable          = new Color4(1.0f, 1.0f, 1.0f,  0.7f);

	public static readonly Color4           HelpersNodesColorLocked                 = new Color4(0.0f, 0.0f, 0.0f,  0.2f);
	public static readonly Color4           HelpersLinksColorLocked                 = new Color4(0.0f, 0.0f, 0.0f,  0.5f);
	public static readonly Color4           HelpersLinksLinesColorLocked            = new Color4(0.0f, 0.0f, 0.0f,  0.7f);

	public static readonly Color4           HelpersLinksLinesPathColor              = new Color4(0.0f, 1.0f, 0.0f,  0.7f);
	public static readonly Color4           HelpersPathColorStart                   = new Color4(0.0f, 0.0f, 1.0f,  0.5f);
	public static readonly Color4           HelpersPathColorGoalA                   = new Color4(0.0f, 0.0f, 0.6f,  0.5f);
	public static readonly Color4           HelpersPathColorGoalB                   = new Color4(0.0f, 0.0f, 0.4f,  0.5f);
	public static readonly Color4           HelpersPathColorPath                    = new Color4(0.0f, 1.0f, 0.0f,  0.3f);

	public static readonly Color4           HelpersUsersLinesColor                  = new Color4(1.0f, 0.0f, 0.0f,  0.8f);

	public static readonly Color4           HelpersNodesColorError                  = new Color4(1.0f, 0.4f, 0.4f,  0.9f);
	public static readonly Color4           HelpersNodesColorTooLarge               = new Color4(1.0f, 0.7f, 0.4f,  0.6f);
	public static readonly Color4           HelpersNodesColorTooSmall               = new Color4(1.0f, 0.3f, 0.2f,  0.6f);

	/// <summary>
	/// Only the initial capacity of the A* open list, which grows past it as needed.
	/// </summary>
	public static readonly int              DefaultOpensetCapacity                  = 100;
	/// <summary>
	/// Lifts the user's position one unit on Y before the distance tests in FindClosestNodeForUser.
	/// </summary>
	public static readonly Vector3          ObstaclesTestOffset                     = 1.0f * Vector3.UnitY;
	/// <summary>
	/// Passed as the second category mask of every ray cast here; the first mask is always Wall |
	/// Powerup.
	/// </summary>
	public static readonly ElrelinCollisionCategories   raycastsCollisionMask_         = ElrelinCollisionCategories.Floor | ElrelinCollisionCategories.Wall | ElrelinCollisionCategories.Destroyable;
	/// <summary>
	/// Rays per corridor test; it must stay at least 2, because TestByRayCastFromSideToSide divides
	/// by this value minus one.
	/// </summary>
	public static readonly int              NumOfAdditionalRayTestsPerLink          = 20;


	/// <summary>
	/// Named list type so the editor collection can hold raw nodes as LockedNodes.
	/// </summary>
	public class PathfinderNodeRawCollection : List<PathfinderNodeRaw>
	{
	}

	/// <summary>
	/// Taken from LoadEventArgs in OnLoad; it gates locking, auto rebuild, warnings and helper
	/// drawing.
	/// </summary>
	private bool                          designMode_;
	
	#region "Global settings"
	/// <summary>
	/// Its setter only triggers a rebuild; the value itself is not read elsewhere in this class.
	/// </summary>
	bool                                manualUpdate_           = false;
	
	/// <summary>
	/// Nodes of the last RebuildAll, null until one succeeds; while locked this is the very same
	/// list object as lockedNodes_.
	/// </summary>
	PathfinderNodeRawCollection         nodes_;
	/// <summary>
	/// Links of the last RebuildAll; each one is also registered on both of its end nodes.
	/// </summary>
	List<PathfinderLink>                links_;

	/// <summary>
	/// Not read in this class apart from its property; changing it rebuilds the graph.
	/// </summary>
	float                               radiusMultipler_        = 1.0f;
	
	/// <summary>
	/// Largest gap between node borders (center distance minus both compound radii) for which a
	/// link is attempted.
	/// </summary>
	float                               maxLinkLength_          = 200.0f;
	float                               radiusSub_              = 0.0f;

	[Category("Operations"), DisplayName("Manual update"), NonSerializable]
	[Editor("Gde.Editors.BooleanEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
		"System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	public bool ManualUpdate
	{
		get
		{
			return manualUpdate_;
		}
		set
		{
			manualUpdate_ = value;
			RebuildAll();
		}
	}
	#endregion

	#region "Global parameters"
	[DisplayName("Radius multipler"), ValueRange(0.0f, 2.0f), Category("Global parameters")]
	[Editor("Gde.Editors.NumberEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
		"System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	public float RadiusMultipler
	{
		get
		{
			return radiusMultipler_;
		}
		set
		{
			radiusMultipler_ = value;
			RebuildAll();
		}
	}

	[DisplayName("Radius modifier"), ValueRange(0f, 10f), Category("Global parameters")]
	[Editor("Gde.Editors.NumberEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
		"System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	public float RadiusSub
	{
		get
		{
			return radiusSub_;
		}
		set
		{
			radiusSub_ = value;
			RebuildAll();
		}
	}

	[DisplayName("Max link length"), Category("Global parameters")]
	[Editor("Gde.Editors.NumberEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
		"System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	[ValueRange(0f, 300f)]
	public float MaxLinkLength
	{
		get
		{
			return maxLinkLength_;
		}
		set
		{
			maxLinkLength_ = value;
			RebuildAll();
		}
	}
	#endregion

	#region "Raw data"
	/// <summary>
	/// Changed by Lock and Unlock; this property setter does not rebuild.
	/// </summary>
	bool                                isLocked_               = false;
	
	/// <summary>
	/// Raw nodes that persist with the component while locked; RebuildAll uses them instead of
	/// world objects.
	/// </summary>
	PathfinderNodeRawCollection         lockedNodes_            = new PathfinderNodeRawCollection();

	[DisplayName("Is locked"), Category("Raw Data"), ReadOnly(true)]
	public bool IsLocked
	{
		get { return isLocked_; }
		set { isLocked_ = value; }
	}

	[Category("Raw Data"), DisplayName("Number of locked nodes"), NonSerializable]
	public int NumOfLockedNodes
	{
		// Reports 0 while unlocked, whatever the list holds.
		get { if (!isLocked_) { return 0; } return lockedNodes_.Count; }
	}

	[DisplayName("Locked nodes")]
	[ReadOnly(true)]
	[Category("Raw Data")]
	[Editor("Gde.Editors.CollectionEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
		"System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	[ItemTypes(typeof(PathfinderNodeRaw))]
	public PathfinderNodeRawCollection LockedNodes
	{
		get
		{
			return lockedNodes_;
		}
		set
		{
			lockedNodes_ = value;
		}
	}
	#endregion

	#region "Information"
	[Category("Information"), NonSerializable, DisplayName("Number of nodes")]
	public int NumOfNodes
	{
		get { if (nodes_ == null) { return 0; } return nodes_.Count; }
	}

	[Category("Information"), NonSerializable, DisplayName("Number of links")]
	public int NumOfLinks
	{
		get { if (links_ == null) { return 0; } return links_.Count; }
	}

	[Category("Information"), NonSerializable, DisplayName("Number of error nodes")]
	public int NumOfErrorNodes
	{
		// Filled by CheckForErrors; stays 0 until it has run.
		get { return debugNumOfErrorNodes_; }
	}

	[Category("Information"), NonSerializable, DisplayName("Number of too large nodes")]
	public int NumOfTooLargeNodes
	{
		get { return debugNumOfTooLargeNodes_; }
	}

	[Category("Information"), NonSerializable, DisplayName("Number of too small nodes")]
	public int NumOfTooSmallNodes
	{
		get { return debugNumOfTooSmallNodes_; }
	}
	#endregion

	#region "Debug Options"
	bool                          debugAutoRebuild_                   = false;
	int                           debugAutoRebuildInterval_           = 30;
	/// <summary>
	/// Advanced only by HandleAutoRebuild to time rebuilds in frames.
	/// </summary>
	int                           debugAutoRebuildFramesCounter_      = 0;

	bool                          debugDrawRayTests_                  = false;
	bool                          debugDrawFilledLinks_               = true;

	bool                          debugEnableWarningIsolatedNodes_    = false;

	/// <summary>
	/// Resolved to PathfinderNode targets by name through Bind.
	/// </summary>
	ComponentBinder<PathfinderNode>	 debugStart_      = new ComponentBinder<PathfinderNode>();
	ComponentBinder<PathfinderNode>	 debugGoalA_      = new ComponentBinder<PathfinderNode>();
	ComponentBinder<PathfinderNode>	 debugGoalB_      = new ComponentBinder<PathfinderNode>();

	float                             debugBotRadius_                   = 1.0f;

	/// <summary>
	/// The debug search repeats this many times so the timing covers several runs.
	/// </summary>
	int                               debugSearchNumOfIterations_       = 1;

	float                             debugSearchTime_                  = 0.0f;

	bool                              debugSearch_                      = false;

	[DisplayName("Auto rebuild"), Category("Debug")]
	[Editor("Gde.Editors.BooleanEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
		"System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	public bool DebugAutoRebuild
	{
		get { return debugAutoRebuild_; }
		set { debugAutoRebuild_ = value; }
	}

	[DisplayName("Auto rebuild interval (frames)"), Category("Debug")]
	public int DebugAutoRebuildInterval
	{
		get { return debugAutoRebuildInterval_; }
		// The clamp to 1..200 keeps the modulo in HandleAutoRebuild from dividing by zero.
		set { debugAutoRebuildInterval_ = Functions.Clamp(value, 1, 200); }
	}
	
	[DisplayName("Draw filled links"), Category("Debug")]
	[Editor("Gde.Editors.BooleanEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
		"System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	public bool DebugDrawFilledLinks
	{
		get { return debugDrawFilledLinks_; }
		set { debugDrawFilledLinks_ = value; }
	}

	[DisplayName("Draw ray tests"), Category("Debug")]
	[Editor("Gde.Editors.BooleanEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
		"System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	public bool DebugDrawRayTests
	{
		get { return debugDrawRayTests_; }
		set { debugDrawRayTests_ = value; }
	}

	[DisplayName("Enable warning: isolated nodes"), Category("Debug")]
	[Editor("Gde.Editors.BooleanEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
		"System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	public bool DebugEnableWarningIsolatedNodes
	{
		get { return debugEnableWarningIsolatedNodes_; }
		set { debugEnableWarningIsolatedNodes_ = value; }
	}

	[DisplayName("Search iterations"), Category("Debug")]
	public int DebugSearchNumOfIterations
	{
		get { return debugSearchNumOfIterations_; }
		set { debugSearchNumOfIterations_ = Functions.Max(1, value); }
	}

	[DisplayName("Start"), Category("Debug")]
	[TypeConverter(typeof(GameObjectNameConverter))]
	public string DebugStart
	{
		get { return debugStart_.TargetName; }
		// Rebinds at once and clears debug marks so colors from the old path disappear.
		set { debugStart_.TargetName = value; debugStart_.Bind( this ); ClearDebugInfo(); }
	}

	[DisplayName("Goal A"), Category("Debug")]
	[TypeConverter(typeof(GameObjectNameConverter))]
	public string DebugGoalA
	{
		get { return debugGoalA_.TargetName; }
		set { debugGoalA_.TargetName = value; debugGoalA_.Bind( this ); ClearDebugInfo(); }
	}

	[DisplayName("Goal B"), Category("Debug")]
	[TypeConverter(typeof(GameObjectNameConverter))]
	public string DebugGoalB
	{
		get { return debugGoalB_.TargetName; }
		set { debugGoalB_.TargetName = value; debugGoalB_.Bind( this ); ClearDebugInfo(); }
	}

	[DisplayName("Debug bot radius"), Category("Debug")]
	public float DebugBotRadius
	{
		get
		{
			return debugBotRadius_;
		}
		set
		{
			// Negative radii clamp to zero; error counts are refreshed only once a graph exists.
			debugBotRadius_ = Math.Max( value, 0.0f );
			if ( nodes_ != null ) { CheckForErrors(); }
		}
	}

	[DisplayName("Do debug search"), Category("Debug"), NonSerializable]
	[Editor("Gde.Editors.BooleanEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
		"System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	public bool DebugSearch
	{
		get
		{
			return debugSearch_;
		}
		set
		{
			debugSearch_ = value;
			// Setting either true or false runs a rebuild and a search.
			UpdateDebugSearch();
		}
	}

	[DisplayName("Debug search time"), Category("Debug"), NonSerializable]
	public float DebugSearchTime
	{
		get { return debugSearchTime_; }
	}
	#endregion

	#region "Overrides"
	protected override void OnLoad( LoadEventArgs e )
	{
		base.OnLoad( e );

		designMode_ = e.DesignMode;

		// Raw nodes loaded from data need their back reference to this system restored before use.
		foreach ( PathfinderNodeRaw n in lockedNodes_ ) { n.PfSystem = this; } //restore nodes system references (!)

		if ( !designMode_ && !isLocked_ ) { Console.WriteLine( "WARNING: [PathfinderSystem] Unlocked PathfinderSystem used in game!" ); }
	}

	protected override void OnStart( StartEventArgs e )
	{
		base.OnStart( e );

		// The graph is built at start, not during load.
		RebuildAll();
	}
	#endregion

	#region "BuildAll"
	[DisplayName("Rebuild all")]
	public void RebuildAll()
	{
		// Without a world there is nothing to collect, so the previous graph stays as it was.
		if ( GameWorld == null ) { return; }
		if ( GameWorld.GameObjects == null ) { return; }

		// New lists on every rebuild, so old links are dropped.
		nodes_ = new PathfinderNodeRawCollection();
		links_ = new List<PathfinderLink>();

		if ( isLocked_ ) {
			nodes_ = lockedNodes_;
		} else {
			foreach ( GameObject gameObject in GameWorld.GameObjects ) {
				PathfinderNode node = gameObject.Components.TryGetItemOfType<PathfinderNode>();
				if ( node == null ) { continue; }
				node.PfSystem = this;
				nodes_.Add( node.GetRawData() );
			}
		}

		// Runs before linking so every node starts this rebuild from cleared build data.
		foreach ( PathfinderNodeRaw n in nodes_ ) { n.ClearBuildedData(); }
		

		// Each unordered pair is tried once: nodeA is marked Builded after its inner loop and
		// later passes skip Builded nodes. With nodes P, Q and R, P tests Q and R, Q tests R, and
		// R tests none.
		foreach ( PathfinderNodeRaw nodeA in nodes_ )
		{
			// Nodes with no positive radius never get links, and are marked built so later passes
			// skip them.
			if ( nodeA.CompoundRadius <= 0.0f ) { nodeA.Builded = true; continue; }

			foreach ( PathfinderNodeRaw nodeB in nodes_ )
			{
				if ( nodeA == nodeB ) { continue; }
				if ( nodeB.Builded ) { continue; }

				Vector3 nodeAPos = nodeA.GetTestPosition();
				Vector3 nodeBPos = nodeB.GetTestPosition();

				if ( nodeB.CompoundRadius <= 0.0f ) { continue; }

				Vector3 aToB = nodeBPos - nodeAPos;
				float aToBLength = aToB.Length;

				// Example: centers 250 apart with radii 30 and 40 leave a gap of 180, which is
				// within the default 200, so the pair goes on to ray tests.
				aToBLength -= nodeA.CompoundRadius + nodeB.CompoundRadius;
				if ( aToBLength > maxLinkLength_ ) { continue; }

				//zero ray-test:
				{
					ContactPoint contact;
					GameObject foundObject = null;
					// Cheap center-to-center cast first; any hit rejects the pair before the wider
					// corridor sweep.
					foundObject = GameWorld.PhysicsRayCaster.Cast(nodeAPos, nodeBPos,
						(CollisionCategories)( ElrelinCollisionCategories.Wall | ElrelinCollisionCategories.Powerup ), (CollisionCategories)raycastsCollisionMask_, out contact);
					if ( foundObject != null ) { continue; }
				}

				Vector3 sideStartR, sideEndR, sideStartL, sideEndL;
				PathfinderLink.CalculateSideVectors( nodeA, nodeB, out sideStartR, out sideEndR, out sideStartL, out sideEndL );

				// Sweeps rays across the full corridor width; a single hit rejects the link.
				bool testHasObstacles = TestByRayCastFromSideToSide( sideStartR, sideEndR, sideStartL, sideEndL );

				if ( testHasObstacles ) { continue; }

				PathfinderLink link = new PathfinderLink();
				link.NodeStart = nodeA;
				link.NodeEnd = nodeB;
				link.Rebuild();

				links_.Add( link );

				// Both ends hold the link, so A* can cross it in either direction.
				nodeA.AddLink( link );
				nodeB.AddLink( link );
			}

			nodeA.Builded = true;
		}

		// Counts run on the new graph, then stale debug marks are cleared and debug binders are
		// refreshed.
		CheckForErrors();

		ClearDebugInfo();

		BindDebugNodes();
	}

	/// <summary>
	/// Casts parallel rays, each from a point on the start edge (right to left) to the matching
	/// point on the end edge. With 20 rays, s runs 0, 1/19, ... 1, covering both side lines.
	/// Returns true at the first hit.
	/// </summary>
	bool TestByRayCastFromSideToSide( Vector3 sideStartR, Vector3 sideEndR, Vector3 sideStartL, Vector3 sideEndL )
	{
		GameObject foundObject = null;
		ContactPoint contact;

		for ( int i = 0; i < NumOfAdditionalRayTestsPerLink; ++i )
		{
			// The float division spreads the fractions evenly from 0 to 1.
			float s = (float)i / (float)( NumOfAdditionalRayTestsPerLink - 1);

			Vector3 p0 = Vector3.Zero;
			Vector3 p1 = Vector3.Zero;
			p0.X = Functions.Lerp( sideStartR.X, sideStartL.X, s ); p0.Y = Functions.Lerp( sideStartR.Y, sideStartL.Y, s ); p0.Z = Functions.Lerp( sideStartR.Z, sideStartL.Z, s );
			p1.X = Functions.Lerp( sideEndR.X, sideEndL.X, s ); p1.Y = Functions.Lerp( sideEndR.Y, sideEndL.Y, s ); p1.Z = Functions.Lerp( sideEndR.Z, sideEndL.Z, s );

			foundObject = GameWorld.PhysicsRayCaster.Cast(p0, p1,
				(CollisionCategories)( ElrelinCollisionCategories.Wall | ElrelinCollisionCategories.Powerup ), (CollisionCategories)raycastsCollisionMask_, out contact);

			if ( foundObject != null ) { return true; }
		}

		return false;
	}
	#endregion

	#region "Helper methods"
	internal void BindDebugNodes()
	{
		debugStart_.Bind( this );
		debugGoalA_.Bind( this );
		debugGoalB_.Bind( this );
	}

	[DisplayName("Do debug search")]
	public void UpdateDebugSearch()
	{
		// Rebuilding first means the search sees the current graph, and old path marks are
		// cleared.
		RebuildAll();

		// Any unbound target aborts the search and keeps the previous search time.
		if ( debugStart_.Target == null ) { return; }
		if ( debugGoalA_.Target == null ) { return; }
		if ( debugGoalB_.Target == null ) { return; }

		Stopwatch stopwatch = Stopwatch.StartNew();

		List<PathfinderNodeRaw> path = null;
		// Only the last path is kept; the goal list and raw data lookups are rebuilt inside each
		// timed iteration.
		for ( int i = 0; i < debugSearchNumOfIterations_; ++i )
		{
			List<PathfinderNodeRaw> goals = new List<PathfinderNodeRaw>();
			goals.Add( debugGoalA_.Target.GetRawData() );
			goals.Add( debugGoalB_.Target.GetRawData() );
			path = AStarSearch( debugStart_.Target.GetRawData(), goals, debugBotRadius_, null );
		}

		stopwatch.Stop();

		// Total milliseconds over all iterations, not per iteration.
		debugSearchTime_ = (float)stopwatch.Elapsed.TotalMilliseconds;

		if ( path != null ) { foreach ( PathfinderNodeRaw node in path ) { node.DebugPathInfo = PathfinderNodeRaw.DebugNodeType.Path; } }
	}

	void ClearDebugInfo()
	{
		// Nothing to clear before the first rebuild.
		if ( nodes_ == null ) { return; }
		foreach ( PathfinderNodeRaw node in nodes_ ) { node.DebugPathInfo = PathfinderNodeRaw.DebugNodeType.Default; node.ClearSearchData(); }
	}
	#endregion

	#region "Errors"
	void CheckForErrors()
	{
		// Without a graph the counts keep their old values.
		if ( nodes_ == null ) { Console.WriteLine( "WARNING: [Pathfinder] no nodes." ); return; }

		debugNumOfErrorNodes_       = 0;
		debugNumOfTooLargeNodes_    = 0;
		debugNumOfTooSmallNodes_    = 0;
		foreach ( PathfinderNodeRaw node in nodes_ )
		{
			if ( node.IsErrorNode() )
			{
				debugNumOfErrorNodes_++;
				// In the game every isolated node warns; in the editor only when the debug option
				// is on.
				if ( !designMode_ || DebugEnableWarningIsolatedNodes ) { Console.WriteLine( "WARNING: [Pathfinder] isolated node found!: " + node.EditableNodeName ); }
			}
			if ( node.IsNodeTooLarge() ) { debugNumOfTooLargeNodes_++; }
			if ( node.IsNodeTooSmall() ) { debugNumOfTooSmallNodes_++; }
		}
	}
	#endregion

	#region "Search"
	/// <summary>
	/// Needs nodes_ and links_ from RebuildAll. Returns the path from goal back to start, or null
	/// when no goal is reachable. Search flags live on the shared nodes, so each call resets them
	/// first.
	/// </summary>
	internal List<PathfinderNodeRaw> AStarSearch( PathfinderNodeRaw nodeStart, List<PathfinderNodeRaw> goals, float botRadius, PathfinderUser searcher )
	{
		foreach ( PathfinderNodeRaw node in nodes_ ) { node.ClearSearchData(); }
		// Goals are marked after clearing so this flag survives.
		foreach ( PathfinderNodeRaw node in goals ) { node.IsGoal = true; }
		// Filters out nodes too narrow for this bot. The start node is opened below, so it is
		// searched from even if this filter closed it.
		foreach ( PathfinderNodeRaw node in nodes_ ) { if ( node.CompoundRadius < botRadius + BOT_TO_NODE_SKIN ) { node.State = PathfinderNodeRaw.NodeState.Closed; } }
		// Link costs depend on the searcher; the debug search passes null.
		foreach ( PathfinderLink link in links_ ) { link.RecalculateLinkCost( searcher ); }

		{
			List<PathfinderNodeRaw> openset = new List<PathfinderNodeRaw>( DefaultOpensetCapacity );

			openset.Add( nodeStart );
			nodeStart.State = PathfinderNodeRaw.NodeState.Opened;
			nodeStart.CostFromStart = 0.0f;
			nodeStart.TotalCost = nodeStart.CostFromStart + nodeStart.HeuristicCostEstimate( goals );

			while ( openset.Count > 0 )
			{
				PathfinderNodeRaw current = FindOpenStateWithLowestTotalCost( openset );

				// Testing for a goal when a node is popped, not when it is pushed, means the
				// returned goal had the lowest total cost among open nodes.
				if ( current.IsGoal )
				{
					return ReconstructPath( nodeStart, current );
				}

				// Closed nodes are never reopened by the neighbor loop.
				openset.Remove( current );
				current.State = PathfinderNodeRaw.NodeState.Closed;

				List<PathfinderLink> links = current.GetLinks();
				foreach ( PathfinderLink link in links )
				{
					PathfinderNodeRaw opposite = link.GetOppositeNode( current );
					if ( opposite.IsClosed ) { continue; }

					float tentativeCost = current.CostFromStart + link.LinkCost;

					// A node is taken when it is not yet open or when a cheaper route appears.
					// Example: opposite costs 10 from start, while current costs 4 and the link 5,
					// so 9 wins and CameFrom is rewired.
					if ( !opposite.IsOpened || tentativeCost < opposite.CostFromStart )
					{
						openset.Add( opposite );
						opposite.State = PathfinderNodeRaw.NodeState.Opened;
						opposite.CameFrom = current;
						opposite.CostFromStart = tentativeCost;
						opposite.TotalCost = opposite.CostFromStart + opposite.HeuristicCostEstimate( goals );
					}
				}
			}

			// The open set ran dry without popping any goal.
			return null; //not found
		}
	}

	/// <summary>
	/// Linear scan of a non-empty list; on ties the earliest node wins, since equal costs are
	/// skipped.
	/// </summary>
	PathfinderNodeRaw FindOpenStateWithLowestTotalCost( List<PathfinderNodeRaw> openset )
	{
		PathfinderNodeRaw lowest = openset[ 0 ];
		float compareFactor = lowest.TotalCost;
		foreach ( PathfinderNodeRaw node in openset )
		{
			if ( compareFactor <= node.TotalCost ) { continue; }
			lowest = node;
			compareFactor = lowest.TotalCost;
		}

		return lowest;
	}	

	/// <summary>
	/// Follows CameFrom from the goal until a node has none, so the list runs goal first.
	/// </summary>
	List<PathfinderNodeRaw> ReconstructPath( PathfinderNodeRaw start, PathfinderNodeRaw goal )
	{
		List<PathfinderNodeRaw> path = new List<PathfinderNodeRaw>();
		for ( PathfinderNodeRaw test = goal; test != null; test = test.CameFrom ) { path.Add( test ); }

		return path;
	}
	#endregion

	#region "Debug Drawing"
	/// <summary>
	/// Each helper draw also advances the auto-rebuild frame counter.
	/// </summary>
	protected override void OnDrawHelper( DebugDrawEventArgs e )
	{
		base.OnDrawHelper( e );

		DebugDrawPathfinder( e, false );
		HandleAutoRebuild();
	}

	internal void DebugDrawPathfinder( DebugDrawEventArgs e, bool handleAutoRebuild )
	{
		// Drawn in the editor, or in game only when the pathfinder debug category is active.
		if ( designMode_ || Engine.Framework.Debug.Category == GlobalConfig.DEBUG_CATEGORY_PATHFINDER )
		{
			if ( nodes_ != null ) { foreach ( PathfinderNodeRaw node in nodes_ ) { node.DrawHelper( e, false, handleAutoRebuild, designMode_ ); } }
			if ( links_ != null ) { foreach ( PathfinderLink link in links_ ) { link.DrawHelper( e, this ); } }
		}
	}

	/// <summary>
	/// Compares against the editable component; raw nodes with no editable node never match.
	/// </summary>
	internal bool IsDebugStart( PathfinderNodeRaw node )
	{
		if ( node.GetEditableNode() == null ) { return false; }
		if ( debugStart_.Target == node.GetEditableNode() ) { return true; }
		return false;
	}

	internal bool IsDebugGoalA( PathfinderNodeRaw node )
	{
		if ( node.GetEditableNode() == null ) { return false; }
		if ( debugGoalA_.Target == node.GetEditableNode() ) { return true; }
		return false;
	}

	internal bool IsDebugGoalB( PathfinderNodeRaw node )
	{
		if ( node.GetEditableNode() == null ) { return false; }
		if ( debugGoalB_.Target == node.GetEditableNode() ) { return true; }
		return false;
	}
	#endregion

	#region "Find methods"
	/// <summary>
	/// Returns at once any non-error node whose border contains the lifted position. Otherwise, a
	/// link whose area contains the position supplies its nearer end node, and that wins over the
	/// closest node found by border distance. Returns null when neither pass finds anything.
	/// </summary>
	internal PathfinderNodeRaw FindClosestNodeForUser( PathfinderUser user )
	{
		Vector3 testPos = user.GameObject.Position + ObstaclesTestOffset;

		PathfinderNodeRaw closestNode = null;
		// Large starting value so the first real distance replaces it.
		float closestNodeDistance = 1000000000.0f;
		foreach ( PathfinderNodeRaw node in nodes_ )
		{
			if ( node.IsErrorNode() ) { continue; }

			float distance = node.CalculateDistanceToBorder( testPos );
			if ( distance <= 0.0f ) { return node; }

			if ( closestNodeDistance > distance )
			{
				closestNodeDistance = distance;
				closestNode = node;
			}
		}

		PathfinderNodeRaw closestNodeLink = null;
		float closestNodeLinkDistance = 1000000000.0f;
		foreach ( PathfinderLink link in links_ )
		{
			if ( !link.IsPositionOnLink( testPos ) ) { continue; }

			{
				float distance = link.NodeStart.CalculateDistanceToBorder( testPos );
				if ( closestNodeLinkDistance > distance ) 
				{
					closestNodeLinkDistance = distance;
					closestNodeLink = link.NodeStart;
				}
			}

			{
				float distance = link.NodeEnd.CalculateDistanceToBorder( testPos );
				if ( closestNodeLinkDistance > distance ) 
				{
					closestNodeLinkDistance = distance;
					closestNodeLink = link.NodeEnd;
				}
			}
		}

		if ( closestNodeLink != null ) { return closestNodeLink; }

		return closestNode;
	}
	#endregion

	#region "Auto rebuild"
	/// <summary>
	/// Written by CheckForErrors and read by the Information properties.
	/// </summary>
	int debugNumOfErrorNodes_       = 0;
	int debugNumOfTooLargeNodes_    = 0;
	int debugNumOfTooSmallNodes_    = 0;

	internal void HandleAutoRebuild()
	{
		// Auto rebuild happens only in the editor, only when enabled and only while unlocked.
		if ( !designMode_ ) { return; }
		if ( !DebugAutoRebuild ) { return; }
		if ( isLocked_ ) { return; }

		debugAutoRebuildFramesCounter_++;
		// Example: with an interval of 30, rebuilds happen on the 30th, 60th and later calls.
		if ( ( debugAutoRebuildFramesCounter_ % debugAutoRebuildInterval_ ) != 0 ) { return; }

		RebuildAll();
	}
	#endregion

	#region "Locking"
	/// <summary>
	/// Editor only, and calling it again while locked does nothing. Components are gathered first,
	/// so the world collection is not changed while it is being enumerated.
	/// </summary>
	public void Lock()
	{
		if ( !designMode_ ) { return; }
		if ( isLocked_ ) { return; }

		isLocked_ = true;

		List<PathfinderNode> nodesNodes = new List<PathfinderNode>();
		foreach ( GameObject gameObject in GameWorld.GameObjects )
		{
			PathfinderNode node = gameObject.Components.TryGetItemOfType<PathfinderNode>();
			if ( node == null ) { continue; }
			nodesNodes.Add( node );
		}

		lockedNodes_.Clear();
		foreach ( PathfinderNode node in nodesNodes )
		{
			// The position is saved before taking the raw data.
			node.SavePosition();
			PathfinderNodeRaw raw = node.GetRawData();
			// Detaches the raw data from the component that is about to be removed.
			raw.SetEditableNode( null );
			lockedNodes_.Add( raw );
			GameWorld.GameObjects.Remove( node.GameObject );
		}

		// With isLocked_ set, the rebuild uses lockedNodes_.
		RebuildAll();
	}

	/// <summary>
	/// Recreates one game object per stored node, named with its list index and grouped as
	/// pathfinder.
	/// </summary>
	public void Unlock()
	{
		if ( !designMode_ ) { return; }
		if ( !isLocked_ ) { return; }

		for ( int i = 0; i < lockedNodes_.Count; ++i )
		{
			PathfinderNodeRaw raw = lockedNodes_[ i ];
			PathfinderNode node = new PathfinderNode();
			node.SetRawData( raw );
			GameObject nodeObject = new GameObject( "pf_node_" + i, node );
			nodeObject.GroupName = "pathfinder";
			GameWorld.GameObjects.Add( nodeObject );

			// Restores the position after the object is added to the world.
			raw.LoadPosition();
		}

		// Unlocks and empties the store before rebuilding, so RebuildAll collects the new
		// components.
		isLocked_ = false;
		lockedNodes_.Clear();

		RebuildAll();
	}
	#endregion
}
//==============================================================================================================
}
