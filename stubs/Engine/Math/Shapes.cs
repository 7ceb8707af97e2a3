// Stand-in for the absent engine: geometric shapes (values the physics and debug drawing take).
using System;

namespace Engine.Math
{
    public struct Box
    {
        public Vector3 Center;
        public Matrix3 Orientation;
        public Vector3 HalfDimensions;

        public Box(Vector3 center, Matrix3 orientation, Vector3 halfDimensions)
        {
            Center = center;
            Orientation = orientation;
            HalfDimensions = halfDimensions;
        }

        public Vector3 Dimensions
        {
            get { return HalfDimensions * 2.0f; }
        }
    }

    public struct RectangularBox
    {
    }

    public struct Sphere
    {
        public Vector3 Center;
        public float Radius;

        public Sphere(Vector3 center, float radius)
        {
            Center = center;
            Radius = radius;
        }
    }

    public struct Segment
    {
        public Vector3 Start;
        public Vector3 End;

        public Segment(Vector3 start, Vector3 end)
        {
            Start = start;
            End = end;
        }
    }

    public struct Cone
    {
        public Vector3 Apex;
        public Axis Axis;
        public float Length;
        public float Radius;

        public Cone(Vector3 apex, Axis axis, float length, float radius)
        {
            Apex = apex;
            Axis = axis;
            Length = length;
            Radius = radius;
        }
    }

    public class ConvexPolyhedron : IDisposable
    {
        public void Dispose()
        {
        }
    }

    public struct AxisAlignedRectangle
    {
        public static readonly AxisAlignedRectangle Empty = new AxisAlignedRectangle();

        public Vector2 Minimum;
        public Vector2 Maximum;

        public AxisAlignedRectangle(Vector2 minimum, Vector2 maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
        }

        public Vector2 Dimensions
        {
            get { return Maximum - Minimum; }
        }
    }
}
