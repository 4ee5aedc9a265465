using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AntWar.ObjectModel;

namespace AntWar.Model
{
	/// <summary>
	/// Records in the order they were loaded or added. The list is serialized, so loading fills it
	/// directly and never goes through Add.
	/// </summary>
	public abstract class GenericRecordStore<TKey, TRecord> : ScriptableObject, AntWar.ObjectModel.IReadOnlyList<TRecord>
		where TKey : IComparable
		where TRecord : IRecord<TKey>
	{
		[SerializeField]
		private List<TRecord> _records = new List<TRecord>();

		/// <summary>
		/// Not serialized: CreateHelper sets it, and AntSystemModel sets it again after a load.
		/// </summary>
		public AntSystemModel Model { get; internal set; }

		protected static T CreateHelper<T>(string name, AntSystemModel model) where T : GenericRecordStore<TKey, TRecord>
		{
			T store = CreateInstance<T>();
			store.name = name;
			store.Model = model;
			return store;
		}

		public int Count { get { return _records.Count; } }

		public TRecord this[int index] { get { return _records[index]; } }

		private int IndexOf(TKey key)
		{
			return _records.FindIndex(r => Equals(r.Key, key));
		}

		/// <summary>
		/// Returns null for an unknown key.
		/// </summary>
		public TRecord Lookup(TKey key)
		{
			int index = IndexOf(key);
			return index < 0 ? default(TRecord) : _records[index];
		}

		public TRecord TryLookup(TKey key)
		{
			return key == null ? default(TRecord) : Lookup(key);
		}

		public bool ContainsKey(TKey key)
		{
			return key != null && IndexOf(key) >= 0;
		}

		public TRecord LastOrDefault()
		{
			return _records.Count > 0 ? _records[_records.Count - 1] : default(TRecord);
		}

		public virtual void Add(TRecord record)
		{
			_records.Add(record);
		}

		public virtual void Remove(TKey key)
		{
			int index = IndexOf(key);
			if (index >= 0)
			{
				_records.RemoveAt(index);
			}
		}

		public virtual void Clear()
		{
			_records.Clear();
		}

		public IEnumerator<TRecord> GetEnumerator()
		{
			return _records.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _records.GetEnumerator();
		}
	}
}
