/*
 * Runs timed auras for one owner, with each active aura kept as a one-time interval action under
 * an id from GetActionId. RegisterAnimationsForNpc sets up the on and off sounds and a weight
 * animation controller for each aura in a player's equipment. EnableAura checks the power
 * definition and plays its animation. It then either resets an aura that is already running or
 * starts its vfx, registers the timed action with OnAuraFinished as the callback and plays the on
 * sound. Update advances the interval manager and the animation controllers, and applies area
 * healing while the rejuvenating aura is active.
 */
using System;
using System.Collections.Generic;

using Engine.Graphics;
using Engine.Framework;

using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Weapons;
using GartaLix.ObjectSystem.AnimationUtils;

namespace GartaLix.ObjectSystem.Utils
{
    public class AurasManager
    {
        private LevelManager levelMgr_;
        private PatternOwner owner_;
        private IntervalActionManager intervalMgr_ = new IntervalActionManager();
        private Dictionary<PowerDefinition.PowerType, WeightAnimationController> animationControllers_ =
            new Dictionary<PowerDefinition.PowerType, WeightAnimationController>();

        public AurasManager(LevelManager levelMgr, PatternOwner owner)
        {
            levelMgr_ = levelMgr;
            owner_ = owner;
        }

        /// <summary>
        /// Only RejuvenatingAura has its own id; every other type logs a warning and maps to None.
        /// </summary>
        internal static IntervalActionId GetActionId(PowerDefinition.PowerType powerType)
        {
            switch (powerType)
            {
                case PowerDefinition.PowerType.RejuvenatingAura:
                    return IntervalActionId.AurasManagerRejuvenatingAura;
            }
            System.Console.WriteLine("WARNING: AurasManager.GetActionId() - unsupported aura type: " + powerType);
            return IntervalActionId.None;
        }

        /// <summary>
        /// An aura counts as enabled while a one-time action is registered under its id.
        /// </summary>
        internal bool IsAuraEnabled(PowerDefinition.PowerType powerType)
        {
            return intervalMgr_.HasOneTimeAction(GetActionId(powerType));
        }

        /// <summary>
        /// Example: for type RejuvenatingAura this registers "aura_RejuvenatingAura_on" with
        /// "sounds\auras\aura_RejuvenatingAura_on.wav", and the "_off" pair to match. Nothing is
        /// registered when there is no owner.
        /// </summary>
        internal void InitSoundFromPowerDefinition(PowerDefinition definition)
        {
            if (owner_ == null)
                return;

            string str = definition.ObjectType.ToString();
            if (string.IsNullOrEmpty(str))
                return;

            owner_.InitSound("aura_" + str + "_on", "sounds\\auras\\aura_" + str + "_on.wav", 10.0f, 1.0f);
            owner_.InitSound("aura_" + str + "_off", "sounds\\auras\\aura_" + str + "_off.wav", 10.0f, 1.0f);
        }

        internal void PlaySoundFromPowerDefinition(PowerDefinition definition, bool on)
        {
            if (owner_ == null)
                return;

            string str = definition.ObjectType.ToString();
            if (string.IsNullOrEmpty(str))
                return;

            // Builds the same names as InitSoundFromPowerDefinition, so the sounds play only if
            // that method ran for this definition.
            owner_.PlaySound("aura_" + str + (on ? "_on" : "_off"));
        }

        /// <summary>
        /// Returns null when the aura is not active or its action carries other event data.
        /// </summary>
        internal AuraEventArgs FindAuraData(PowerDefinition.PowerType powerType)
        {
            IntervalActionId actionId = GetActionId(powerType);
            IntervalAction intAction = intervalMgr_.GetOneTimeAction(actionId);
            if (intAction == null)
                return null;

            AuraEventArgs auraData = intAction.EventArgs as AuraEventArgs;
            return auraData;
        }

