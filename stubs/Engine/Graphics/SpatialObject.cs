// Stand-in for the absent engine: scene objects (spatial, geometric, rigged, joints), which keep their settings and draw nothing.
using System.Collections.ObjectModel;
using Engine.Math;

namespace Engine.Graphics
{
    public class SpatialObject
    {
        private SpatialObject parent_;

        public SpatialObject()
        {
            Orientation = Matrix3.Identity;
        }

        public string Name { get; set; }

        public Vector3 Position { get; set; }

        public Matrix3 Orientation { get; set; }

        public AffineTransform Transformation
        {
            get { return new AffineTransform(Orientation, Position); }
            set
            {
                Orientation = value.Basis;
                Position = value.Origin;
            }
        }

        public Vector3 WorldPosition
        {
            get { return (parent_ != null) ? Vector3.Transform(Position, parent_.WorldTransformation) : Position; }
        }

        public Matrix3 WorldOrientation
        {
            get { return (parent_ != null) ? Orientation * parent_.WorldOrientation : Orientation; }
        }

        public SpatialObject Parent
        {
            get { return parent_; }
            set { parent_ = value; }
        }

        public Scene Owner { get; internal set; }

        public bool HasOwner
        {
            get { return Owner != null; }
        }

        private AffineTransform WorldTransformation
        {
            get { return new AffineTransform(WorldOrientation, WorldPosition); }
        }

        public void Unparent()
        {
            parent_ = null;
        }
    }

    public class NullObject : SpatialObject
    {
    }

    public class Joint : SpatialObject
    {
    }

    public abstract class Modifier
    {
    }

    public class GeometricObject : NullObject
    {
        private readonly MaterialCollection materials_ = new MaterialCollection();
        private readonly Collection<Modifier> modifiers_ = new Collection<Modifier>();

        public GeometricObject()
        {
            Visible = true;
            Lighting = true;
            AffectedByFog = true;
        }

        public MaterialCollection Materials
        {
            get { return materials_; }
        }

        public Collection<Modifier> Modifiers
        {
            get { return modifiers_; }
        }

        public bool Visible { get; set; }

        public float Dissolve { get; set; }

        public bool Lighting { get; set; }

        public bool AffectedByFog { get; set; }

        public bool DepthTest { get; set; }

        public DepthMask DepthMask { get; set; }
    }

    public class RiggedObject : GeometricObject
    {
        private readonly NamedCollection<Joint> joints_;
        private readonly NamedCollection<Animation> controllers_ = new NamedCollection<Animation>(animation => animation.Name);
        private readonly MotionMixer motionMixer_ = new MotionMixer();

        /// <summary>
        /// The models are not shipped: every joint the game asks for by name is a blank placeholder at the model's origin.
        /// </summary>
        public RiggedObject()
        {
            joints_ = new NamedCollection<Joint>(joint => joint.Name, null, name => new Joint { Name = name, Parent = this });
        }

        public NamedCollection<Joint> Joints
        {
            get { return joints_; }
        }

        public NamedCollection<Animation> Controllers
        {
            get { return controllers_; }
        }

        public MotionMixer MotionMixer
        {
            get { return motionMixer_; }
        }

        public bool Animated { get; set; }
    }

    public class Trail : Modifier
    {
        public Trail()
        {
            Enabled = true;
        }

        public bool Enabled { get; set; }

        public float Width { get; set; }

        public float MinVertexDistance { get; set; }

        public int SegmentLimit { get; set; }

        public float FadeInDuration { get; set; }

        public float FadeOutDuration { get; set; }

        public void Reset()
        {
        }
    }

    public class Scene
    {
        private readonly NamedCollection<SpatialObject> objects_;
        private readonly Collection<Shader> postProcessShaders_ = new Collection<Shader>();

        public Scene()
        {
            objects_ = new NamedCollection<SpatialObject>(
                spatialObject => spatialObject.Name,
                (spatialObject, added) => spatialObject.Owner = added ? this : null);
        }

        public NamedCollection<SpatialObject> Objects
        {
            get { return objects_; }
        }

        public Collection<Shader> PostProcessShaders
        {
            get { return postProcessShaders_; }
        }

        public Camera ActiveCamera { get; set; }

        public void Render(Renderer renderer, Camera camera, object target, Shader shader, RenderOptions options)
        {
        }
    }
}
