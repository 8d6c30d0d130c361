using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Sticky.Utils
{
	/// <summary>
	/// Base class for requests that run as coroutines and can be paused,
	/// resumed or cancelled.
	/// </summary>
	public abstract class Request<T>
	{
		public event System.Action<Request<T>> onComplete = req => { };

		public T result { get; protected set; }
		public RequestState state { get; private set; }

		/// <summary>
		/// Runs the request and raises onComplete when the request finishes.
		/// </summary>
		public YieldInstruction Start()
		{
			return CoroutineService.StartCoroutineStatic(Run(), this);
		}

		IEnumerator Run()
		{
			state = RequestState.PENDING;
			IEnumerator process = RunRequest();
			// State is checked before each step, so Pause and Cancel take effect before the inner
			// process advances again. A paused request waits one frame at a time. When the process
			// runs out, the state becomes DONE unless it was cancelled.
			while (true)
			{
				if (state == RequestState.CANCELLED || state == RequestState.DONE)
					break;
				if (state == RequestState.PAUSED)
				{
					yield return null;
					continue;
				}
				// Pending
				if (state == RequestState.PENDING && process.MoveNext())
					yield return process.Current;
				else if (state != RequestState.CANCELLED)
					state = RequestState.DONE;
			}
			// Raised once for both completion and cancellation. result holds whatever RunRequest
			// set, or its default.
			onComplete(this);
		}

		protected abstract IEnumerator RunRequest();

		/// <summary>
		/// Pauses this request. The request won't resume until unpaused or cancelled.
		/// </summary>
		public void Pause()
		{
			state = RequestState.PAUSED;
		}

		/// <summary>
		/// Continues a paused request.
		/// </summary>
		public void Unpause()
		{
			state = RequestState.PENDING;
		}
		
		/// <summary>
		/// Stops the request and discards the result.
		/// </summary>
		public void Cancel()
		{
			state = RequestState.CANCELLED;
		}
	}
}
