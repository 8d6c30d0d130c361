using System;
using UnityEngine;

namespace Sticky.Utils
{
	/// <summary>
	/// A type kept by its full name.
	/// </summary>
	[Serializable]
	public class SerializedType
	{
		[SerializeField]
		private string typeName;

		public static explicit operator Type(SerializedType type)
		{
			return type == null ? null : Reflect.FindType(type.typeName);
		}

		public override string ToString()
		{
			return typeName;
		}
	}
}
