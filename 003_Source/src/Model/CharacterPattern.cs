/*
 * Holds editable, serializable settings for one kind of character: tissue type, AI targeting and
 * avoidance flags, weapon pattern names, HUD settings and damage immunities. These are added on
 * top of the model, life, rigid body, yaw and reward settings from PatternCommon. Each property
 * reads and writes one backing field. The category and display name attributes group the
 * properties in a property grid, and a type converter handles conversion of the whole pattern.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.ComponentModel;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem;
using Gde.Editors;
using Engine.Framework;
using Engine.Audio;
using Engine.Math;

namespace GartaLix.ObjectSystem.Model
{
	/// <summary>
	/// Character pattern.
	/// </summary>
	[SerializableType]
	[TypeConverter( typeof( CharacterPatternConverter ) )]
	public class CharacterPattern : PatternCommon
	{
		#region Public types
		/// <summary>
		/// There are two tissue kinds, and new patterns start as Organic.
		/// </summary>
		public enum TissueType
		{
			Organic,
			Metallic
		}
		#endregion


		#region Public properties
		[Category("CharacterPattern"), DisplayName("Tissue Type")]
		public TissueType Tissue
		{
			get { return tissue_; }
			set { tissue_ = value; }
		}
	
		/// <summary>
		/// All five AI flags default to false until they are set in the editor.
		/// </summary>
		[Category("AI"), DisplayName("Target player")]
		public bool AiTargetPlayer { get { return aiTargetPlayer_; } set { aiTargetPlayer_ = value; } }
		[Category("AI"), DisplayName("Target other npcs")]
		public bool AiTargetOtherNpcs { get { return aiTargetOtherNpcs_; } set { aiTargetOtherNpcs_ = value; } }
		[Category("AI"), DisplayName("Target defend structures")]
		public bool AiTargetDefendStructs { get { return aiTargetDefendStructs_; } set { aiTargetDefendStructs_ = value; } }
		
		[Category("AI"), DisplayName("Avoid player")]
		public bool AiAvoidPlayer { get { return aiAvoidPlayer_; } set { aiAvoidPlayer_ = value; } }
		[Category("AI"), DisplayName("Avoid towers")]
		public bool AiAvoidTowers { get { return aiAvoidTowers_; } set { aiAvoidTowers_ = value; } }

		/// <summary>
		/// Both weapon name setters pass the field by reference to SafeTrimText, so the stored name
		/// is trimmed after assignment. Both names default to an empty string.
		/// </summary>
		[Category("CharacterPattern"), DisplayName("Weapon pattern")]
		public string WeaponPatternName { get { return weaponPatternName_; } set { weaponPatternName_ = value; Helpers.SafeTrimText(ref weaponPatternName_); } }
		[Category("CharacterPattern"), DisplayName("Secondary Weapon Pattern")]
		public string SecondaryPatternName { get { return secondaryWeaponPatternName_; } set { secondaryWeaponPatternName_ = value; Helpers.SafeTrimText(ref secondaryWeaponPatternName_); } }
		
		/// <summary>
		/// The HP bar offset defaults to 1, and icon use defaults to on.
		/// </summary>
		[DisplayName("HP Bar Offset Y"), Category("HUD Parameters")]
		public float HPBarOffsetY { get { return hpBarOffsetY_; } set { hpBarOffsetY_ = value; } }
		[Category("HUD Parameters"), DisplayName("Is using icon")]
		public bool IsUsingIcon { get { return isUsingIcon_; } set { isUsingIcon_ = value; } }
	
		
		#region IMMUNITIES
		/// <summary>
		/// Each immunity setter clamps its value to 0..1, so 1.5 is stored as 1 and -0.2 as 0. The
		/// field defaults of 0 never go through the clamp. Subclasses may override these virtual
		/// properties and skip the clamp.
		/// </summary>
		[Category("Immunities")]
		public virtual float ImmunityForBlow { get { return immunityForBlow_; } set { immunityForBlow_ = Functions.Clamp(value, 0, 1); } }
		[Category("Immunities")]
		public virtual float ImmunityForDamageA { get { return immunityForDamageA_; } set { immunityForDamageA_ = Functions.Clamp(value, 0, 1); } }
		[Category("Immunities")]
		public virtual float ImmunityForDamageB { get { return immunityForDamageB_; } set { immunityForDamageB_ = Functions.Clamp(value, 0, 1); } }
		[Category("Immunities")]
		public virtual float ImmunityForDamageC { get { return immunityForDamageC_; } set { immunityForDamageC_ = Functions.Clamp(value, 0, 1); } }
		[Category("Immunities")]
		public virtual float ImmunityForDamageD { get { return immunityForDamageD_; } set { immunityForDamageD_ = Functions.Clamp(value, 0, 1); } }
	
		/// <summary>
		/// Both flags default to false. Their effect on damage depends on the code that reads them.
		/// </summary>
		[Category("Immunities")]
		public virtual bool ChargedDamageOnly { get { return chargedDamageOnly_; } set { chargedDamageOnly_ = value; } }
		[Category("Immunities")]
		public virtual bool ComboDamageOnly { get { return comboDamageOnly_; } set { comboDamageOnly_ = value; } }
		#endregion
		#endregion


		#region HADNLED BY PROPERTIES
		private string weaponPatternName_ = "";
		private string secondaryWeaponPatternName_ = "";
		
		private float hpBarOffsetY_ = 1;
		private bool isUsingIcon_ = true;

		/// <summary>
		/// All immunities start at 0.
		/// </summary>
		float immunityForBlow_;
		float immunityForDamageA_;
		float immunityForDamageB_;
		float immunityForDamageC_;
		float immunityForDamageD_;
		bool chargedDamageOnly_;
		bool comboDamageOnly_;

		bool aiTargetPlayer_;
		bool aiTargetOtherNpcs_;
		bool aiTargetDefendStructs_;
		
		bool aiAvoidPlayer_;
		bool aiAvoidTowers_;

		/// <summary>
		/// Set only through Tissue, which applies no check.
		/// </summary>
		TissueType tissue_ = TissueType.Organic;
		#endregion
	}
}
