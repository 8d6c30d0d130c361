/*
 * A base class for actions whose lifecycle is driven by an owner. Dispatcher registration,
 * activation, interaction changes, deactivation and destruction each forward to an overridable
 * hook, and subclasses raise OnCompleted when they finish.
 */
using System;

namespace Sticky.Utils.Flow {

  public class FlowAction : ICommunicant, IInteractive {

    public bool IsInteractive { get; private set; }

    public event Action OnCompleted = () => { };

    public void RegisterCommunicationChannel(IEventDispatcher dispatcher) {
      OnInitialize(dispatcher);
    }

    public void Destroy() {
      OnDestroy();
    }

    public void Activate() {
      OnActivate();
    }

    public void Deactivate() {
      OnDeactivate();
    }

    /// <summary>
    /// The guard runs the hook only on a change from off to on, so repeated calls do nothing.
    /// </summary>
    public void EnableInteraction() {
      if (!IsInteractive) {
        IsInteractive = true;
        OnStartInteractivity();
      }
    }

    public void DisableInteraction() {
      if (IsInteractive) {
        IsInteractive = false;
        OnStopInteractivity();
      }
    }

    protected void ActionCompleted() {
      OnCompleted();
    }

    protected virtual void OnInitialize(IEventDispatcher dispatcher) { }
    protected virtual void OnDestroy() { }
    protected virtual void OnActivate() { }
    protected virtual void OnDeactivate() { }
    protected virtual void OnStartInteractivity() { }
    protected virtual void OnStopInteractivity() { }
  }
}
