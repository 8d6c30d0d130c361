namespace Sticky.Utils.Flow {
  /// <summary>
  /// Takes the event dispatcher of its layer or canvas.
  /// </summary>
  public interface ICommunicant {
    void RegisterCommunicationChannel(IEventDispatcher dispatcher);
  }
}
