/*
 * Changes one numeric field or property on the current player, its resources or its bonus
 * resources, where the member is picked by name at run time through reflection. Execute picks the
 * target object from variableContext and reads the named member as a double. ApplyModifierToValue
 * combines that value with the modifier and operation, and Execute writes the result back
 * converted to the member's own type. Fields are tried before properties, and a failed lookup is
 * logged instead of thrown.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace AntWar.Model
{
	[Serializable]
	public class VariableModifier
	{
		public VariableContext variableContext;
		public string variableName;
		public Modifier modifier;
		public VariableOperation operation;

		public VariableModifier()
		{
			modifier = new Modifier();
		}

		private object GetContextObject()
		{
			switch (variableContext)
			{
				case VariableContext.Player:
					return Player.Current;

				case VariableContext.Resources:
					return Player.Current.Resources;

				case VariableContext.BonusResources:
					return Player.Current.BonusResources;

				// Variable has no object to resolve, so it ends in Execute's unknown-context error
				// like any unlisted value.
				case VariableContext.Variable:
					return null;

				default:
					return null;
			}
		}

		private double ApplyModifierToValue(double value)
		{
			// A non-absolute modifier is a fraction of the current value: with value 200 and
			// modifier.value 0.1 it becomes 20, so Increment gives 220, while an absolute 0.1
			// would give 200.1.
			double modifierValue = modifier.type == ModifierType.AbsoluteValue ? modifier.value : modifier.value * value;

			switch (operation)
			{
				case VariableOperation.Assign:
					return modifierValue;
				case VariableOperation.Increment:
					return value + modifierValue;
				case VariableOperation.Multiply:
					return value * modifierValue;
				case VariableOperation.Divide:
					return value / modifierValue;
				default:
					Debug.LogError(string.Format("Unsupported variable operation '{0}'.", operation));
					return value;
			}
		}

		public void Execute()
		{
			// A zero or near-zero modifier value ends the call early, so even Assign with zero
			// leaves the variable untouched.
			if (modifier == null || Mathf.Approximately(modifier.value, 0.0f))
			{
				return;
			}

			object contextObject = GetContextObject();

			if (contextObject == null)
			{
				Debug.LogError(string.Format("Cannot apply variable modifier. Unknown context '{0}'.", variableContext));
				return;
			}

			Type contextObjectType = contextObject.GetType();

			// look for a field
			FieldInfo contextObjectField = contextObjectType.GetField(variableName);

			if (contextObjectField != null)
			{
				// apply value to field
				double fieldValue = (double) Convert.ChangeType(contextObjectField.GetValue(contextObject), typeof (double));
				// The member's value was widened to double by Convert.ChangeType, which throws if
				// the value can't be converted.
				double newFieldValue = ApplyModifierToValue(fieldValue);

				// Only a changed result is written back; converting to an integer member rounds to
				// the nearest whole number, so 220.6 becomes 221.
				if (newFieldValue != fieldValue)
				{
					// update the field value
					contextObjectField.SetValue(contextObject, Convert.ChangeType(newFieldValue, contextObjectField.FieldType));
				}
			}
			else
			{
				// fields not found. try a property
				PropertyInfo contextObjectProperty = contextObjectType.GetProperty(variableName);

				if (contextObjectProperty != null)
				{
					// apply value to property
					double propertyValue = (double) Convert.ChangeType(contextObjectProperty.GetValue(contextObject, null), typeof (double));
					double newPropertyValue = ApplyModifierToValue(propertyValue);

					if (newPropertyValue != propertyValue)
					{
						// update the property value
						contextObjectProperty.SetValue(contextObject, Convert.ChangeType(newPropertyValue, contextObjectProperty.PropertyType), null);
					}
				}
				else
				{
					Debug.LogError(string.Format("Cannot apply variable modifier. Unknown variable '{0}'.", variableName));
					return;
				}
			}
		}
	}
}
