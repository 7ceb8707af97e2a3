// Stand-in for the absent engine: Euler angles (radians) with their composition order.
namespace Engine.Math
{
    /// <summary>
    /// XYZ: the matrix is Rx * Ry * Rz for column vectors, i.e. a vector is turned about Z first, then Y, then X.
    /// YXZ: Ry * Rx * Rz, the yaw/pitch/roll order.
    /// </summary>
    public enum EulerOrder
    {
        XYZ,
        YXZ
    }

    public struct Euler
    {
        public float X;
        public float Y;
        public float Z;
        public EulerOrder Order;

        public Euler(float x, float y, float z, EulerOrder order)
        {
            X = x;
            Y = y;
            Z = z;
            Order = order;
        }

        public static Euler FromMatrix(Matrix3 m, EulerOrder order)
        {
            Euler result = new Euler(0.0f, 0.0f, 0.0f, order);
            if (order == EulerOrder.YXZ)
            {
                result.X = (float)System.Math.Asin(-Functions.Clamp(m.M32, -1.0f, 1.0f));
                if (System.Math.Abs(m.M32) < 0.9999999f)
                {
                    result.Y = Functions.Atan2(m.M31, m.M33);
                    result.Z = Functions.Atan2(m.M12, m.M22);
                }
                else
                {
                    result.Y = Functions.Atan2(-m.M13, m.M11);
                }
            }
            else
            {
                result.Y = (float)System.Math.Asin(Functions.Clamp(m.M31, -1.0f, 1.0f));
                if (System.Math.Abs(m.M31) < 0.9999999f)
                {
                    result.X = Functions.Atan2(-m.M32, m.M33);
                    result.Z = Functions.Atan2(-m.M21, m.M11);
                }
                else
                {
                    result.X = Functions.Atan2(m.M23, m.M22);
                }
            }
            return result;
        }

        public static Euler operator +(Euler a, Euler b)
        {
            return new Euler(a.X + b.X, a.Y + b.Y, a.Z + b.Z, a.Order);
        }

        public static explicit operator Euler(YawPitchRoll angles)
        {
            return new Euler(angles.Pitch, angles.Yaw, angles.Roll, EulerOrder.YXZ);
        }
    }
}
