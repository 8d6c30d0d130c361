using UnityEngine;

namespace Sticky.Utils
{
	/// <summary>
	/// Starts when made; converts to true while its time runs.
	/// </summary>
	public class Timer
	{
		private readonly float duration;
		private readonly bool unscaled;
		private readonly float start;

		public Timer(float duration, bool unscaled = false)
		{
			this.duration = duration;
			this.unscaled = unscaled;
			start = Now;
		}

		private float Now
		{
			get { return unscaled ? Time.unscaledTime : Time.time; }
		}

		/// <summary>
		/// From 0 when started to 1 when the time has run.
		/// </summary>
		public float progress
		{
			get { return duration <= 0.0f ? 1.0f : Mathf.Clamp01((Now - start) / duration); }
		}

		public static implicit operator bool(Timer timer)
		{
			return timer.Now - timer.start < timer.duration;
		}
	}
}
