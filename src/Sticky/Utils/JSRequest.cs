using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Sticky.Utils
{
	/// <summary>
	/// A <see cref="Request"/> that communicates with the JavaScript API.
	///
	/// In addition to the <see cref="Request"/> parameters, JSRequest
	/// has:
	/// * A variable called 'go' that specifies the receiving GameObject's name,
	/// * A variable called 'fn' that specifies the receiving function's name, and
	/// * A function called 'cb' that simplifies all this business (call it in your script to get a response)
	/// </summary>
	public abstract class JSRequest<T> : Request<T>
	{
		public const string CALLBACK_FUNCTION_NAME = "cb";
		
		protected abstract string GetScript();
		protected abstract T ParseResponse(string message);

		/// <summary>
		/// Cleared and reused on every call. Its contents are only valid until the next
		/// CreateJavascript or EscapeString call for the same T.
		/// </summary>
		protected static StringBuilder codeBuilder = new StringBuilder();
		/// <summary>
		/// The backslash entry comes first so backslashes added by later entries are not doubled
		/// again. Example: it's becomes it\'s. "&lt;/" is escaped so a string cannot close an
		/// enclosing script tag.
		/// </summary>
		private static readonly Dictionary<string, string> escapeSequences = new Dictionary<string, string>()
	    {
	        {"\\", "\\\\" },
	        {"'", "\\'" },
	        {"\"", "\\\"" },
	        {"\r", "\\r" },
	        {"\n", "\\n" },
	        {"</", "<\\/" },
	    };
		
		private JSReceiver receiver;
		private bool responded;

		protected sealed override IEnumerator RunRequest()
		{
			responded = false;
			// Subscribed before anything runs so the receiver is destroyed however the request
			// ends, cancellation included.
			onComplete += OnComplete;
			receiver = JSReceiver.Create(OnResponse);

			// In the editor the reply is delivered at once, so result is already set when the wait
			// loop is reached.
			if (Application.isEditor)
				receiver.OnJSResponse(GetEditorResponse());
			else
				Application.ExternalEval(CreateJavascript(receiver.name, GetScript()));

			// A script that never calls cb keeps the request pending until it is cancelled.
			while (!responded)
				yield return null;
		}

		private void OnComplete(Request<T> req)
		{
			// Removes itself so that running the same request again subscribes only once.
			onComplete -= OnComplete;
			if (receiver != null)
				receiver.Destroy();
		}

		private void OnResponse(string message)
		{
			result = ParseResponse(message);
			responded = true;
		}

		protected virtual string GetEditorResponse()
		{
			return string.Empty;
		}

		private static string CreateJavascript(string receiver, string script)
		{
			codeBuilder.Length = 0;
			codeBuilder.Append("(function() { var go = '");
			codeBuilder.Append(receiver);
			codeBuilder.Append("'; var fn = '");
			codeBuilder.Append(JSReceiver.RESPONSE_FUNCTION_NAME);
			codeBuilder.Append("'; var ");
			codeBuilder.Append(CALLBACK_FUNCTION_NAME);
			codeBuilder.Append(" = function(msg) { u.getUnity().SendMessage(go, fn, msg); }; (function() { ");
			codeBuilder.Append(script);
			codeBuilder.Append(" })(); })();");
			return codeBuilder.ToString();
		}

		/// <summary>
		/// Escapes text for use inside a quoted JavaScript string, e.g. a"b becomes a\"b.
		/// </summary>
		public static string EscapeString(string str)
		{
			codeBuilder.Length = 0;
			codeBuilder.Append(str);
			foreach (var kvp in escapeSequences)
				codeBuilder.Replace(kvp.Key, kvp.Value);
			return codeBuilder.ToString();
		}
	}
}
