/*
 * Static helpers shared across the game: float remapping, fading and wrapping, projecting a world
 * point to an on-screen pointer, flat cone and triangle tests, closest-component search,
 * string-table lookup with formatting, dissolve shader switching, session accessors and a debug
 * circle. The only shared state is readonly constants plus global objects read here
 * (AppSession.Instance, Project.StringTable, GlobalConfig flags). CycleValueInRange wraps angles
 * for GetAngleFromVector and GetMenuMouseZone. Every formatting overload of GetStringtableText
 * resolves its text through the two-argument lookup first. The shorter overloads of
 * FindComponentClosestToPos and IsPosInCone variants delegate to the fuller versions.
 */
using System;
using System.Collections.Generic;
using Engine.Framework;
using Engine.Generics;
using Engine.Graphics;
using Engine.Imaging;
using Engine.Input;
using Engine.Math;
using Engine.ObjectSystem;
using GartaLix.ObjectSystem.GameData;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.UI.Generic.Components;

namespace GartaLix.ObjectSystem.Utils
{
    public class Helpers
    {
        /// <summary>
        /// Disposes the object and nulls the caller's own variable through the ref, so a repeated
        /// call with the same variable does nothing.
        /// </summary>
        static public void SafeDispose<T>(ref T obj) where T : class, IDisposable
        {
            if (obj != null)
            {
                obj.Dispose();
                obj = null;
            }
        }

        /// <summary>
        /// Used as the initial "closest" value and as the default maximum distance in
        /// FindComponentClosestToPos.
        /// </summary>
        static public readonly float MAX_DISTANCE = 100000000.0f;

        static public readonly string EOL = "\n";
        static public readonly string EOL2 = "\n\n";

        /// <summary>
        /// Linear remap without clamping: value 5 from [0,10] to [100,200] gives 5*100/10+100 =
        /// 150, and values outside the input range extrapolate; in_min equal to in_max divides by
        /// zero.
        /// </summary>
        static public float MapValue(float value, float in_min, float in_max, float out_min, float out_max)
        {
            return (value - in_min) * (out_max - out_min) / (in_max - in_min) + out_min;
        }

        static public float getRandom01()
        {
            return (float) Engine.Math.Functions.Random(0d, 1d);
        }

