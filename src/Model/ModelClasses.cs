/*
 * Defines record stores for ant types, enemies and seasons on top of GenericRecordStore. Stores
 * whose records carry event chance modifiers give each added record a modifier array sized to the
 * model's current event count. Each store's Create builds it through CreateHelper and then calls
 * Clear; for seasons, Clear refills the store with four fixed records.
 */
using System;
using UnityEngine;
using AntWar;
using AntWar.Model;
using AntWar.ObjectModel;

namespace AntWar.Model
{
	#region EventChanceModifierRecord

	[Serializable]
	public abstract class EventChanceModifierRecord
	{
		/// <summary>
		/// Starts as the shared empty array until a store adds the record and replaces it.
		/// </summary>
		[SerializeField]
		private float[] _eventChanceModifiers = AnarchyArrayUtility.EmptyFloatArray;

		public float[] EventChanceModifiers
		{
			get { return _eventChanceModifiers; }
			set { _eventChanceModifiers = value; }
		}
	}

	#endregion

	#region EventChanceModifierStore<TKey, TRecord>

	public abstract class EventChanceModifierStore<TKey, TRecord> : GenericRecordStore<TKey, TRecord>
		where TKey : IComparable
		where TRecord : EventChanceModifierRecord, IRecord<TKey>
	{
		public override void Add(TRecord record)
		{
			base.Add(record);
			// Runs after base.Add and discards any modifiers the record already had, leaving
			// zeroed slots, one per model event; with 3 events the array has length 3.
			record.EventChanceModifiers = new float[this.Model.Events.Count];
		}
	}

	#endregion

	#region AntTypeRecordStore

	public sealed class AntTypeRecordStore : EventChanceModifierStore<string, AntTypeRecord>
	{
		public static AntTypeRecordStore Create(string name, AntSystemModel model)
		{
			AntTypeRecordStore newStore = CreateHelper<AntTypeRecordStore>(name, model);
			newStore.Clear();
			return newStore;
		}
	}

	#endregion

	#region EnemyRecordStore

	public sealed class EnemyRecordStore : GenericRecordStore<int, EnemyRecord>
	{
		public static EnemyRecordStore Create(string name, AntSystemModel model)
		{
			EnemyRecordStore newStore = CreateHelper<EnemyRecordStore>(name, model);
			newStore.Clear();
			return newStore;
		}
	}

	#endregion

	#region SeasonRecordStore
	
	public sealed class SeasonRecordStore : EventChanceModifierStore<int, SeasonRecord>
	{
		public static SeasonRecordStore Create(string name, AntSystemModel model)
		{
			SeasonRecordStore newStore = CreateHelper<SeasonRecordStore>(name, model);
			newStore.Clear();
			return newStore;
		}

		public override void Add(SeasonRecord record)
		{
			throw new NotSupportedException("Cannot add seasons.");
		}
		
		public override void Remove(int seasonNumber)
		{
			throw new NotSupportedException("Cannot remove seasons.");
		}
		
		public override void Clear()
		{
			base.Clear();
			
			// 4 seasons
			for (int i = 1; i <= 4; i++)
			{
				// Calls base.Add because the overridden Add throws, giving seasons numbered 1
				// through 4.
				base.Add(new SeasonRecord(i));
			}
		}
	}
	
	#endregion
}
