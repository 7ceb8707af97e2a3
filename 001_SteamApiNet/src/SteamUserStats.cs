/*
 * Wraps the native Steam user stats interface: the stat read and write calls and the request,
 * store and reset calls pass the stored address straight to Intermediary and return its bool. The
 * constructor registers three native callback ids, 1101, 1102 and 1103, each with a delegate held
 * in a field. Each delegate ignores its data pointer and raises UserStatsReceived, UserStatsStored
 * or UserAchievementStored with empty arguments. The events therefore fire whenever the native
 * side invokes those ids, on the thread that makes the invocation.
 */
using System;

namespace SteamApiNet
{
    public sealed class SteamUserStats
    {
        private const int UserStatsReceivedCallbackId = 1101;
        private const int UserStatsStoredCallbackId = 1102;
        private const int UserAchievementStoredCallbackId = 1103;

        private readonly IntPtr address_;
        private readonly Intermediary.CallbackHandler userStatsReceivedHandler_;
        private readonly Intermediary.CallbackHandler userStatsStoredHandler_;
        private readonly Intermediary.CallbackHandler userAchievementStoredHandler_;

        internal SteamUserStats(IntPtr address)
        {
            address_ = address;

            // Kept in fields so the delegates live as long as the native side may call them
            userStatsReceivedHandler_ = data => Raise(UserStatsReceived);
            // Each lambda reads its event field when it is invoked, not when it is created, so
            // handlers added after construction are still called.
            userStatsStoredHandler_ = data => Raise(UserStatsStored);
            userAchievementStoredHandler_ = data => Raise(UserAchievementStored);
            Intermediary.RegisterCallback(UserStatsReceivedCallbackId, userStatsReceivedHandler_);
            Intermediary.RegisterCallback(UserStatsStoredCallbackId, userStatsStoredHandler_);
            Intermediary.RegisterCallback(UserAchievementStoredCallbackId, userAchievementStoredHandler_);
        }

        public event EventHandler UserStatsReceived;

        public event EventHandler UserStatsStored;

        public event EventHandler UserAchievementStored;

        public bool RequestCurrentStats()
        {
            return Intermediary.SteamUserStats_RequestCurrentStats(address_);
        }

        public bool StoreStats()
        {
            return Intermediary.SteamUserStats_StoreStats(address_);
        }

        public bool GetStat(string name, out int data)
        {
            return Intermediary.SteamUserStats_GetStat(address_, name, out data);
        }

        public bool SetStat(string name, int data)
        {
            return Intermediary.SteamUserStats_SetStat(address_, name, data);
        }

        public bool ResetAllStats(bool achievementsToo)
        {
            return Intermediary.SteamUserStats_ResetAllStats(address_, achievementsToo);
        }

        /// <summary>
        /// The handler arrives as a copy of the event's delegate, so the null check and the call
        /// use the same value even if subscribers change in between.
        /// </summary>
        private void Raise(EventHandler handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
