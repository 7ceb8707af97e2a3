/*
 * Sixteen single-bit flags with a None value and a combined All value.
 */
#region References
using System.ComponentModel;
#endregion

namespace GartaLix.ObjectSystem.BasicComponents
{
    [System.Flags]
    public enum TestFlags
    {
        None = 0,
        Flag_1 = 1 << 0,
        Flag_2 = 1 << 1,
        Flag_3 = 1 << 2,
        Flag_4 = 1 << 3,
        Flag_5 = 1 << 4,
        Flag_6 = 1 << 5,
        Flag_7 = 1 << 6,
        Flag_8 = 1 << 7,
        Flag_9 = 1 << 8,
        Flag_10 = 1 << 9,
        Flag_11 = 1 << 10,
        Flag_12 = 1 << 11,
        Flag_13 = 1 << 12,
        Flag_14 = 1 << 13,
        Flag_15 = 1 << 14,
        Flag_16 = 1 << 15,
        /// <summary>
        /// Browsable(false) hides All from property grids; it ORs bits 0 to 15, giving 65535, so it
        /// sets every flag above at once.
        /// </summary>
        [Browsable(false)]
        All = Flag_1 | Flag_2 | Flag_3 | Flag_4 | Flag_5 | Flag_6 | Flag_7 | Flag_8 | Flag_9 | Flag_10 | Flag_11 | Flag_12 | Flag_13 | Flag_14 | Flag_15 | Flag_16
    }
}
