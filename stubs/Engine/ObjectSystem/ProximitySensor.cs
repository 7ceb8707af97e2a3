// Stand-in for the absent engine: finds the game objects near a game object.
using System;
using System.Collections.Generic;
using Engine.Generics;
using Engine.Math;

namespace Engine.ObjectSystem
{
    /// <summary>
    /// Finds the objects of the same world near an object, by the distance between their positions.
    /// </summary>
    public class ProximitySensor
    {
        private readonly GameObject owner_;

        internal ProximitySensor(GameObject owner)
        {
            this.owner_ = owner;
        }

        /// <summary>
        /// Finds every other object within the radius that has a component of the given type, nearest first.
        /// </summary>
        public NearestNeighborCollection<GameObject> FindAllNeighborsWithinRadius(float radius, Type componentType)
        {
            return this.FindNearestNeighborsWithinRadius(radius, int.MaxValue, componentType);
        }

        /// <summary>
        /// Finds at most <paramref name="maxCount"/> other objects within the radius that have a component of the
        /// given type, nearest first.
        /// </summary>
        public NearestNeighborCollection<GameObject> FindNearestNeighborsWithinRadius(float radius, int maxCount, Type componentType)
        {
            var found = new List<KeyValuePair<float, GameObject>>();
            GameWorld world = this.owner_.GameWorld;
            if (world != null)
            {
                foreach (GameObject gameObject in world.GameObjects)
                {
                    if ((gameObject == this.owner_) || !HasComponentOfType(gameObject, componentType))
                    {
                        continue;
                    }

                    float distance = Vector3.Distance(gameObject.Position, this.owner_.Position);
                    if (distance <= radius)
                    {
                        found.Add(new KeyValuePair<float, GameObject>(distance, gameObject));
                    }
                }
            }

            found.Sort((a, b) => a.Key.CompareTo(b.Key));

            var result = new NearestNeighborCollection<GameObject>();
            for (int i = 0; (i < found.Count) && (i < maxCount); ++i)
            {
                result.Add(found[i].Value);
            }

            return result;
        }

        private static bool HasComponentOfType(GameObject gameObject, Type componentType)
        {
            if (componentType == null)
            {
                return true;
            }

            foreach (Component component in gameObject.Components)
            {
                if (componentType.IsInstanceOfType(component))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
