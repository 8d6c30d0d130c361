using System;

namespace Sticky.Utils.Flow {
  /// <summary>
  /// A running transition. A handler added after its event has been raised runs at once.
  /// </summary>
  public interface ITransitionHandle {
    event Action AllowedToSwitch;
    event Action Ended;

    /// <summary>
    /// Called by the routine when the flow may switch to what comes next.
    /// </summary>
    void AllowSwitch();

    /// <summary>
    /// Called when the routine is over.
    /// </summary>
    void End();

    /// <summary>
    /// Stops the routine and ends the transition without allowing the switch.
    /// </summary>
    void Skip();
  }
}
