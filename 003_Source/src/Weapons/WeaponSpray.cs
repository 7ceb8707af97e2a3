/*
 * Runs a particle spray weapon that fires in a cone. While it shoots, it deals cone damage at a
 * fixed tick, burns optional time fuel and counts down auto-shooting and auto-pause phases.
 * Activation sets the particle emitter name, fills the fuel and binds a HUD bar for the player.
 * OnUpdate then drives the damage ticks, the fuel drain and the emitter refresh. Emitter
 * parameters are blended between "_min" and "_max" particle definitions found under the emitter's
 * name, weighted by the rank of the Range upgrade in the current player profile. When the fuel
 * runs out, the parent slot switches back to its default weapon.
 */
using System;
using Engine;
using Engine.Graphics;
using Engine.Audio;
using Engine.Framework;
using Engine.ObjectSystem;
using Engine.Generics;
using Engine.Math;

using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.GameData;
using GartaLix.ObjectSystem.Fx;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.UI;
using GartaLix.ObjectSystem.Utils;

using GartaLix.ObjectSystem.WeaponSlots;
using GartaLix.ObjectSystem.WeaponControllers;
using GartaLix.ObjectSystem.Model.Weapons;

namespace GartaLix.ObjectSystem.Weapons
{
  internal class WeaponSpray : WeaponDirCone
  {
    /// <summary>
    /// Uses an as-cast, so the result is null when Pattern is not a PSpray; every caller below
    /// dereferences it directly.
    /// </summary>
    public PSpray GetPattern()
    {
      return this.Pattern as PSpray;
    }

    //
    // Fuel aka reloading.
    //

	float timeFuel_;

    public float TimeFuelMax
    {
      get
      {
        // The pattern's base fuel time is passed through the Fuel upgrade calculation of the
        // linked power slot, when there is one.
        float from = GetPattern().TimeFuelMax;
        
        // Adaugam posibilele upgradeuri facute legate de Fuel.
        PowerEquipmentSlot upgradeSlot = this.GetLinkedPowerSlot();
        if (upgradeSlot != null)
		{
		  from = PowerInfo.GetCalculatedUpgradeValue(upgradeSlot.ObjectType, PowerDefinition.PowerUpgradeType.Fuel, from);
		}

        return from;
      }
    }

    /// <summary>
    /// Remaining fuel as a fraction, e.g. 3 seconds left of 6 gives 0.5. A zero or negative maximum
    /// gives 0 rather than dividing by zero, and the result is not clamped.
    /// </summary>
    [NonSerializable]
    public float TimeFuel01
    {
      get
      {
        float max = this.TimeFuelMax;
        if (max > 0.0f)
        {
          return timeFuel_ / max;
        }
        else
        {
          return 0.0f;
        }
      }
    }

	[NonSerializable]
	public bool IsUsingTimeFuel
	{
	  get
	  {
		// Checks the raw pattern value, not the upgraded TimeFuelMax, so an upgrade cannot switch
		// fuel use on or off.
		if (this.GetPattern().TimeFuelMax > 0.0f)
		{
		  return true;
		}
		else
		{
		  return false;
		}
	  }
	}

	/// <summary>
	/// Time gathered since the last cone damage tick; reset to zero by StartShooting.
	/// </summary>
	float damageTickTimer_;

	/// <summary>
	/// Set by UpdateParticleEmitterName for players and non-zombie towers; while true, every
	/// shooting frame re-applies the blended emitter data.
	/// </summary>
	bool shouldUseEmitterData_;

    /// <summary>
    /// The group mixer takes priority; the single-emitter mixer is filled only when no
    /// "_min"/"_max" group pair exists.
    /// </summary>
    private GroupEmitterDataMixer groupEmitterMixer_ = new GroupEmitterDataMixer();
    private EmitterDataMixer emitterMixer_ = new EmitterDataMixer();

    public WeaponSpray(PSpray pattern, WeaponOwner owner, WeaponSlot parentSlot, WeaponController controller)
      : base(pattern, owner, parentSlot, controller)
    {
      this.InitSounds();
    }

