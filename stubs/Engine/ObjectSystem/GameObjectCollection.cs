// Stand-in for the absent engine: the game objects of a world.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Engine.ObjectSystem
{
    /// <summary>
    /// The game objects of a world, in the order they were added.
    /// </summary>
    public sealed class GameObjectCollection : IEnumerable<GameObject>
    {
        private readonly GameWorld world_;
        private readonly List<GameObject> items_ = new List<GameObject>();

        internal GameObjectCollection(GameWorld world)
        {
            this.world_ = world;
        }

        public int Count
        {
            get { return this.items_.Count; }
        }

        /// <summary>
        /// Gets the object of that name, or null.
        /// </summary>
        public GameObject this[string name]
        {
            get { return this.TryGetNamedItem(name); }
        }

        /// <summary>
        /// Adds an object to the world; its components get the load and start events the world has already raised.
        /// </summary>
        public void Add(GameObject gameObject)
        {
            if (gameObject == null)
            {
                throw new ArgumentNullException("gameObject");
            }

            if (gameObject.GameWorld == this.world_)
            {
                return;
            }

            if (gameObject.GameWorld != null)
            {
                gameObject.GameWorld.GameObjects.Remove(gameObject);
            }

            this.items_.Add(gameObject);
            gameObject.SetGameWorld(this.world_);
        }

        public bool Remove(GameObject gameObject)
        {
            if ((gameObject == null) || !this.items_.Remove(gameObject))
            {
                return false;
            }

            gameObject.SetGameWorld(null);
            return true;
        }

        public GameObject TryGetNamedItem(string name)
        {
            foreach (GameObject gameObject in this.items_)
            {
                if (gameObject.Name == name)
                {
                    return gameObject;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the first object that has a component of type <typeparamref name="T"/>, or null.
        /// </summary>
        public GameObject FindByComponentType<T>() where T : class
        {
            foreach (GameObject gameObject in this.items_)
            {
                if (gameObject.Components.TryGetItemOfType<T>() != null)
                {
                    return gameObject;
                }
            }

            return null;
        }

        public IEnumerable<GameObject> FindAllByComponentType<T>() where T : class
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject gameObject in this.items_)
            {
                if (gameObject.Components.TryGetItemOfType<T>() != null)
                {
                    found.Add(gameObject);
                }
            }

            return found;
        }

        /// <summary>
        /// Gets every component of type <typeparamref name="T"/> of every object.
        /// </summary>
        public IEnumerable<Component> FindAllComponentsByType<T>() where T : class
        {
            List<Component> found = new List<Component>();
            foreach (GameObject gameObject in this.items_)
            {
                foreach (Component component in gameObject.Components)
                {
                    if (component is T)
                    {
                        found.Add(component);
                    }
                }
            }

            return found;
        }

        public IEnumerator<GameObject> GetEnumerator()
        {
            return this.items_.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        internal GameObject[] ToArray()
        {
            return this.items_.ToArray();
        }
    }
}
