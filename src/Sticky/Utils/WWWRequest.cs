/*
 * Runs a WWW download as a Request step: subclasses build the WWW and parse it, while this class
 * waits for it, stores the raw text in response, logs it and disposes it.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Sticky.Utils
{
	/// <summary>
	/// A request that contains a WWW under the hood.
	/// </summary>
	public abstract class WWWRequest<T> : Request<T>
	{
		public string response { get; protected set; }

		private WWW request;

		protected abstract WWW CreateRequest();
		protected abstract T ParseResponse(WWW request);

		protected sealed override IEnumerator RunRequest()
		{
			response = string.Empty;
			request = CreateRequest();
			yield return request;
			
			if (string.IsNullOrEmpty(request.error))
			{
				response = request.text;
				Log(response);
			}
			else
			{
				// On a transport error result becomes default and ParseResponse is skipped.
				Log(request.error);
				result = default(T);
				request.Dispose();
				yield break;
			}

			try
			{
				result = ParseResponse(request);
			}
			catch (Exception e)
			{
				Log(string.Format("Unable to parse response.\n{0}", e.ToString()));
				result = default(T);
			}
			request.Dispose();
		}

		private void Log(string text)
		{
			Debug.Log(string.Format("[WWW] {0}:\n{1}", request.url, text));
		}
	}
}
