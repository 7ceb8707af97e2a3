/*
 * Pattern for throwable items, exposed in a property grid under "Throwable Properties". It holds
 * flags for throwing, exploding on hit, pushing, respawning and targeting, plus a respawn
 * interval. CreateInstance turns the pattern into a ThrowableItem.
 */
using System.ComponentModel;

using GartaLix.ObjectSystem.Model.Weapons;

namespace GartaLix.ObjectSystem.Model.Patterns
{
    public class PThrowableItem : PMobileItem
    {
		#region --- Fields ---

        /// <summary>
        /// Every flag defaults to false and the interval to 0, so a new pattern describes an item
        /// with none of these behaviours until they are set.
        /// </summary>
        bool                    canBeThrown_ = false;
        bool                    isExplodingOnHit_ = false;
        bool                    canBePushed_ = false;
        bool                    isRespawnable_ = false;
        bool                    canBeTarget_ = false;

        float                   respawnInterval_ = 0;
        
        #endregion

        #region --- Properties ---

        [Category("Throwable Properties"), DisplayName("Can Be Thrown")]
        public bool CanBeThrown
        {
            get { return canBeThrown_; }
            set { canBeThrown_ = value; }
        }

        [Category("Throwable Properties"), DisplayName("Is Exploding On Hit")]
        public bool IsExplodingOnHit
        {
            get { return isExplodingOnHit_; }
            set { isExplodingOnHit_ = value; }
        }

        [Category("Throwable Properties"), DisplayName("Can Be Pushed")]
        public bool CanBePushed
        {
            get { return canBePushed_; }
            set { canBePushed_ = value; }
        }

        [Category("Throwable Properties"), DisplayName("Is Respawnable")]
        public bool IsRespawnable
        {
            get { return isRespawnable_; }
            set { isRespawnable_ = value; }
        }

        [Category("Throwable Properties"), DisplayName("Can Be A Target")]
        public bool CanBeTarget
        {
            get { return canBeTarget_; }
            set { canBeTarget_ = value; }
        }

        [Category("Throwable Properties"), DisplayName("Respawn Interval")]
        public float RespawnInterval
        {
            get { return respawnInterval_; }
            set { respawnInterval_ = value; }
        }

        #endregion

        #region --- Methods ---

        /// <summary>
        /// Returns a new ThrowableItem built with no arguments; this method does not pass any of
        /// the pattern's settings into it.
        /// </summary>
        public override MobileItem CreateInstance()
        {
            return (new ThrowableItem());
        }

        #endregion
    }
}
