using System;

namespace Sticky.Utils
{
	/// <summary>
	/// Dispatches events by their type.
	/// </summary>
	public interface IEventDispatcher
	{
		void SubscribeToType(Type type, Action handler);

		void SubscribeToAll(Action<object> handler);

		void UnsubscribeToAll(Action<object> handler);

		void Invoke(Type type, object evt);
	}
}
