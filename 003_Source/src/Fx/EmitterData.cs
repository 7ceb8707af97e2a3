/*
 * Holds the settings of one particle emitter as plain values: the emitter's shape and size, the
 * emission mode and rate, the particles' lifetime, size, mass and opacity, the variances for
 * lifetime and size, and the initial speed, velocity, ejection angle and a local force. Every
 * property reads and writes its backing field directly, with no range checks or conversion.
 * Whatever a caller stores, including negative sizes or rates, is handed back unchanged to the
 * code that reads it.
 */
using Engine;
using Engine.Math;
using Engine.Graphics;
using Engine.ObjectSystem;

namespace GartaLix.ObjectSystem.Fx
{
    public class EmitterData
    {
        /// <summary>
        /// The shape starts as a point and the size as zero, so an emitter whose values are never
        /// set emits from a single spot.
        /// </summary>
        EmitterShape emitterShape_ = EmitterShape.Point;
        Vector3 emitterSize_ = Vector3.Zero;
        Vector3 localForce_ = Vector3.Zero; 
        float lifetime_ = 0;         
        float ejectionAngle_ = 0;
        /// <summary>
        /// This field has no initialiser, so it starts at the enum's default (zero) value, unlike
        /// the other fields, which are set explicitly.
        /// </summary>
        EmissionMode emissionMode_;
        int emissionRate_=0;
        float emissionRadius_ = 0;
        float lifeTimeVariance_ = 0;
        float opacity_ = 0;        
        float particleMass_ = 0;
        float particleSize_ = 0;
        float particleSizeVariance_ = 0;
        Vector3 velocity_ = Vector3.Zero;        
        float initialSpeed_ = 0;

        public float EjectionAngle
        {
            get { return ejectionAngle_; }
            set { ejectionAngle_ = value; }
        }

        public EmissionMode EmissionMode
        {
            get { return emissionMode_; }
            set { emissionMode_ = value; }
        }

        public int EmissionRate
        {
            get { return emissionRate_; }
            set { emissionRate_ = value; }
        }

        /// <summary>
        /// The public name says emitter radius while the field is emissionRadius_; both refer to
        /// this one value.
        /// </summary>
        public float EmitterRadius
        {
            get { return emissionRadius_; }
            set { emissionRadius_ = value; }
        }

        public EmitterShape EmitterShape 
        { 
            get { return emitterShape_; } 
            set { emitterShape_ = value; } 
        }
            
        public Vector3 EmitterSize
        {
            get { return emitterSize_; }
            set { emitterSize_ = value; }
        }

        public float Lifetime
        {
            get { return lifetime_; }
            set { lifetime_ = value; }
        }

        public float LifetimeVariance
        {
            get { return lifeTimeVariance_; }
            set { lifeTimeVariance_ = value; }
        }

        public Vector3 LocalForce
        {
            get { return localForce_; }
            set { localForce_ = value; }
        }

        public float Opacity
        {
            get { return opacity_; }
            set { opacity_ = value; }
        }

        public float ParticleMass
        {
            get { return particleMass_; }
            set { particleMass_ = value; }
        }

        public float ParticleSize
        {
            get { return particleSize_; }
            set { particleSize_ = value; }
        }

        public float ParticleSizeVariance
        {
            get { return particleSizeVariance_; }
            set { particleSizeVariance_ = value; }
        }

        public Vector3 Velocity
        {
            get { return velocity_; }
            set { velocity_ = value; }
        }

        /// <summary>
        /// The initial speed is a scalar stored apart from the Velocity vector, and nothing here
        /// keeps the two consistent.
        /// </summary>
        public float InitialSpeed
        {
            get { return initialSpeed_; }
            set { initialSpeed_ = value; }
        }
        

    }
}
