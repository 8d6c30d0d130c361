/*
 * Looks up services by generic type or by runtime Type.
 */
using System;

namespace Sticky.Utils.Services
{
	public interface IServiceLocator
	{
		T Get<T>() where T : class, IService;

		IService Get(Type type);
	}
}
