/*
 * Lists antialiasing levels; each value is its multisample count, and zero means none.
 */
namespace GartaLix
{
    public enum AntialiasingMode
    {
        None = 0,
        Msaa2x = 2,
        Msaa4x = 4,
        Msaa6x = 6,
        Msaa8x = 8,
    };
}
