/*
 * Carries a lobby join request, turning the lobby and friend identifiers from the raw callback
 * record into SteamID values.
 */
using System;
using System.ComponentModel;

namespace SteamApiNet
{
    public sealed class GameLobbyJoinRequestedEventArgs : EventArgs
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal GameLobbyJoinRequestedEventArgs(SteamFriends.GameLobbyJoinRequestedData p)
        {
            // Both identifiers are converted with the same FromInt64 call.
            Lobby = SteamID.FromInt64(p.Lobby);
            Friend = SteamID.FromInt64(p.Friend);
        }

        public SteamID Lobby { get; internal set; }

        public SteamID Friend { get; internal set; }
    }
}
