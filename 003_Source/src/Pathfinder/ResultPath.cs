/*
 * Stores a pathfinder result as a list of elements, each holding its node, the neighbouring nodes
 * and a unit movement direction. Initialize builds the list from a node list that it reverses in
 * place, rejecting paths with fewer than two nodes, and IsValid reports whether anything was
 * built. Movement code can then find the nearest node in the horizontal plane, project a position
 * onto the segments around an element, test arrival at the last node and sum the path length.
 */
using System;
using System.Collections.Generic;
using Engine;
using Engine.ObjectSystem;
using Engine.Math;
using Engine.Framework;
using Engine.Imaging;

namespace GartaLix.ObjectSystem.Pathfinder
{
public class ResultPath
{
	//**************************************************************************
	public List<ResultPathElem> InternalPath { get { return internalPath_; } }

	//**************************************************************************
	public ResultPath Clone()
	{
		// Elements are structs, so each Add copies them, but the PathfinderNodeRaw objects they
		// point to are shared with the source path.
		var result = new ResultPath();

		result.internalPath_ = new List<ResultPathElem>();
		foreach( var item in internalPath_ )
		{
			result.internalPath_.Add(item);
		}

		return result;
	}

	//**************************************************************************
	public void Initialize(List<PathfinderNodeRaw> pathList)
	{
		// The old path is dropped first, so input that is too short leaves the path empty and
		// IsValid returns false.
		ClearPath();
		
		int count = pathList.Count;

		//uznano, ze sciezke z jednego punktu (samej sobie) nalezy traktowac jako nieprawidlowa
		if( count < 2 ) 
		{
			return;
		}

		// This reverses the caller's list in place; the last node given becomes the first path
		// element.
		pathList.Reverse();
		
		for( int i = 0; i < count; i++ )
		{
			var resultElem = new ResultPathElem();
			resultElem.Current = pathList[i];
			// The first element has no Prev and the last has no Next; for nodes A, B, C after
			// reversal, B gets Prev A and Next C.
			resultElem.Prev = i > 0 ? pathList[i-1] : null;
			resultElem.Next = i < count - 1 ? pathList[i+1] : null;
			
			if( resultElem.Next != null )
			{
				// Points from this node toward the next and is scaled to unit length.
				resultElem.MovementDir = resultElem.Next.GetTestPosition() - resultElem.Current.GetTestPosition();
				resultElem.MovementDir.Normalize();
			}
			else
			{
				//last movement dir in whole unit movement
				int ipCount = internalPath_.Count;
				// The final element reuses the direction of the element before it, which always
				// exists because count is at least 2.
				if( ipCount > 0 )
				{
					resultElem.MovementDir = internalPath_[ipCount-1].MovementDir;
				}
			}
			
			internalPath_.Add( resultElem );
		}
		
	}


	//**************************************************************************
	public bool IsValid()
	{
		if( internalPath_.Count == 0 ) return false;
		
		return true;
	}

	//**************************************************************************
	public void ClearPath()
	{		
		internalPath_.Clear();
	}
	

	//**************************************************************************
	public bool FindClosestElem(out ResultPathElem closestElemOut, Vector3 pos)
	{
		if( internalPath_.Count == 0 )
		{
			closestElemOut = ResultPathElem.Empty;
			return false;
		}

		// The starting bound is 1e8 in squared units, so nodes more than 10000 units away
		// horizontally are never picked and the method returns false.
		float closestSqDist = 100000000.0f;

		ResultPathElem closestResultElem = ResultPathElem.Empty;
		bool bFound = false;

		foreach( var resultElem in internalPath_ )
		{
			Vector3 distVector = resultElem.Current.GetTestPosition() - pos;
			// Height is ignored, so nodes are compared by distance in the XZ plane.
			distVector.Y = 0;
			// The strict comparison keeps the earliest node when distances tie.
			if( closestSqDist > distVector.LengthSquared )
			{
				closestSqDist = distVector.LengthSquared;
				closestResultElem = resultElem;
				bFound = true;
			}

		}

		closestElemOut = closestResultElem;
		return bFound;
	}
	
