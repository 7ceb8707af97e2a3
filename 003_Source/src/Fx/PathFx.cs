/*
 * Moves one pooled VFX along a ResultPath, with distances measured as the length remaining to the
 * last element's Current point. SetCurrentPath clones the path and marks the object Taken. Each
 * Update then lowers curDistance_ by velocity times timeStep, starts the effect, and fades it out
 * near the end. Once PathFinished holds, it releases the path so the object can take another.
 * Positions walk InternalPath backwards, summing segment lengths, and corners are rounded with
 * quadratic Bezier curves whose extent is set by BezierOffset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GartaLix.ObjectSystem;
using GartaLix.ObjectSystem.Pathfinder;
using GartaLix.ObjectSystem.Utils;
using Engine.Math;


namespace GartaLix.ObjectSystem.Fx
{
    /// <summary>
    /// Handles a Vfx emitted on a path.
    /// </summary>
    public class PathFx
    {
        private ResultPath currentPath_;
        
        private float curDistance_;
        private float totalDistance_;

        private bool fxStarted_ = false;

        private List<Vector3> vectorOffsets_;

        private VfxInstance fxInstance_;

        private LevelManager levelMgr_;

        /// <summary>
        /// The velocity on path. By default velocity is being taken from
        /// GlobalConfig.
        /// </summary>
        public float Velocity
        {
            // Only the magnitude is kept, so -3 becomes 3 and the effect always moves toward the
            // path's end.
            set { velocity_ = Functions.Abs(value); }
            get { return velocity_; }
        }

        private float velocity_ = GlobalConfig.PATHFX_VELOCITY;

        private float bezierOffset_ = GlobalConfig.PATHFX_BEZIER_COEFFICIENT;


        public float BezierOffset
        {
            get { return bezierOffset_; }
            set { bezierOffset_ = value; }

        }

        public PathFx(LevelManager lvlMgr)
        {
            levelMgr_ = lvlMgr;
        }

        public void StartEffect()
        {
            if (fxStarted_)
                return;

            // PathFxNormal is chosen when the manager is in WaitForDie and every enemy of the
            // current group is dead; otherwise PathFxAttack is chosen.
            bool isDanger = (levelMgr_.EnemiesMgr.GetCurrentState() == EnemiesManager.ManagerState.WaitForDie)
                            && levelMgr_.EnemiesMgr.CheckCurrentGroupAllEnemiesAreDead();

            string fxName = isDanger ? VfxType.PathFxNormal.ToString() : VfxType.PathFxAttack.ToString();
            // fxStarted_ is set even if no instance was available, so the effect is not retried
            // for this path.
            fxStarted_ = true;
            fxInstance_ = levelMgr_.VfxMgr.PlayOnPosition(fxName,
                GetPositionOnPath(curDistance_), true);

            if (fxInstance_ == null)
            {
                Console.WriteLine("WARNING: No more instances for PathFx");
            }
        }

        public void SetCurrentPath(ResultPath path)
        {
            // Calls are ignored while a path is held or when the given path is invalid.
            if (Taken) return;

            if (!path.IsValid()) return;

            currentPath_ = path.Clone();
            totalDistance_ = path.GetTotalLength();


            // A path shorter than PATHFX_MIN_LENGTH is released at once, leaving the object free
            // again.
            if (totalDistance_ < GlobalConfig.PATHFX_MIN_LENGTH)
            {
                OnPathFinished();
            }

            // Starting exactly at the fade-in threshold means the first Update that moves forward
            // already starts the effect.
            curDistance_ = totalDistance_ - GlobalConfig.PATHFX_FADEIN_LENGTH;
        }

        public Vector3 GetPositionOnPath(float distance)
        {
            Vector3 retPos = Vector3.Zero;

            float dist = 0;

            if (currentPath_ == null)
            {
                return retPos;
            }

            // Element i spans Prev to Current and covers the accumulated range [dist - newDist,
            // dist]. Example: with a last segment of 4 and the one before it of 6, distance 5
            // passes the first (4 ≤ 5) and lands in the second with diffPos (10 - 5) / 6 ≈ 0.83,
            // which is near that element's Current.
            for (int i = currentPath_.InternalPath.Count - 1; i > 0; i--)
            {                
                ResultPath.ResultPathElem item = currentPath_.InternalPath[i];
                float newDist = Vector3.Distance(item.Prev.GetTestPosition(), item.Current.GetTestPosition());
                dist += newDist;

                if (dist > distance)
                {
                    //diff pos in range: prev - current
                    float diffPos = (dist - distance) / newDist;

                    retPos = GetSmoothPositionOnPath(diffPos, i);

                    return retPos;
                }

                // Kept so a distance past the summed length returns the last Current point
                // visited.
                retPos = currentPath_.InternalPath[i].Current.GetTestPosition();
            }

            return retPos;
            
        }

        public Vector3 GetPositionOnPathWithVectorOffset(float distance, Vector3 offset)
        {
            return GetPositionOnPath(distance) + offset;
        }

        /// <summary>
        /// The first entry is the position without an offset, followed by one entry per generated
        /// offset. GenerateOffsetsByVector must have run, or vectorOffsets_ is null.
        /// </summary>
        public List<Vector3> GetMultiplePositionsOnPathWithVectorOffset(float distance)
        {
            
            List<Vector3> positions = new List<Vector3>();
            Vector3 ret = GetPositionOnPath(distance);
            positions.Add( ret );
            foreach (var item in vectorOffsets_)
            {
                positions.Add( ret + item );
            }
            return positions;
        }

        //default - the first list element
        public Vector3 GetPositionOnPathWithVectorOffset(float distance)
        {
            // Needs at least one generated offset; an empty or missing list makes the index fail.
            return GetPositionOnPath(distance) + vectorOffsets_[0];
        }

        public Vector3 GetPositionInTime()
        {
            return GetPositionOnPath(curDistance_);
        }

        public List<Vector3> GetMultiplePositionsInTimeWithVectorOffset()
        {
            return GetMultiplePositionsOnPathWithVectorOffset(curDistance_);
        }

        public void ClearOffsets()
        {
            if (vectorOffsets_ != null)
                vectorOffsets_.Clear();
        }

        /// <summary>
        /// Replaces any earlier offsets. Each offset has Y set to 0, and X and Z are
        /// Functions.Random(-1, 1) scaled by the given maxima.
        /// </summary>
        public void GenerateOffsetsByVector(int offsets, float maxOffsetX, float maxOffsetZ)
        {
            if(vectorOffsets_ == null)
                vectorOffsets_ = new List<Vector3>();

            vectorOffsets_.Clear();
            for(int i = 0;i < offsets;i++)
            {
                vectorOffsets_.Add(new Vector3(Functions.Random(-1,1) * maxOffsetX, 0, Functions.Random(-1, 1) * maxOffsetZ));
            }

        }

        public void Update(float timeStep)
        {
            if (!Taken) return;

            // Moves the effect toward the end of the path, because distance counts what remains.
            curDistance_ -= timeStep * velocity_;

            if (curDistance_ < totalDistance_ - GlobalConfig.PATHFX_FADEIN_LENGTH)
            {
                 StartEffect();
            }

            if (fxInstance_ != null)
            {
                // Only the first generated offset moves the VFX here; the other offsets are used
                // only by the position-list methods.
                if(vectorOffsets_ != null && vectorOffsets_.Count > 0)
                {
                    fxInstance_.SetPosition(
                        GetPositionOnPathWithVectorOffset(curDistance_)
                    );

                }else
                {
                    fxInstance_.SetPosition(GetPositionOnPath(curDistance_));
                }

                // The stop is requested once, within the last FADEOUT length, so the VFX can
                // finish fading before the path is released.
                if (curDistance_ < GlobalConfig.PATHFX_FADEOUT_LENGTH && 
                    !fxInstance_.GetStopRequest())
                {
                    fxInstance_.SetStopRequest(true);
                }

            }

            if (PathFinished) OnPathFinished();
          

           

        }

        public bool PathFinished 
        {
            get
            {
                // For example, with a total of 50, the path is finished once curDistance_ ≤ 0.5. A
                // zero-length path counts as finished at once.
                return ((totalDistance_ == 0) || (curDistance_ / totalDistance_ <= 0.01f));
            }
        }

        public bool Taken
        {
            get
            {
                return currentPath_ != null;
            }
        }

        /// <summary>
        /// Only drops the references. Stopping the VFX relies on the fade-out request made earlier.
        /// </summary>
        private void OnPathFinished()
        {                        
            fxInstance_ = null;
            currentPath_ = null;
            fxStarted_ = false;
        }

        internal Vector3 CalculateQuadraticBezierPoint(float t, Vector3 p0, Vector3 p1, Vector3 p2)
        {
         
            // Standard quadratic Bezier: t = 0 gives p0, t = 1 gives p2, and p1 pulls the curve
            // toward itself.
            Vector3 p = ((1 - t) * (1 - t) * p0) + (2 * (1 - t) * t * p1) + (t * t * p2);

            return p;
        }

        internal void prepareForBezier(ResultPath.ResultPathElem elem, out Vector3 bezierBeginPos, out Vector3 bezierEndPos)
        {
            // For example, with bezierOffset_ 0.25 the curve begins a quarter of the way from
            // Current toward Prev and ends a quarter of the way toward Next.
            bezierBeginPos = Vector3.Lerp(elem.Current.GetTestPosition(), elem.Prev.GetTestPosition(), bezierOffset_);
            bezierEndPos = Vector3.Lerp(elem.Current.GetTestPosition(), elem.Next.GetTestPosition(), bezierOffset_);
        }

        //nie spotykany w bezierze, POCZATEK(BEGIN) i KONIEC (END) odnosi sie do kolejnosci
        //w tablicy internalPath (listy) a nie do czasowego rozgrywania bezier animuj¹cego
        internal Vector3 GetSmoothPositionOnPath(float diffPos, int elemIndex)
        {
            Vector3 retPos = Vector3.Zero;

            ResultPath.ResultPathElem elem = currentPath_.InternalPath[elemIndex];
            if (elem.Current == null || elem.Prev == null)
                return retPos;

            // Near the Current end, t is mapped from [1 - b, 1] to [0, 0.5], so diffPos 1 reaches
            // the curve's midpoint. Example: with b = 0.25, diffPos 0.875 gives t 0.25.
            if (diffPos > (1.0f - bezierOffset_) && elem.Next != null)
            {                
                //jeszcze nie dotarlismy do obecnego punktu                
                Vector3 bezierBeginPos = Vector3.Zero, bezierEndPos = Vector3.Zero;
                prepareForBezier(elem, out bezierBeginPos, out bezierEndPos);

                //interpolacja liniowa kopiuj¹ca zakres bezierOffset
                float newDiffPos = Helpers.MapValue(diffPos, 1.0f - bezierOffset_, 1.0f, 0, 0.5f);

                retPos = CalculateQuadraticBezierPoint(newDiffPos, bezierBeginPos, elem.Current.GetTestPosition(), bezierEndPos);
            }
            else if (diffPos < bezierOffset_ && elemIndex > 1)
            {
                ResultPath.ResultPathElem elemPrev = currentPath_.InternalPath[elemIndex - 1];

                Vector3 bezierBeginPos = Vector3.Zero, bezierEndPos = Vector3.Zero;
                prepareForBezier(elemPrev, out bezierBeginPos, out bezierEndPos);

                float newDiffPos = Helpers.MapValue(diffPos, 0, bezierOffset_, 0.5f, 1);

                retPos = CalculateQuadraticBezierPoint(newDiffPos, bezierBeginPos, elemPrev.Current.GetTestPosition(), bezierEndPos);
            }
            else
            {
                // Outside both corner zones, or at an end of the path, plain linear interpolation
                // is used.
                retPos =  Vector3.Lerp(elem.Prev.GetTestPosition(), elem.Current.GetTestPosition(), diffPos);
            }

            return retPos;
        }

    }

}
