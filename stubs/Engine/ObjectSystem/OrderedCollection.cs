// Stand-in for the absent engine: a list that keeps the order its items were added in.
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Engine.Generics
{
    /// <summary>
    /// A list of items in the order they were added.
    /// </summary>
    public class OrderedCollection<T> : Collection<T>
    {
        public event CollectionChangeEventHandler CollectionChanged;

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            OnCollectionChanged(CollectionChangeAction.Add, item);
        }

        protected override void RemoveItem(int index)
        {
            T item = this[index];
            base.RemoveItem(index);
            OnCollectionChanged(CollectionChangeAction.Remove, item);
        }

        private void OnCollectionChanged(CollectionChangeAction action, T item)
        {
            if (CollectionChanged != null)
            {
                CollectionChanged(this, new CollectionChangeEventArgs(action, item));
            }
        }
    }
}
