/*
 * Remembers the latest event seen on one dispatcher and, when asked, raises a new event of a
 * mapped type on another dispatcher. The constructor subscribes to every event on the source, and
 * Dispose removes that subscription. Filter maps types through a serialized list of pairs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sticky.Utils.Flow {
  public class FlowEventRemapper : IDisposable {
    public readonly IEventDispatcher SourceDispatcher;
    public readonly IEventDispatcher DestinationDispatcher;

    public interface IFilter<T> where T : class {
      T Map(T source);
    }

    [Serializable]
    public class Filter : IFilter<Type> {
      [Serializable]
      public class FilterEntry {
        [TypeDropdown(typeof(FlowEvent))]
        public SerializedType from;
        [TypeDropdown(typeof(FlowEvent))]
        public SerializedType to;
      }


      [SerializeField]
      private List<FilterEntry> mapping;

      /// <summary>
      /// The first matching entry wins. An unmapped type returns null, which SendEvent treats as
      /// nothing to send.
      /// </summary>
      public Type Map(Type source) {
        foreach (FilterEntry entry in mapping) {
          if ((Type)entry.from == source) return (Type)entry.to;
        }
        return null;
      }
    }

    private IFilter<Type> filter;

    public FlowEventRemapper(IEventDispatcher from, IEventDispatcher to, IFilter<Type> filter) {
      SourceDispatcher = from;
      DestinationDispatcher = to;
      this.filter = filter;
      SourceDispatcher.SubscribeToAll(ReceiveEvent);
    }

    object lastEvent;

    public void SendEvent() {
      if(lastEvent != null) {
        Type result = filter.Map(lastEvent.GetType());
        if (result != null) {
          // A fresh instance is built from the type name; the original event object is not
          // forwarded.
          DestinationDispatcher.Invoke(result, Reflect.Instantiate(result.ToString()));
        }
      }
    }

    public void Dispose() {
      SourceDispatcher.UnsubscribeToAll(ReceiveEvent);
    }

    private void ReceiveEvent(object evt) {
      lastEvent = evt;
    }
  }
}
