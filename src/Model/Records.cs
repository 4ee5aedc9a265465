using System;
using System.Collections.Generic;
using UnityEngine;
using AntWar.ObjectModel;

namespace AntWar.Model
{
	[Serializable]
	public sealed class LevelRecord : EventChanceModifierRecord, IRecord<int>
	{
		[SerializeField] private int _levelNumber;
		[SerializeField] private int _maximumPopulation;
		[SerializeField] private string _levelUpMessage;

		/// <summary>
		/// Run in order when this level is completed.
		/// </summary>
		public List<LevelUpModifier> levelUpModifiers = new List<LevelUpModifier>();

		public int LevelNumber { get { return _levelNumber; } }

		/// <summary>
		/// The level is completed once the population reaches this value.
		/// </summary>
		public int MaximumPopulation { get { return _maximumPopulation; } }

		public string LevelUpMessage { get { return _levelUpMessage; } }

		int IRecord<int>.Key { get { return _levelNumber; } }
	}

	/// <summary>
	/// Levels must be stored in ascending order of level number.
	/// </summary>
	public sealed class LevelRecordStore : EventChanceModifierStore<int, LevelRecord>
	{
		/// <summary>
		/// The first level whose maximum population is above the population, so each level covers
		/// the range from the previous level's maximum up to just below its own, as
		/// Player.CheckLevelUp counts a level done once its maximum is reached. Past the last
		/// level, the last level.
		/// </summary>
		public LevelRecord LookupByPopulation(int population)
		{
			foreach (LevelRecord level in this)
			{
				if (population < level.MaximumPopulation)
				{
					return level;
				}
			}

			return LastOrDefault();
		}
	}

	[Serializable]
	public sealed class EnemyRecord : IRecord<int>
	{
		[SerializeField] private int _enemyId;
		[SerializeField] private string _name;
		[SerializeField] private string _defeatMessage;
		[SerializeField] private string[] _tags = new string[0];

		/// <summary>
		/// Drawn against the player's hit points.
		/// </summary>
		public RandomRange initialHitPoints = new RandomRange();
		public RandomRange attack = new RandomRange();

		/// <summary>
		/// Multiplies the player's total offence.
		/// </summary>
		public float defence;
		public float defeatHitPointPercentage;

		/// <summary>
		/// Applied to the player's resources on victory.
		/// </summary>
		public ResourceModifiers resourceModifiers = new ResourceModifiers();

		public int EnemyId { get { return _enemyId; } }

		public string Name { get { return _name; } }

		public string DefeatMessage { get { return _defeatMessage; } }

		public bool HasTag(string tag)
		{
			return Array.IndexOf(_tags, tag) >= 0;
		}

		int IRecord<int>.Key { get { return _enemyId; } }
	}

	[Serializable]
	public sealed class EventRecord
	{
		[SerializeField] private string _name;

		public float chance;
		public string soundName;
		public string iconSpriteName;
		public bool lifetimeBonus;
		public ResourceModifiers resourceModifiers = new ResourceModifiers();

		/// <summary>
		/// Zero for an event that starts no battle.
		/// </summary>
		public int enemyId;

		public string Name { get { return _name; } }

		public bool IsBattleEvent { get { return enemyId != 0; } }
	}

	[Serializable]
	public sealed class LocationRecord : EventChanceModifierRecord, IRecord<string>
	{
		[SerializeField] private string _name;
		[SerializeField] private int _requiredLevel = 1;
		[SerializeField] private int _gemCost;
		[SerializeField] private string[] _connections = new string[0];

		/// <summary>
		/// Also the name of the location's scene.
		/// </summary>
		public string Name { get { return _name; } }

		public int RequiredLevel { get { return _requiredLevel; } }

		public int GemCost { get { return _gemCost; } }

		public bool CanTravelTo(LocationRecord other)
		{
			return other != null && Array.IndexOf(_connections, other.Name) >= 0;
		}

		string IRecord<string>.Key { get { return _name; } }
	}

	public sealed class LocationRecordStore : EventChanceModifierStore<string, LocationRecord>
	{
	}

	[Serializable]
	public sealed class SeasonRecord : EventChanceModifierRecord, IRecord<int>
	{
		[SerializeField] private int _number;

		private SeasonRecord()
		{
		}

		public SeasonRecord(int number)
		{
			_number = number;
		}

		int IRecord<int>.Key { get { return _number; } }
	}

	[Serializable]
	public sealed class SkyRecord : EventChanceModifierRecord, IRecord<SkyType>
	{
		[SerializeField] private SkyType _skyType;

		SkyType IRecord<SkyType>.Key { get { return _skyType; } }
	}

	/// <summary>
	/// One record per SkyType value.
	/// </summary>
	public sealed class SkyRecordStore : EventChanceModifierStore<SkyType, SkyRecord>
	{
	}

	[Serializable]
	public sealed class AntTypeRecord : EventChanceModifierRecord, IRecord<string>
	{
		[SerializeField] private string _name;

		public string Name { get { return _name; } }

		string IRecord<string>.Key { get { return _name; } }
	}

	[Serializable]
	public sealed class AntJobRecord : IRecord<string>
	{
		[SerializeField] private string _name;
		[SerializeField] private float _offenceModifier;
		[SerializeField] private float _defenceModifier;

		public string Name { get { return _name; } }

		public float OffenceModifier { get { return _offenceModifier; } }

		public float DefenceModifier { get { return _defenceModifier; } }

		string IRecord<string>.Key { get { return _name; } }
	}

	/// <summary>
	/// Indexed 0 scout, 1 nurse, 2 worker, 3 soldier.
	/// </summary>
	public sealed class AntJobRecordStore : GenericRecordStore<string, AntJobRecord>
	{
	}
}
