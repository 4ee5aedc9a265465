/*
 * Holds one month's weather settings: the temperature range, extreme temperatures and their
 * chances, and the cloud and precipitation chances. A store keeps one record for each month 1 to
 * 12. Records are made only by the store's Clear, which empties the base store and refills it with
 * fresh months. Add and Remove throw, so callers edit the existing records through their setters
 * and wipe them with Reset or Clear. The store finds each record by its month through the IRecord
 * key.
 */
using System;
using UnityEngine;
using AntWar.ObjectModel;

namespace AntWar.Model
{
	[Serializable]
	public sealed class WeatherRecord : EventChanceModifierRecord, IRecord<int>
	{
		[SerializeField]
		private int _month;

		[SerializeField]
		private float _minTemp;

		[SerializeField]
		private float _maxTemp;

		[SerializeField]
		private float _extremeHighTemp;

		[SerializeField]
		private float _extremeLowTemp;

		[SerializeField]
		private float _extremeHighChance;

		[SerializeField]
		private float _extremeLowChance;

		[SerializeField]
		private float _partlyCloudyChance;

		[SerializeField]
		private float _cloudyChance;

		[SerializeField]
		private float _precipitationChance;

		public WeatherRecord(int month)
		{
			_month = month;
		}

		public int Month { get { return _month; } }

		public string MonthName { get { return AnarchyDateUtility.MonthNameFromNumber(_month); } }

		public float MinTemp { get { return _minTemp; } set { _minTemp = value; } }

		public float MaxTemp { get { return _maxTemp; } set { _maxTemp = value; } }

		public float ExtremeHighTemp { get { return _extremeHighTemp; } set { _extremeHighTemp = value; } }

		public float ExtremeLowTemp { get { return _extremeLowTemp; } set { _extremeLowTemp = value; } }

		public float ExtremeHighChance { get { return _extremeHighChance; } set { _extremeHighChance = value; } }

		public float ExtremeLowChance { get { return _extremeLowChance; } set { _extremeLowChance = value; } }

		/// <summary>
		/// Clear sky is whatever the two cloud chances leave: 0.3 partly cloudy and 0.2 cloudy give
		/// 0.5.
		/// </summary>
		public float ClearSkyChance { get { return 1.0f - PartlyCloudyChance - CloudyChance; } }

		public float PartlyCloudyChance { get { return _partlyCloudyChance; } set { _partlyCloudyChance = value; } }

		public float CloudyChance { get { return _cloudyChance; } set { _cloudyChance = value; } }

		public float PrecipitationChance { get { return _precipitationChance; } set { _precipitationChance = value; } }

		/// <summary>
		/// Zeroes every weather value but keeps the month, so the record stays in the store under
		/// the same key.
		/// </summary>
		public void Reset()
		{
			// temperature
			_minTemp = 0.0f;
			_maxTemp = 0.0f;
			_extremeHighTemp = 0.0f;
			_extremeLowTemp = 0.0f;
			_extremeHighChance = 0.0f;
			_extremeLowChance = 0.0f;
			// atmosphere
			_partlyCloudyChance = 0.0f;
			_cloudyChance = 0.0f;
			_precipitationChance = 0.0f;
		}
#region IRecord
		/// <summary>
		/// The store keys each record by its month number, which is set only by the constructor.
		/// </summary>
		int IRecord<int>.Key { get { return _month; } }
#endregion
	}

	public sealed class WeatherRecordStore : EventChanceModifierStore<int, WeatherRecord>
	{
		public static WeatherRecordStore Create(string name, AntSystemModel model)
		{
			WeatherRecordStore store = CreateHelper<WeatherRecordStore>(name, model);
			// A new store starts with all twelve months because Clear does the filling.
			store.Clear();
			return store;
		}

#region IRecordStore
		public override void Add(WeatherRecord record)
		{
			throw new NotSupportedException("Cannot add weather records.");
		}

		public override void Remove(int month)
		{
			throw new NotSupportedException("Cannot remove weather records.");
		}

		public override void Clear()
		{
			base.Clear();

			// base.Add is used because this class's own Add throws; refilling after base.Clear
			// brings back twelve records with every value zero.
			for (int i = 1; i <= 12; i++)
			{
				base.Add(new WeatherRecord(i));
			}
		}
#endregion
	}
}
