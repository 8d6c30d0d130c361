using System;
using System.Linq;

namespace Sticky.Utils
{
	public static class Reflect
	{
		/// <summary>
		/// The type of that full name in any loaded assembly, or null.
		/// </summary>
		public static Type FindType(string typeName)
		{
			return AppDomain.CurrentDomain.GetAssemblies()
				.Select(assembly => assembly.GetType(typeName))
				.FirstOrDefault(type => type != null);
		}

		/// <summary>
		/// A new instance of the type of that name.
		/// </summary>
		public static object Instantiate(string typeName)
		{
			Type type = FindType(typeName);
			if (type == null)
				throw new ArgumentException("Could not find type " + typeName, "typeName");
			return Activator.CreateInstance(type);
		}
	}
}
