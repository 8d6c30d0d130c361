using System;
using UnityEngine;

namespace Sticky.Utils
{
	/// <summary>
	/// Marks a string field that holds the Resources path of an asset of the given type.
	/// </summary>
	public class WeakResourceAttribute : PropertyAttribute
	{
		public readonly Type ResourceType;

		public WeakResourceAttribute(Type resourceType)
		{
			ResourceType = resourceType;
		}
	}
}
