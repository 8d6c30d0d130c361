/*
 * A flow node that, when activated, loads its prefabs and creates its actions, wiring each to the
 * state's dispatcher and layer stack, and destroys them again when deactivated. Transitionable
 * components and actions are collected so that intro and outro routines run them together. Prefabs
 * shared with the neighbouring state are skipped so they are not replayed. Interaction changes are
 * forwarded to prefab components, actions and runnable services, and global events announce
 * activation and upcoming deactivation.
 */
using Sticky.Utils.Nodes;
using Sticky.Utils.Services;
using Sticky.Utils.SLinq;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Sticky.Utils.Flow {
  [Classification("FLOW")]
  public class FlowState : FlowInteractiveState, ITransitionable, IRunnableServiceRequestor {

    [SerializeField]
    private string stateName;

    public string Name {
      get {
        // Falls back to the instance ID when no name is set.
        return stateName == null ? GetInstanceID().ToString() : stateName;
      }
    }

    /// <summary>
    /// Set by FlowLayer to the layer depth and added to every prefab camera's depth.
    /// </summary>
    public int Depth { get; set; }

    [SerializeField, WeakResource(typeof(GameObject))]
    List<string> prefabs;

    [SerializeField, TypeDropdown(typeof(FlowAction))]
    string[] actions;
    [SerializeField, TypeDropdown(typeof(IRunnableService))]
    string[] runnableServices;

    Dictionary<string, GameObject> visualInstances = new Dictionary<string, GameObject>();
    /// <summary>
    /// Maps each transitionable component or action to the prefab path or action type it came from.
    /// Intro and outro compare this value against the neighbouring state's prefabs.
    /// </summary>
    Dictionary<ITransitionable, string> transitionables = new Dictionary<ITransitionable, string>();

    HashSet<FlowAction> actionInstances = new HashSet<FlowAction>();


    /// <summary>
    /// Resolved and looked up again on each enumeration. An empty or unknown type name throws.
    /// </summary>
    public IEnumerable<IRunnableService> RunnableServices {
      get {
        foreach (string runnableService in runnableServices) {
          Type type = string.IsNullOrEmpty(runnableService) ? null : Type.GetType(runnableService);
          if (type == null) throw new ArgumentNullException("Could not find type for type string: " + runnableService + ", for flow state: ");
          yield return ServiceLocator.Instance.Get(type) as IRunnableService;
        }
      }
    }

    public ITransitionHandle CurrentTransition { get; private set; }
    private CoroutineService coroutineService;

    protected override void OnCreated() {
      base.OnCreated();
      coroutineService = ServiceLocator.Instance.Get<CoroutineService>();
    }

    public override string DisplayName() { return Name; }

    private string debugName = null;
    public string DebugName() {
      // Cached on first call, so later changes to the name are not reflected.
      if (debugName == null) { 
        debugName = "State" + Name.Replace(" ", string.Empty);
      }
      return debugName;
    }

    protected override void OnActivate() {
      base.OnActivate();

      visualInstances.Clear();
      transitionables.Clear();
      actionInstances.Clear();

      // i counts loaded prefabs so cameras in later prefabs draw above earlier ones. With Depth
      // 20, a depth-0 camera in the second prefab ends at 21. Null paths are skipped without
      // counting.
      int i = 0;
      foreach (string path in prefabs) {
        if (path == null) continue;
        GameObject go = Resources.Load<GameObject>(path);
        GameObject instClone = Instantiate(go);
        // A duplicate path makes Dictionary.Add throw ArgumentException.
        visualInstances.Add(path, instClone);

        foreach (MonoBehaviour m in instClone.GetComponentsInChildren<MonoBehaviour>()) {
          if (m is ICommunicant) (m as ICommunicant).RegisterCommunicationChannel(communicationChannel);
          if (m is ITransitionable) transitionables.Add(m as ITransitionable, path);
        }
        foreach (Camera c in instClone.GetComponentsInChildren<Camera>()) {
          c.depth += Depth + i;
        }
        i++;
      }

      // The stack can still be null here. RegisterFlowLayerStack assigns it to existing instances
      // once it arrives.
      if (flowLayerStack != null) AssignStack();

      foreach (string actionType in actions) {
        FlowAction action = (FlowAction) Reflect.Instantiate(actionType);
        actionInstances.Add(action);
        action.RegisterCommunicationChannel(communicationChannel);
        if (action is ILayerStackInteractor) (action as ILayerStackInteractor).RegisterFlowLayerStack(flowLayerStack);
        if (action is ITransitionable) transitionables.Add(action as ITransitionable, actionType);
        action.Activate();
      }

      // Raised after prefabs and actions exist, so listeners see a fully set-up state.
      GlobalEvents.Invoke(new FlowStateBecameActiveEvent(this));
    }

    private void AssignStack() {
      foreach (KeyValuePair<string, GameObject> pair in visualInstances) {
        if (pair.Value != null) {
          foreach (MonoBehaviour m in pair.Value.GetComponentsInChildren<MonoBehaviour>()) {
            ILayerStackInteractor ilr = m as ILayerStackInteractor;
            if (ilr != null) ilr.RegisterFlowLayerStack(flowLayerStack);
          }
        }
      }
    }

    public override void RegisterFlowLayerStack(FlowLayerStack flowLayerStack) {
      base.RegisterFlowLayerStack(flowLayerStack);
      AssignStack();
      foreach (FlowAction action in actionInstances) {
        if (action is ILayerStackInteractor) (action as ILayerStackInteractor).RegisterFlowLayerStack(flowLayerStack);
      }
    }

    protected override void OnStartInteractivity() {
      base.OnStartInteractivity();
      foreach (KeyValuePair<string, GameObject> pair in visualInstances) {
        if (pair.Value != null) {
          foreach (MonoBehaviour m in pair.Value.GetComponentsInChildren<MonoBehaviour>()) {
            if (m != null) {
              IInteractive i = m as IInteractive;
              if (i != null) i.EnableInteraction();
            }
          }
        }
      }
      foreach (FlowAction action in actionInstances) {
        if (action != null) action.EnableInteraction();
      }
      // Services are looked up again here, so interaction reaches whatever instances the locator
      // currently returns.
      foreach (IRunnableService runnableService in RunnableServices) {
        IInteractive i = runnableService as IInteractive;
        if (i != null) i.EnableInteraction();
      }
    }

    protected override void OnStopInteractivity() {
      base.OnStopInteractivity();
      foreach (KeyValuePair<string, GameObject> pair in visualInstances) {
        if (pair.Value != null) {
          foreach (MonoBehaviour m in pair.Value.GetComponentsInChildren<MonoBehaviour>()) {
            if (m != null) {
              IInteractive i = m as IInteractive;
              if (i != null) i.DisableInteraction();
            }
          }
        }
      }
      foreach (FlowAction action in actionInstances) {
        if (action != null) action.DisableInteraction();
      }
      foreach (IRunnableService runnableService in RunnableServices) {
        IInteractive i = runnableService as IInteractive;
        if (i != null) i.DisableInteraction();
      }
    }

    /// <summary>
    /// FlowLayer calls this at AllowedToSwitch, before the outro-delayed Deactivate, so listeners
    /// hear of the change when the switch happens.
    /// </summary>
    protected override void OnWillDeactivate() {
      GlobalEvents.Invoke(new FlowStateBecameInactiveEvent(this));
    }

    /// <summary>
    /// Destroys every prefab instance and action. Unused assets are unloaded only when at least one
    /// prefab instance existed.
    /// </summary>
    protected override void OnDeactivate() {
      base.OnDeactivate();
      int resourcecount = 0;
      foreach (KeyValuePair<string, GameObject> pair in visualInstances) {
        Destroy(pair.Value);
        resourcecount++;
      }
      foreach (FlowAction action in actionInstances) {
        action.Deactivate();
        action.Destroy();
      }
      actionInstances.Clear();
      visualInstances.Clear();
      visualInstances = new Dictionary<string, GameObject>();
      if(resourcecount > 0) Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Keeps the handle as CurrentTransition until it ends, and FlowLayer checks this to avoid
    /// overlapping transitions. Items whose path also appears in the previous state's prefabs are
    /// left out, so a shared prefab stays on screen untouched.
    /// </summary>
    public IEnumerator GetIntroRoutine(ITransitionHandle handle, FlowState previousState) {
      CurrentTransition = handle;

      handle.Ended += () => {
        CurrentTransition = null;
      };
      
      List<ITransitionHandle> handles = new List<ITransitionHandle>();
      foreach (KeyValuePair<ITransitionable, string> pair in transitionables) {
        if(previousState != null && previousState.prefabs.Contains(pair.Value)) continue;
        handles.Add(ITransitionableUtils.ExecuteIntro(pair.Key, coroutineService));
      }
      return ITransitionableUtils.TransitionBundleRoutine(handle, handles);
    }

    public IEnumerator GetIntroRoutine(ITransitionHandle handle) {
      return GetIntroRoutine(handle, null);
    }

    public IEnumerator GetOutroRoutine(ITransitionHandle handle, FlowState nextState) {
      CurrentTransition = handle;
      
      handle.Ended += () => {
        CurrentTransition = null;
      };

      List<ITransitionHandle> handles = new List<ITransitionHandle>();
      foreach (KeyValuePair<ITransitionable, string> pair in transitionables) {
        // Mirrors the intro: components from a prefab that the next state also uses are not played
        // out.
        if(pair.Value != null && nextState != null && nextState.prefabs != null && nextState.prefabs.Contains(pair.Value)) continue;
        handles.Add(ITransitionableUtils.ExecuteOutro(pair.Key, coroutineService));
      }
      return ITransitionableUtils.TransitionBundleRoutine(handle, handles);
    }

    public IEnumerator GetOutroRoutine(ITransitionHandle handle) {
      return GetOutroRoutine(handle, null);
    }
  }

  public class FlowStateBecameActiveEvent : IGlobalEvent {

    public readonly FlowState State;

    public FlowStateBecameActiveEvent(FlowState state) {
      State = state;
    }
  }

  public class FlowStateBecameInactiveEvent : IGlobalEvent {

    public readonly FlowState State;

    public FlowStateBecameInactiveEvent(FlowState state) {
      State = state;
    }
  }
}