        /// <summary>
        /// Returns the view-space projection of position, with pointerArea treated as half-extents
        /// around the centre. outOfScreen is set when the point is behind the camera or outside
        /// that area, and transformedPosZ receives the view-space depth. With clampToArea the point
        /// is pulled onto the area's border along its own direction.
        /// </summary>
        static public Vector2 ComputePointerLocation(
            Camera camera, Vector3 position, Vector2 pointerArea, 
            bool clampToArea, out bool outOfScreen, out float transformedPosZ)
        {
            // Used only as a marker: it stays infinite while the point is on screen, and any
            // assignment at the Atan2 below makes outOfScreen true; the angle value itself is
            // never returned.
            float angle = Single.PositiveInfinity;

            Vector3 viewPos = Vector3.Transform(position, camera.ViewTransformation);
            
            // Pushes a near-zero depth out to 0.00001 with the same sign so the projection does
            // not divide by a vanishing Z.
            if (Math.Abs(viewPos.Z) < 0.00001f)
            {
                viewPos.Z = 0.00001f * Math.Sign(viewPos.Z);
            }

            Vector2 scale = camera.ViewFrustum.Project(viewPos);

            // A NaN projection is reported as off screen with a zero position and zero depth.
            if (Single.IsNaN(scale.X))
            {
                outOfScreen = true;
                transformedPosZ = 0;
                return Vector2.Zero;
            }
            if (Single.IsNaN(scale.Y))
            {
                outOfScreen = true;
                transformedPosZ = 0;
                return Vector2.Zero;
            }            

            // For points behind the camera the projected coordinates are negated so the returned
            // direction points toward the object rather than its mirror image.
            if (viewPos.Z < 0)
            {
                scale = -scale;
            }

            if (viewPos.Z < 0 || Math.Abs(scale.X) > pointerArea.X || Math.Abs(scale.Y) > pointerArea.Y)
            {
                angle = (float) Math.Atan2(scale.X, scale.Y);
            }

            if (clampToArea)
            {
                // Behind the camera the point is forced onto the top or bottom edge, scaling X by
                // the same factor to keep the direction: scale (2,-4) with area (3,3) gives X =
                // 2*(-3/-4) = 1.5, Y = -3.
                if (viewPos.Z < 0)
                {
                    scale.X *= Math.Sign(scale.Y) * pointerArea.Y / scale.Y;
                    scale.Y = Math.Sign(scale.Y) * pointerArea.Y;
                }
                // Same edge projection for X then Y, each keeping the X:Y ratio: scale (6,2) with
                // area (3,3) becomes (3,1). The clamps below catch any remaining overshoot.
                if (Math.Abs(scale.X) > pointerArea.X)
                {
                    scale.Y *= Math.Sign(scale.X) * pointerArea.X / scale.X;
                    scale.X = Math.Sign(scale.X) * pointerArea.X;
                }
                if (Math.Abs(scale.Y) > pointerArea.Y)
                {
                    scale.X *= Math.Sign(scale.Y) * pointerArea.Y / scale.Y;
                    scale.Y = Math.Sign(scale.Y) * pointerArea.Y;
                }
                scale.X = Engine.Math.Functions.Clamp(scale.X, -pointerArea.X, pointerArea.X);
                scale.Y = Engine.Math.Functions.Clamp(scale.Y, -pointerArea.Y, pointerArea.Y);
            }

            // Depth is reported even when the point is off screen, so callers can tell front from
            // back.
            transformedPosZ = viewPos.Z;
            outOfScreen = true;
            if (angle == Single.PositiveInfinity)
            {
                outOfScreen = false;
            }

            return scale;
        }

        /// <summary>
        /// Ramp equal to maxValue at fade01 = fadeStart and 0 at fade01 = fadeTotal, clamped to
        /// [0,maxValue]. With maxValue 1, start 0.5, total 1: m = 2, n = 2, so fade01 0.75 gives
        /// 0.5.
        /// </summary>
        static public float FadeValue(float fade01, float maxValue, float fadeStart, float fadeTotal)
        {
            float m = maxValue / (fadeTotal - fadeStart);
            float n = maxValue * fadeTotal / (fadeTotal - fadeStart);

            float ret = - m * fade01 + n;
            if (ret > maxValue)
                ret = maxValue;
            if (ret < 0)
                ret = 0;

            return ret;
        }

        /// <summary>
        /// Line through (x1,y1) and (x2,y2), held at y1 below x1 and at y2 above x2. With x 0..10
        /// and y 1..0, valueX 4 gives a = -0.1, b = 1, result 0.6.
        /// </summary>
        static public float EasyFade(float valueX, float x1, float x2, float y1, float y2)
        {
            float deltaX = x2 - x1;
            float deltaY = y2 - y1;
            float a = deltaY / deltaX;
            float b = y1 - a * x1;

            float result = a * valueX + b;

            if (valueX > x2)
                result = y2;
            if (valueX < x1)
                result = y1;

            return result;
        }

        /// <summary>
        /// Wraps val into [min,max) by subtracting whole ranges: val 7 in [0,5) gives floor(1.4) =
        /// 1, so 2; val -1 gives floor(-0.2) = -1, so 4. A zero-width range returns min.
        /// </summary>
        static public float CycleValueInRange(float val, float min, float max)
        {
            float range = max - min;

            if (range == 0.0f)
                return min;

            int pillContent = (int)Math.Floor((val - min) / range);

            float ret = val - pillContent * range;

            return ret;
        }