    public float AutoPauseTime
    {
      get
      {
        // Same scheme as TimeFuelMax, but the pause length uses the Reload upgrade type.
        float from = this.Pattern.AutoPauseTime;

        // Adaugam posibilele upgradeuri facute legate de ReloadTime.
        PowerEquipmentSlot upgradeSlot = this.GetLinkedPowerSlot();
        if (upgradeSlot != null)
        {
          from = PowerInfo.GetCalculatedUpgradeValue(upgradeSlot.ObjectType, PowerDefinition.PowerUpgradeType.Reload, from);
        }

        return from;
      }
    }

    /// <summary>
    /// Returns null when there is no weapon game object, or when it was built without an emitter
    /// under DEBUG_NO_PARTICLES.
    /// </summary>
    protected ParticleEmitter GetWeaponParticleEmitter()
    {
	  if (this.WeaponGameObject == null)
	  {
	    return null;
	  }

	  ParticleEmitter m = this.WeaponGameObject.Components.TryGetItemOfType<ParticleEmitter>();
	  return m;
	}

	/// <summary>
	/// Auto-pause and an empty fuel tank each block shooting before the base checks run.
	/// </summary>
	public override bool IsAbleToShoot()
	{
	  if (IsUsingAutoShooting)
	  {
		if (this.IsStateInAutoPause)
		{
		  return false;
		}
	  }

	  if (IsUsingTimeFuel)
	  {
	    if (this.timeFuel_ <= 0.0f)
	    {
		  return false;
	    }
	  }

	  return base.IsAbleToShoot();
	}

    protected override void InitWeaponGameObject()
    {
      string mname = this.Owner.GameObject.Name + "_" + Pattern.PatternName + "_internalGO";

      if (GlobalConfig.DEBUG_NO_PARTICLES)
      {
        Component[] components_missing = new Component[0]{}; 

        this.WeaponGameObject = new GameObject(mname, components_missing);
      }
      else
      {
        // The emitter starts switched off; StartShooting and StopShooting toggle it.
        ParticleEmitter particle_emitter = new ParticleEmitter();
        particle_emitter.TurnedOn = false;
        particle_emitter.InheritVelocity = false;

        this.UpdateParticleEmitterName();

        Component[] components = new Component[1] { particle_emitter };

        this.WeaponGameObject = new GameObject(mname, components);
      }

      // The helper object is added to the game world, and the level's debug counter of spray
      // objects is incremented.
      this.Owner.GameWorld.GameObjects.Add(this.WeaponGameObject);
      this.Owner.LevelMgr.DebugNumOfWeaponSprayObjects++;
    }

