/*
 * A MonoBehaviour that keeps a stack of instantiated flow layers and pushes the base layer on
 * Start. Push and pop run intro and outro transitions, and IsTransitioning rejects a second push
 * or pop until the current one releases it. Popping the last layer quits the application.
 */
using Sticky.Utils.Nodes;
using Sticky.Utils.Services;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Sticky.Utils.Flow {
  public class FlowLayerStack : MonoBehaviour {
    [SerializeField]
    private FlowLayer baseLayer;

    public bool HasInstances { get { return instances.Count > 0; } }
    public int LayerCount { get { return instances.Count; } }

    public IEnumerable<FlowLayer> Instances { get { return instances; } }

    Stack<FlowLayer> instances = new Stack<FlowLayer>();
    private CoroutineService coroutineService;

    private ITransitionHandle currentTransition;
    public bool IsTransitioning { get; private set; }

    public FlowLayer Peek() {
      return instances.Count > 0 ? instances.Peek() : null;
    }

    /// <summary>
    /// The returned coroutine finishes once setup has run; the intro itself ends later.
    /// </summary>
    public YieldInstruction PushLayer(FlowLayer fl) {
      if (IsTransitioning) throw new Exception("Unable to push layer: Allready transitioning");
      return StartCoroutine(PushLayerImpl(fl));
    }

    public void PopLayer() {
      if (IsTransitioning) throw new Exception("Unable to pop layer: Allready transitioning");
      if (instances.Count == 0) throw new Exception("Unable to pop layer: No layer to pop!");

      IsTransitioning = true;
      FlowLayer layer = instances.Peek();
      var outro = ITransitionableUtils.ExecuteOutro(layer, coroutineService);
      currentTransition = outro;

      // At AllowedToSwitch the layer leaves the stack, the layer below regains interaction, and
      // Deactivate sends the remapped event. The GameObject is destroyed only when the outro ends.
      outro.AllowedToSwitch += () => {
        instances.Pop();
        if (instances.Count > 0) {
          instances.Peek().EnableInteraction();
        } else {
          Application.Quit();
        }
        layer.Deactivate();
        currentTransition = null;
        IsTransitioning = false;
      };
      outro.Ended += () => {
        layer.nodesInstance.Deactivate();
        Destroy(layer.gameObject);
      };
    }

    private IEnumerator PushLayerImpl(FlowLayer fl) {
      if (instances.Count > 0 && fl.DisableLowerLayers) {
        instances.Peek().DisableInteraction();
      }
      IsTransitioning = true;
      GameObject go = Instantiate(fl.gameObject);
      FlowLayer layer = go.GetComponent<FlowLayer>();

      // Waits frame by frame until the clone's data is ready before any initialization.
      while (!layer.DataInitialized) {
        yield return null;
      }
      // Depth grows by ten per layer: an empty stack gives 10, and one layer beneath gives 20.
      int layerDepth = (instances.Count + 1) * 10;

      layer.EnableInteraction();
      layer.InitializeFlow(layerDepth);
      // Called before the push, so Peek inside returns the layer beneath.
      layer.RegisterFlowLayerStack(this);

      foreach (Node n in layer.nodesInstance.EnumerateNodesRecursively()) {
        ILayerStackInteractor ilr = n as ILayerStackInteractor;
        if (ilr != null) ilr.RegisterFlowLayerStack(this);
      }
      

      var intro = ITransitionableUtils.ExecuteIntro(layer, coroutineService);
      currentTransition = intro;

      intro.Ended += () => {
        currentTransition = null;
        IsTransitioning = false;
      };

      // The layer is pushed as soon as its intro starts, and IsTransitioning stays true until the
      // intro's Ended fires.
      instances.Push(layer);
    }

    protected void Start() {
      coroutineService = ServiceLocator.Instance.Get<CoroutineService>();
      PushLayer(baseLayer);
    }

  }

}
