using System.Collections;
using Sticky.Utils.Services;
using UnityEngine;

namespace Sticky.Utils
{
	/// <summary>
	/// Runs coroutines for code that is not a behaviour, on a hidden behaviour that lasts across scenes.
	/// </summary>
	public class CoroutineService : IService
	{
		private class Runner : MonoBehaviour
		{
		}

		private Runner runner;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (runner == null)
			{
				var go = new GameObject("CoroutineService");
				Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<Runner>();
			}
			return runner.StartCoroutine(routine);
		}

		/// <summary>
		/// Starts the routine on the service; the owner is the object the routine works for.
		/// </summary>
		public static Coroutine StartCoroutineStatic(IEnumerator routine, object owner)
		{
			return ServiceLocator.Instance.Get<CoroutineService>().StartCoroutine(routine);
		}
	}
}