        /// <summary>
        /// Shifts valToChange by whole periods so it lands within half a period of valReference.
        /// With period 360, reference 725 (remainder 5) and value 350: valRest = 345 &gt; 180, so
        /// the result is 725+345-360 = 710. Only one period of correction is applied, so
        /// valToChange is expected within about a period of the reference's remainder.
        /// </summary>
        static public float CycleValueFreeRange(float valToChange, float valReference, float period)
        {
            int referenceInt = (int)Engine.Math.Functions.Floor(valReference / period);

            float referenceRest = valReference - referenceInt * period;
            float valRest = valToChange - referenceRest;

            float retVal = valReference + valRest;

            if (valRest > period * 0.5f)
                retVal -= period;
            else if (valRest < -period * 0.5f)
                retVal += period;
            
            return retVal;
        }

        /// <summary>
        /// Acos of the normalized X gives 0..PI from +X, and the sign of Y picks the side. The
        /// result is then turned by PI/2 and wrapped into [-PI,PI): (0,-1) gives -PI/2+PI/2 = 0,
        /// and (0,1) gives PI, which wraps to -PI. The 0.01 length floor avoids division by zero,
        /// and |X| never exceeds the divisor.
        /// </summary>
        static public float GetAngleFromVector(Vector2 dir)
        {
            float dirLength = dir.Length;
            if (dirLength < 0.01f)
                dirLength = 0.01f;            

            float angle = Engine.Math.Functions.Acos(dir.X / dirLength) * Engine.Math.Functions.Sign(dir.Y);
            angle = angle + 1.5707964f; // PI/2            
            angle = CycleValueInRange(angle, -3.1415927f, 3.1415927f); // (-PI, PI)            
            return angle;
        }

        /// <summary>
        /// Assuming the normalized axes span -1..1, X maps to (x+1)/2 and Y to (1-y)/2. Y = 1
        /// becomes 0 and Y = -1 becomes 1, so the origin ends up at the top-left.
        /// </summary>
        static public Vector2 GetMousePos01()
        {
            Vector2 pos = new Vector2(
                InputHandler.GetMouseAxisAbsoluteNormalized(Axis.X),
                InputHandler.GetMouseAxisAbsoluteNormalized(Axis.Y));
            pos.X += 1.0f;           
            pos.Y -= 1.0f;

            pos.X *= 0.5f;
            pos.Y *= -0.5f;           

            return pos;
        }

        /// <summary>
        /// Splits the full turn into numZones equal sectors after wrapping the angle into [0,2PI):
        /// 4 zones with angle 3.5 gives a sector size of 1.5708 and zone floor(2.23) = 2.
        /// </summary>
        static public int GetMenuMouseZone(int numZones, float navigationAngle, float additionalAngle)
        {
            float ang = navigationAngle + additionalAngle;
            ang = CycleValueInRange(ang, 0, 6.2831855f);
            float zoneSize = 6.2831855f / numZones;

            int zone = (int) Math.Floor(ang / zoneSize);

            return zone;
        }

        /// <summary>
        /// Compares on the XZ plane only, ignoring height; a range of zero or less skips the
        /// distance check. coneAngle acts as a half-angle: the target passes when the cosine
        /// between directions is at least cos(coneAngle), e.g. 0.707 for PI/4. coneDir is used as
        /// given, so the comparison matches that angle only for a unit-length direction.
        /// </summary>
        public static bool IsPosInCone(Vector3 coneStartPos, Vector3 coneDir, float coneAngle, float range, Vector3 targetPos)
        {
            float maxDist = range * range;

            Vector3 startToTarget = targetPos - coneStartPos;
            startToTarget.Y = 0; // flat compare                        
            float lengthToTarget = startToTarget.LengthSquared;

            // range
            if (range > 0 && lengthToTarget > maxDist)
            {
                return false;
            }

            // compare angle
            Vector3 startToTargetDir = startToTarget;
            startToTargetDir.Normalize();

            float a = Vector3.Dot(startToTargetDir, coneDir);
            float coneG = Engine.Math.Functions.Cos(coneAngle);
            
            if (a < coneG)
                return false;

            return true;
        }

