/*
 * Blends the settings of two particle emitters into one EmitterData. SetEmitterData copies the
 * fields of a start and an end Emitter into two private snapshots, but only after checking that
 * both share the same emission mode and shape. InterpolateData then writes a clamped mix of those
 * snapshots into Data, which is created once in the constructor and overwritten on each call.
 * NoData reports whether the most recent SetEmitterData passed all its checks.
 */
using System;
using System.Linq;
using Engine.Math;
using Engine.Graphics;

namespace GartaLix.ObjectSystem.Fx
{
    public class EmitterDataMixer
    {
        /// <summary>
        /// firstData_ is the snapshot used at lerp 0 and secondData_ the one used at lerp 1; both
        /// are allocated on the first SetEmitterData call.
        /// </summary>
        EmitterData firstData_;
        EmitterData secondData_;
        EmitterData mainData_;
        public EmitterData Data
        {
            get { return mainData_; }
        }

        /// <summary>
        /// True until a SetEmitterData call completes. ClearEmitterData only resets this flag and
        /// leaves the snapshots and Data as they were.
        /// </summary>
        bool noData_ = true;
        public EmitterDataMixer()
        {
            mainData_ = new EmitterData();
        }

        public void ClearEmitterData()
        {
            noData_ = true;
        }

        /// <summary>
        /// Sets start and end emitters.
        /// </summary>
        public void SetEmitterData(Emitter firstEmitter, Emitter secondEmitter)
        {
            // The flag is set first so that every early return below leaves the mixer marked as
            // empty.
            noData_ = true;

            // The snapshots are allocated before the null and match checks, so they exist after
            // any call, even one that is rejected.
            if(firstData_==null)
                firstData_ = new EmitterData();
            if(secondData_==null)
                secondData_ = new EmitterData();

            if(firstEmitter == null || secondEmitter == null)
                return;

            // Mode and shape are discrete settings that cannot be blended. On a mismatch the call
            // logs and returns, leaving the snapshots as the last accepted call set them.
            if(firstEmitter.EmissionMode != secondEmitter.EmissionMode)
            {
                Console.WriteLine("Emitter data don't match - wrong EmissionMode");
                return;
            }

            if(firstEmitter.EmitterShape != secondEmitter.EmitterShape)
            {
                Console.WriteLine("Emitter data don't match - wrond EmitterShape");
                return;
            }

            firstData_.EjectionAngle    = firstEmitter.EjectionAngle;
            firstData_.EmissionMode     = firstEmitter.EmissionMode;
            firstData_.EmissionRate     = firstEmitter.EmissionRate;
            firstData_.EmitterRadius    = firstEmitter.EmitterRadius;
            firstData_.EmitterShape     = firstEmitter.EmitterShape;
            firstData_.EmitterSize      = firstEmitter.EmitterSize;
            firstData_.Lifetime         = firstEmitter.Lifetime;
            firstData_.LifetimeVariance = firstEmitter.LifetimeVariance;
            firstData_.LocalForce       = firstEmitter.LocalForce;
            firstData_.Opacity          = firstEmitter.Opacity;
            firstData_.ParticleMass     = firstEmitter.ParticleMass;
            firstData_.ParticleSize     = firstEmitter.ParticleSize;
            firstData_.ParticleSizeVariance = firstEmitter.ParticleSizeVariance;
            firstData_.Velocity         = firstEmitter.Velocity;
            firstData_.InitialSpeed     = firstEmitter.InitialSpeed;
            

            secondData_.EjectionAngle = secondEmitter.EjectionAngle;
            secondData_.EmissionMode = secondEmitter.EmissionMode;
            secondData_.EmissionRate = secondEmitter.EmissionRate;
            secondData_.EmitterRadius = secondEmitter.EmitterRadius;
            secondData_.EmitterShape = secondEmitter.EmitterShape;
            secondData_.EmitterSize = secondEmitter.EmitterSize;
            secondData_.Lifetime = secondEmitter.Lifetime;
            secondData_.LifetimeVariance = secondEmitter.LifetimeVariance;
            secondData_.LocalForce = secondEmitter.LocalForce;
            secondData_.Opacity = secondEmitter.Opacity;
            secondData_.ParticleMass = secondEmitter.ParticleMass;
            secondData_.ParticleSize = secondEmitter.ParticleSize;
            secondData_.ParticleSizeVariance = secondEmitter.ParticleSizeVariance;
            secondData_.Velocity = secondEmitter.Velocity;
            secondData_.InitialSpeed = secondEmitter.InitialSpeed;
            noData_ = false;
        }

