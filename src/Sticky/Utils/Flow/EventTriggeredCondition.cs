/*
 * A link condition that becomes valid once an event of the chosen type arrives on its dispatcher,
 * and resets to invalid whenever its link is used or its node becomes active.
 */
using System;
using Sticky.Utils.Nodes;
using UnityEngine;

namespace Sticky.Utils.Flow {
  [Classification("FLOW")]
  public class EventTriggeredCondition : FlowCondition {
    [SerializeField, TypeDropdown(typeof(FlowEvent))] SerializedType type;
    private bool triggered;

    protected override bool IsValid { get { return triggered; } }

    public override void RegisterCommunicationChannel(IEventDispatcher events) {
      base.RegisterCommunicationChannel(events);
      // The base call must come first, because it stores the dispatcher this subscription uses.
      eventSystem.SubscribeToType((Type)type, OnEvent);
    }

    public override void OnLinkUsed() {
      triggered = false;
    }

    public override void NodeBecameActive() {
      triggered = false;
    }

    private void OnEvent() {
      triggered = true;
    }

    public override string DisplayName() {
      return "Evt: " + type.ToString();
    }
  }
}
