// Stand-in for the absent engine: the rendering components of game objects and worlds, which draw nothing.
using Engine.Framework;
using Engine.Graphics;
using Engine.Math;

namespace Engine.ObjectSystem
{
    public class MeshRenderer : GameObjectComponent
    {
        private readonly GeometricObject model_;
        private readonly AnimationBlender animationBlender_ = new AnimationBlender();
        private readonly MaterialMixer materialMixer_ = new MaterialMixer();
        private readonly MotionMixer motionMixer_;

        public MeshRenderer()
            : this(null)
        {
        }

        public MeshRenderer(string modelPath)
            : this(modelPath, new GeometricObject())
        {
        }

        protected MeshRenderer(string modelPath, GeometricObject model)
        {
            ModelPath = modelPath;
            model_ = model;
            RiggedObject rigged = model as RiggedObject;
            motionMixer_ = (rigged != null) ? rigged.MotionMixer : new MotionMixer();
        }

        public string ModelPath { get; set; }

        public SpatialObject Model
        {
            get { return model_; }
        }

        public GeometricObject GeometricObject
        {
            get { return model_; }
        }

        public RiggedObject RiggedObject
        {
            get { return model_ as RiggedObject; }
        }

        public bool Visible
        {
            get { return model_.Visible; }
            set { model_.Visible = value; }
        }

        public float Dissolve
        {
            get { return model_.Dissolve; }
            set { model_.Dissolve = value; }
        }

        public bool Lighting
        {
            get { return model_.Lighting; }
            set { model_.Lighting = value; }
        }

        public bool AffectedByFog
        {
            get { return model_.AffectedByFog; }
            set { model_.AffectedByFog = value; }
        }

        public RenderLayers LayerMask { get; set; }

        public RenderCategories RenderCategory { get; set; }

        public bool Animated
        {
            get { return RiggedObject != null && RiggedObject.Animated; }
            set
            {
                if (RiggedObject != null)
                {
                    RiggedObject.Animated = value;
                }
            }
        }

        public float TimeOffset { get; set; }

        public AnimationBlender AnimationBlender
        {
            get { return animationBlender_; }
        }

        public MotionMixer MotionMixer
        {
            get { return motionMixer_; }
        }

        public MaterialMixer MaterialMixer
        {
            get { return materialMixer_; }
        }

        protected override void OnUpdate(UpdateEventArgs e)
        {
            model_.Position = GameObject.Position;
        }
    }

    public class RiggedMeshRenderer : MeshRenderer
    {
        public RiggedMeshRenderer()
            : this(null)
        {
        }

        public RiggedMeshRenderer(string modelPath)
            : base(modelPath, new RiggedObject())
        {
        }
    }

    public class BoxRenderer : GameObjectComponent
    {
        public Vector3 Dimensions { get; set; }

        public bool Visible { get; set; }
    }

    public class ParticleEmitter : GameObjectComponent
    {
        private readonly NamedCollection<Emitter> emitters_ = new NamedCollection<Emitter>(emitter => emitter.Name);

        public string EmitterName { get; set; }

        public bool TurnedOn { get; set; }

        public bool InheritVelocity { get; set; }

        public NamedCollection<Emitter> Emitters
        {
            get { return emitters_; }
        }

        public void TurnOn()
        {
            TurnedOn = true;
        }

        public void TurnOff()
        {
            TurnedOn = false;
        }

        public void Reset()
        {
        }

        public void Emit(string emitterName, AffineTransform transformation, float delay, float duration)
        {
        }
    }

    public class PerspectiveCamera : GameObjectComponent
    {
        public PerspectiveCamera()
        {
            ZoomFactor = 1.0f;
        }

        public float NearClipPlane { get; set; }

        public float FarClipPlane { get; set; }

        public float ZoomFactor { get; set; }
    }

    public class ShadowMapRenderer : GameObjectComponent
    {
        public bool Enabled { get; set; }
    }

    public class ParticleSystemRenderer : GameWorldComponent
    {
        public ParticleSystemRenderer()
        {
            Visible = true;
        }

        public bool Visible { get; set; }
    }
}
