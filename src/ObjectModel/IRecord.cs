/*
 * Contract for a record identified by a comparable key of type TKey.
 */
#region Using Directives

using System;

#endregion

namespace AntWar.ObjectModel
{
    public interface IRecord<TKey> where TKey : IComparable
    {
        TKey Key { get; }
    }
}
