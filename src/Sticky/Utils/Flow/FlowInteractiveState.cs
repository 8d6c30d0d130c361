/*
 * A base node that stores the dispatcher and layer stack handed in by its owner and tracks
 * interactivity. The start and stop hooks run only when the flag actually changes.
 */
using Sticky.Utils.Nodes;

namespace Sticky.Utils.Flow {

  [Classification("FLOW")]
  public abstract class FlowInteractiveState : Node, ICommunicant, IInteractive, ILayerStackInteractor {
    public bool IsInteractive { get; private set; }
    protected IEventDispatcher communicationChannel;
    protected FlowLayerStack flowLayerStack;

    public virtual void RegisterFlowLayerStack(FlowLayerStack flowLayerStack) {
      this.flowLayerStack = flowLayerStack;

    }

    public virtual void RegisterCommunicationChannel(IEventDispatcher communicationChannel) {
      this.communicationChannel = communicationChannel;
    }

    /// <summary>
    /// Every activation starts non-interactive, so the owning layer must enable interaction
    /// afterwards for the start hook to run.
    /// </summary>
    protected override void OnActivate() {
      IsInteractive = false;
      base.OnActivate();
    }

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

    protected virtual void OnStartInteractivity() { }
    protected virtual void OnStopInteractivity() { }
  }
}