        /// <summary>
        /// Widens only the range by both radii: range 5 with radii 1 and 0.5 tests 6.5. A zero
        /// range with non-zero radii therefore turns the distance check on.
        /// </summary>
        public static bool IsPosInConeWithRadius(Vector3 coneStartPos, Vector3 coneDir, float coneAngle, float range, Vector3 targetPos, float radiusSource, float radiusTarget)
        {
            float rangeWithRadius = range + radiusSource + radiusTarget;
            return IsPosInCone(coneStartPos, coneDir, coneAngle, rangeWithRadius, targetPos);
        }

        /// <summary>
        /// Returns the first component in collection order that is a T, or null when none is.
        /// </summary>
        internal static T TryGetComponentOfType<T>(ComponentObject.ComponentCollection componentCollection) where T : class
        {
            T targetComp = null;
            foreach (var c in componentCollection)
            {
                if (c is T)
                {
                    targetComp = c as T;
                    break;
                }
            }
            return targetComp;
        }

        /// <summary>
        /// Barycentric test: u weighs edge AC and v edge AB, and the point is inside when both are
        /// non-negative and their sum is below 1. Points on the AB and AC edges count as inside,
        /// while points on the BC edge (u+v = 1) do not.
        /// </summary>
        internal static bool IsPointInTriangle(Vector2 pointA, Vector2 pointB, Vector2 pointC, Vector2 pointToTest)
        {
            Vector2 v0 = pointC - pointA;
            Vector2 v1 = pointB - pointA;
            Vector2 v2 = pointToTest - pointA;

            float dot00 = Vector2.Dot(v0, v0);
            float dot01 = Vector2.Dot(v0, v1);
            float dot02 = Vector2.Dot(v0, v2);
            float dot11 = Vector2.Dot(v1, v1);
            float dot12 = Vector2.Dot(v1, v2);

            float invDenom = 1 / (dot00 * dot11 - dot01 * dot01);
            float u = (dot11 * dot02 - dot01 * dot12) * invDenom;
            float v = (dot00 * dot12 - dot01 * dot02) * invDenom;

            bool isInTriangle = (u >= 0) && (v >= 0) && (u + v < 1);
            return isInTriangle;
        }

        /// <summary>
        /// Works on squared distances to avoid square roots, so both limits are squared first.
        /// Candidates outside [minDistance,maxDistance] are skipped, ties keep the earlier
        /// component because the comparison is strict, and null comes back when nothing qualifies.
        /// </summary>
        internal static T FindComponentClosestToPos<T>(Vector3 pos, List<T> components, bool flatComparaison, float minDistance, float maxDistance) where T : Component
        {
            float minDistanceSq = minDistance * minDistance;
            float maxDistanceSq = maxDistance * maxDistance;
            T target = null;
            float distanceCloser = MAX_DISTANCE;
            foreach (var comp in components)
            {
                var distVector = comp.GameObject.Position - pos;
                if (flatComparaison)
                    distVector.Y = 0;
                var distance = distVector.LengthSquared;
                if (distance < minDistanceSq || distance > maxDistanceSq)
                    continue;
                if (distanceCloser > distance)
                {
                    distanceCloser = distance;
                    target = comp;
                }
            }
            return target;
        }

        internal static T FindComponentClosestToPos<T>(Vector3 pos, List<T> components, bool flatComparaison) where T : Component
        {
            return FindComponentClosestToPos<T>(pos, components, flatComparaison, 0, MAX_DISTANCE);
        }

        /// <summary>
        /// Drops fractions and formats as minutes and two-digit seconds: 125.7 gives 125, then
        /// "2:05".
        /// </summary>
        public static string TimeToString(float timeInSeconds)
        {
            int t = (int) Engine.Math.Functions.Floor(timeInSeconds);
            int minutes = (int) Engine.Math.Functions.Floor(t / 60.0f);
            int seconds = t % 60;

            string ret = String.Format("{0:0}:{1:00}", minutes, seconds);
            return ret;
        }

