// Stand-in for the absent engine: a list that keeps the order its items were added in.
using System.Collections.ObjectModel;

namespace Engine.Generics
{
    /// <summary>
    /// A list of items in the order they were added.
    /// </summary>
    public class OrderedCollection<T> : Collection<T>
    {
    }
}
