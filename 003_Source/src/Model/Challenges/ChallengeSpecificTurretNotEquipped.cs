/*
 * Completes a challenge only when Player2's weapon usage counter has no entry keyed by the
 * selected type, and describes the challenge with that type's stringtable name.
 */
using System.ComponentModel;
using Engine.Framework;
using Engine.ObjectSystem;
using Engine.Math;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.Model.Challenges
{
public class ChallengeSpecificTurretNotEquipped : ChallengePatternCommon
{	
    //**************************************************************************
    [DisplayName("Specific Turret Not Equipped")]
    [Category("(2) Challenge Parameters")]
    public PowerDefinition.PowerType DemandedTurretType
    {
    	get { return demandedType_; }
    	set { demandedType_ = value; }
    }
    
    private PowerDefinition.PowerType demandedType_;
	
	//**************************************************************************	
	public override bool IsChallengeCompleted(LevelManager lvlMgr)
	{
		// Player2 is read here, not Player1; the first matching key returns false immediately.
		foreach (var usageItem in lvlMgr.Player2.WeaponUsageCounter) 
		{
			if(usageItem.Key == demandedType_)
			{
				return false;
			}
		}
		return true;
	}	

	//**************************************************************************	
	public override string[] AuxilliaryDescription()
	{
		// The lookup key joins power_name_ with the name of the enum value.
		string[] result = { Helpers.GetStringtableText("power_name_"+demandedType_) };
		return result;
	}	
}
}
