namespace Sticky.Utils.Flow {
  public static class FlowStateTransitionableUtils {
    /// <summary>
    /// Plays the state's intro for what it doesn't share with the state before it.
    /// </summary>
    public static ITransitionHandle ExecuteIntro(FlowState state, CoroutineService coroutineService, FlowState previousState) {
      return ITransitionableUtils.Execute(handle => state.GetIntroRoutine(handle, previousState), coroutineService);
    }

    /// <summary>
    /// Plays the state's outro for what it doesn't share with the state after it.
    /// </summary>
    public static ITransitionHandle ExecuteOutro(FlowState state, CoroutineService coroutineService, FlowState nextState) {
      return ITransitionableUtils.Execute(handle => state.GetOutroRoutine(handle, nextState), coroutineService);
    }
  }
}
