using System.Collections;

namespace Sticky.Utils.Flow {
  /// <summary>
  /// Plays an intro and an outro, signalling through the handle when the flow may switch and when it has ended.
  /// </summary>
  public interface ITransitionable {
    IEnumerator GetIntroRoutine(ITransitionHandle handle);
    IEnumerator GetOutroRoutine(ITransitionHandle handle);
  }
}
