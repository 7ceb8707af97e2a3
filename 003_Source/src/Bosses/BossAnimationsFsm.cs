/*
 * Defines the base animation state for a boss state machine. Each state looks up one animation by
 * name on the boss's game object when it is constructed. On entry it plays that animation through
 * the animation blender of the rigged mesh renderer.
 */
using Engine.ObjectSystem;
using GartaLix.ObjectSystem.AnimationUtils;
using GartaLix.ObjectSystem.StateMachines;
using Engine.Graphics;
using Engine.Framework;

namespace GartaLix.ObjectSystem.Bosses
{
    public class BossAnimationsFsm : Fsm
    {
        public abstract class BossState : FsmState
        {
            protected Boss bossInstance_;
            protected AnimationBlender animBlender_;
            protected Animation anim_;

            protected bool autoPlay_ = true;
            protected float crossFadeTime_ = -1;
            
            public BossState(Boss bossInstance, string animName)
            {
                bossInstance_ = bossInstance;
                animBlender_ = bossInstance_.GameObject.RiggedMeshRenderer.AnimationBlender;
                // A null animName leaves anim_ null, so entering this state plays nothing.
                if( animName != null)
                {
                    anim_ = AnimationHelpers.FindAnimation(animName, bossInstance_.GameObject, true);
                }
            }

            internal override void OnEnter()
            {
                base.OnEnter();
                if (animBlender_ != null && anim_ != null && autoPlay_)
                {
                    // A crossfade is used only when crossFadeTime_ is positive. The default of -1
                    // makes entry switch instantly, so a subclass must set a positive time to get
                    // blending.
                    if (crossFadeTime_ > 0)
                    {
                        animBlender_.CrossfadeTo(anim_.Name, crossFadeTime_);
                    }
                    else
                    {
                        animBlender_.SwitchTo(anim_.Name);
                    }
                }
            }

            internal override void OnLeave()
            {
                base.OnLeave();
            }
        }
    }
}
