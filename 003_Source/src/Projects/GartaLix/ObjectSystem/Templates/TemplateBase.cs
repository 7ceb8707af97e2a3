using Engine.ObjectSystem;
using System.ComponentModel;

namespace GartaLix.ObjectSystem.Templates
{
    [Engine.ObjectSystem.GameObjectComponent]
    public abstract class TemplateBase : Component
    {
    }
}