        public static string GetStringtableText(string textKey) { return GetStringtableText(textKey, true); }
        /// <summary>
        /// Resolution order: a null key gives null, the debug flag returns the key itself, and a
        /// found key returns its text. A missing key gives "" when logErrors is false; otherwise it
        /// logs and returns a warning string.
        /// </summary>
        public static string GetStringtableText(string textKey, bool logErrors)
        {
            if (textKey == null)
                return null;

            if (GlobalConfig.DEBUG_DISPLAY_TEXT_IDS)
                return textKey;

            if (Project.StringTable.ContainsKey(textKey))
                return Project.StringTable[textKey];
            else
            {
                if (!logErrors)
                    return "";

                System.Console.WriteLine("WARNING: text not found. key: {0}", textKey);
                return "WARNING: text not found: " + textKey;
            }
        }

        /// <summary>
        /// Substitutes only the literal "{0}", so other braces in the text need no escaping, unlike
        /// the String.Format overloads below.
        /// </summary>
        public static string GetStringtableTextFormatByReplace(string textKey, string data0)
        {
            string text = GetStringtableText(textKey);
            text = text.Replace("{0}", data0);           
            return text;
        }

        /// <summary>
        /// String.Format throws FormatException if the text has unbalanced braces; a missing key
        /// yields the warning text, which has no placeholders, so the arguments are dropped.
        /// </summary>
        public static string GetStringtableText(string textKey, string data0)
        {
            string text = GetStringtableText(textKey);
            text = String.Format(text, data0);
            return text;
        }

        public static string GetStringtableText(string textKey, string data0, string data1)
        {
            string text = GetStringtableText(textKey);
            text = String.Format(text, data0, data1);
            return text;
        }

        public static string GetStringtableText(string textKey, string data0, string data1, string data2)
        {
            string text = GetStringtableText(textKey);
            text = String.Format(text, data0, data1, data2);
            return text;
        }

        public static string GetStringtableText(string textKey, string data0, string data1, string data2, string data3)
        {
            string text = GetStringtableText(textKey);
            text = String.Format(text, data0, data1, data2, data3);
            return text;
        }

        public static string GetStringtableText(string textKey, string[] data)
        {
            string text = GetStringtableText(textKey);
            // The string[] passes as the params object[] through array covariance, so element i
            // fills {i}.
            text = String.Format(text, data);
            return text;
        }

        /// <summary>
        /// Trims the caller's variable in place through the ref; null is left as is.
        /// </summary>
        public static void SafeTrimText(ref string text)
        {
            if (text == null)
                return;

            text = text.Trim();
        }

        internal static void EnableShadowsForRenderer(MeshRenderer renderer)
        {
            // ORs in both shadow flags, keeping whatever categories were already set.
            RenderCategories cat = renderer.RenderCategory;
            cat |= RenderCategories.CastShadows;            
            cat |= RenderCategories.ReceiveShadows;
            renderer.RenderCategory = cat;
        }

        /// <summary>
        /// The technique and layer change only on the transition between zero and positive
        /// dissolve, so repeated positive values just update Dissolve. Returning to zero sets the
        /// Terrain layer regardless of the layer the renderer had before; a negative dissolve takes
        /// neither branch.
        /// </summary>
        internal static void SetDissolveWithShaderTechnique(MeshRenderer renderer, float dissolve, bool changeRenderLayer)
        {
            float oldDissolve = renderer.Dissolve;
            if (oldDissolve == 0 && dissolve > 0)
            {
                renderer.MaterialMixer.SetShaderTechniqueName("Dissolve");
                if (changeRenderLayer)
                    renderer.LayerMask = RenderLayers.TEST_LAYER;
            }
            else if (oldDissolve > 0 && dissolve == 0)
            {
                renderer.MaterialMixer.SetShaderTechniqueName(null);
                if (changeRenderLayer)
                    renderer.LayerMask = RenderLayers.Terrain;
            }

            renderer.Dissolve = dissolve;
        }

