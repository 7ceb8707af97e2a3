// Stand-in for the absent engine: the scene camera and its view frustum.
using Engine.Math;

namespace Engine.Graphics
{
    public class Camera : SpatialObject
    {
        private readonly ViewFrustum viewFrustum_ = new ViewFrustum();

        public ViewFrustum ViewFrustum
        {
            get { return viewFrustum_; }
        }

        public float AspectRatio
        {
            get { return ViewFrustum.AspectRatio; }
        }

        public AffineTransform ViewTransformation
        {
            get { return AffineTransform.Inverse(Transformation); }
        }
    }

    /// <summary>
    /// A symmetric perspective frustum; screen positions run from -1 to 1 on both axes.
    /// </summary>
    public class ViewFrustum
    {
        internal const float AspectRatio = 16.0f / 9.0f;
        private const float TanHalfFieldOfView = 0.5773503f;

        public Vector3 Unproject(Vector2 screenPosition, float depth)
        {
            return new Vector3(
                screenPosition.X * depth * TanHalfFieldOfView * AspectRatio,
                screenPosition.Y * depth * TanHalfFieldOfView,
                depth);
        }

        public Vector2 Project(Vector3 viewPosition)
        {
            return new Vector2(
                viewPosition.X / (viewPosition.Z * TanHalfFieldOfView * AspectRatio),
                viewPosition.Y / (viewPosition.Z * TanHalfFieldOfView));
        }
    }
}
