using System.ComponentModel;
using Engine.ObjectSystem;
using GartaLix.ObjectSystem.Pathfinder;
using Engine.Framework;

namespace GartaLix.ObjectSystem.BasicComponents
{
    /// <summary>
    /// Represents a component that manages the passive mode of an object within the game.
    /// </summary>
    [GameObjectComponent]
    public abstract class PassiveModeOwner : PathfinderUser 
    {
        /// <summary>
        /// Indicates whether the object is in passive mode.
        /// </summary>
        private bool isPassive_ = false;

        /// <summary>
        /// Gets a value indicating whether the object is in passive mode.
        /// </summary>
        [NonSerializable]
        [Browsable(false)]
        internal bool IsPassive
        {
            get
            {
                return isPassive_;
            }
        }



        /// <summary>
        /// Determines whether the object is passive for pathfinding.
        /// </summary>
        /// <returns><c>true</c> if the object is passive for pathfinding; otherwise, <c>false</c>.</returns>
        protected override bool IsPassiveForPathfinder()
        {
            // Pathfinding reads the same flag, so an object in passive mode is also passive for
            // the pathfinder.
            return isPassive_;
        }



        /// <summary>
        /// Sets the passive mode for the object.
        /// </summary>
        /// <param name="isPassive">A value indicating whether the object should be in passive mode.</param>
        internal void SetPassiveMode(bool isPassive)
        {
            // Compare before assigning, so OnPassiveModeChanged fires only on an actual change and
            // repeated calls with the same value do nothing.
            bool dosUpdate = (isPassive != isPassive_);
            isPassive_ = isPassive;

            if (dosUpdate == true) {
                OnPassiveModeChanged();
            }
        }



        /// <summary>
        /// Handles the change of passive mode for the object.
        /// </summary>
        protected virtual void OnPassiveModeChanged()
        {
            // Pushes the new state to sibling components; either may be missing, hence the null
            // checks. Overrides that skip base lose this.
            SineComponent sine = Siblings.TryGetItemOfType<SineComponent>();

            if (sine != null) {
                sine.IsPassive = isPassive_;
            }


            ParticleEmitter emitter = Siblings.TryGetItemOfType<ParticleEmitter>();

            if (emitter != null) {
                // The emitter runs only while the object is not passive.
                emitter.TurnedOn = !isPassive_;
            }
        }
    }
}
