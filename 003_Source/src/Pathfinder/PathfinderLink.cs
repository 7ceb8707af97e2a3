/*
 * Models one edge of a pathfinding graph between two nodes as a strip whose width at each end
 * comes from that node's CompoundRadius. Rebuild caches the strip's corner points, their
 * ground-plane copies and the center distance. IsPositionOnLink, the debug drawing and
 * RecalculateLinkCost all read those caches, so Rebuild must run after the nodes are assigned or
 * moved. RecalculateLinkCost turns the cached distance into a per-searcher cost that LinkCost
 * exposes.
 */
#region Using directives

using System;

using EngineMath = Engine.Math;
using Engine.ObjectSystem;
using Engine.Framework;
using Engine.Imaging;
using Engine.Graphics;
using GartaLix.ObjectSystem.Utils;

#endregion

namespace GartaLix.ObjectSystem.Pathfinder
{
    [SerializableType]
	public class PathfinderLink
	{
        private PathfinderNodeRaw start_ = null;
        private PathfinderNodeRaw end_ = null;

        public PathfinderNodeRaw NodeStart 
        { 
            get { return start_; }
            set { start_ = value; }
        }

        public PathfinderNodeRaw NodeEnd
        {
            get { return end_; }
            set { end_ = value; }
        }

        /// <summary>
        /// Both nodes must be set. The side corners are computed in 3D and then flattened to X and
        /// Z for the point-in-triangle tests.
        /// </summary>
        public void Rebuild()
        {
            CalculateSideVectors(start_, end_, out sideStartR_, out sideEndR_, out sideStartL_, out sideEndL_);

            side2dStartR_ = new EngineMath.Vector2(sideStartR_.X, sideStartR_.Z);
            side2dEndR_ = new EngineMath.Vector2(sideEndR_.X, sideEndR_.Z);
            side2dStartL_ = new EngineMath.Vector2(sideStartL_.X, sideStartL_.Z);
            side2dEndL_ = new EngineMath.Vector2(sideEndL_.X, sideEndL_.Z);

            EngineMath.Vector3 direction = end_.GetTestPosition() - start_.GetTestPosition();
            // This is the straight center distance between the two test positions and the base for
            // the link cost.
            distance_ = direction.Length;
        }

        public static void CalculateSideVectors(PathfinderNodeRaw start, PathfinderNodeRaw end, 
            out EngineMath.Vector3 sideStartR, out EngineMath.Vector3 sideEndR, 
            out EngineMath.Vector3 sideStartL, out EngineMath.Vector3 sideEndL)
        {
            EngineMath.Vector3 pointA = start.GetTestPosition();
            EngineMath.Vector3 pointB = end.GetTestPosition();

            float radiusA = start.CompoundRadius;
            float radiusB = end.CompoundRadius;

            //calc right side
            sideStartR = pointB - pointA;
            // Each side vector starts as the unit direction from A to B. It is turned a quarter
            // turn about Y so it lies across the link, scaled by that end's radius and moved to
            // that end's position. For example, A at the origin, B at (10,0,0) and radii 1 and 2
            // give corners 1 unit off A and 2 units off B.
            sideStartR.Normalize();
            sideStartR.Rotate(EngineMath.Axis.Y, EngineMath.Functions.HalfPi);
            sideStartR = sideStartR * radiusA;
            sideStartR = sideStartR + start.GetTestPosition();

            sideEndR = pointB - pointA;
            sideEndR.Normalize();
            sideEndR.Rotate(EngineMath.Axis.Y, EngineMath.Functions.HalfPi);
            sideEndR = sideEndR * radiusB;
            sideEndR = sideEndR + end.GetTestPosition();

            //calc left side
            sideStartL = pointB - pointA;
            sideStartL.Normalize();
            // The opposite rotation puts the left corners on the other side of the center line,
            // mirroring the right ones.
            sideStartL.Rotate(EngineMath.Axis.Y, -EngineMath.Functions.HalfPi);
            sideStartL = sideStartL * radiusA;
            sideStartL = sideStartL + start.GetTestPosition();

            sideEndL = pointB - pointA;
            sideEndL.Normalize();
            sideEndL.Rotate(EngineMath.Axis.Y, -EngineMath.Functions.HalfPi);
            sideEndL = sideEndL * radiusB;
            sideEndL = sideEndL + end.GetTestPosition();
        }

