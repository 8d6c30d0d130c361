/*
 * Extension methods that each forward to the Type property of the same name, so callers can use
 * method-call syntax for these checks.
 */
using System;
using System.Reflection;

namespace Sticky.Utils
{
	public static class WindowsStoreExtenstions
	{
		public static Assembly GetAssembly(this Type type)
		{
			return type.Assembly;
		}

		public static bool IsInterface(this Type type)
		{
			return type.IsInterface;
		}

		public static bool IsAbstract(this Type type)
		{
			return type.IsAbstract;
		}

		public static bool IsClass(this Type type)
		{
			return type.IsClass;
		}
		
		public static bool IsEnum(this Type type)
		{
			return type.IsEnum;
		}

		public static bool IsGenericType(this Type type)
		{
			return type.IsGenericType;
		}
	}
}
