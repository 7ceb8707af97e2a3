/*
 * Declares the lifecycle hooks every on-screen-display stage subclass must implement: loading,
 * starting, disposing, per-frame update, layer rendering and painting through a renderer.
 */
using Engine.ObjectSystem;
using Engine.Framework;
using Engine.Graphics;

namespace GartaLix.ObjectSystem.UI.Generic.Stages
{
  public abstract class OsdAbstract
  {
    public abstract void OnLoad(LoadEventArgs e);
    public abstract void OnStart();
    public abstract void Dispose(bool disposing);
    public abstract void OnUpdate(UpdateEventArgs e);
    public abstract void OnRenderLayer(RenderEventArgs e);
    public abstract void PaintOsd(Renderer renderer);
  }
}
