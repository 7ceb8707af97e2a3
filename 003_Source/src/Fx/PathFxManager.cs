/*
 * Keeps a fixed pool of PathFx objects built up front and hands out a free one for each
 * ResultPath. Init must run first, because it creates the list that BindPath, Update and Paths
 * read. An entry counts as free while its Taken flag is false. Update advances only taken entries,
 * and the debug drawer marks their current positions.
 */
using System.Collections.Generic;
using GartaLix.ObjectSystem.Pathfinder;
using GartaLix.ObjectSystem;
using Engine.ObjectSystem;
using Engine.Math;
using Engine.Framework;
using Engine.Imaging;

namespace GartaLix.ObjectSystem.Fx
{
    public class PathFxManager
    {
        List<PathFx> fxPaths_;
        LevelManager levelMgr_;

        public List<PathFx> Paths
        {
            get { return fxPaths_; }
        }

        public PathFxManager()
        {
        }

        /// <summary>
        /// Replaces any earlier pool. Capacity is the most paths bound at once: with capacity 8 and
        /// all 8 taken, BindPath returns null.
        /// </summary>
        public void Init(int capacity, LevelManager lvlMgr)
        {
            levelMgr_ = lvlMgr;

            fxPaths_ = new List<PathFx>();
            for (int i = 0; i < capacity; i++)
            {
                fxPaths_.Add(new PathFx(levelMgr_));
            }
        }

        /// <summary>
        /// Linear scan for the first untaken entry. Offsets are cleared so values from a previous
        /// use don't carry over.
        /// </summary>
        public PathFx BindPath(ResultPath path)
        {
            foreach (PathFx fx in fxPaths_)
            {
                if (!fx.Taken)
                {
                    fx.SetCurrentPath(path);
                    fx.ClearOffsets();
                    return fx;
                }
            }

            return null;
        }

        /// <summary>
        /// Fails silently: when no entry is free, no offsets are generated and the caller gets
        /// nothing back.
        /// </summary>
        public void BindPathWithOffset(ResultPath path, int offsets, float maxOffsetX, float maxOffsetZ)
        {
            PathFx pathFx = BindPath(path);
            if (pathFx != null)
            {
                pathFx.GenerateOffsetsByVector(offsets, maxOffsetX, maxOffsetZ);
            }
        }

        public void Update(float timeStep)
        {
            foreach (PathFx fx in fxPaths_)
            {
                if (fx.Taken)
                {
                    fx.Update(timeStep);                  
                }
            }
        }

        #region DEBUG

        internal void DrawHelper( DebugDrawEventArgs e )
        {
            if ( fxPaths_ == null )
                return;

            int takenCount = 0;
            Vector3 currPos;
            
            foreach ( PathFx fx in fxPaths_ )
            {
                if ( fx.Taken )
                {
                    takenCount++;

                    currPos = fx.GetPositionInTime( );
                    e.DebugDrawer.DrawSphere( currPos, 1.0f, 16, 16, new Color3(1.0f, 0.0f, 0.0f) );
                }
            }

            int freeCount = fxPaths_.Count - takenCount;
            Debug.WriteLine("TAKEN TRAILS: " + takenCount + "\t FREE TRAILS: " + freeCount);
        }  
#endregion

    }
}
