/*
 * Defines a melee weapon type, editable through designer attributes, that adds a shoot delay and a
 * shoot effect name to PMeleeSimple, reports itself as cancelable and creates WeaponMeleeOneShoot
 * instances.
 */
using System.ComponentModel;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Weapons;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.WeaponSlots;
using GartaLix.ObjectSystem.WeaponControllers;
using Engine;
using Engine.Framework;
using Engine.ObjectSystem;
using Engine.Math;
using Engine.Graphics;

namespace GartaLix.ObjectSystem.Model.Weapons
{
public class PMeleeOneShoot : PMeleeSimple
{
	//**************************************************************************
    [Description("Opóźnienie użycia broni, by zgrać je z animacją")]
    [DisplayName("Damage Shoot Delay")]
    [Category("Melee One Shoot")]
    public float ShootDelay
    {
        // No range check is applied: any float, including a negative one, is stored as given.
        get { return shootDelay_; }
        set { shootDelay_ = value; }
    }
    
    //**************************************************************************
    [DisplayName("(e) Shoot (effect)")]
    [Category("(7) VFX")]
    public string VfxShootEffect
    {
		// Null until set; the effect name is kept exactly as assigned.
		get { return vfxShootEffect_; }
        set { vfxShootEffect_ = value; }
    }


	//**************************************************************************
	internal override bool IsCancelable()
	{
		// Always reports cancelable, with no dependence on state.
		return true;
	}
  
    //**************************************************************************
	public override Weapon CreateWeaponInstance(WeaponOwner owner, 
	                                            WeaponSlot parentSlot, 
	                                            WeaponController controller)
	{
		// The controller argument is not passed on; null goes to the weapon in its place.
		return new WeaponMeleeOneShoot(this, owner, parentSlot, null);
	}

	private float shootDelay_;
	private string vfxShootEffect_;
}
}
