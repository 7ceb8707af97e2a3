/*
 * A weapon pattern that adds one editor-tunable absorption level and produces WeaponDamageAbsorber
 * instances bound to this pattern. The other inherited weapon settings are redeclared as private
 * new properties, marked NonSerializable and Browsable(false), that forward to the base values.
 * Inside this class those names resolve to the private copies, while code outside still sees the
 * base members.
 */
using System.ComponentModel;
using Engine.Framework;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Weapons;

using GartaLix.ObjectSystem.WeaponControllers;
using GartaLix.ObjectSystem.WeaponSlots;
using Engine;

namespace GartaLix.ObjectSystem.Model.Weapons
{
    public class PDamageAbsorber : WeaponPattern
    {
        /// <summary>
        /// Defaults to 0.7. ValueRange limits editor input to 0..1, but the setter itself stores
        /// any float it is given.
        /// </summary>
        private float absorptionLevel_ = 0.7f;
        [ValueRange(0.0f, 1.0f)]
        [Category("Damage absorber")]
        [DisplayName("Absorption level")]
        public float AbsorptionLevel
        {
            get { return absorptionLevel_; }
            set { absorptionLevel_ = value; }
        }

        #region Hidden properties

        /// <summary>
        /// Each forwarding property reads and writes the base storage, so values set earlier
        /// through the base type appear here unchanged.
        /// </summary>
        [NonSerializable]
        [Browsable(false)]
        private new WeaponPattern.DamageType DamageTypeProp
        {
            get { return base.DamageTypeProp; }
            set { base.DamageTypeProp = value; }
        }

        [NonSerializable]
        [Browsable(false)]
        private new string GunJointName
        {
            get { return base.GunJointName; }
            set { base.GunJointName = value; }
        }

        [NonSerializable]
        [Browsable(false)]
		private new float SpreadAngle
        {
            get { return base.SpreadAngle; }
            set { base.SpreadAngle = value; }
        }

        [NonSerializable]
        [Browsable(false)]
        private new float DamageStrength
        {
            get { return base.DamageStrength; }
            set { base.DamageStrength = value; }
        }

        [NonSerializable]
        [Browsable(false)]
		private new float BlowStrength
        {
            get { return base.BlowStrength; }
            set { base.BlowStrength = value; }
        }

        [NonSerializable]
        [Browsable(false)]		
        private new float FreezeDuration
        {
            get { return base.FreezeDuration; }
            set { base.FreezeDuration = value; }
        }

        [NonSerializable]
        [Browsable(false)]		
        private new float StunDuration
        {
            get { return base.StunDuration; }
            set { base.StunDuration = value; }
        }
		
        [NonSerializable]
        [Browsable(false)]		
        private new bool IsUsingAutoRotation
        {
            get { return base.IsUsingAutoRotation; }
            set { base.IsUsingAutoRotation = value; }
        }
	
        [NonSerializable]
        [Browsable(false)]		
        private new bool CanTargetFriendlyUnits
        {
            get { return base.CanTargetFriendlyUnits; }
            set { base.CanTargetFriendlyUnits = value; }
        }
	
        [NonSerializable]
        [Browsable(false)]		
        private new bool AffectsCocons
        {
            get { return base.AffectsCocons; }
            set { base.AffectsCocons = value; }
        }
	
		/// <summary>
		/// UseWeaponController is hidden the same way; CreateWeaponInstance still passes any
		/// controller it receives through.
		/// </summary>
		[NonSerializable]
        [Browsable(false)]	
        private new bool UseWeaponController
        {
            get { return base.UseWeaponController; }
            set { base.UseWeaponController = value; }
        }

        #endregion

        /// <summary>
        /// The new weapon receives this pattern plus the given owner, slot and controller. Nothing
        /// is cached, so each call makes a separate instance.
        /// </summary>
        public override Weapon CreateWeaponInstance( WeaponOwner owner, WeaponSlot parentSlot, WeaponController controller )
        {
            return new WeaponDamageAbsorber( this, owner, parentSlot, controller );
        }
    }
}
