/*
 * Chooses the golem's attack animation while it is working. Starting idle, each idle transition
 * checks the active weapon in the boss's longest-range weapon slot. It fires when that weapon is
 * shooting and its pattern is a melee one-shot, a spray or a physical missile launcher, leading to
 * the close, mid or far attack state. Each attack state locks the boss's rotation on entry and
 * returns to idle after its animation's length. On leaving, it finishes the boss's shooting and
 * unlocks rotation. The outer golem working state forwards its updates to this machine.
 */
using Engine.Graphics;
using Engine.Framework;
using GartaLix.ObjectSystem.StateMachines;
using GartaLix.ObjectSystem.WeaponSlots;
using GartaLix.ObjectSystem.Model.Weapons;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.Model.Patterns;

namespace GartaLix.ObjectSystem.Bosses
{
    public class BossGolemWorkingAnimationsFsm : BossAnimationsFsm
    {
        /// <summary>
        /// All four states are added before PrepareConnections, and the machine is already idle
        /// when construction ends.
        /// </summary>
        public BossGolemWorkingAnimationsFsm( BossGolem bossInstance )
        {
            //estados
            AddState( new BossStateGolemWorkingIdle( bossInstance ) );
            AddState( new BossStateGolemWorkingAttackClose( bossInstance ) );
            AddState( new BossStateGolemWorkingAttackMid( bossInstance ) );
            AddState( new BossStateGolemWorkingAttackFar( bossInstance ) );

            PrepareConnections();
            SetState<BossStateGolemWorkingIdle>();
        }

        public class BossStateGolemWorkingIdle : BossState
        {
            public BossStateGolemWorkingIdle( BossGolem bossInstance )
                : base( bossInstance, "idle" )
            {
                // Each idle check first rejects a missing slot or a slot with no active weapon,
                // returning false before the weapon is read.
                AddTransition<BossStateGolemWorkingAttackClose>( new FsmTransition( () =>
                {
                    WeaponSlot ws = bossInstance.GetWeaponSlotWithMaxRange();
                    if( ws == null ) { return false; }
                    if( ws.GetActiveWeapon() == null ) { return false; }

                    // The weapon's pattern type selects the attack: a melee one-shot pattern leads
                    // to the close-range animation, a spray to the lava attack and a physical
                    // missile launcher to the long-range one.
                    if( ws.GetActiveWeapon().Pattern is PMeleeOneShoot == false ) { return false; }
                    // A matching pattern is not enough on its own; the weapon must also be
                    // shooting at that moment.
                    if( ws.GetActiveWeapon().IsShooting == false ) { return false; }

                    return true;
                } ) );

                AddTransition<BossStateGolemWorkingAttackMid>( new FsmTransition( () =>
                {
                    WeaponSlot ws = bossInstance.GetWeaponSlotWithMaxRange();
                    if( ws == null ) { return false; }
                    if( ws.GetActiveWeapon() == null ) { return false; }

                    if( ws.GetActiveWeapon().Pattern is PSpray == false ) { return false; }
                    if( ws.GetActiveWeapon().IsShooting == false ) { return false; }

                    return true;
                } ) );

                AddTransition<BossStateGolemWorkingAttackFar>( new FsmTransition( () =>
                {
                    WeaponSlot ws = bossInstance.GetWeaponSlotWithMaxRange();
                    if( ws == null ) { return false; }
                    if( ws.GetActiveWeapon() == null ) { return false; }

                    if( ws.GetActiveWeapon().Pattern is PMissleLauncherPhysical == false ) { return false; }
                    if( ws.GetActiveWeapon().IsShooting == false ) { return false; }

                    return true;
                } ) );
            }
        }

        public class BossStateGolemWorkingAttackClose : BossState
        {
            internal BossGolem GetBossInstance()
            {
                return bossInstance_ as BossGolem;
            }

            public BossStateGolemWorkingAttackClose( BossGolem bossInstance )
                : base( bossInstance, "attackShortDistance" )
            {
                // Returns to idle after the short-distance attack animation's length, or after a
                // zero delay if the state has no animation.
                AddTransition<BossStateGolemWorkingIdle>( new FsmDelayTransition( anim_ == null ? 0 : anim_.TimeLength ) );
            }

            internal override void OnEnter()
            {
                base.OnEnter();
                // Rotation stays locked for the whole attack and is unlocked again in OnLeave.
                bossInstance_.CanRotate = false;
                // The close and far attacks also play the hand stone effect with the shared
                // BossGolem.HandStoneFXDelay; the mid lava attack does not.
                GetBossInstance().PlayStoneFXOnHand( BossGolem.HandStoneFXDelay );
            }

            internal override void OnLeave()
            {
                base.OnLeave();
                // Shooting is finished before rotation is re-enabled; every attack state leaves in
                // this same order.
                bossInstance_.FinishShooting();
                bossInstance_.CanRotate = true;
            }
        }

        public class BossStateGolemWorkingAttackMid : BossState
        {
            public BossStateGolemWorkingAttackMid( BossGolem bossInstance )
                : base( bossInstance, "attack_lava" )
            {
                AddTransition<BossStateGolemWorkingIdle>( new FsmDelayTransition( anim_ == null ? 0 : anim_.TimeLength ) );
            }

            internal override void OnEnter()
            {
                base.OnEnter();
                // Uses the same rotation lock as the other attacks, but without the hand stone
                // effect.
                bossInstance_.CanRotate = false;
            }

            internal override void OnLeave()
            {
                base.OnLeave();
                bossInstance_.FinishShooting();
                bossInstance_.CanRotate = true;
            }
        }

        public class BossStateGolemWorkingAttackFar : BossState
        {
            internal BossGolem GetBossInstance()
            {
                return bossInstance_ as BossGolem;
            }

            public BossStateGolemWorkingAttackFar( BossGolem bossInstance )
                : base( bossInstance, "attackHiDistance" )
            {
                // Like the other attacks, it goes back to idle once the long-range animation's
                // length has passed.
                AddTransition<BossStateGolemWorkingIdle>( new FsmDelayTransition( anim_ == null ? 0 : anim_.TimeLength ) );
            }

            internal override void OnEnter()
            {
                base.OnEnter();
                bossInstance_.CanRotate = false;
                GetBossInstance().PlayStoneFXOnHand( BossGolem.HandStoneFXDelay );
            }

            internal override void OnLeave()
            {
                base.OnLeave();
                bossInstance_.FinishShooting();
                bossInstance_.CanRotate = true;
            }
        }
    }
}