        /// <summary>
        /// Only player NPCs are handled, and only slots whose power creates an aura. Sounds are
        /// registered even when the power has no animation. A second controller for the same type
        /// is skipped with a warning, so the first one stays.
        /// </summary>
        internal void RegisterAnimationsForNpc(NPCController npc)
        {
            if (npc.IsPlayer == false)
                return;

            PowerEquipmentGroup group = npc.GetEquipmentGroup();
            if (group == null)
                return;

            foreach (PowerEquipmentSlot slot in group.Slots)
            {
                PowerDefinition pd = GameModel.FindPowerDefinition(slot.ObjectType);
                if (pd == null)
                    continue;

                if (pd.ObjectMechanics != PowerDefinition.PowerMechanics.CreateAura)
                    continue;

                InitSoundFromPowerDefinition(pd);

                if (string.IsNullOrEmpty(pd.EnableAuraAnimation))
                    continue;

                if (animationControllers_.ContainsKey(pd.ObjectType))
                {
                    System.Console.WriteLine("WARNING: RegisterAnimationsForNpc - controller already registered: " + pd.ObjectType);
                    continue;
                }

                WeightAnimationController wac = AnimationHelpers.CreateWeightAnimationController(pd.EnableAuraAnimation,
                    npc.GameObject.RiggedObject, npc.GameObject.Name, true, 8.0f, false, 0.0f, 0.0f);

                animationControllers_[pd.ObjectType] = wac;
            }
        }

        /// <summary>
        /// Fails and returns false for non-aura mechanics or a duration of zero or less. A
        /// registered animation replays on every successful call, even when the aura is already
        /// running.
        /// </summary>
        internal bool EnableAura(PowerDefinition powerDef, SpatialObject spatialParent)
        {
            if (powerDef.ObjectMechanics != PowerDefinition.PowerMechanics.CreateAura)
            {
                System.Console.WriteLine("EnableAura() failed. ObjectMechanics=" + powerDef.ObjectMechanics + ", powerDef=" + powerDef.ObjectType);
                return false;
            }
            if (powerDef.Duration <= 0)
            {
                System.Console.WriteLine("EnableAura() failed. Duration=" + powerDef.Duration);
                return false;
            }

            if (animationControllers_.ContainsKey(powerDef.ObjectType))
            {
                WeightAnimationController wac = animationControllers_[powerDef.ObjectType];
                wac.PlayOnce(levelMgr_.GameWorld);
            }

            IntervalActionId actionId = GetActionId(powerDef.ObjectType);

            IntervalAction intAction = intervalMgr_.GetOneTimeAction( actionId );
            // Re-enabling restarts the countdown but starts no second vfx and plays no sound.
            if(intAction != null)
            {
                // power is already active. reset internal timer and return        
                intAction.ResetTimer();
                return true;
            }

            VfxInstance vfxInstance = levelMgr_.VfxMgr.PlayAndBind(powerDef.ObjectType.ToString(), spatialParent, true);
            // Registration continues even with no vfx instance; OnAuraFinished checks for null
            // before stopping it.
            if (vfxInstance == null)
                System.Console.WriteLine("VfxMgr.PlayAndBindPosition() failed. no more instances for: " + powerDef.ObjectType.ToString());

            // The final length is the base Duration adjusted by the power's Timespan upgrade.
            float seconds = PowerInfo.GetCalculatedUpgradeValue( powerDef.ObjectType, PowerDefinition.PowerUpgradeType.Timespan, powerDef.Duration);
            intervalMgr_.RegisterOneTimeAction(actionId, seconds, 0, true, OnAuraFinished,
                new AuraEventArgs(vfxInstance, powerDef));

            PlaySoundFromPowerDefinition(powerDef, true);

            return true;
        }

        /// <summary>
        /// Runs as the callback of the action registered in EnableAura; it stops the bound vfx, if
        /// any, and plays the matching off sound.
        /// </summary>
        public void OnAuraFinished(IntervalActionEventArgs e)
        {
            AuraEventArgs args = e as AuraEventArgs;
            if (args == null)
            {
                System.Console.WriteLine("OnAuraFinished() fatal error");
                return;
            }

            if(args.VfxInstance != null)
                args.VfxInstance.SetStopRequest(true);

            PlaySoundFromPowerDefinition( args.PowerDefinition, false);
        }

        public void Update(UpdateEventArgs e)
        {
            // Intervals advance before the aura check below, so healing uses the action state
            // after this step.
            intervalMgr_.Update(e.TimeStep);

            foreach (KeyValuePair<PowerDefinition.PowerType, WeightAnimationController> kvp in animationControllers_)
            {
                WeightAnimationController wac = kvp.Value;
                wac.Update(e);
            }

            if (IsAuraEnabled(PowerDefinition.PowerType.RejuvenatingAura))
            {
                const float powerupRadius = 4;
                // Heals around the owner within a radius of 4 units while the rejuvenating aura's
                // action is registered.
                Weapon.DoAreaHealing(levelMgr_.GameWorld, owner_, 50, e.TimeStep, powerupRadius, 5);
            }
        }
    }
}