        /// <param name="lerp">Value from 0 to 1</param>
        public void InterpolateData(float lerp)
        {
            // Clamps to the range 0 to 1, so 1.5 becomes 1 and -0.2 becomes 0.
            float l = lerp;
            if(l<0)
                l = 0;
            if(l>1)
                l = 1;

            // This check does not consult noData_, so after a rejected SetEmitterData the mix
            // still uses whatever the snapshots last held. Before any SetEmitterData call, Data is
            // left unchanged.
            if(firstData_==null || secondData_ == null)
                return;

            mainData_.EjectionAngle = Functions.Lerp(firstData_.EjectionAngle, secondData_.EjectionAngle, l);
            // Mode and shape are always taken from the first snapshot; the match check in
            // SetEmitterData is what keeps them consistent with the second.
            mainData_.EmissionMode = firstData_.EmissionMode;
            mainData_.EmitterShape = firstData_.EmitterShape;
            // The rate is mixed as a float and then cast to int, which drops the fraction, so a
            // mixed value of 12.5 becomes 12.
            mainData_.EmissionRate = (int)Functions.Lerp((float)firstData_.EmissionRate, (float)secondData_.EmissionRate, l);
            mainData_.EmitterRadius = Functions.Lerp(firstData_.EmitterRadius, secondData_.EmitterRadius, l);
            // Vector fields are mixed one component at a time with the same factor.
            mainData_.EmitterSize = new Vector3(  Functions.Lerp(firstData_.EmitterSize.X, secondData_.EmitterSize.X, l),
                                                  Functions.Lerp(firstData_.EmitterSize.Y, secondData_.EmitterSize.Y, l),
                                                  Functions.Lerp(firstData_.EmitterSize.Z, secondData_.EmitterSize.Z, l));
            mainData_.Lifetime = Functions.Lerp(firstData_.Lifetime, secondData_.Lifetime, l);
            mainData_.LifetimeVariance = Functions.Lerp(firstData_.LifetimeVariance, secondData_.LifetimeVariance, l);
            mainData_.LocalForce = new Vector3(Functions.Lerp(firstData_.LocalForce.X, secondData_.LocalForce.X, l),
                                                  Functions.Lerp(firstData_.LocalForce.Y, secondData_.LocalForce.Y, l),
                                                  Functions.Lerp(firstData_.LocalForce.Z, secondData_.LocalForce.Z, l));
            mainData_.Opacity = Functions.Lerp(firstData_.Opacity, secondData_.Opacity, l);
            mainData_.ParticleMass = Functions.Lerp(firstData_.ParticleMass, secondData_.ParticleMass, l);
            mainData_.ParticleSize = Functions.Lerp(firstData_.ParticleSize, secondData_.ParticleSize, l);
            mainData_.ParticleSizeVariance = Functions.Lerp(firstData_.ParticleSizeVariance, secondData_.ParticleSizeVariance, l);

            mainData_.InitialSpeed = Functions.Lerp(firstData_.InitialSpeed, secondData_.InitialSpeed, l);
            mainData_.Velocity = new Vector3(Functions.Lerp(firstData_.Velocity.X, secondData_.Velocity.X, l),
                                             Functions.Lerp(firstData_.Velocity.Y, secondData_.Velocity.Y, l),
                                             Functions.Lerp(firstData_.Velocity.Z, secondData_.Velocity.Z, l));
            
        }

        public bool NoData()
        {
            return noData_;
        }

    }
}
