/*
 * Same bit layout as SpringyFlags: one bit per transform channel and dissolve, with grouped masks.
 */
#region References
#endregion

namespace GartaLix.ObjectSystem.SoltaNia.Utils
{
    public enum TransformFlags
    {
        PosX = 1,
        PosY = 2,
        PosZ = 4,
        RotX = 8,
        RotY = 16,
        RotZ = 32,
        ScaleX = 64,
        ScaleY = 128,
        ScaleZ = 256,
        Dissolve = 512,

        /// <summary>
        /// Position is 1+2+4, covering PosX, PosY and PosZ.
        /// </summary>
        Position = 7,
        Rotation = 56,              //8+16+32
        Scale = 448,  // 64+128+256
    }
}
