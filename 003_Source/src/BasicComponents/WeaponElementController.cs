/*
 * Tracks a timed elemental effect and where it came from. Callers start an effect by setting
 * EffectTimer and Source, Update counts the timer down each step while it is positive, IsActive
 * reports whether time remains, and ResetTimer clears both timer and source at once.
 */
using Engine.Framework;
using Engine.ObjectSystem;
using Engine.Physics;
using Engine;
using GartaLix.ObjectSystem.Model.Weapons;

namespace GartaLix.ObjectSystem.BasicComponents
{
    public class WeaponElementController
    {

        public enum WeaponElementSource
        {
            None,
            Turret,
            Power
        }
        float effectTimer_;
        WeaponElementSource source_;

        public WeaponElementController(WeaponPattern.WeaponElementType element)
        {

        }

        /**
         * Effect Timer
         */

        public float EffectTimer
        {
            get { return effectTimer_; }
            set { effectTimer_ = value; }
        }

        public bool IsActive()
        {
            return effectTimer_ > 0f;
        }

        /**
         * Element Source
         */

        public WeaponElementSource Source
        {
            get { return source_;}
            set { source_ = value;}
        }
        
        /**
         * Weapon Element Effect features.
         */

        public bool HasComboEffect(WeaponPattern.WeaponElementType otherElemental)
        {
            // Any element other than NoElement counts as a combo, whatever this controller's own
            // element.
            if (otherElemental == WeaponPattern.WeaponElementType.NoElement)
            {
                return false;
            }

            return true;
        }
        
        /**
         * Core
         */
        
        public void Update(float timeStep)
        {
            // The last step can overshoot: a timer of 0.05 with a step of 0.1 ends at -0.05, after
            // which IsActive is false and counting stops.
            if(IsActive()) EffectTimer -= timeStep;
        }

        public void ResetTimer()
        {
            EffectTimer = 0;
            Source = WeaponElementSource.None;
        }

    }
}
