namespace Sticky.Utils.Flow {
  /// <summary>
  /// Takes the layer stack it runs in.
  /// </summary>
  public interface ILayerStackInteractor {
    void RegisterFlowLayerStack(FlowLayerStack flowLayerStack);
  }
}
