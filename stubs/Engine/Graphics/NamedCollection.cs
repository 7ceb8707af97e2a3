// Stand-in for the absent engine: the named, owned item lists of graphics, physics and audio objects.
using System;
using System.Collections.ObjectModel;

namespace Engine.Graphics
{
    /// <summary>
    /// A list whose items have names and learn which object holds them when they are added or removed.
    /// </summary>
    public class NamedCollection<T> : Collection<T> where T : class
    {
        private readonly Func<T, string> nameOf_;
        private readonly Action<T, bool> ownerChanged_;
        private readonly Func<string, T> createMissing_;

        public NamedCollection(Func<T, string> nameOf, Action<T, bool> ownerChanged = null, Func<string, T> createMissing = null)
        {
            nameOf_ = nameOf;
            ownerChanged_ = ownerChanged;
            createMissing_ = createMissing;
        }

        /// <summary>
        /// Finds the named item; a collection made with a factory for missing items adds a blank one first.
        /// </summary>
        public T FindByName(string name)
        {
            foreach (T item in this)
            {
                if (item != null && nameOf_(item) == name)
                {
                    return item;
                }
            }

            if (createMissing_ == null)
            {
                return null;
            }

            T missing = createMissing_(name);
            Add(missing);
            return missing;
        }

        public T TryGetNamedItem(string name)
        {
            return FindByName(name);
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            OnOwnerChanged(item, true);
        }

        protected override void SetItem(int index, T item)
        {
            OnOwnerChanged(this[index], false);
            base.SetItem(index, item);
            OnOwnerChanged(item, true);
        }

        protected override void RemoveItem(int index)
        {
            T item = this[index];
            base.RemoveItem(index);
            OnOwnerChanged(item, false);
        }

        protected override void ClearItems()
        {
            T[] items = new T[Count];
            CopyTo(items, 0);
            base.ClearItems();
            foreach (T item in items)
            {
                OnOwnerChanged(item, false);
            }
        }

        private void OnOwnerChanged(T item, bool added)
        {
            if (item != null && ownerChanged_ != null)
            {
                ownerChanged_(item, added);
            }
        }
    }
}
