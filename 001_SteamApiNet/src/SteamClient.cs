/*
 * Holds a native client address given through an internal constructor and has no other members.
 */
using System;

namespace SteamApiNet
{
    public sealed class SteamClient
    {
        private readonly IntPtr address_;

        internal SteamClient(IntPtr address)
        {
            address_ = address;
        }
    }
}
