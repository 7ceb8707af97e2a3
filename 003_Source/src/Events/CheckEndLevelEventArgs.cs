/*
 * Carries no data beyond EventArgs; only its type tells it apart from other events.
 */
using System;


namespace GartaLix.ObjectSystem.Events
{
    public class CheckEndLevelEventArgs : EventArgs
    {
        
    }
}
