/*
 * Link conditions that keep the dispatcher handed to them so subclasses can subscribe.
 */
using Sticky.Utils.Nodes;

namespace Sticky.Utils.Flow {
  [Classification("All")]
  public abstract class FlowCondition : LinkCondition, ICommunicant {
    protected IEventDispatcher eventSystem;

    public virtual void RegisterCommunicationChannel(IEventDispatcher events) {
      eventSystem = events;
    }
  }
}
