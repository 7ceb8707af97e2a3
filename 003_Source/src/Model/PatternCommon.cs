/*
 * Collects settings shared by patterns: model and wreck effect names, life points, rigid body
 * shape and mass, yaw steering constants, and kill rewards. Each property wraps one field that has
 * a default value. File and effect names are trimmed on assignment, and the radius is clamped.
 * Editor attributes pick the path editor and boolean editor and group the properties in the grid.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.ComponentModel;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem;
using Gde.Editors;
using Engine.Audio;

namespace GartaLix.ObjectSystem.Model
{
	public abstract class PatternCommon : PatternBase
	{
		#region Public properties (folders)
		/// <summary>
		/// The setter trims the assigned text in place. The path starts empty.
		/// </summary>
		[Editor(typeof(PathEditor), typeof(UITypeEditor)), Category("Models"), DisplayName("Main model")]
		public string HumanModelFile { get { return humanModelFile_; } set { humanModelFile_ = value; Helpers.SafeTrimText(ref humanModelFile_); } }
		[DisplayName("Wreck fx"), Category("Effects")]
		public string FxWreck { get { return fxWreck_; } set { fxWreck_ = value;  Helpers.SafeTrimText(ref fxWreck_); } }
		#endregion

		#region Public properties (common stuff)
		[Category("Common")]
		public float MaxLifePoints { get { return maxLifePoints_; } set { maxLifePoints_ = value; } }
		[Category("Common")]
		public float LifePointsRegeneration { get { return lifePointsRegeneration_; } set { lifePointsRegeneration_ = value; } }
		#endregion

		#region Public properties (rigidBody related)
		[Editor(typeof(BooleanEditor), typeof(UITypeEditor)), Category("RigidBody")]
		public bool UseRigidBody { get { return useRigidBody_; } set { useRigidBody_ = value; } }
		/// <summary>
		/// The setter clamps the radius to the range 0 to GlobalConfig.MAX_GAME_ROBOT_RADIUS. A
		/// negative value becomes 0, and any value above the limit becomes the limit. Height and
		/// mass have no such bound.
		/// </summary>
		[Category("RigidBody"), Description("Promień fizycznej reprezentacji obiektu (kapsuły, walca, kuli). Nie może być większy niż: 8m.")]
		public float RigidBodyRadius { get { return rigidBodyRadius_; } set { rigidBodyRadius_ = Engine.Math.Functions.Clamp(value, 0.0f, GlobalConfig.MAX_GAME_ROBOT_RADIUS); } }
		[Category("RigidBody")]
		public float RigidBodyHeight { get { return rigidBodyHeight_; } set { rigidBodyHeight_ = value; } }
		[Category("RigidBody")]
		public float RigidBodyMass { get { return rigidBodyMass_; } set { rigidBodyMass_ = value; } }
		#endregion

		#region Public properties (yaw behaviour related)
		/// <summary>
		/// Inverse of mass. This values is used in steering behaviours. This character won't be used by AI creatures as attractor if this value is > 0.0f.
		/// </summary>
		[Category("Yaw behaviour")]
		public float YawInvMass { get { return yawInvMass_; } set { yawInvMass_ = value; } }
		[Category("Yaw behaviour")]
		public float YawTensileConst { get { return yawTensileConst_; } set { yawTensileConst_ = value; } }
		[Category("Yaw behaviour")]
		public float YawDampingFactor { get { return yawDampingFactor_; } set { yawDampingFactor_ = value; } }
		#endregion
		
		#region Public properties (rewards)
		[Category("Rewards")]
		public int RewardsCountTiny { get { return rewardsCountTiny_; } set { rewardsCountTiny_ = value; } }
		[Category("Rewards")]
		public int RewardsCountSmall { get { return rewardsCountSmall_; } set { rewardsCountSmall_ = value; } }
		[Category("Rewards")]
		public int RewardsCountMedium { get { return rewardsCountMedium_; } set { rewardsCountMedium_ = value; } }
		
		[Category("Rewards")]
		public int ScoreForKill { get { return scoreForKill_; } set { scoreForKill_ = value; } }
		#endregion
	
		#region HANDLED BY PROPERTIES
		string humanModelFile_ = "";
		/// <summary>
		/// The wreck effect defaults to EnemyWreck, while the model path starts empty.
		/// </summary>
		string fxWreck_ = "EnemyWreck";
	
		/// <summary>
		/// Defaults are 100 life points and no regeneration.
		/// </summary>
		float maxLifePoints_ = 100.0f;
		float lifePointsRegeneration_;

		/// <summary>
		/// The rigid body defaults are: enabled, radius 0.7, height 2 and mass 80. The radius
		/// default is a field initializer, so it does not pass through the property clamp.
		/// </summary>
		bool useRigidBody_ = true;
		float rigidBodyRadius_ = 0.7f;
		float rigidBodyHeight_ = 2.0f;
		float rigidBodyMass_ = 80.0f;
		
		/// <summary>
		/// The yaw defaults are inverse mass 10, tensile constant 2 and damping 0.5. None of these
		/// is range-checked by its setter.
		/// </summary>
		float yawInvMass_ = 10.0f;
		float yawTensileConst_ = 2.0f;
		float yawDampingFactor_ = 0.5f;

		/// <summary>
		/// The three reward counts and the kill score all start at 0.
		/// </summary>
		int rewardsCountTiny_;
		int rewardsCountSmall_;
		int rewardsCountMedium_;
		int scoreForKill_;
		#endregion
	}
}
