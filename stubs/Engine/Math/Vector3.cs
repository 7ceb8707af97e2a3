// Stand-in for the absent engine: 3D vector value (row vector; Y up, right-handed).
using System.Globalization;

namespace Engine.Math
{
    public struct Vector3
    {
        public float X;
        public float Y;
        public float Z;

        public static readonly Vector3 Zero = new Vector3(0.0f, 0.0f, 0.0f);
        public static readonly Vector3 UnitX = new Vector3(1.0f, 0.0f, 0.0f);
        public static readonly Vector3 UnitY = new Vector3(0.0f, 1.0f, 0.0f);
        public static readonly Vector3 UnitZ = new Vector3(0.0f, 0.0f, 1.0f);

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public float Length
        {
            get { return (float)System.Math.Sqrt(LengthSquared); }
        }

        public float LengthSquared
        {
            get { return X * X + Y * Y + Z * Z; }
        }

        public void Normalize()
        {
            float length = Length;
            if (length > 0.0f)
            {
                X /= length;
                Y /= length;
                Z /= length;
            }
        }

        public void Rotate(Axis axis, float angle)
        {
            this = this * Matrix3.Rotation(axis, angle);
        }

        public void Rotate(Quaternion rotation)
        {
            this = this * Matrix3.FromQuaternion(rotation);
        }

        public void Transform(AffineTransform transformation)
        {
            this = this * transformation.Basis + transformation.Origin;
        }

        public static float Dot(Vector3 a, Vector3 b)
        {
            return a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        }

        public static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }

        public static float Distance(Vector3 a, Vector3 b)
        {
            return (a - b).Length;
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return a + (b - a) * t;
        }

        /// <summary>Angle between two vectors, in radians (0..Pi).</summary>
        public static float Angle(Vector3 a, Vector3 b)
        {
            float lengths = a.Length * b.Length;
            if (lengths <= 0.0f)
            {
                return 0.0f;
            }
            return (float)System.Math.Acos(Functions.Clamp(Dot(a, b) / lengths, -1.0f, 1.0f));
        }

        public static Vector3 Rotate(Vector3 v, Quaternion rotation)
        {
            return v * Matrix3.FromQuaternion(rotation);
        }

        public static Vector3 Transform(Vector3 v, AffineTransform transformation)
        {
            v.Transform(transformation);
            return v;
        }

        public static Vector3 TruncateLength(Vector3 v, float maxLength)
        {
            float length = v.Length;
            return length > maxLength && length > 0.0f ? v * (maxLength / length) : v;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        }

        public static Vector3 operator -(Vector3 v)
        {
            return new Vector3(-v.X, -v.Y, -v.Z);
        }

        public static Vector3 operator *(Vector3 v, float s)
        {
            return new Vector3(v.X * s, v.Y * s, v.Z * s);
        }

        public static Vector3 operator *(float s, Vector3 v)
        {
            return new Vector3(v.X * s, v.Y * s, v.Z * s);
        }

        public static Vector3 operator /(Vector3 v, float s)
        {
            return new Vector3(v.X / s, v.Y / s, v.Z / s);
        }

        /// <summary>Row vector times matrix: the vector expressed through the matrix rows.</summary>
        public static Vector3 operator *(Vector3 v, Matrix3 m)
        {
            return new Vector3(
                v.X * m.M11 + v.Y * m.M21 + v.Z * m.M31,
                v.X * m.M12 + v.Y * m.M22 + v.Z * m.M32,
                v.X * m.M13 + v.Y * m.M23 + v.Z * m.M33);
        }

        public static bool operator ==(Vector3 a, Vector3 b)
        {
            return a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        }

        public static bool operator !=(Vector3 a, Vector3 b)
        {
            return !(a == b);
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.X, v.Y, 0.0f);
        }

        public override bool Equals(object obj)
        {
            return obj is Vector3 && this == (Vector3)obj;
        }

        public override int GetHashCode()
        {
            return X.GetHashCode() ^ (Y.GetHashCode() << 2) ^ (Z.GetHashCode() >> 2);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", X, Y, Z);
        }
    }
}