    /// <summary>
    /// Does nothing unless the emitter has sub-emitters, a min/max pair exists, and the whole chain
    /// from power slot to Range UpgradeInfo resolves. Any missing link leaves the emitters as they
    /// are.
    /// </summary>
    internal void RefreshEmitterData(ParticleEmitter emitter)
    {
      if (emitter == null)
      {
        return;
      }

      // Emitters is only enumerable here, so it is counted by looping over it.
      int numOfEmitters = 0;
      foreach (Engine.Graphics.Emitter em in emitter.Emitters)
	  {
        numOfEmitters++;
      }

      if (numOfEmitters == 0)
      {
        return;
      }

      string given_emitter_name = emitter.EmitterName;

      // Filled lazily and kept until ClearEmitterData. A name of "flame" is looked up as
      // "flame_min" and "flame_max" among the emitter groups.
      if (groupEmitterMixer_.NoData())
	  {
        EmitterGroup emitter_group_min = Owner.GameWorld.ParticleSystem.EmitterGroups.TryGetNamedItem(given_emitter_name + "_min");
        EmitterGroup emitter_group_max = Owner.GameWorld.ParticleSystem.EmitterGroups.TryGetNamedItem(given_emitter_name + "_max");

        groupEmitterMixer_.SetEmitterData(emitter_group_min, emitter_group_max);
	  }

      // Falls back to single emitters with the same suffixed names only if the group lookup
      // yielded nothing.
      if (groupEmitterMixer_.NoData())
	  {
        Engine.Graphics.Emitter emitter_min = Owner.GameWorld.ParticleSystem.Emitters.TryGetNamedItem(given_emitter_name + "_min");
        Engine.Graphics.Emitter emitter_max = Owner.GameWorld.ParticleSystem.Emitters.TryGetNamedItem(given_emitter_name + "_max");

        emitterMixer_.SetEmitterData(emitter_min, emitter_max);
	  }

	  if (this.emitterMixer_.NoData() && this.groupEmitterMixer_.NoData())
	  {
	    return;
	  }

	  // In sprayer adaugam particle count / weapon range in weapon in functie de Upgradul #SPRAY actual.

	  PowerEquipmentSlot pendingSlot = this.GetLinkedPowerSlot();
	  if (pendingSlot == null)
      {
        return;
      }

	  PowerDefinition pd = GameModel.FindPowerDefinition(pendingSlot.ObjectType);
	  if (pd == null)
	  {
        return;
      }

	  PowerUpgradeDefinition pud = GameModel.FindPowerUpgradeDefinition(pd.ObjectType, PowerDefinition.PowerUpgradeType.Range);
      if (pud == null)
      {
        return;
      }

      PlayerProfile pp = Helpers.GetCurrentPlayerProfile();
      if (pp == null)
      {
        return;
      }

      PowerInfo pinfo = pp.FindPowerInfoForPowerDef(pd);
      if (pinfo == null)
      {
        return;
      }

	  UpgradeInfo uinfo = pinfo.GetUpgradeInfoByType(PowerDefinition.PowerUpgradeType.Range);
      if (uinfo == null)
      {
        return;
      }

      // Worked example: ParamValue 0.2 and rank 3 give progress 0.6. With a limit constant of 5,
      // limitMax is 1.0 and limit01 is 0.6, the blend weight toward the max data.
      float progress_inc = pud.ParamValue;
      float progress = (float)uinfo.Rank * progress_inc;
      // The 1.0 is always overwritten. Towers and other owners use different upgrade limit
      // constants.
      float limitMax = 1.0f;

      if (this.Owner is MobileTower)
      {
        limitMax = GlobalConfig.TURRET_UPGRADE_LIMIT * progress_inc;
      }
      else
      {
        limitMax = (float)GlobalConfig.POWER_UPGRADE_LIMIT * progress_inc;
      }

	  float limit01 = progress / limitMax;

      #region group_emitters
      // The i-th sub-emitter gets the i-th interpolated entry. Sub-emitters beyond the DataSet
      // count keep their current values.
      if (!groupEmitterMixer_.NoData())
      {
        groupEmitterMixer_.InterpolateData(limit01);
        int ic = 0;
        foreach (Engine.Graphics.Emitter em in emitter.Emitters)
		{
		  if (ic < groupEmitterMixer_.DataSet.Count)
		  {
            em.EmissionRate = groupEmitterMixer_.DataSet[ic].Data.EmissionRate;
            em.EmitterRadius = groupEmitterMixer_.DataSet[ic].Data.EmitterRadius;
            em.EmitterSize = groupEmitterMixer_.DataSet[ic].Data.EmitterSize ;
            em.InitialSpeed = groupEmitterMixer_.DataSet[ic].Data.InitialSpeed;
            em.Lifetime = groupEmitterMixer_.DataSet[ic].Data.Lifetime;
            em.LifetimeVariance = groupEmitterMixer_.DataSet[ic].Data.LifetimeVariance;
            em.ParticleMass = groupEmitterMixer_.DataSet[ic].Data.ParticleMass;
            em.Velocity = groupEmitterMixer_.DataSet[ic].Data.Velocity;
          }

          ic++;
        }
      }
      else if (!emitterMixer_.NoData())
      {
		// Single emitter branch.

        emitterMixer_.InterpolateData(limit01);
        // Every sub-emitter receives the same interpolated values.
        foreach (Engine.Graphics.Emitter em in emitter.Emitters)
		{
          em.EmissionRate = emitterMixer_.Data.EmissionRate;
          em.EmitterRadius = emitterMixer_.Data.EmitterRadius;
          em.EmitterSize = emitterMixer_.Data.EmitterSize ;
          em.InitialSpeed = emitterMixer_.Data.InitialSpeed;
          em.Lifetime = emitterMixer_.Data.Lifetime;
          em.LifetimeVariance = emitterMixer_.Data.LifetimeVariance;
          em.ParticleMass = emitterMixer_.Data.ParticleMass;
          em.Velocity = emitterMixer_.Data.Velocity;
        }
      }
      #endregion // group_emitters
    }

    internal override void RefreshParameters()
    {
      base.RefreshParameters();
      // The emitter name is derived again after the base parameters change, which also clears the
      // cached mixer data.
      UpdateParticleEmitterName();
    }

