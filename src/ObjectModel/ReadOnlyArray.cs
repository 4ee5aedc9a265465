/*
 * Exposes an array through IReadOnlyList without copying it, so later writes to the array by its
 * owner show through. The generic enumerator is a small nested class.
 */
using System.Collections;
using System.Collections.Generic;

namespace AntWar.ObjectModel
{
	public sealed class ReadOnlyArray<T> : IReadOnlyList<T>
	{
		private sealed class SimpleEnumerator : IEnumerator<T>
		{
			private T[] _array;
			/// <summary>
			/// Starts before the first element; MoveNext pre-increments, so the first call moves to
			/// index 0 and an empty array returns false at once.
			/// </summary>
			private int _currentIndex = -1;

			public SimpleEnumerator(T[] array)
			{
				this._array = array;
			}

			public void Dispose()
			{
				_array = null;
				_currentIndex = -1;
			}

			/// <summary>
			/// Reading before the first MoveNext or after the last one indexes outside the array
			/// and throws.
			/// </summary>
			public T Current { get { return _array[_currentIndex]; } }

			object IEnumerator.Current { get { return _array[_currentIndex]; } }

			public bool MoveNext()
			{
				return ++_currentIndex < _array.Length;
			}

			public void Reset()
			{
				_currentIndex = -1;
			}
		}
		private T[] _array;

		public ReadOnlyArray(T[] array)
		{
			_array = array;
		}

		public int Count { get { return _array.Length; } }

		public T this[int index] { get { return _array[index]; } }

		public IEnumerator<T> GetEnumerator()
		{
			return new SimpleEnumerator(_array);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			// The non-generic path hands out the array's own enumerator.
			return _array.GetEnumerator();
		}
	}
}
