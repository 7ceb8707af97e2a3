/*
 * Holds the minimap settings of a component. By default it reports no minimap use, is visible only
 * while not passive, and shows the Default indicator. Subclasses override these members to change
 * any of them.
 */
using System.ComponentModel;
using Engine.Framework;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.BasicComponents
{
	public class MiniMapUser : MultifigureComponent
	{
		public BehaviorType miniMapUserBehavior_;
		public MiniMapUser.MarkerState miniMapUserState_;

		[Browsable(false)]
		[NonSerializable()]
		virtual internal MiniMapUser.IndicatorType MiniMapUserType { get { return IndicatorType.Default; } }

		public virtual bool IsUsingMinimap()
		{
			return false;
		}

		public virtual bool IsVisibleOnMinimap()
		{
			return !IsPassive;
		}

		public enum IndicatorType
		{
			Default,
			Player_Cy, Player_Chrome,
			Enemy,
			EnemySpawner, Turret, TurretSlot,
			EnergySource,
			Cnt
		}

		public enum BehaviorType
		{
			Static = 0,
			Glowing,
			Pulsing,
			Radar
		}

		public enum MarkerState
		{
			Normal = 0,
			Warning,
			Critical,
			Hover
		}
	}


}
