/*
 * Abstract component, marked with Engine's GameObjectComponent attribute, that declares no members
 * of its own; TemplateWithPreview builds on it.
 */
using Engine.ObjectSystem;
using Component = Engine.ObjectSystem.Component;
using System.ComponentModel;

namespace GartaLix.ObjectSystem.Templates
{
    [Engine.ObjectSystem.GameObjectComponent]
    public abstract class TemplateBase : Component
    {
    }
}
