// Stand-in for the absent engine: the renderer, which draws nothing.
using System;

namespace Engine.Graphics
{
    public enum PixelFormat
    {
        R8G8B8A8_UNORM
    }

    public enum DepthStencilFormat
    {
        D32_FLOAT
    }

    [Flags]
    public enum GLExtensions
    {
        CreateContext = 1,
        EncodeSRGB = 2
    }

    public abstract class Renderer : IDisposable
    {
        private static Renderer current_;

        protected Renderer()
        {
            current_ = this;
        }

        public static Renderer Current
        {
            get { return current_; }
        }

        public virtual void SwapBuffers()
        {
        }

        public virtual void Dispose()
        {
            if (current_ == this)
            {
                current_ = null;
            }
        }
    }

    public class GLRenderer : Renderer
    {
        public GLRenderer(IntPtr handle, PixelFormat pixelFormat, DepthStencilFormat depthStencilFormat, int samples, GLExtensions extensions)
        {
        }
    }
}
