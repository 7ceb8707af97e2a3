/*
 * Drives the golem boss's top-level animation as a state machine with hidden, emerging, working,
 * lurking, dying and dead states. Condition transitions poll the boss's IsLurking flag and
 * CanDie(). Timed transitions wait for the current state's animation length. The constructor
 * registers all six states, connects them and starts hidden. While working, the state forwards
 * each update to a nested machine that picks attack animations.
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
    public class BossGolemAnimationsFsm : BossAnimationsFsm
    {
        /// <summary>
        /// The golem rests here while lurking and moves to the emerge state as soon as IsLurking
        /// turns false.
        /// </summary>
        public class BossStateGolemHidden : BossState
        {
            public BossStateGolemHidden( BossGolem bossInstance )
                : base( bossInstance, "hidden" )
            {
                // Of the golem states here, only this one clears autoPlay_.
                autoPlay_ = false;

                AddTransition<BossStateGolemEmerge>( new FsmTransition( () =>
                {
                    if( bossInstance.IsLurking )
                    {
                        return false;
                    }
                    return true;
                } ) );
            }
        }

        public class BossStateGolemEmerge : BossState
        {
            internal BossGolem GetBossInstance()
            {
                return bossInstance_ as BossGolem;
            }

            public BossStateGolemEmerge( BossGolem bossInstance )
                : base( bossInstance, "appear" )
            {
                // The delay is the appear animation's length, so Working follows once it has
                // played; with no animation the delay falls to zero.
                AddTransition<BossStateGolemWorking>( new FsmDelayTransition( anim_ == null ? 0 : anim_.TimeLength ) );
            }

            internal override void OnEnter()
            {
                base.OnEnter();
                // The stone effect sequence plays each time the golem emerges, after the base
                // entry handling.
                GetBossInstance().PlayStoneFXSequence();
            }
        }

        public class BossStateGolemWorking : BossState
        {
            private BossGolemWorkingAnimationsFsm workingFsm_;
            public BossGolemWorkingAnimationsFsm GetWorkingFsm()
            {
                return workingFsm_;
            }

            public BossStateGolemWorking( BossGolem bossInstance )
                : base( bossInstance, "idle" )
            {
                // Built once with the state, so the nested machine starts idle and keeps whatever
                // attack state it reached across later returns to Working; nothing in OnEnter
                // resets it.
                workingFsm_ = new BossGolemWorkingAnimationsFsm( bossInstance );

                // Lurk and Dying are both reached only from here, so the golem can start hiding or
                // dying only while working.
                AddTransition<BossStateGolemLurk>( new FsmTransition( () =>
                {
                    if( !bossInstance.IsLurking )
                    {
                        return false;
                    }
                    return true;
                } ) );

                AddTransition<BossStateGolemDying>( new FsmTransition( () =>
                {
                    if( !bossInstance.CanDie() )
                    {
                        return false;
                    }
                    return true;
                } ) );
            }

            /// <summary>
            /// The nested attack machine is updated after this state's own update, so attack
            /// animations progress only while the golem is working.
            /// </summary>
            internal override void OnUpdate( Engine.Framework.UpdateEventArgs e )
            {
                base.OnUpdate( e );
                if( workingFsm_ != null )
                {
                    workingFsm_.OnUpdate( e );
                }
            }
        }

        public class BossStateGolemLurk : BossState
        {
            public BossStateGolemLurk( BossGolem bossInstance )
                : base( bossInstance, "hide" )
            {
                // After the hide animation's length the golem returns to Hidden, closing the
                // emerge, work and hide cycle.
                AddTransition<BossStateGolemHidden>( new FsmDelayTransition( anim_ == null ? 0 : anim_.TimeLength ) );
            }
        }


        public class BossStateGolemDying : BossState
        {
            public BossStateGolemDying( BossGolem bossInstance )
                : base( bossInstance, "death" )
            {
                   AddTransition<BossStateGolemDead>( new FsmDelayTransition( anim_ == null ? 0 : anim_.TimeLength ) ); 
            }
        }

        public class BossStateGolemDead : BossState
        {
            /// <summary>
            /// It has no animation name and no transitions, so the machine stays here.
            /// </summary>
            public BossStateGolemDead( BossGolem bossInstance )
                : base( bossInstance, null )
            {

            }
        }

        public BossGolemAnimationsFsm( BossGolem bossInstance )
        {
            //estados
            AddState( new BossStateGolemHidden( bossInstance ) );
            AddState( new BossStateGolemEmerge( bossInstance ) );
            AddState( new BossStateGolemWorking( bossInstance ) );
            AddState( new BossStateGolemLurk( bossInstance ) );
            AddState( new BossStateGolemDying( bossInstance ) );
            AddState( new BossStateGolemDead( bossInstance ) );

            // Transitions name their targets only by type, so every state is registered before the
            // connections are prepared; the machine then begins hidden.
            PrepareConnections();
            SetState<BossStateGolemHidden>();
        }
    }
}
