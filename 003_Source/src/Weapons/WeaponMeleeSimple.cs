/*
 * Melee weapon that plays an attack animation, locks itself and lands one cone hit after a short
 * delay. StartShooting sets the lock time from the animation, then DoDamageDelayed plays the
 * sound, stores the multiplier and schedules OnDelayedHit, which calls the inherited
 * DoDamageInCone with that multiplier.
 */
using GartaLix.ObjectSystem.AnimationUtils;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Model.Weapons;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.WeaponControllers;
using GartaLix.ObjectSystem.WeaponSlots;
using Engine.Math;
using GartaLix.ObjectSystem.BasicComponents;
using System;
using Engine.Audio;

namespace GartaLix.ObjectSystem.Weapons
{
  public class WeaponMeleeSimple : WeaponDirCone
  {
    /// <summary>
    /// Delay given to the one-time interval action, between the swing starting and the cone damage
    /// landing.
    /// </summary>
    protected static readonly float HIT_DELAY = 0.15f;

    protected WeightAnimationController animPunch_;
    protected float damageMultipler_;

    /// <summary>
    /// The cone starts at the owner's position raised by a global offset, since this weapon creates
    /// no game object of its own.
    /// </summary>
    internal override Vector3 GunPosition
    {
      get
      {
        return Owner.GameObject.Position + Vector3.UnitY * GlobalConfig.WEAPON_GUN_OFFSET_Y;
      }
    }

    public WeaponMeleeSimple(PMeleeSimple pattern,
        WeaponOwner owner, WeaponSlot parentSlot, WeaponController controller)
        : base(pattern, owner, parentSlot, controller)
    {
      // An owner that is not animated stops construction here, leaving animPunch_ unset and the
      // sounds not initialised.
      AnimatedObject animOwner = owner as AnimatedObject;
      if (animOwner == null)
      {
        Console.WriteLine("WARNING: WeaponMeleeSimple initialization failed.");
        return;
      }
      InitSounds();
      animPunch_ = animOwner.RegisterAnimController("attack", 10.0f);
      animPunch_.Looped = false;
      animPunch_.SetPlayOnceBlendTimes(0.25f, 0.25f);
    }
    
    protected override void InitWeaponGameObject()
    {
    }

    public override bool StartShooting()
    {
      bool startSuccessful = base.StartShooting();
      if (!startSuccessful)
      {
        return false;
      }
      if (IsLocked())
      {
        return false;
      }

      float animLength = 1.0f;
      // The lock time is the animation's PlayOnce result, but at least 1: a result of 1.6 gives
      // 1.6 and a result of 0.7 gives 1. A frozen owner then scales it by the freeze multiplier.
      float lockTimerSet = Functions.Max(1.0f, animLength * animPunch_.PlayOnce(Owner.GameWorld));

      lockTimerSet *= Owner.IsFreezed ? GameModel.ConfigRaw.GetVariousSettings().FreezedActionsMultiplier : 1.0f;
      
      LockTimer = lockTimerSet;

      DoDamageDelayed(1.0f);

      return startSuccessful;
    }

    protected virtual void DoDamageDelayed(float damageMultipler)
    {
      PlaySoundShoot(false);
      damageMultipler_ = damageMultipler;

      TryToAddDamageField(Owner.GameObject.Position);

      Owner.IntervalActionsMgr.RegisterOneTimeAction(IntervalActionId.WeaponMeeleDelayedHit, HIT_DELAY, 0.0f, true, OnDelayedHit);
    }

    protected virtual void OnDelayedHit(IntervalActionEventArgs e)
    {
      bool hit = DoDamageInCone(damageMultipler_, false);
      if (hit)
      {
        PlaySoundHit(false);
      }
    }
  }
}
