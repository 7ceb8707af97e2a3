/*
 * Keeps a list of timed actions and, on each Update, counts their timers down by the time step,
 * firing those that run out. One-time actions are keyed by an id: registering the same id again
 * reuses the entry, and the entry leaves the list before its handler runs. Continuous actions get
 * a new timer after each firing and stay in the list. GetRandomDelay supplies the random part of
 * every timer reset, including those made inside IntervalAction.
 */
#region References
using System.Collections.Generic;
#endregion

namespace GartaLix.ObjectSystem.Utils
{
    public class IntervalActionManager
    {
        private List<IntervalAction> actions_ = new List<IntervalAction>();

        public void Update(float timeStep)
        {
            if (actions_.Count == 0)
            {
                return;
            }

            // handlers may register or reset actions, so work on a copy
            IntervalAction[] actions = actions_.ToArray();
            foreach (IntervalAction action in actions)
            {
                // Skips any action that is no longer in the list after the copy was taken.
                if (!actions_.Contains(action))
                {
                    continue;
                }

                if (!action.Advance(timeStep))
                {
                    continue;
                }

                // A one-time action leaves the list before Fire, so its handler can register the
                // same id again and gets a new action, not the one that just fired.
                if (action.ActionType == IntervalActionType.OneTime)
                {
                    actions_.Remove(action);
                }
                else
                {
                    // The timer restarts from the full time, so any overshoot is dropped. With
                    // time 2 and random 0.5, a timer at -0.1 becomes a value from 2 to 2.5.
                    action.ResetTimer();
                }

                action.Fire();
            }
        }

        public IntervalAction RegisterOneTimeAction(IntervalActionId id, float time, float random, bool reset = true,
            IntervalActionEventHandler param0 = null, IntervalActionEventArgs param1 = null)
        {
            // An id that is already registered never gets a second entry. With reset false, the
            // existing timer, handler and args are left untouched.
            IntervalAction action = GetOneTimeAction(id);
            if (action != null)
            {
                if (reset)
                {
                    action.Set(time, random, param0, param1);
                }
                return action;
            }

            action = new IntervalAction(IntervalActionType.OneTime, id, time, random, param0, param1);
            actions_.Add(action);
            return action;
        }

        public IntervalAction RegisterContinuousAction(float interval, float random,
            IntervalActionEventHandler handler, IntervalActionEventArgs param0 = null)
        {
            // All continuous actions carry IntervalActionId.None, and GetOneTimeAction only
            // matches one-time actions, so the returned reference is the only handle to one of
            // them.
            IntervalAction action = new IntervalAction(IntervalActionType.Continuous, IntervalActionId.None, interval, random, handler, param0);
            actions_.Add(action);
            return action;
        }

        public bool HasOneTimeAction(IntervalActionId id)
        {
            return GetOneTimeAction(id) != null;
        }

        public IntervalAction GetOneTimeAction(IntervalActionId id)
        {
            foreach (IntervalAction action in actions_)
            {
                if (action.ActionType == IntervalActionType.OneTime && action.Id == id)
                {
                    return action;
                }
            }
            return null;
        }

        internal static float GetRandomDelay(float random)
        {
            // A zero or negative random amount adds no random part.
            if (random <= 0.0f)
            {
                return 0.0f;
            }

            return RndManager.GetRandomSingle(RndManager.GenType.Common, 0.0f, random);
        }
    }
}
