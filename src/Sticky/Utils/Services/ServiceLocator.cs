/*
 * Caches one service per requested type. On the first request it builds the service with the first
 * concrete factory class found in the loaded assemblies, or else with the type's parameterless
 * constructor. Later requests return the cached instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Sticky.Utils.Services
{
	/// <summary>
	/// Holds one instance per service type, made on first use by that type's factory when the program has one,
	/// else by its constructor.
	/// </summary>
	public class ServiceLocator : IServiceLocator
	{
		private static ServiceLocator instance;
		private readonly Dictionary<Type, IService> services = new Dictionary<Type, IService>();

		public static ServiceLocator Instance
		{
			get
			{
				if (instance == null)
					instance = new ServiceLocator();
				return instance;
			}
		}

		public T Get<T>() where T : class, IService
		{
			return (T)Get(typeof(T));
		}

		public IService Get(Type type)
		{
			IService service;
			if (!services.TryGetValue(type, out service))
			{
				service = Construct(type);
				services[type] = service;
			}
			return service;
		}

		private IService Construct(Type type)
		{
			// For a type S this is IServiceFactory<S>; any non-abstract class implementing it
			// qualifies, and the first one enumerated wins.
			Type factoryType = typeof(IServiceFactory<>).MakeGenericType(type);
			Type factory = AppDomain.CurrentDomain.GetAssemblies()
				.SelectMany(assembly => LoadableTypes(assembly))
				.FirstOrDefault(t => t.IsClass && !t.IsAbstract && factoryType.IsAssignableFrom(t));

			if (factory == null)
				return (IService)Activator.CreateInstance(type);

			object instance = Activator.CreateInstance(factory);
			// The factory is given this locator, so it can fetch the other services it depends on.
			return (IService)factoryType.GetMethod("Construct").Invoke(instance, new object[] { this });
		}

		private static IEnumerable<Type> LoadableTypes(Assembly assembly)
		{
			try
			{
				return assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				// An assembly whose types only partly load still offers the types that did load.
				return e.Types.Where(t => t != null);
			}
		}
	}
}
