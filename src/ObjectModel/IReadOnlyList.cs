/*
 * Read-only list contract: enumerable items with a count and access by index.
 */
#region Using Directives

using System.Collections.Generic;

#endregion

namespace AntWar.ObjectModel
{
    public interface IReadOnlyList<T> : IEnumerable<T>
    {
        int Count { get; }
        T this[int index] { get; }
    }
}
