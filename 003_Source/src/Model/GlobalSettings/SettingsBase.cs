/*
 * Holds global game settings as serializable objects that can be edited in a property grid, here
 * the score system's rewards and simultaneous-frag thresholds. SettingsBase supplies a display
 * name that defaults to the runtime class name. ScoreSystemSettings overrides that name and
 * exposes plain integer fields with starting defaults.
 */
using System.ComponentModel;

using Engine.Framework;

using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.Model.GlobalSettings
{
  [TypeConverter(typeof(SettingsBaseConverter))]
  [SerializableType]
  public abstract class SettingsBase
  {
    /// <summary>
    /// Not saved or shown. A subclass that does not override it returns its class name, such as
    /// "ScoreSystemSettings".
    /// </summary>
    [Browsable( false )]
    [NonSerializable]
    public virtual string Name
    {
      get { return GetType().Name; }
    }
  }
  
  /// <summary>
  /// Each value is a bare field behind a get/set pair with no range check, so zero or negative
  /// values are stored exactly as given.
  /// </summary>
  public class ScoreSystemSettings : SettingsBase
  {
    private int playTimeRewardMultiplier_ = 10;
    private int moneyLeftRewardMultiplier_ = 10;
    /// <summary>
    /// Has no initializer, so it starts at 0, while the other point rewards start at 50, 100 or
    /// 10000.
    /// </summary>
    private int baseHackReward_;
    private int turretBuildReward_ = 50;
    private int powerUsageReward_ = 50;
    private int baseDefendedReward_ = 10000;
    private int ownTurretSurvivedReward_ = 100;
    /// <summary>
    /// The thresholds default to 3, 5 and 7, rising from low to high. The setters do not enforce
    /// that order, so edits can make the thresholds equal or reversed.
    /// </summary>
    private int pwnageLowCnt_ = 3;
    private int pwnageMidCnt_ = 5;
    private int pwnageHighCnt_ = 7;

    /// <summary>
    /// Replaces the class-name default with a readable title for the grid.
    /// </summary>
    [Browsable( false )]
    [NonSerializable]
    public override string Name
    {
      get { return "Score system"; }
    }

    [Category( "Rewards (multipliers)" )]
    [DisplayName( "Play Time Reward Multiplier" )]
    [Description( "Mnożnik pozostałego punktowanego czasu gry" )]
    public int PlayTimeRewardMultiplier
    {
      get { return playTimeRewardMultiplier_; }
      set { playTimeRewardMultiplier_ = value; }
    }

    [Category( "Rewards (multipliers)" )]
    [DisplayName( "Money Left Reward Multiplier" )]
    [Description( "Mnożnik pozostałych po zakończeniu levelu funduszy" )]
    public int MoneyLeftRewardMultiplier
    {
      get { return moneyLeftRewardMultiplier_; }
      set { moneyLeftRewardMultiplier_ = value; }
    }

    [Category( "Rewards" )]
    [DisplayName( "Base Hack Reward" )]
    [Description( "Punkty za shackowanie bazy" )]
    public int BaseHackReward
    {
      get { return baseHackReward_; }
      set { baseHackReward_ = value; }
    }

    [Category( "Rewards" )]
    [DisplayName( "Turret Build Reward" )]
    [Description( "Punkty za zbudowanie wieżyczki" )]
    public int TurretBuildReward
    {
      get { return turretBuildReward_; }
      set { turretBuildReward_ = value; }
    }

    [Category( "Rewards" )]
    [DisplayName( "Power Usage Reward" )]
    [Description( "Punkty za użycie mocy" )]
    public int PowerUsageReward
    {
      get { return powerUsageReward_; }
      set { powerUsageReward_ = value; }
    }

    [Category( "Rewards" )]
    [DisplayName( "Base Defended Reward" )]
    [Description( "Punkty za obronione bazy przyznawane na końcu levelu" )]
    public int BaseDefendedReward
    {
      get { return baseDefendedReward_; }
      set { baseDefendedReward_ = value; }
    }

    [Category( "Rewards" )]
    [DisplayName( "Own Turret Survive Reward" )]
    [Description( "Punkty za własne wieżyczki, które zostały przy życiu na końcu levelu" )]
    public int OwnTurretSurvivedReward
    {
      get { return ownTurretSurvivedReward_; }
      set { ownTurretSurvivedReward_ = value; }
    }

    [Category( "Pwnage" )]
    [DisplayName( "Pwnage Low Count" )]
    [Description( "Ilość jednoczesnych fragów dla małego komunikatu Pwnage" )]
    public int PwnageLowCount
    {
      get { return pwnageLowCnt_; }
      set { pwnageLowCnt_ = value; }
    }

    [Category( "Pwnage" )]
    [DisplayName( "Pwnage Mid Count" )]
    [Description( "Ilość jednoczesnych fragów dla średniego komunikatu Pwnage" )]
    public int PwnageMidCount
    {
      get { return pwnageMidCnt_; }
      set { pwnageMidCnt_ = value; }
    }

    [Category( "Pwnage" )]
    [DisplayName( "Pwnage High Count" )]
    [Description( "Ilość jednoczesnych fragów dla dużego komunikatu Pwnage" )]
    public int PwnageHighCount
    {
      get { return pwnageHighCnt_; }
      set { pwnageHighCnt_ = value; }
    }
  }
}
