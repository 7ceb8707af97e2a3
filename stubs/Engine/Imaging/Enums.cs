// Stand-in for the absent engine: imaging enumerations (blending, texture wrapping, font effects).
using System;

namespace Engine.Imaging
{
    public enum BlendMode
    {
        Off,
        Alpha,
        Additive
    }

    public enum WrapMode
    {
        Clamp,
        ClampToBorder
    }

    [Flags]
    public enum FontEffects
    {
        Outline = 1,
        Shadow = 2,
        ShadowedOutline = Outline | Shadow,
        DirectOutline = 4,
        OutlineBlur = 8
    }
}
