/*
 * Runs a caller-supplied JavaScript snippet through JSRequest and returns its reply string
 * unchanged; Run starts such a request and passes the result to an optional callback.
 */
using System;

namespace Sticky.Utils
{
	/// <summary>
	/// Invoke a JavaScript <see cref="Request"/>.
	/// </summary>
	public class RawJSRequest : JSRequest<string>
	{
		private string script;

		public RawJSRequest(string script)
		{
			this.script = script;
		}
		
		protected override string GetScript()
		{
			return script;
		}
		
		protected override string ParseResponse(string message)
		{
		    return message;
		}

		public static void Run(string script, Action<string> callback = null)
		{
			var request = new RawJSRequest(script);
			request.onComplete += (obj) => { if (callback != null) callback(obj.result); };
			request.Start();
		}
	}
}
