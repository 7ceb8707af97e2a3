/*
 * Bridges one native Steam friends callback, the game overlay turning on or off, to a .NET event.
 * The constructor registers callback id 331 with Intermediary, passing a delegate kept in a field.
 * When the native side invokes it with a data pointer, the handler copies the pointed-to bytes
 * into a sequential structure and raises GameOverlayActivated with it. The other structures mirror
 * native data layouts with Pack 8 alignment.
 */
using System;
using System.Runtime.InteropServices;

namespace SteamApiNet
{
    public sealed class SteamFriends
    {
        private const int GameOverlayActivatedCallbackId = 331;

        private readonly IntPtr address_;
        private readonly Intermediary.CallbackHandler gameOverlayActivatedHandler_;

        internal SteamFriends(IntPtr address)
        {
            address_ = address;

            // Kept in a field so the delegate lives as long as the native side may call it
            gameOverlayActivatedHandler_ = OnGameOverlayActivated;
            Intermediary.RegisterCallback(GameOverlayActivatedCallbackId, gameOverlayActivatedHandler_);
        }

        public event EventHandler<GameOverlayActivatedEventArgs> GameOverlayActivated;

        private void OnGameOverlayActivated(IntPtr data)
        {
            // PtrToStructure copies the native data into a managed value, so the event arguments
            // do not depend on the pointer after the callback returns.
            GameOverlayActivatedData p = (GameOverlayActivatedData)Marshal.PtrToStructure(data, typeof(GameOverlayActivatedData));
            // Copying the event to a local first means a handler removed between the null check
            // and the call cannot cause a NullReferenceException.
            EventHandler<GameOverlayActivatedEventArgs> handler = GameOverlayActivated;
            if (handler != null)
            {
                handler(this, new GameOverlayActivatedEventArgs(p));
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 8)]
        internal struct GameOverlayActivatedData
        {
            public byte Active;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 8)]
        internal struct GameLobbyJoinRequestedData
        {
            public long Lobby;
            public long Friend;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 8, CharSet = CharSet.Ansi)]
        internal struct GameServerChangeRequestedData
        {
            /// <summary>
            /// ByValTStr with SizeConst 64 marshals an inline 64-character buffer rather than a
            /// pointer; with CharSet.Ansi that is 64 bytes, and the managed string ends at the
            /// first null character.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string Server;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string Password;
        }
    }
}
