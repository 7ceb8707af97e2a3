// Stand-in for the absent engine: rotation quaternion, consistent with Matrix3.FromQuaternion.
namespace Engine.Math
{
    public struct Quaternion
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public Quaternion(float x, float y, float z, float w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }

        /// <summary>The shortest rotation that turns the forward axis (Z) towards the direction.</summary>
        public Quaternion(Vector3 direction)
        {
            direction.Normalize();
            Vector3 axis = Vector3.Cross(Vector3.UnitZ, direction);
            float dot = direction.Z;
            if (dot < -0.999999f)
            {
                X = 0.0f;
                Y = 1.0f;
                Z = 0.0f;
                W = 0.0f;
                return;
            }
            float s = (float)System.Math.Sqrt((1.0f + dot) * 2.0f);
            if (s <= 0.0f)
            {
                X = 0.0f;
                Y = 0.0f;
                Z = 0.0f;
                W = 1.0f;
                return;
            }
            X = axis.X / s;
            Y = axis.Y / s;
            Z = axis.Z / s;
            W = s * 0.5f;
        }

        public static Quaternion FromMatrix(Matrix3 m)
        {
            float trace = m.M11 + m.M22 + m.M33;
            float s;
            if (trace > 0.0f)
            {
                s = (float)System.Math.Sqrt(trace + 1.0f) * 2.0f;
                return new Quaternion((m.M23 - m.M32) / s, (m.M31 - m.M13) / s, (m.M12 - m.M21) / s, 0.25f * s);
            }
            if (m.M11 > m.M22 && m.M11 > m.M33)
            {
                s = (float)System.Math.Sqrt(1.0f + m.M11 - m.M22 - m.M33) * 2.0f;
                return new Quaternion(0.25f * s, (m.M21 + m.M12) / s, (m.M31 + m.M13) / s, (m.M23 - m.M32) / s);
            }
            if (m.M22 > m.M33)
            {
                s = (float)System.Math.Sqrt(1.0f + m.M22 - m.M11 - m.M33) * 2.0f;
                return new Quaternion((m.M21 + m.M12) / s, 0.25f * s, (m.M32 + m.M23) / s, (m.M31 - m.M13) / s);
            }
            s = (float)System.Math.Sqrt(1.0f + m.M33 - m.M11 - m.M22) * 2.0f;
            return new Quaternion((m.M31 + m.M13) / s, (m.M32 + m.M23) / s, 0.25f * s, (m.M12 - m.M21) / s);
        }
    }
}