        /// <summary>
        /// Same zero/positive transitions as the renderer version, but the technique is set on each
        /// material's shader and no layer is touched.
        /// </summary>
        internal static void SetDissolveWithShaderTechnique(GeometricObject gfxObject, float dissolve)
        {
            float oldDissolve = gfxObject.Dissolve;
            if (oldDissolve == 0 && dissolve > 0)
            {
                SetShaderTechniqueName(gfxObject, "Dissolve");
            }
            else if (oldDissolve > 0 && dissolve == 0)
            {
                SetShaderTechniqueName(gfxObject, null);
            }

            gfxObject.Dissolve = dissolve;
        }

        private static void SetShaderTechniqueName(GeometricObject gfxObject, string techniqueName)
        {
            foreach (Material mat in gfxObject.Materials)
            {
                // Materials without a shader are skipped.
                if (mat.Shader != null)
                {
                    mat.Shader.TechniqueName = techniqueName;
                }
            }
        }

        public static MapDefinition GetCurrentMapDefinition()
        {
            // Null when there is no session or no active profile, so callers must handle null.
            if (AppSession.Instance == null)
                return null;

            if (AppSession.Instance.ActiveProfile == null)
                return null;

            return AppSession.Instance.ActiveProfile.ActiveMap;
        }

        public static MapInfo GetCurrentMapInfo()
        {
            if (AppSession.Instance == null)
                return null;

            if (AppSession.Instance.ActiveProfile == null)
                return null;

            return AppSession.Instance.ActiveProfile.ActiveMapInfo;
        }

        public static PlayerProfile GetCurrentPlayerProfile()
        {
            if (AppSession.Instance == null)
                return null;

            return AppSession.Instance.ActiveProfile;
        }

        /// <summary>
        /// Draws numberOfSegments chords in the horizontal plane at position.Y. Each pass links
        /// point i to point i-1, and i = 0 links to the last point to close the loop. With 4
        /// segments the points sit at angles 0, PI/2, PI and 3PI/2.
        /// </summary>
        public static void DebugDrawCircleXZ(DebugDrawer drawer, Vector3 position, float radius, int numberOfSegments, Color4 color)
        {
            if (numberOfSegments == 0)
                return;

            float segmentAngle = 6.2831855f / numberOfSegments;
            Vector3 p1 = Vector3.Zero;
            Vector3 p0 = Vector3.Zero;
            p1.Y = position.Y;
            p0.Y = position.Y;
            
            for(int i = 0; i < numberOfSegments; i++)
            {
                float angle = i * segmentAngle;

                p1.X = position.X + radius * Engine.Math.Functions.Cos(angle);
                p1.Z = position.Z + radius * Engine.Math.Functions.Sin(angle);

                float angle0 = i > 0 ? (i - 1) * segmentAngle : (numberOfSegments - 1) * segmentAngle;

                p0.X = position.X + radius * Engine.Math.Functions.Cos(angle0);
                p0.Z = position.Z + radius * Engine.Math.Functions.Sin(angle0);
                
                drawer.DrawLine(p1, p0, color);
            }
        }

        /// <summary>
        /// Both log helpers write to the console the same way.
        /// </summary>
        public static void LogDebug(string message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(string message)
        {
            Console.WriteLine(message);
        }

        /// <summary>
        /// Extra height of the wrapped label beyond defaultNumOfLines lines, negative when the text
        /// is shorter. If the wrapped text measures 60 with line height 20 and a default of 2
        /// lines, the offset is 20.
        /// </summary>
        public static float CalculateMultilineUiOffsetY(TextClip label, int defaultNumOfLines)
        {
            string text = label.Font.BreakText(label.Text, label.GeomLayer.Width);
            float height = label.Font.GetTextHeight(text);

            float defualtHeight = defaultNumOfLines * label.Font.LineHeight;

            float offset = height - defualtHeight;

            return offset;
        }

        public static void InitEarlyAccessStamps(DisplayClip parentClip)
        {
            if (!GlobalConfig.ENABLED_EARLY_ACCESS_STAMPS)
            {
                return;
            }

            // The stamp child is created only while the config flag is on.
            parentClip.CreateChild("early_access_stamps", false);
        }
    }
}
