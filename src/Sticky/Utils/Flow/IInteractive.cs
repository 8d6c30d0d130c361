namespace Sticky.Utils.Flow {
  /// <summary>
  /// Takes input only while its interaction is enabled.
  /// </summary>
  public interface IInteractive {
    void EnableInteraction();
    void DisableInteraction();
  }
}
