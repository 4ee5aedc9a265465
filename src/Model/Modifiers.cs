using System;
using UnityEngine;

namespace AntWar.Model
{
	public enum ModifierType
	{
		AbsoluteValue,

		/// <summary>
		/// A share of the current value: 0.5 of 40 is 20.
		/// </summary>
		Percentage
	}

	[Serializable]
	public class Modifier
	{
		public ModifierType type;
		public float value;

		/// <summary>
		/// The amount this modifier stands for against the current value.
		/// </summary>
		public float Amount(float current)
		{
			return type == ModifierType.AbsoluteValue ? value : value * current;
		}
	}

	/// <summary>
	/// A VariableModifier run on level up, with the message shown for it.
	/// </summary>
	[Serializable]
	public class LevelUpModifier : VariableModifier
	{
		public string message;
	}

	/// <summary>
	/// Changes to each resource, added to the current values.
	/// </summary>
	[Serializable]
	public class ResourceModifiers
	{
		public Modifier food = new Modifier();
		public Modifier nest = new Modifier();
		public Modifier population = new Modifier();
		public Modifier offence = new Modifier();
		public Modifier gems = new Modifier();

		public void ApplyToResources(ResourceMetrics resources)
		{
			resources.Food += Mathf.RoundToInt(food.Amount(resources.Food));
			resources.NestSize += Mathf.RoundToInt(nest.Amount(resources.NestSize));
			resources.Population += Mathf.RoundToInt(population.Amount(resources.Population));
			resources.Offence += offence.Amount(resources.Offence);
			resources.Gems += Mathf.RoundToInt(gems.Amount(resources.Gems));
		}
	}

	/// <summary>
	/// A draw between min and max; a Percentage range is a share of the base value.
	/// </summary>
	[Serializable]
	public class RandomRange
	{
		public float min;
		public float max;
		public ModifierType type;

		public float DispenseRandom(float baseValue)
		{
			float value = UnityEngine.Random.Range(min, max);
			return type == ModifierType.Percentage ? value * baseValue : value;
		}
	}
}
