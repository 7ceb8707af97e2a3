/*
 * Holds a native user interface address given through an internal constructor and has no other
 * members.
 */
using System;

namespace SteamApiNet
{
    public sealed class SteamUser
    {
        private readonly IntPtr address_;

        internal SteamUser(IntPtr address)
        {
            address_ = address;
        }
    }
}
