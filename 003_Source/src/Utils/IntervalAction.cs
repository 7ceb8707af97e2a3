#region References
#endregion

namespace GartaLix.ObjectSystem.Utils
{
    /// <summary>
    /// An action fired by the IntervalActionManager once after a delay, or repeatedly at an interval.
    /// The delay is the given time plus a random part up to the given random amount.
    /// </summary>
    public class IntervalAction
    {
        /// <summary>
        /// The timer counts down to zero. It is refilled from time_ and random_ whenever the action
        /// is set up or fires again.
        /// </summary>
        private IntervalActionType type_;
        private IntervalActionId id_;
        private float time_;
        private float random_;
        private float timer_;
        private IntervalActionEventHandler handler_;
        private IntervalActionEventArgs eventArgs_;

        internal IntervalAction(IntervalActionType type, IntervalActionId id, float time, float random,
            IntervalActionEventHandler handler, IntervalActionEventArgs args)
        {
            type_ = type;
            id_ = id;
            Set(time, random, handler, args);
        }

        internal IntervalActionType ActionType
        {
            get { return type_; }
        }

        internal IntervalActionId Id
        {
            get { return id_; }
        }

        public IntervalActionEventArgs EventArgs
        {
            get { return eventArgs_; }
        }

        public void ResetTimer()
        {
            // The delay is the base time plus jitter from GetRandomDelay. For example, time 2 and
            // random 0.5 give a first fire somewhere from 2 to 2.5 seconds.
            timer_ = time_ + IntervalActionManager.GetRandomDelay(random_);
        }

        internal void Set(float time, float random, IntervalActionEventHandler handler, IntervalActionEventArgs args)
        {
            time_ = time;
            random_ = random;
            handler_ = handler;
            eventArgs_ = args;
            // Set always restarts the countdown, so changing an action's settings also delays its
            // next fire.
            ResetTimer();
        }

        // Returns true when the timer has run out.
        internal bool Advance(float timeStep)
        {
            timer_ -= timeStep;
            // Any overshoot is dropped, because ResetTimer overwrites the timer rather than adding
            // to it. For example, a timer at 0.1 with a step of 0.3 ends at -0.2, and the next
            // interval still starts full.
            return timer_ <= 0.0f;
        }

        internal void Fire()
        {
            if (handler_ != null)
            {
                // The handler never receives null: an empty IntervalActionEventArgs is created for
                // each fire when none was set.
                handler_(eventArgs_ ?? new IntervalActionEventArgs());
            }
        }
    }
}
