/*
 * A Unity PropertyAttribute that keeps the Type passed to its constructor in a publicly settable
 * EnumType.
 */
using UnityEngine;
using System;

namespace AntWar
{
	public class BitMaskAttribute : PropertyAttribute
	{
		public Type EnumType
		{
			get; set;
		}
		public BitMaskAttribute(Type enumType)
		{
			EnumType = enumType;
		}
	}
}
