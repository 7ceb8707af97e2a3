using Engine.Math;

namespace GartaLix.ObjectSystem.Utils
{
    /// <summary>
    /// Game-wide constants shared by the object system's utilities.
    /// </summary>
    public static class Config
    {
        /// <summary>
        /// Euler order the game composes rotations in (yaw, pitch, roll - as the engine's YawPitchRoll).
        /// </summary>
        public const EulerOrder DefaultEulerOrder = EulerOrder.YXZ;
    }
}