	//**************************************************************************
	internal Vector3 FindPositionOnPath(ResultPathElem currElem, Vector3 userPosition)
	{
		PathfinderNodeRaw current = currElem.Current;
		PathfinderNodeRaw prev = currElem.Prev;
		PathfinderNodeRaw next = currElem.Next;

		// The candidates are the node itself and its projections onto the incoming and outgoing
		// segments; the nearest one in full 3D distance wins.
		Vector3 closestPointOnPath = current.GetTestPosition();
		float closestSqLength = ( closestPointOnPath - userPosition ).LengthSquared;
		
		if( prev != null )
		{
			Vector3 pointOnSegment = CalculatePositionOnSegment(prev.GetTestPosition(), current.GetTestPosition(), userPosition);
			float sqLength = ( pointOnSegment - userPosition ).LengthSquared;
			if( closestSqLength > sqLength )
			{
				closestPointOnPath = pointOnSegment;
				closestSqLength = ( closestPointOnPath - userPosition ).LengthSquared;
			}
		}
		
		if( next != null )
		{
			Vector3 pointOnSegment = CalculatePositionOnSegment(current.GetTestPosition(), next.GetTestPosition(), userPosition);
			float sqLength = ( pointOnSegment - userPosition ).LengthSquared;
			if( closestSqLength > sqLength )
			{
				closestPointOnPath = pointOnSegment;
				closestSqLength = ( closestPointOnPath - userPosition ).LengthSquared;
			}
		}
		
		return closestPointOnPath;
	}
	
	//**************************************************************************
	private Vector3 CalculatePositionOnSegment(Vector3 segmentStart, Vector3 segmentEnd, Vector3 posToProject)
	{
		Vector3 v = segmentEnd - segmentStart;
		Vector3 w = posToProject - segmentStart;
		
		float c1 = Vector3.Dot(w,v);
		// The projection lies before the start, or the segment has zero length (which makes c1
		// zero), so the start is returned and c2 is never used as a divisor.
		if ( c1 <= 0 )
		{
			return segmentStart;
		}
		
		float c2 = Vector3.Dot(v,v);
		
		// The projection lies beyond the end, so it is clamped to segmentEnd.
		if ( c2 <= c1 )
		{
			return segmentEnd;
		}
		
		// For example, start (0,0,0), end (4,0,0) and position (1,0,3) give c1=4, c2=16, b=0.25
		// and a result of (1,0,0).
		float b = c1 / c2;
		Vector3 Pb = segmentStart + b * v;
		return Pb;
	}

	//**************************************************************************
	internal void DrawHelper(DebugDrawEventArgs e, Vector3 offset)
	{
		foreach( var resultElem in internalPath_ )
		{
			if( resultElem.Prev != null )
			{
				// Draws one line per segment, from each element that has a Prev.
				e.DebugDrawer.DrawLine( resultElem.Prev.GetTestPosition(), resultElem.Current.GetTestPosition(), new Color4(1.0f, 0.7f, 0.0f, 1.0f) ); 
			}
		}
	}

	//**************************************************************************
	internal bool CheckEndPosition(Vector3 userPosition)
	{
		if( internalPath_.Count == 0 ) 
		{ 
			return false; 
		}
		
		// Only the last element's node is tested, through its flat approach-radius check.
		return internalPath_[ internalPath_.Count - 1 ].Current.TestApproachRadiusFlat( userPosition );
		
	}
	
	//**************************************************************************
	internal float GetTotalLength()
	{
		float length = 0.0f;
		
		// Starts at 1 because element 0 has no Prev; nodes (0,0,0), (3,0,0), (3,0,4) give 3 + 4 =
		// 7.
		for( int i = 1; i < InternalPath.Count; i++ )
		{
			var elem = InternalPath[i];
			PathfinderNodeRaw prev = elem.Prev;
			PathfinderNodeRaw curr = elem.Current;
			Vector3 segDir = ( curr.GetTestPosition() - prev.GetTestPosition() );
			length += segDir.Length;
		}
		
		return length;
	}
	
	//**************************************************************************
	public struct ResultPathElem
	{
		/// <summary>
		/// The default value, with all node references null and a zero MovementDir, returned when
		/// no element is found.
		/// </summary>
		public static readonly ResultPathElem Empty;

		public PathfinderNodeRaw Current;
		public PathfinderNodeRaw Prev;
		public PathfinderNodeRaw Next;

		public Vector3 MovementDir;
	}

	List<ResultPathElem> internalPath_ = new List<ResultPathElem>();
}
}
