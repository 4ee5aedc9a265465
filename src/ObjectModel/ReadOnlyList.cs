/*
 * Wraps a List<T> as a read-only view without copying it; enumeration uses the list's own
 * enumerator, which throws if the list changes mid-loop.
 */
using System.Collections;
using System.Collections.Generic;

namespace AntWar.ObjectModel
{
	public sealed class ReadOnlyList<T> : IReadOnlyList<T>
	{
		private List<T> _list;

		public ReadOnlyList(List<T> list)
		{
			_list = list;
		}

		public int Count { get { return _list.Count; } }

		public T this[int index] { get { return _list[index]; } }

		public IEnumerator<T> GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _list.GetEnumerator();
		}
	}
}
