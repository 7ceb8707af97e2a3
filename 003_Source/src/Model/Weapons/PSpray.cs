/*
 * Editable pattern for a spray weapon: particle emitter name, damage tick, fuel duration and a
 * ghost-collider switch, grouped under "Spray" in a property grid. CreateWeaponInstance builds a
 * WeaponSpray from this pattern for a given owner, slot and controller. Of these settings, only
 * the damage tick limits its own range.
 */
using System;
using System.ComponentModel;

using Engine;
using Engine.Math;
using Engine.ObjectSystem;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Interfaces;
using GartaLix.ObjectSystem.UI;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.Weapons;
using GartaLix.ObjectSystem.WeaponControllers;
using GartaLix.ObjectSystem.WeaponSlots;

namespace GartaLix.ObjectSystem.Model.Weapons
{
    public class PSpray : PDirCone
    {
        #region --- Fields ---

        string particleEmitterName_ = "";
        float damageTick_ = 0.25f;
        float timeFuelMax_ = 0f;
        bool useGhostCollider_ = false;

        #endregion

        #region --- Properties ---

        [Category("Spray"), DisplayName("Particle emitter name")]
        public string ParticleEmitterName
        {
            get { return particleEmitterName_; }
            set { particleEmitterName_ = value; }
        }

        [Category("Spray"), DisplayName("Damage tick"), ValueRange(0.1f, 1.0f)]
        public float DamageTick
        {
            get { return damageTick_; }
            // The setter clamps to the same 0.1–1.0 range the ValueRange attribute declares. For
            // example, 0.05 is stored as 0.1 and 2 as 1.0. The 0.25 default is already inside the
            // range.
            set { damageTick_ = Functions.Clamp(value, 0.1f, 1.0f); }
        }

        [Category("Spray"), DisplayName("Work duration (fuel)")]
        public float TimeFuelMax
        {
            get { return timeFuelMax_; }
            set { timeFuelMax_ = value; }
        }

        /// <summary>
        /// The Editor attribute names its editor types by assembly-qualified string, so the
        /// property grid uses the named boolean editor (a UITypeEditor) for this property.
        /// </summary>
        [Category("Spray"), DisplayName("Use ghost collider"), 
         Editor("Gde.Editors.BooleanEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
                "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public bool UseGhostCollider
        {
            get { return useGhostCollider_; }
            set { useGhostCollider_ = value; }
        }

        #endregion

        #region --- Methods ---

        public override Weapon CreateWeaponInstance(WeaponOwner owner, WeaponSlot parentSlot, WeaponController controller)
        {
            // The new weapon receives this pattern object together with its owner, parent slot and
            // controller.
            return (new WeaponSpray(this, owner, parentSlot, controller));
        }

        #endregion
    }
}
