// Stand-in for the absent engine: particle emitters and the world's particle system, which simulate nothing.
using Engine.Math;

namespace Engine.Graphics
{
    public enum EmitterShape
    {
        Point
    }

    public enum EmissionMode
    {
    }

    public class Emitter
    {
        public Emitter()
        {
            Opacity = 1.0f;
        }

        public string Name { get; set; }

        public string GroupName { get; set; }

        public ParticleSystem Owner { get; internal set; }

        public bool HasOwner
        {
            get { return Owner != null; }
        }

        public SpatialObject Parent { get; set; }

        public AffineTransform Transformation { get; set; }

        public bool IsActive { get; private set; }

        public EmitterShape EmitterShape { get; set; }

        public EmissionMode EmissionMode { get; set; }

        public int EmissionRate { get; set; }

        public float EjectionAngle { get; set; }

        public float EmitterRadius { get; set; }

        public Vector3 EmitterSize { get; set; }

        public float InitialSpeed { get; set; }

        public float Lifetime { get; set; }

        public float LifetimeVariance { get; set; }

        public Vector3 LocalForce { get; set; }

        public float Opacity { get; set; }

        public float ParticleMass { get; set; }

        public float ParticleSize { get; set; }

        public float ParticleSizeVariance { get; set; }

        public Vector3 Velocity { get; set; }

        public void Start()
        {
            IsActive = true;
        }

        public void Stop()
        {
            IsActive = false;
        }

        public void Reset()
        {
        }

        public object Clone()
        {
            Emitter clone = (Emitter)MemberwiseClone();
            clone.Owner = null;
            return clone;
        }

        public void Dispose()
        {
            if (Owner != null)
            {
                Owner.Emitters.Remove(this);
            }
        }
    }

    public class EmitterGroup
    {
        private readonly NamedCollection<Emitter> emitters_ = new NamedCollection<Emitter>(emitter => emitter.Name);

        public string Name { get; set; }

        public NamedCollection<Emitter> Emitters
        {
            get { return emitters_; }
        }
    }

    public class ParticleSystem
    {
        private readonly NamedCollection<Emitter> emitters_;
        private readonly NamedCollection<EmitterGroup> emitterGroups_ = new NamedCollection<EmitterGroup>(group => group.Name);

        public ParticleSystem()
        {
            emitters_ = new NamedCollection<Emitter>(
                emitter => emitter.Name,
                (emitter, added) => emitter.Owner = added ? this : null);
        }

        public NamedCollection<Emitter> Emitters
        {
            get { return emitters_; }
        }

        public NamedCollection<EmitterGroup> EmitterGroups
        {
            get { return emitterGroups_; }
        }
    }
}
