/*
 * Melee weapon that hits a cone in front of its owner. The damage lands 0.15 seconds after the
 * punch, through a one-time interval action on the owning NPC. A quick press alternates right and
 * left punches at normal damage. A hold past the charge delay gives a power punch on release, with
 * a damage multiplier read from game config. A human-controlled player strikes on button release;
 * other owners strike on press. Animations and sounds are set up only when the owner is a player
 * NPC, so the animation fields stay null otherwise and are null-checked before use.
 */
using Engine.Math;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Model.Weapons;
using Engine.Physics;
using System.Xml.Serialization;
using System.Drawing.Design;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.WeaponControllers;
using GartaLix.ObjectSystem.WeaponSlots;
using Engine.ObjectSystem;
using Engine.Framework;
using GartaLix.ObjectSystem.AnimationUtils;

namespace GartaLix.ObjectSystem.Weapons
{
	class WeaponMelee : WeaponDirCone
	{
        /// <summary>
        /// Seconds between the punch starting and DoDamageInCone running in OnDelayedHit.
        /// </summary>
        static readonly float HIT_DELAY = 0.15f;

		private WeightAnimationController animPunchHandR_;
		private WeightAnimationController animPunchHandL_;
		private WeightAnimationController animPunchComboRL_;
		private WeightAnimationController animPowerCharge_;
		private WeightAnimationController animPowerPunch_;
		/// <summary>
		/// Picks the punch animation in DoDamageStandard; it cycles 0, 1, 0, ... so right and left
		/// punches alternate.
		/// </summary>
		private int animIndex_;

        /// <summary>
        /// Multiplier and charge flag are stored here because the damage is applied later, in
        /// OnDelayedHit, not at the moment of the punch.
        /// </summary>
        private float damageMultipler_;

        private bool powerHitUsed_;
		

		internal override Vector3 GunPosition
		{
			get
            {
                // The attack origin is the owner's position raised by the configured gun height
                // offset.
                Vector3 basePos = Owner.GameObject.Position;
                Vector3 offY = Vector3.UnitY * GlobalConfig.WEAPON_GUN_OFFSET_Y;
                return basePos + offY;
			}
		}

		public WeaponMelee(PMelee pattern, WeaponOwner owner, WeaponSlot parentSlot, WeaponController controller)
			: base(pattern, owner, parentSlot, controller)
		{
			// Non-NPC owners and NPCs that are not players return here, leaving every animation
			// controller null.
			if (owner as NPCController == null) return;

			if (!(owner as NPCController).IsPlayer) return;

			InitSounds();

			animPunchHandR_ = (owner as NPCController).RegisterAnimController("RH_punch", 10f);
			animPunchHandL_ = (owner as NPCController).RegisterAnimController("LH_punch", 10f);
			animPunchComboRL_ = (owner as NPCController).RegisterAnimController("RH_LH_punch_combo", 10f);
			animPowerCharge_ = (owner as NPCController).RegisterAnimController("Charge_Super_Punch", 5f);
			animPowerPunch_ = (owner as NPCController).RegisterAnimController("Super_Punch", 10f);

			animPunchHandR_.Looped = false;
			animPunchHandL_.Looped = false;
			animPunchComboRL_.Looped = false;
            animPowerPunch_.Looped = false;

			animPunchHandR_.SetPlayOnceBlendTimes(0.25f, 0.25f);
			animPunchHandL_.SetPlayOnceBlendTimes(0.25f, 0.25f);
			animPunchComboRL_.SetPlayOnceBlendTimes(0.25f, 0.25f);
			animPowerPunch_.SetPlayOnceBlendTimes(0.05f, 0.5f);
		}

        protected override void InitWeaponGameObject()
        {
        }

		public override void OnDeactivate()
		{
			base.OnDeactivate();

			if (animPowerCharge_ != null)
			{
				animPowerCharge_.DynaWeight.SetValue(0f);
			}
			// HoldTimer is cleared before StopShooting, so deactivating during a charge does not
			// fire a power punch.
			HoldTimer = 0f;
			StopShooting();
		}

		protected override void InitSounds()
		{
			base.InitSounds();

			if(GetPattern().IsUsingChargedAttack)
            {
				Owner.InitSound("weapon_charge_ready_" + Pattern.PatternName, "sounds\\weapons\\weapon_charge_ready_" + Pattern.PatternName + ".wav", 5f, 1f);
            }
		}

        public override void OnActivate()
        {
            base.OnActivate();

            if (Owner.ShouldUseGhostCollider)
            {
                Owner.RecreateWeaponGhost(this);
            }            
        }

