/*
 * Forwards vanish requests to each VanishUser in the world whose ExternalDetector equals this
 * component's game object name. The matching users are collected once at start, so users that
 * appear later are not reached. OnStart must run before SetVanish, since the list is created
 * there.
 */
using System.Collections.Generic;

using Engine;
using Engine.ObjectSystem;
using Engine.Math;
using Engine.Graphics;
using Engine.Framework;

using GartaLix.ObjectSystem.SoltaNia.Utils;
using GartaLix.ObjectSystem.Utils;


namespace GartaLix.ObjectSystem.VanishSystem
{
    [GameObjectComponent]
    public class VanishExternalDetector : Component
    {
        List<VanishUser> childUsers_;

        protected override void OnStart(StartEventArgs e)
        {
            base.OnStart(e);

            childUsers_ = new List<VanishUser>();
            System.Collections.Generic.IEnumerable<Component> usersEnumerable = base.GameWorld.GameObjects.FindAllComponentsByType<VanishUser>();

            if (usersEnumerable == null) return;

            foreach (VanishUser u in usersEnumerable)
            {
                if (u.ExternalDetector == base.GameObject.Name)
                {
                    childUsers_.Add(u);
                }
            }

        }
        
        public void SetVanish(bool vanish, float vanishingDegree)
        {
            foreach (VanishUser u in childUsers_)
            {
                u.SetVanish(vanish, vanishingDegree);
            }
        }

    }
}
