// Stand-in for the absent engine: 3x3 matrix for row vectors (v * M); rows are the local X, Y, Z axes, Z is forward.
namespace Engine.Math
{
    public struct Matrix3
    {
        public float M11, M12, M13;
        public float M21, M22, M23;
        public float M31, M32, M33;

        public static readonly Matrix3 Identity = new Matrix3(1.0f, 0.0f, 0.0f, 0.0f, 1.0f, 0.0f, 0.0f, 0.0f, 1.0f);

        public Matrix3(float m11, float m12, float m13, float m21, float m22, float m23, float m31, float m32, float m33)
        {
            M11 = m11; M12 = m12; M13 = m13;
            M21 = m21; M22 = m22; M23 = m23;
            M31 = m31; M32 = m32; M33 = m33;
        }

        /// <summary>Right-handed rotation by angle (radians) about the axis.</summary>
        public static Matrix3 Rotation(Axis axis, float angle)
        {
            float c = (float)System.Math.Cos(angle);
            float s = (float)System.Math.Sin(angle);
            switch (axis)
            {
                case Axis.X:
                    return new Matrix3(1.0f, 0.0f, 0.0f, 0.0f, c, s, 0.0f, -s, c);
                case Axis.Y:
                    return new Matrix3(c, 0.0f, -s, 0.0f, 1.0f, 0.0f, s, 0.0f, c);
                default:
                    return new Matrix3(c, s, 0.0f, -s, c, 0.0f, 0.0f, 0.0f, 1.0f);
            }
        }

        /// <summary>Right-handed rotation by angle (radians) about an arbitrary axis.</summary>
        public static Matrix3 Rotation(Vector3 axis, float angle)
        {
            axis.Normalize();
            float c = (float)System.Math.Cos(angle);
            float s = (float)System.Math.Sin(angle);
            float t = 1.0f - c;
            float x = axis.X, y = axis.Y, z = axis.Z;
            return new Matrix3(
                t * x * x + c, t * x * y + s * z, t * x * z - s * y,
                t * x * y - s * z, t * y * y + c, t * y * z + s * x,
                t * x * z + s * y, t * y * z - s * x, t * z * z + c);
        }

        public static Matrix3 Scaling(Vector3 scale)
        {
            return new Matrix3(scale.X, 0.0f, 0.0f, 0.0f, scale.Y, 0.0f, 0.0f, 0.0f, scale.Z);
        }

        public static Matrix3 FromEuler(Euler euler)
        {
            Matrix3 x = Rotation(Axis.X, euler.X);
            Matrix3 y = Rotation(Axis.Y, euler.Y);
            Matrix3 z = Rotation(Axis.Z, euler.Z);
            return euler.Order == EulerOrder.YXZ ? z * x * y : z * y * x;
        }

        public static Matrix3 FromYawPitchRoll(YawPitchRoll angles)
        {
            return Rotation(Axis.Z, angles.Roll) * Rotation(Axis.X, angles.Pitch) * Rotation(Axis.Y, angles.Yaw);
        }

        /// <summary>Orientation whose Z row is the given direction, with no roll (X row horizontal).</summary>
        public static Matrix3 FromForward(Vector3 forward)
        {
            return FromYawPitchRoll(YawPitchRoll.FromForward(forward));
        }

        public static Matrix3 FromQuaternion(Quaternion q)
        {
            float xx = q.X * q.X, yy = q.Y * q.Y, zz = q.Z * q.Z;
            float xy = q.X * q.Y, xz = q.X * q.Z, yz = q.Y * q.Z;
            float wx = q.W * q.X, wy = q.W * q.Y, wz = q.W * q.Z;
            return new Matrix3(
                1.0f - 2.0f * (yy + zz), 2.0f * (xy + wz), 2.0f * (xz - wy),
                2.0f * (xy - wz), 1.0f - 2.0f * (xx + zz), 2.0f * (yz + wx),
                2.0f * (xz + wy), 2.0f * (yz - wx), 1.0f - 2.0f * (xx + yy));
        }

        /// <summary>Applies a rotation about the axis after this one.</summary>
        public void Rotate(Axis axis, float angle)
        {
            this = this * Rotation(axis, angle);
        }

        public void Rotate(Vector3 axis, float angle)
        {
            this = this * Rotation(axis, angle);
        }

        internal static Matrix3 Invert(Matrix3 m)
        {
            float c11 = m.M22 * m.M33 - m.M23 * m.M32;
            float c12 = m.M23 * m.M31 - m.M21 * m.M33;
            float c13 = m.M21 * m.M32 - m.M22 * m.M31;
            float det = m.M11 * c11 + m.M12 * c12 + m.M13 * c13;
            if (det == 0.0f)
            {
                return Identity;
            }
            float inv = 1.0f / det;
            return new Matrix3(
                c11 * inv, (m.M13 * m.M32 - m.M12 * m.M33) * inv, (m.M12 * m.M23 - m.M13 * m.M22) * inv,
                c12 * inv, (m.M11 * m.M33 - m.M13 * m.M31) * inv, (m.M13 * m.M21 - m.M11 * m.M23) * inv,
                c13 * inv, (m.M12 * m.M31 - m.M11 * m.M32) * inv, (m.M11 * m.M22 - m.M12 * m.M21) * inv);
        }

        /// <summary>a * b applies a first, then b.</summary>
        public static Matrix3 operator *(Matrix3 a, Matrix3 b)
        {
            return new Matrix3(
                a.M11 * b.M11 + a.M12 * b.M21 + a.M13 * b.M31,
                a.M11 * b.M12 + a.M12 * b.M22 + a.M13 * b.M32,
                a.M11 * b.M13 + a.M12 * b.M23 + a.M13 * b.M33,
                a.M21 * b.M11 + a.M22 * b.M21 + a.M23 * b.M31,
                a.M21 * b.M12 + a.M22 * b.M22 + a.M23 * b.M32,
                a.M21 * b.M13 + a.M22 * b.M23 + a.M23 * b.M33,
                a.M31 * b.M11 + a.M32 * b.M21 + a.M33 * b.M31,
                a.M31 * b.M12 + a.M32 * b.M22 + a.M33 * b.M32,
                a.M31 * b.M13 + a.M32 * b.M23 + a.M33 * b.M33);
        }
    }
}
