// Stand-in for the absent engine: render layers, categories, options and text layout values.
using System;

namespace Engine.Graphics
{
    [Flags]
    public enum RenderLayers
    {
        None = 0,
        Main_Bit = 1 << 0,
        Layer1 = 1 << 1,
        Shadow_Bit = 1 << 2,
        Decal_Bit = 1 << 3,
        Terrain = 1 << 4,
        Alphas = 1 << 5,
        NO_VisibilityOutOfFogGameplay_OmniCam_Bit = 1 << 6,
        BehindGUIUntargeted = 1 << 7,
        TEST_LAYER = 1 << 8,
        Hud = 1 << 9,
        OnScreenDisplay = 1 << 10,
        Layer12 = 1 << 12,
        Layer13 = 1 << 13,
        Layer15 = 1 << 15
    }

    public static class RenderingLayers
    {
        public const RenderLayers FadeEffect = (RenderLayers)(1 << 16);
        public const RenderLayers DamageEffect = (RenderLayers)(1 << 17);
    }

    [Flags]
    public enum RenderCategories
    {
        CastShadows = 1,
        ReceiveShadows = 2,
        Marker = 4
    }

    public class RenderOptions
    {
        public RenderLayers LayerMask { get; set; }

        public RenderCategories RenderMask { get; set; }

        public bool LightingEnabled { get; set; }

        public bool PostProcessEnabled { get; set; }

        public bool PreProcessEnabled { get; set; }

        public float DepthBias { get; set; }

        public float SlopeScaledDepthBias { get; set; }
    }

    [Flags]
    public enum TextAlignment
    {
        Left = 1,
        HCenter = 2,
        Right = 4,
        Top = 8,
        VCenter = 16,
        Bottom = 32,
        Center = HCenter | VCenter,
        TopLeft = Top | Left,
        UpRight = Top | Right,
        MiddleLeft = VCenter | Left,
        MiddleRight = VCenter | Right,
        LowerLeft = Bottom | Left,
        LowerRight = Bottom | Right
    }

    public enum FontCoordSystem
    {
        Screen,
        ScreenNormalized,
        Pixel,
        PixelBased,
        PixelCount,
        Window,
        Virtual,
        OpenGL,
        RelativeToHudClip
    }

    public enum DepthMask
    {
        Trail
    }
}
