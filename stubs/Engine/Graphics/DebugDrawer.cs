// Stand-in for the absent engine: the debug line drawer, which draws nothing.
using Engine.Imaging;
using Engine.Math;

namespace Engine.Graphics
{
    public class DebugDrawer
    {
        public void DrawLine(Vector3 start, Vector3 end, Color4 color)
        {
        }

        public void DrawLine(Vector3 start, Vector3 end, Color3 color)
        {
        }

        public void DrawSphere(Vector3 center, float radius, int slices, int stacks, Color4 color)
        {
        }

        public void DrawSphere(Vector3 center, float radius, int slices, int stacks, Color3 color)
        {
        }

        public void DrawSphere(Sphere sphere, int slices, int stacks, Color3 color)
        {
        }
    }
}
