/*
 * Holds a native utils interface address given through an internal constructor and has no other
 * members.
 */
using System;

namespace SteamApiNet
{
    public sealed class SteamUtils
    {
        private readonly IntPtr address_;

        internal SteamUtils(IntPtr address)
        {
            address_ = address;
        }
    }
}
