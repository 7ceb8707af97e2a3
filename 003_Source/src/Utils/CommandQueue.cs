/*
 * Runs a time-sliced sequence of commands. Each update hands the time step to the front command,
 * which returns the unused part so the next command can spend it in the same frame. Waits use up
 * time, while the animation commands act on a game object's rigged mesh animation blender and pass
 * the whole step on. A command stays at the head until it returns a positive remainder, so
 * commands run in the order they were added.
 */
using System.Collections.Generic;

using Engine.Framework;
using Engine.Math;
using Engine.ObjectSystem;

namespace GartaLix.ObjectSystem.Utils
{
    public abstract class CommandBase
    {
        //returns the part of deltaTime that is left over for the next command
        public abstract float Update(float deltaTime);
    }

    public class CommandWait : CommandBase
    {
        public CommandWait(float timer)
        {
            timer_ = timer;

            // A negative duration is clamped, so the wait ends on its first update.
            if (timer_ < 0.0f) timer_ = 0.0f;
        }

        public override float Update(float deltaTime)
        {
            // Example: timer 0.5 and step 0.2 leave 0.3 and return 0, ending this frame. Timer 0.3
            // and step 0.5 return 0.2 for the next command.
            if (timer_ > deltaTime)
            {
                timer_ -= deltaTime;
                return 0.0f;
            }
            else
            {
                float rest = deltaTime - timer_;
                timer_ = 0.0f;
                return rest;
            }
        }

        float timer_;

    }

    public abstract class CommandAnim : CommandBase
    {
        protected GameObject GameObject { get { return gameObject_; } }
        protected string AnimationName { get { return animationName_; } }

        public CommandAnim(GameObject gameObject, string animationName)
        {
            gameObject_ = gameObject;
            animationName_ = animationName;
        }

        GameObject gameObject_;
        string animationName_;

    }

    public class CommandAnimSwitchTo : CommandAnim
    {
        public CommandAnimSwitchTo(GameObject gameObject, string animationName)
            : base(gameObject, animationName)
        {
        }

        public override float Update(float deltaTime)
        {
            // Without a rigged mesh renderer the command does nothing but still passes all the
            // time on, so the queue removes it.
            if (GameObject.RiggedMeshRenderer == null) return deltaTime;

            GameObject.RiggedMeshRenderer.AnimationBlender.SwitchTo(AnimationName);

            return deltaTime;
        }

    }

    public class CommandAnimCrossfadeTo : CommandAnim
    {
        public CommandAnimCrossfadeTo(GameObject gameObject, string animationName, float duration, bool restart)
            : base(gameObject, animationName)
        {
            duration_ = duration;
            restart_ = restart;
        }


        public override float Update(float deltaTime)
        {
            if (GameObject.RiggedMeshRenderer == null) return deltaTime;

            GameObject.RiggedMeshRenderer.AnimationBlender.CrossfadeTo(AnimationName, duration_, restart_);

            return deltaTime;
        }

        float duration_;
        bool restart_;
    }

    public class CommandAnimPlayOnce : CommandAnim
    {

        public CommandAnimPlayOnce(GameObject gameObject, string animationName)
            : base(gameObject, animationName)
        {
        }


        public override float Update(float deltaTime)
        {
            if (GameObject.RiggedMeshRenderer == null) return deltaTime;

            GameObject.RiggedMeshRenderer.AnimationBlender.PlayOnce(AnimationName);

            return deltaTime;
        }

    }

    public class CommandQueue
    {
        Queue<CommandBase> commands_ = new Queue<CommandBase>();

        public void AddCommand(CommandBase cmd)
        {
            commands_.Enqueue(cmd);
        }

        public void Clear()
        {
            commands_.Clear();
        }

        public void Update(float deltaTime)
        {
            // A zero or negative remainder stops the loop with the command still queued, so it
            // runs again next update. With a zero time step nothing is removed, since every
            // command then returns zero.
            while (commands_.Count > 0)
            {
                CommandBase cmd = commands_.Peek();

                deltaTime = cmd.Update(deltaTime);

                if (deltaTime <= 0.0f) break;

                commands_.Dequeue();
            }
        }
    }
}
