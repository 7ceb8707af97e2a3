using System.Collections.Generic;

namespace GartaLix.ObjectSystem.Model
{
    /// <summary>
    ///  Extended List based on Generics
    /// </summary>
    public class ListEx<T> : List<T> where T : class
    {
        /// <summary>
        /// Check if the List is Empty
        /// </summary>
        public bool IsEmpty()
        {
            if (Count == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns null on an empty list instead of throwing. A stored null element also returns
        /// null, so the two cases look the same.
        /// </summary>
        public T GetFirstItem()
        {
            if (IsEmpty())
            {
                return null;
            }

            return this[0];
        }

        public T GetLastItem()
        {
            if (IsEmpty())
            {
                return null;
            }

            return this[Count - 1];
        }
    }
}