    /// <summary>
    /// Builds the emitter name from the pattern's emitter name plus any suffix from a tower's
    /// upgrade slot.
    /// </summary>
    private void UpdateParticleEmitterName()
    {
      ParticleEmitter emitter = GetWeaponParticleEmitter();
      if (emitter == null)
      {
        return;
      }

      string patternSuffix = this.GetPattern().ParticleEmitterName;

      // check if there is a slot with upgrade, to inherit aditional suffixes particle emitters, like for damage.
      MobileTower tower = this.Owner as MobileTower;
      if (tower != null)
	  {
        UpgradeSlot us = tower.GetUpgradeSlot();
        if (us != null)
        {
          patternSuffix += us.GetParticleEmitterSuffix();
        }
      }

      emitter.EmitterName = patternSuffix;

      // reset the emitter mixers; they are refilled from the named emitters while firing.
      NPCController npcc = this.Owner as NPCController;
      // Only players and non-zombie towers clear the mixers and enable per-frame blending. The
      // next refresh then reloads the "_min"/"_max" pair under the new name.
      if ((npcc != null && npcc.IsPlayer) || (tower != null && tower.IsZombie == false))
	  {
        ClearEmitterData();

        shouldUseEmitterData_ = true;
      }
    }

    private void ClearEmitterData()
    {
      groupEmitterMixer_.ClearData();
      emitterMixer_.ClearEmitterData();
    }

    public override void OnActivate()
    {
      base.OnActivate();

      this.UpdateParticleEmitterName();

      // The owner rebuilds the weapon ghost only when both the owner and the pattern ask for a
      // ghost collider.
      if(this.Owner.ShouldUseGhostCollider && this.GetPattern().UseGhostCollider)
        this.Owner.RecreateWeaponGhost(this);

      if (IsUsingTimeFuel)
      {
        // Activation always starts with a full, upgraded tank.
        this.timeFuel_ = this.TimeFuelMax;

        // CLIENT_ONLY
        NPCController npcController = this.Owner as NPCController;
        if (npcController != null)
        {
          if (npcController.IsPlayer == true)
          {
            // Only the player gets a fuel bar. Binding comes first so that GetBarByComponent can
            // return it for configuration.
            this.Owner.LevelMgr.UiWrapper.Hud.WeaponBarManager.TryToBindLabelBar(npcController, GartaLix.ObjectSystem.UI.Components.SegmentBar.SegmentBarMechanics.TimeFuel, GartaLix.ObjectSystem.UI.Components.SegmentBar.SegmentBarVisuals.NoSegments, 200);

            GartaLix.ObjectSystem.UI.Components.SegmentBar segBar = this.Owner.LevelMgr.UiWrapper.Hud.WeaponBarManager.GetBarByComponent(npcController);
            if (segBar != null)
            {
              segBar.SetActiveFullClipLayer(GartaLix.ObjectSystem.UI.Components.PushOverBar.ActiveFullClip.Third);
              segBar.SetWeaponForTimeFuel(this);
              segBar.SetBarOffsetY(-0.9f);
			}
          }
		}
		// end CLIENT_ONLY
      }
    }

    public override void OnDeactivate()
    {
      base.OnDeactivate();

      // Frees the HUD bar bound in OnActivate, under the same fuel and player conditions.
      if (IsUsingTimeFuel)
      {
		// CLIENT_ONLY
        NPCController npcController = this.Owner as NPCController;
        if (npcController != null)
        {
          if (npcController.IsPlayer == true)
          {
            GartaLix.ObjectSystem.UI.Components.SegmentBar segBar = this.Owner.LevelMgr.UiWrapper.Hud.WeaponBarManager.GetBarByComponent(npcController);
            if (segBar != null)
            {
              segBar.FreeComponent();
            }
          }
		}
		// end CLIENT_ONLY
	  }
    }

    public override void OnRefill()
    {
      base.OnRefill();
     
      // refill our fuel.
      if (IsUsingTimeFuel)
      {
        // A refill resets fuel to the upgraded maximum; the base refill runs first.
        this.timeFuel_ = this.TimeFuelMax;
      }
    }

    public override bool StartShooting()
    {
      // The base result is ignored and true is always returned.
      base.StartShooting();

      UpdateTargetPosition();

      ParticleEmitter emitter = GetWeaponParticleEmitter();
      if (emitter != null)
      {
        emitter.TurnedOn = true;
      }

      this.PlaySoundShoot(false);

      // Resetting here means the first damage tick lands one full DamageTick after shooting
      // starts.
      this.damageTickTimer_ = 0;

      return true;
    }

