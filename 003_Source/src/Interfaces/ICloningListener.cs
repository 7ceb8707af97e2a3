/*
 * Interface for objects that are notified through OnClone when cloned.
 */
#region References
#endregion

namespace GartaLix.ObjectSystem.Interfaces
{
    public interface ICloningListener
    {
        void OnClone();
    }
}
