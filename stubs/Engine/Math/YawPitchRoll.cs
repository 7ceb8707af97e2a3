// Stand-in for the absent engine: yaw (about Y), pitch (about X, positive looks down), roll (about Z), in radians.
namespace Engine.Math
{
    public struct YawPitchRoll
    {
        public float Yaw;
        public float Pitch;
        public float Roll;

        public static readonly YawPitchRoll Zero = new YawPitchRoll(0.0f, 0.0f, 0.0f);

        public YawPitchRoll(float yaw, float pitch, float roll)
        {
            Yaw = yaw;
            Pitch = pitch;
            Roll = roll;
        }

        /// <summary>Yaw 0 faces +Z; positive yaw turns +Z towards +X.</summary>
        public static YawPitchRoll FromForward(Vector3 forward)
        {
            float horizontal = (float)System.Math.Sqrt(forward.X * forward.X + forward.Z * forward.Z);
            return new YawPitchRoll(Functions.Atan2(forward.X, forward.Z), Functions.Atan2(-forward.Y, horizontal), 0.0f);
        }

        public static YawPitchRoll FromMatrix(Matrix3 m)
        {
            Euler euler = Euler.FromMatrix(m, EulerOrder.YXZ);
            return new YawPitchRoll(euler.Y, euler.X, euler.Z);
        }

        public static YawPitchRoll FromEuler(Euler euler)
        {
            return euler.Order == EulerOrder.YXZ
                ? new YawPitchRoll(euler.Y, euler.X, euler.Z)
                : FromMatrix(Matrix3.FromEuler(euler));
        }

        public static YawPitchRoll operator -(YawPitchRoll a, YawPitchRoll b)
        {
            return new YawPitchRoll(a.Yaw - b.Yaw, a.Pitch - b.Pitch, a.Roll - b.Roll);
        }
    }
}
