// Stand-in for the absent engine: the base of the components that place a model in the world.
using Engine.Graphics;

namespace Engine.ObjectSystem
{
    /// <summary>
    /// A component that places a spatial object (a model) in the world.
    /// </summary>
    public abstract class SpatialComponent : GameObjectComponent
    {
        /// <summary>
        /// Finds a part of the model by name; no model is loaded here, so there is none.
        /// </summary>
        public SpatialObject FindAggregatedObjectByName(string name)
        {
            return null;
        }
    }
}
