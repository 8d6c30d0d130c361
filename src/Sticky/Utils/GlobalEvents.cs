using System;
using System.Collections.Generic;

namespace Sticky.Utils
{
	/// <summary>
	/// The game-wide event dispatcher, which remembers the latest event of each type.
	/// </summary>
	public static class GlobalEvents
	{
		private static readonly EventDispatcher dispatcher = new EventDispatcher("GlobalEvents");
		private static readonly Dictionary<Type, object> latest = new Dictionary<Type, object>();

		/// <summary>
		/// Subscribes the handler; with getLatest it is handed the latest event of that type at once, when there is one.
		/// </summary>
		public static void Subscribe<T>(Action<T> handler, bool getLatest) where T : IGlobalEvent
		{
			dispatcher.Subscribe(handler);

			object evt;
			if (getLatest && latest.TryGetValue(typeof(T), out evt))
				handler((T)evt);
		}

		public static void Unsubscribe<T>(Action<T> handler) where T : IGlobalEvent
		{
			dispatcher.Unsubscribe(handler);
		}

		public static void Invoke<T>(T evt) where T : IGlobalEvent
		{
			latest[typeof(T)] = evt;
			dispatcher.Invoke(evt);
		}
	}
}
