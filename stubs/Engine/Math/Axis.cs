// Stand-in for the absent engine: coordinate axes.
namespace Engine.Math
{
    public enum Axis
    {
        X,
        Y,
        Z
    }
}