        public override void OnUpdate(UpdateEventArgs e)
        {
            // HoldTimer is read before the base update changes it, so the charge-ready sound plays
            // only on the frame the charge delay is crossed; with a delay of 1.0, going from 0.98
            // to 1.01 plays it once.
            float prevMeterValue = HoldTimer;

            base.OnUpdate(e);

            if(GetPattern().IsUsingChargedAttack)
            {
                if(prevMeterValue < GlobalConfig.WEAPON_CHARGE_DELAY && HoldTimer >= GlobalConfig.WEAPON_CHARGE_DELAY)
                {                
                    Owner.PlaySound("weapon_charge_ready_" + Pattern.PatternName);
                }
            }            

            if (animPowerCharge_ != null)
            {
                // The charge pose is fully weighted while HoldTimer is past the charge delay and
                // off otherwise.
                animPowerCharge_.DynaWeight.SetValue(HoldTimer > GlobalConfig.WEAPON_CHARGE_DELAY ? 1f : 0f);
            }
        }

        public override bool StartShooting()
        {
            bool ret = base.StartShooting();

            if(!ret) return false;

            // For a human-controlled player the punch waits for release in StopShooting; for
            // anyone else it lands on press.
            if (!IsShootOnReleaseEnabled())
            {
                DoDamageStandard();
            }

            return ret;
        }

        private bool IsShootOnReleaseEnabled()
        {
            NPCController npc = Owner as NPCController;

            if (npc == null) return false;

            if (!npc.IsPlayer) return false;

            if (npc.IsControlledByAi()) return false;

            return true;
        }

        private void DoDamageStandard()
        {
            // The lock lasts 60% of the value PlayOnce returns for the chosen animation.
            float basicMultiplier = 0.6f;

            if (animPunchHandR_ != null)
            switch (animIndex_)
            {
                case 0:
                    LockTimer = basicMultiplier * animPunchHandR_.PlayOnce(Owner.GameWorld);
                    break;

                case 1:
                    LockTimer = basicMultiplier * animPunchHandL_.PlayOnce(Owner.GameWorld);
                    break;

                case 2:
                    LockTimer = basicMultiplier * animPunchComboRL_.PlayOnce(Owner.GameWorld);
                    break;
            }

            animIndex_++;
            animIndex_ %= 2;

            DoDamageDelayed(1f);
        }

        private void DoDamageDelayed(float damageMultipler)
        {
            NPCController npc = Owner as NPCController;

            if (npc == null) return;

            // A hit counts as powered when HoldTimer has reached the charge delay at the moment
            // the punch starts.
            powerHitUsed_ = HoldTimer >= GlobalConfig.WEAPON_CHARGE_DELAY;

            PlaySoundShoot(powerHitUsed_);

            damageMultipler_ = damageMultipler;

            // Runs OnDelayedHit once after HIT_DELAY seconds, using the multiplier and power flag
            // stored just above.
            npc.IntervalActionsMgr.RegisterOneTimeAction(IntervalActionId.WeaponMeeleDelayedHit, HIT_DELAY, 0f, true, OnDelayedHit);
        }

        private void OnDelayedHit(IntervalActionEventArgs e)
        {
            // The hit sound plays only when the cone damage reports a hit; the power flag is then
            // cleared for the next punch.
            if (DoDamageInCone(damageMultipler_, powerHitUsed_))
            {
                PlaySoundHit(powerHitUsed_);
            }

            powerHitUsed_ = false;
        }

		public override void StopShooting()
		{
            // Captured before the base call so the release branch can tell that this call ended an
            // active shot.
            bool prevShooting = IsShooting;

            base.StopShooting();

			// No punch is started on release while a previous punch still holds the lock or the
			// weapon cannot shoot.
			if (IsLocked()) return;

			if (!IsAbleToShoot()) return;

			// A hold longer than the charge delay always ends in a power punch on release, for any
			// owner type; shorter holds only strike here for human-controlled players.
			if (HoldTimer > GlobalConfig.WEAPON_CHARGE_DELAY)
			{
				float basicMultiplier = 1f;

				if (animPowerPunch_ != null)
					LockTimer = basicMultiplier * animPowerPunch_.PlayOnce(Owner.GameWorld);

                float powerShotMultipler = Model.GameModel.ConfigRaw.GetVariousSettings().CyePowershotMultiplier;

                DoDamageDelayed(powerShotMultipler);
			}
			else
			{
                if ((prevShooting) && (!IsShooting) && IsShootOnReleaseEnabled())
                {
                    DoDamageStandard();
                }
			}
			
		}
	}
}
