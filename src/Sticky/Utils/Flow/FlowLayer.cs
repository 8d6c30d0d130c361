/*
 * Runs one layer of the flow as a node machine. Each canvas gets its own event dispatcher, shared
 * by its nodes and conditions, while layer-wide actions and services use the root one. A switch
 * between two FlowState nodes is a handshake: the old state's outro fires AllowedToSwitch, which
 * activates and introduces the new state, and then Ended, which finally deactivates the old one.
 * nodeStack records activated nodes for Back. InitializeFlow must run before
 * RegisterFlowLayerStack, which reads the root dispatcher.
 */
using Sticky.Utils.Nodes;
using Sticky.Utils.Services;
using Sticky.Utils.SLinq;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Sticky.Utils.Flow {
  public class FlowLayer : NodesMachine, IInteractive, ILayerStackInteractor, ITransitionable {

    [SerializeField, TypeDropdown(typeof(IRunnableService))]
    string[] runnableServices;

    [SerializeField, TypeDropdown(typeof(FlowAction))]
    string[] actions;

    /// <summary>
    /// Resolves each type name and asks the service locator again on every enumeration, so each
    /// loop repeats the lookups. An empty or unresolvable name throws.
    /// </summary>
    public IEnumerable<IRunnableService> RunnableServices {
      get {
        foreach (string runnableService in runnableServices) {
          Type type = string.IsNullOrEmpty(runnableService) ? null : Type.GetType(runnableService);
          if (type == null) throw new ArgumentNullException("Could not find type for type string: " + runnableService + ", for flow state: " );
          yield return ServiceLocator.Instance.Get(type) as IRunnableService;
        }
      }
    }

    private Tree<IEventDispatcher> dispatchers;
    public IEventDispatcher RootCommunicationChannel { get { return dispatchers.Data; } }

    [SerializeField]
    private FlowEventRemapper.Filter filter;
    /// <summary>
    /// FlowLayerStack passes ten times the layer's stack position, and DispatchConvertor copies
    /// this value onto every FlowState.
    /// </summary>
    public int LayerDepth { get; private set; }

    public bool DisableLowerLayers { get { return disableLowerLayers; } }

    [SerializeField]
    private bool disableLowerLayers = true;

    private Stack<Node> nodeStack = new Stack<Node>();
    /// <summary>
    /// The state last left, handed to the next intro so that prefabs the two states share are
    /// skipped.
    /// </summary>
    private Node prevNode;
    private FlowLayerStack flowLayerStack;
    private FlowEventRemapper remapper;
    private RunnableServiceManager serviceManager;
    private CoroutineService coroutineService;

    public bool IsInteractive { get; private set; }
    public event Action<FlowLayer> FlowLayerClosed = (FlowLayer a) => { };

    HashSet<FlowAction> actionInstances = new HashSet<FlowAction>();

    public void InitializeFlow(int layerDepth = 0) {
      serviceManager = new RunnableServiceManager();
      coroutineService = ServiceLocator.Instance.Get<CoroutineService>();
      LayerDepth = layerDepth;
      dispatchers = CanvasTree.ConvertToTree(DispatchConvertor);

      // The OnInitialize override below is empty, so base setup runs only here, after the
      // dispatcher tree and the depth are set.
      base.OnInitialize();

      // Actions need the root dispatcher, so they come last. If the layer is already interactive,
      // as FlowLayerStack arranges, each action is enabled at once.
      InitLayerActions();
    }

    private void InitLayerActions() {
      actionInstances.Clear();
      foreach (string actionType in actions) {
        FlowAction action = (FlowAction)Reflect.Instantiate(actionType);
        actionInstances.Add(action);
        action.RegisterCommunicationChannel(RootCommunicationChannel);
        action.Activate();
        if (IsInteractive) action.EnableInteraction();
      }
    }

    /// <summary>
    /// Forces the machine onto targetNode. Running transitions on active FlowStates are skipped and
    /// every active node is deactivated without an outro; then the target is activated and
    /// introduced.
    /// </summary>
    public void Jump(Node targetNode) {
      foreach (Node node in AllNodes) {
        if (node.active) {
          if (node as FlowState) {
            ITransitionHandle handle = (node as FlowState).CurrentTransition;
            if (handle != null) handle.Skip();
          }

          node.Deactivate();
        }
      }
      targetNode.Activate();
      OnNodeActivation(targetNode);
    }

    /// <summary>
    /// Pops the current node and the one before it, and OnNodeActivation pushes the earlier one
    /// back. For example, stack A, B, C with C on top ends as A, B with B active. With fewer than
    /// two entries, Pop throws InvalidOperationException.
    /// </summary>
    public void Back() {
      Node currentNode = nodeStack.Pop();
      Node nextNode = nodeStack.Pop();

      // Between two FlowStates, interaction stops now, the next state activates at
      // AllowedToSwitch, and the old state fully deactivates only at Ended.
      if(currentNode is FlowState && nextNode is FlowState) {
        DisableNode(currentNode);
        ITransitionHandle handle = FlowStateTransitionableUtils.ExecuteOutro(currentNode as FlowState, coroutineService, nextNode as FlowState);
        handle.AllowedToSwitch += () => {
          prevNode = currentNode;
          currentNode.WillDeactivate();
          nextNode.Activate();
          OnNodeActivation(nextNode);
        };
        handle.Ended += () => {
          currentNode.Deactivate();
        };
      } else {
        prevNode = currentNode;
        currentNode.Deactivate();
        nextNode.Activate();
        OnNodeActivation(nextNode);
      }
    }

    public virtual void RegisterFlowLayerStack(FlowLayerStack flowLayerStack) {
      this.flowLayerStack = flowLayerStack;
      // FlowLayerStack calls this before pushing the layer, so Peek returns the layer beneath. The
      // remapper therefore forwards this layer's last event, mapped by filter, to that lower layer
      // when this layer deactivates.
      FlowLayer nextLayer = flowLayerStack.Peek();
      if (nextLayer != null) {
        remapper = new FlowEventRemapper(RootCommunicationChannel, nextLayer.RootCommunicationChannel, filter);
      }
      foreach(FlowAction action in actionInstances) {
        if (action is ILayerStackInteractor) (action as ILayerStackInteractor).RegisterFlowLayerStack(flowLayerStack);
      }
    }
    
    /// <summary>
    /// Acts only on a change from false to true. It spreads to active interactive nodes, the
    /// layer's runnable services and its actions.
    /// </summary>
    public void EnableInteraction() {
      if (!IsInteractive) {
        IsInteractive = true;
        foreach (Node node in ActiveNodes) { 
          if (node is IInteractive) {
            if (node is FlowState) {
              FlowState state = node as FlowState;
              state.EnableInteraction();
            } else {
              (node as IInteractive).EnableInteraction();
            }
          }
        }

        foreach(IRunnableService runnableService in RunnableServices) {
          if (runnableService is IInteractive) (runnableService as IInteractive).EnableInteraction();
        }

        foreach (FlowAction action in actionInstances) {
          action.EnableInteraction();
        }
      }
    }

    public void DisableInteraction() {
      if (IsInteractive) {
        IsInteractive = false;
        foreach (Node node in ActiveNodes) {
          if (node is IInteractive) (node as IInteractive).DisableInteraction();
        }

        foreach (IRunnableService runnableService in RunnableServices) {
          if (runnableService is IInteractive) (runnableService as IInteractive).DisableInteraction();
        }

        foreach (FlowAction action in actionInstances) {
          action.DisableInteraction();
        }
      }
    }

    /// <summary>
    /// Introduces every active node through OnNodeActivation, which also pushes the node onto
    /// nodeStack and wires its services. Non-FlowState nodes return null and are left out of the
    /// bundle.
    /// </summary>
    public IEnumerator GetIntroRoutine(ITransitionHandle handle) {
      List<ITransitionHandle> handles = new List<ITransitionHandle>();
      foreach (Node node in AllNodes) {
        if (node.active) {
          ITransitionHandle routine = OnNodeActivation(node);
          if (routine != null) handles.Add(routine);
        }
      }

      return ITransitionableUtils.TransitionBundleRoutine(handle, handles);
    }

    /// <summary>
    /// Reuses a FlowState's running transition instead of starting a second outro, so a closing
    /// layer waits for a switch already in progress.
    /// </summary>
    public IEnumerator GetOutroRoutine(ITransitionHandle handle) {
      List<ITransitionHandle> handles = new List<ITransitionHandle>();
      foreach(Node node in ActiveNodes) {
        FlowState state = node as FlowState;
        if(state != null) {
          if(state.CurrentTransition != null) {
            handles.Add(state.CurrentTransition);
          } else {
            handles.Add(ITransitionableUtils.ExecuteOutro(node as ITransitionable, coroutineService));
          }
        }
      }
      return ITransitionableUtils.TransitionBundleRoutine(handle, handles);
    }

    protected override void OnInitialize() { }

    /// <summary>
    /// Called by FlowLayerStack on pop. It sends the remapped event to the lower layer before
    /// destroying the layer's actions.
    /// </summary>
    public void Deactivate() {
      if (remapper != null) remapper.SendEvent();
      foreach(FlowAction action in actionInstances) {
        action.Deactivate();
        action.Destroy();
      }
      actionInstances.Clear();
    }

    protected override void OnDestroy() {
      base.OnDestroy();
      if (remapper != null) remapper.Dispose();
      FlowLayerClosed(this);
    }
    
    /// <summary>
    /// Pushes the node and starts its intro. A FlowState becomes interactive only once the intro
    /// allows switching; other nodes become interactive at once. Requestor nodes get the node's and
    /// the layer's services wired to the root dispatcher and the stack. Returns the intro handle,
    /// or null for non-FlowState nodes.
    /// </summary>
    protected ITransitionHandle OnNodeActivation(Node n) {
      nodeStack.Push(n);
      
      ITransitionHandle outroHandle = null;
      if (n is FlowState) {
        outroHandle = FlowStateTransitionableUtils.ExecuteIntro(n as FlowState, coroutineService, prevNode as FlowState);
        outroHandle.AllowedToSwitch += () => {
          EnableNode(n);
        };
      } else {
        EnableNode(n);
      }

      if (n is IRunnableServiceRequestor) {
        IRunnableServiceRequestor serviceRequestor = n as IRunnableServiceRequestor;
        var services = MiscExtensions.Concat(serviceRequestor.RunnableServices, RunnableServices);

        foreach (IRunnableService runnableService in services) {
          if (runnableService is ICommunicant) {
            (runnableService as ICommunicant).RegisterCommunicationChannel(RootCommunicationChannel);
          }
          if(runnableService is ILayerStackInteractor) {
            (runnableService as ILayerStackInteractor).RegisterFlowLayerStack(flowLayerStack);
          }
        }

        if(serviceRequestor.RunnableServices != null) serviceManager.UpdateServices(services);
      }
      return outroHandle;
    }

    private void EnableNode(Node n) {
      if (n is IInteractive && IsInteractive) {
        (n as IInteractive).EnableInteraction();
      }
    }

    private void DisableNode(Node n) {
      if (n is IInteractive) {
        (n as IInteractive).DisableInteraction();
      }
    }

    protected override void NodeBecameInactive(Node n) {
      base.NodeBecameInactive(n);
    }

    /// <summary>
    /// Each active FlowState that is not mid-transition follows its first valid link. If the
    /// destination FlowState is itself mid-transition, the move waits for a later pass. Other
    /// destinations switch immediately, and non-FlowState active nodes are not advanced here.
    /// </summary>
    protected override void PerformNodeActivation(IEnumerable<Node> currentActive) {
      foreach (Node node in currentActive) {
        if (node is FlowState) {
          FlowState state = node as FlowState;
          if (state.CurrentTransition != null) continue;

          Link validLink = node.FindAllValidLinks().FirstOrDefault();
          if (validLink != null) {
            if (validLink.Destination is FlowState) {
              if ((validLink.Destination as FlowState).CurrentTransition != null) continue;
              DisableNode(state);
              ITransitionHandle outroHandle = FlowStateTransitionableUtils.ExecuteOutro(state, coroutineService, validLink.Destination as FlowState);
              outroHandle.AllowedToSwitch += () => {
                prevNode = state;
                state.WillDeactivate();
                validLink.Activate(false);
                OnNodeActivation(validLink.Destination as Node);
              };
              outroHandle.Ended += () => {
                state.Deactivate(false);
              };
            } else {
              prevNode = state;
              validLink.Activate(false);
              OnNodeActivation(validLink.Destination as Node);
            }
          }
        }
      }

    }

    /// <summary>
    /// Called once per canvas while the tree is built. Each canvas gets its own dispatcher, which
    /// its communicant nodes and all their conditions share, and FlowStates take the layer depth.
    /// </summary>
    private IEventDispatcher DispatchConvertor(NodeCanvas nodeCanvas) {

      IEventDispatcher dispatcher = new EventDispatcher("dispatcher: " + nodeCanvas.name);
      foreach (Node node in nodeCanvas.EnumerateNodes()) {
        if (node is ICommunicant) (node as ICommunicant).RegisterCommunicationChannel(dispatcher);

        if (node is FlowState) {
          (node as FlowState).Depth = LayerDepth;
        }

        foreach (FlowCondition condition in node.EnumerateConditions()) {
          condition.RegisterCommunicationChannel(dispatcher);
        }
      }

      return dispatcher;
    }
  }

}