        public void DrawHelper(DebugDrawEventArgs e, PathfinderSystem pathfinderSystem)
        {
            // Nothing is drawn without a system, since the colors and draw flags come from it.
            if (pathfinderSystem == null)
                return;

            //draw a center line
            EngineMath.Vector3 source = start_.GetTestPosition();
            EngineMath.Vector3 target = end_.GetTestPosition();
            e.DebugDrawer.DrawLine(source, target, pathfinderSystem.IsLocked ? PathfinderSystem.HelpersLinksLinesColorLocked : PathfinderSystem.HelpersLinksLinesColorEditable);

            //draw filled (triangle) link
            if (pathfinderSystem.DebugDrawFilledLinks)
            {
                Color4 linesColor = pathfinderSystem.IsLocked ? PathfinderSystem.HelpersLinksLinesColorLocked : PathfinderSystem.HelpersLinksLinesColorEditable;
                Color4 fillColor = pathfinderSystem.IsLocked ? PathfinderSystem.HelpersLinksColorLocked : PathfinderSystem.HelpersLinksColorEditable;
                // A link whose two nodes both carry non-default debug path info is drawn in path
                // colors.
                if ((start_.DebugPathInfo != PathfinderNodeRaw.DebugNodeType.Default) && (end_.DebugPathInfo != PathfinderNodeRaw.DebugNodeType.Default))
                {
                    linesColor = PathfinderSystem.HelpersLinksLinesPathColor;
                    fillColor = PathfinderSystem.HelpersPathColorPath;
                }

                // In ray-test mode the fan of test lines replaces the two edge lines; the fill is
                // drawn in both modes.
                if (pathfinderSystem.DebugDrawRayTests)
                {
                    DebugDrawAdditionalLines(e, linesColor);
                }
                else
                {
                    e.DebugDrawer.DrawLine(sideStartR_, sideEndR_, linesColor);
                    e.DebugDrawer.DrawLine(sideStartL_, sideEndL_, linesColor);
                }

                // The corner order of right start, right end, left end, left start walks around
                // the outline of the strip.
                RenderableQuad quad = new RenderableQuad(sideStartR_, sideEndR_, sideEndL_, sideStartL_);
                quad.Render(fillColor, Engine.Imaging.BlendMode.Alpha);
            }
        }

        private void DebugDrawAdditionalLines(DebugDrawEventArgs e, Color4 linesColor)
        {
            //draw additional lines
            for (int index = 0; index < PathfinderSystem.NumOfAdditionalRayTestsPerLink; index++)
            {
                // Spreads the lines evenly from the right edge at 0 to the left edge at 1. With
                // five tests the fractions are 0, 0.25, 0.5, 0.75 and 1.
                float percentage = (float) index / (float) (PathfinderSystem.NumOfAdditionalRayTestsPerLink - 1);
                EngineMath.Vector3 sourcePosition = EngineMath.Vector3.Zero;
                EngineMath.Vector3 targetPosition = EngineMath.Vector3.Zero;

                sourcePosition.X = EngineMath.Functions.Lerp(sideStartR_.X, sideStartL_.X, percentage);
                sourcePosition.Y = EngineMath.Functions.Lerp(sideStartR_.Y, sideStartL_.Y, percentage);
                sourcePosition.Z = EngineMath.Functions.Lerp(sideStartR_.Z, sideStartL_.Z, percentage);

                targetPosition.X = EngineMath.Functions.Lerp(sideEndR_.X, sideEndL_.X, percentage);
                targetPosition.Y = EngineMath.Functions.Lerp(sideEndR_.Y, sideEndL_.Y, percentage);
                targetPosition.Z = EngineMath.Functions.Lerp(sideEndR_.Z, sideEndL_.Z, percentage);

                e.DebugDrawer.DrawLine(sourcePosition, targetPosition, linesColor);
            }
        }

        internal PathfinderNodeRaw GetOppositeNode(PathfinderNodeRaw node)
        {
            // Returns the other end of the link, or null when the node is at neither end.
            if (node == this.start_)
                return this.end_;

            if (node == this.end_)
                return this.start_;

            return null;
        }

        /// <summary>
        /// Corner cache written by Rebuild; all four corners stay at zero until Rebuild runs.
        /// </summary>
        private EngineMath.Vector3 sideStartR_ = EngineMath.Vector3.Zero;
        private EngineMath.Vector3 sideEndR_ = EngineMath.Vector3.Zero;
        private EngineMath.Vector3 sideStartL_ = EngineMath.Vector3.Zero;
        private EngineMath.Vector3 sideEndL_ = EngineMath.Vector3.Zero;
        /// <summary>
        /// Ground-plane copies of the corners, used by IsPositionOnLink.
        /// </summary>
        private EngineMath.Vector2 side2dStartR_ = EngineMath.Vector2.Zero;
        private EngineMath.Vector2 side2dEndR_ = EngineMath.Vector2.Zero;
        private EngineMath.Vector2 side2dStartL_ = EngineMath.Vector2.Zero;
        private EngineMath.Vector2 side2dEndL_ = EngineMath.Vector2.Zero;

        private float distance_ = 0f;

        private float linkCost_ = 0f; //modified distance

        [NonSerializable]
        [System.ComponentModel.Browsable(false)]
        internal float LinkCost { get { return linkCost_; } }

        internal void RecalculateLinkCost(PathfinderUser searcher)
        {
            // Starts from the cached distance and, when there is a searcher, adds both nodes'
            // modifiers. For example, distance 8 with modifiers 2 and 0.5 gives 10.5, and a null
            // searcher leaves 8.
            linkCost_ = distance_;
            if (searcher != null)
            {
                linkCost_ += NodeStart.CalculateCostModifier(searcher);
                linkCost_ += NodeEnd.CalculateCostModifier(searcher);
            }
        }

        internal bool IsPositionOnLink(EngineMath.Vector3 position)
        {
            // The strip is split along the diagonal from left start to right end into two
            // triangles. Only X and Z are tested, so height is ignored.
            if (Helpers.IsPointInTriangle(side2dStartL_, side2dEndL_, side2dEndR_, new EngineMath.Vector2(position.X, position.Z)))
                return true;

            if (Helpers.IsPointInTriangle(side2dStartL_, side2dEndR_, side2dStartR_, new EngineMath.Vector2(position.X, position.Z)))
                return true;

            return false;
        }
	}
}
