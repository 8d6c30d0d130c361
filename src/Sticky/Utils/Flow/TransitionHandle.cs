/*
 * Holds a transition's two one-shot signals: each fires its handlers once and clears them, and a
 * later subscriber is called at once.
 */
using System;

namespace Sticky.Utils.Flow {
  public class TransitionHandle : ITransitionHandle {
    private Action allowedToSwitch;
    private Action ended;

    public bool IsAllowedToSwitch { get; private set; }
    public bool IsEnded { get; private set; }

    public event Action AllowedToSwitch {
      // Once the transition has ended without the switch being allowed, new switch handlers are
      // dropped, because that signal can no longer come.
      add { if (IsAllowedToSwitch) value(); else if (!IsEnded) allowedToSwitch += value; }
      remove { allowedToSwitch -= value; }
    }

    public event Action Ended {
      add { if (IsEnded) value(); else ended += value; }
      remove { ended -= value; }
    }

    public void AllowSwitch() {
      if (IsAllowedToSwitch || IsEnded) return;
      IsAllowedToSwitch = true;
      Action handlers = allowedToSwitch;
      allowedToSwitch = null;
      if (handlers != null) handlers();
    }

    public void End() {
      if (IsEnded) return;
      IsEnded = true;
      // Pending switch handlers are discarded without being called, so skipping never signals the
      // switch.
      allowedToSwitch = null;
      Action handlers = ended;
      ended = null;
      if (handlers != null) handlers();
    }

    public void Skip() {
      End();
    }
  }
}
