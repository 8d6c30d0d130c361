using System;
using System.Collections.Generic;

namespace Sticky.Utils
{
	/// <summary>
	/// Dispatches events by type: an event reaches the subscribers of its exact type and the subscribers to all.
	/// </summary>
	public class EventDispatcher : IEventDispatcher
	{
		private readonly Dictionary<Type, List<Delegate>> handlers = new Dictionary<Type, List<Delegate>>();
		private readonly List<Action<object>> allHandlers = new List<Action<object>>();

		public string Name { get; private set; }

		public EventDispatcher(string name)
		{
			Name = name;
		}

		public void Subscribe<T>(Action<T> handler)
		{
			Add(typeof(T), handler);
		}

		public void Unsubscribe<T>(Action<T> handler)
		{
			List<Delegate> list;
			if (handlers.TryGetValue(typeof(T), out list))
				list.Remove(handler);
		}

		public void SubscribeToType(Type type, Action handler)
		{
			Add(type, handler);
		}

		public void SubscribeToAll(Action<object> handler)
		{
			allHandlers.Add(handler);
		}

		public void UnsubscribeToAll(Action<object> handler)
		{
			allHandlers.Remove(handler);
		}

		public void Invoke<T>(T evt)
		{
			Invoke(typeof(T), evt);
		}

		public void Invoke(Type type, object evt)
		{
			List<Delegate> list;
			if (handlers.TryGetValue(type, out list))
			{
				foreach (Delegate handler in list.ToArray())
				{
					if (handler is Action)
						((Action)handler)();
					else
						handler.DynamicInvoke(evt);
				}
			}

			foreach (Action<object> handler in allHandlers.ToArray())
				handler(evt);
		}

		private void Add(Type type, Delegate handler)
		{
			List<Delegate> list;
			if (!handlers.TryGetValue(type, out list))
			{
				list = new List<Delegate>();
				handlers.Add(type, list);
			}
			list.Add(handler);
		}
	}
}
