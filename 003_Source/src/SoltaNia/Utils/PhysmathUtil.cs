/*
 * Converts between screen positions and world space through a camera, and picks game objects with
 * a ray cast from a screen point. Picking builds the ray with SegmentThroughCameraView and hands
 * it to the world's physics ray caster.
 */
using Engine.Math;
using Engine.Physics;
using Engine.Graphics;
using GartaLix.ObjectSystem.Model;
using Engine.ObjectSystem;


namespace GartaLix.ObjectSystem.SoltaNia.Utils
{
    public static class Physmath
    {
        public static Segment SegmentThroughCameraView(Camera cam, Vector2 screenPos, float rayLength)
        {
            Vector3 start, end;
            // Calculate segment start
            ViewFrustum vf = cam.ViewFrustum;
            // Both ends are unprojected at depths 0 and rayLength, then taken from view space to
            // world space by the inverse view transform.
            start = vf.Unproject(screenPos, 0);
            start = Vector3.Transform(start,
                AffineTransform.Inverse(cam.ViewTransformation));

            // Calculate segment end
            end = cam.ViewFrustum.Unproject(screenPos, rayLength);
            end = Vector3.Transform(end,
                AffineTransform.Inverse(cam.ViewTransformation));

            return new Segment(start, end);
        }

        public static Vector2 PositionToCameraView(Camera cam, Vector3 position, out bool isOnFront)
        {
            Vector3 positionView = Vector3.Transform(position,
                cam.ViewTransformation);
            // A depth whose magnitude is under 0.00001 is set to 0.00001 times its sign before
            // projecting; isOnFront is read from this adjusted depth.
            if (System.Math.Abs(positionView.Z) < 0.00001f) 
            {
                positionView.Z = 0.00001f*System.Math.Sign(positionView.Z);
            }
            Vector2 output = cam.ViewFrustum.Project(positionView);
            isOnFront = positionView.Z > 0;
            return output;
        }

        public static GameObject GetGameObjectUnderMouse(GameWorld world, Camera camera, 
            Vector2 screenPos, ElrelinCollisionCategories collisionCategory, 
            ElrelinCollisionCategories collisionMask, out ContactPoint contact)
        {
            Segment screenSegment = SegmentThroughCameraView(camera, screenPos, 1000);
            // delta
            Vector3 dir = screenSegment.End - screenSegment.Start;
            dir.Normalize();

            // offset origin of ray height
            Vector3 startPos = screenSegment.Start;
            // The ray start is moved 3 units along the ray, so hits within those first units are
            // not reported; the end stays 1000 units out.
            startPos += 3 * dir;

            GameObject go = world.PhysicsRayCaster.Cast(startPos, 
                screenSegment.End, (CollisionCategories)collisionCategory, (CollisionCategories)collisionMask, out contact);

            return go;
        }
    }
}
