using System;
using System.Collections;
using System.Collections.Generic;

namespace Sticky.Utils.Flow {
  public static class ITransitionableUtils {
    public static ITransitionHandle ExecuteIntro(ITransitionable transitionable, CoroutineService coroutineService) {
      return Execute(transitionable.GetIntroRoutine, coroutineService);
    }

    public static ITransitionHandle ExecuteOutro(ITransitionable transitionable, CoroutineService coroutineService) {
      return Execute(transitionable.GetOutroRoutine, coroutineService);
    }

    /// <summary>
    /// Starts the routine on the coroutine service; when it is over the switch is allowed and the transition ends.
    /// </summary>
    public static ITransitionHandle Execute(Func<ITransitionHandle, IEnumerator> getRoutine, CoroutineService coroutineService) {
      var handle = new TransitionHandle();
      coroutineService.StartCoroutine(Run(handle, getRoutine(handle)));
      return handle;
    }

    private static IEnumerator Run(TransitionHandle handle, IEnumerator routine) {
      while (!handle.IsEnded && routine.MoveNext()) yield return routine.Current;
      handle.AllowSwitch();
      handle.End();
    }

    /// <summary>
    /// Allows the switch once every handle has allowed it (or ended), and ends once every handle has ended.
    /// </summary>
    public static IEnumerator TransitionBundleRoutine(ITransitionHandle handle, List<ITransitionHandle> handles) {
      int allowed = 0, ended = 0;
      foreach (ITransitionHandle h in handles) {
        bool counted = false;
        Action allow = () => { if (!counted) { counted = true; allowed++; } };
        h.AllowedToSwitch += allow;
        h.Ended += () => { allow(); ended++; };
      }
      while (allowed < handles.Count) yield return null;
      handle.AllowSwitch();
      while (ended < handles.Count) yield return null;
      handle.End();
    }
  }
}
