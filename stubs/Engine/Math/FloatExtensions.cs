// Stand-in for the absent engine: extension methods on float.
namespace Engine.Math
{
    public static class FloatExtensions
    {
        public static int Round(this float value)
        {
            return Functions.Round(value);
        }
    }
}
