using System;
using UnityEngine;

namespace Sticky.Utils
{
	/// <summary>
	/// Offers the types deriving from the base type for a type name field in the inspector.
	/// </summary>
	public class TypeDropdownAttribute : PropertyAttribute
	{
		public readonly Type BaseType;

		public TypeDropdownAttribute(Type baseType)
		{
			BaseType = baseType;
		}
	}
}
