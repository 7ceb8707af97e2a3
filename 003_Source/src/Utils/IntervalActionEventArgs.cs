/*
 * Event arguments for interval actions: an empty base class, and an aura subclass whose VFX
 * instance and power definition are set once in the constructor and exposed only through getters.
 */
using System;
using Engine.ObjectSystem;
using Engine.Framework;
using Engine.Math;
using GartaLix.ObjectSystem.Model;

namespace GartaLix.ObjectSystem.Utils
{
    public class IntervalActionEventArgs : EventArgs
    {
        public IntervalActionEventArgs() { }
    }

    public class AuraEventArgs : IntervalActionEventArgs
    {
        public VfxInstance VfxInstance { get { return vfxInstance_; } }
        public PowerDefinition PowerDefinition { get { return powerDefinition_; } }

        public AuraEventArgs(VfxInstance vfxInstance, PowerDefinition powerDef)
        {
            this.vfxInstance_ = vfxInstance;
            this.powerDefinition_ = powerDef;
        }

        VfxInstance vfxInstance_;
        PowerDefinition powerDefinition_;
    }
}
