/*
 * Carries a requested server change, with the server and password strings taken from the raw
 * callback record.
 */
using System;
using System.ComponentModel;

namespace SteamApiNet
{
    public sealed class GameServerChangeRequestedEventArgs : EventArgs
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal GameServerChangeRequestedEventArgs(SteamFriends.GameServerChangeRequestedData p)
        {
            // Both values are assigned exactly as received.
            Server = p.Server;
            Password = p.Password;
        }

        public string Server { get; internal set; }

        public string Password { get; internal set; }
    }
}
