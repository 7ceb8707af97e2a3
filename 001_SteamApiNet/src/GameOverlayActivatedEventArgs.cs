/*
 * Carries whether the overlay became active, read from a raw callback record.
 */
using System;
using System.ComponentModel;

namespace SteamApiNet
{
    public sealed class GameOverlayActivatedEventArgs : EventArgs
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal GameOverlayActivatedEventArgs(SteamFriends.GameOverlayActivatedData p)
        {
            // Any nonzero value counts as active, so 1 and 2 both give true.
            Active = p.Active != 0;
        }

        public bool Active { get; internal set; }
    }
}
