/*
 * Lets an object report whether it shows on radar, its radar colour and its display priority.
 */
#region References
using Engine.Imaging;
#endregion

namespace GartaLix.ObjectSystem.Interfaces
{
    public interface IDisplayableOnRadar
    {
        bool CanBeVisibleOnRadar();

        Color3 GetColorForRadar();

        int GetPriorityOnRadar();
    }
}
