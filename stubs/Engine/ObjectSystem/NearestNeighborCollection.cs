// Stand-in for the absent engine: the result of a proximity query, nearest first.
using System.Collections;
using System.Collections.Generic;

namespace Engine.Generics
{
    /// <summary>
    /// Objects found near a point, nearest first.
    /// </summary>
    public class NearestNeighborCollection<T> : IEnumerable<T>
    {
        private readonly List<T> items_ = new List<T>();

        internal void Add(T item)
        {
            this.items_.Add(item);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return this.items_.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