    public override void StopShooting()
    {
      base.StopShooting();

      ParticleEmitter emitter = GetWeaponParticleEmitter();
      if (emitter != null)
      {
        emitter.TurnedOn = false;
      }

      // Only looped shoot sounds are stopped explicitly.
      if (this.GetPattern().UseLoopedSoundShoot)
      {
        StopSoundShoot();
      }
    }

    public override void OnUpdate(UpdateEventArgs e)
    {
      base.OnUpdate(e);

      // The target and the helper object's position are updated every frame, whether or not the
      // weapon is shooting.
      this.UpdateTargetPosition();
      this.UpdateWeaponGameObject();

      // count down the auto pause while not shooting.
      if (IsUsingAutoShooting)
      {
        if (!IsShooting)
        {
          // The pause runs down only while not shooting. When it expires, the shooting budget is
          // refilled from the pattern value, which is not upgraded.
          autoPauseTime_ -= e.TimeStep; // Strict daca statul e !IsShooting
          if (autoPauseTime_ <= 0)
          {
            autoPauseTime_ = 0;
            autoShootingTime_ = Pattern.AutoShootingTime;
          }
        }
      }

      if (IsShooting)
      {
        damageTickTimer_ += e.TimeStep;
        var dtick = GetPattern().DamageTick;
        if (damageTickTimer_ >= dtick)
        {
          // Fires at most one tick per frame and keeps the remainder. With DamageTick 0.25 and a
          // timer of 0.6, one hit is dealt and the timer becomes 0.1.
          float rem = damageTickTimer_ % dtick;
          damageTickTimer_ = rem;
          this.DoDamageInCone(1.0f, false);
        }

        if (IsUsingAutoShooting)
        {
          // While the budget stays at or below zero, autoPauseTime_ is reassigned from the
          // upgraded AutoPauseTime on each shooting frame.
          autoShootingTime_ -= e.TimeStep;
          if (autoShootingTime_ <= 0)
          {
            autoPauseTime_ = AutoPauseTime;
          }
        }

        if (this.IsUsingTimeFuel)
        {
          // Fuel drains by real frame time only while shooting. Reaching zero hands control back
          // to the slot's default weapon.
          this.timeFuel_ -= e.TimeStep;
          if (this.timeFuel_ <= 0.0f)
          {
            this.OnTimeFuelReachesZero();
          }
        }  

        if (this.shouldUseEmitterData_ == true)
        {
          // The lookups inside run only after a clear, because the mixers cache their data. The
          // interpolation and property writes happen every shooting frame.
          this.RefreshEmitterData(GetWeaponParticleEmitter());
        }
      }
    }

    /// <summary>
    /// Places the helper object at the gun and aligns it with the flat forward direction, so the
    /// spray stays horizontal regardless of pitch.
    /// </summary>
    private void UpdateWeaponGameObject()
    {
      if (this.WeaponGameObject == null)
      {
        return;
      }

      // Update local WeaponGameObject from the gun position and flat forward direction.
      YawPitchRoll ypr = YawPitchRoll.FromForward(this.ForwardFlat);
      this.WeaponGameObject.Position = this.GunPosition;
      this.WeaponGameObject.Orientation = Matrix3.FromYawPitchRoll(ypr);
    }

    /// <summary>
    /// Called when the fuel runs out; switches the parent slot back to its default weapon.
    /// </summary>
    private void OnTimeFuelReachesZero()
    {
      this.ParentSlot.SetDefaultWeapon();
    }

    public override string GetDebugLabel()
    {
      return base.GetDebugLabel();
    }

    public override void Dispose()
    {
      base.Dispose();
    }

    public void UpdateTargetPosition()
    {
      // Update targetPosition_ for AI
      NPCController npc = Owner as NPCController;
      if (npc == null)
      {
        return;
      }
      if (npc.IsControlledByAI)
      {
        // AI-controlled owners get a random target 10 units away on the XZ plane, picked again on
        // each call, so the spray wanders every frame. Other owners keep their target.
        Vector2 vec2 = Vector2.RandomVectorOnUnitCircle() * 10.0f;
        this.ShootingTargetPosition = Owner.GameObject.Position + new Vector3(vec2.X, 0, vec2.Y);
      }
    }
  }
}
