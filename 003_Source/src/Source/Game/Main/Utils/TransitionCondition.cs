#region References
#endregion

namespace GartaLix.ObjectSystem.Utils
{
}
