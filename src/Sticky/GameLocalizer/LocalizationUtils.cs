using System;
using System.Collections;
using System.IO;
using Newtonsoft.Json;
using Sticky.Utils;
using UnityEngine;

namespace Sticky.GameLocalizer
{
	public static class LocalizationUtils
	{
		/// <summary>
		/// The index in local storage.
		/// </summary>
		public static string LocalStorageLocation
		{
			get { return Application.persistentDataPath + "/Localization/index.json"; }
		}

		/// <summary>
		/// The timestamp of the web index last read; 0 when the read failed.
		/// </summary>
		public static float LastLoadedWebIndexTimeStamp { get; private set; }

		public static float GetResourcesTimeStamp(string location)
		{
			return TimeStamp(ReadResources(location));
		}

		public static float GetLocalStorageTimeStamp(string location)
		{
			return TimeStamp(File.Exists(location) ? File.ReadAllText(location) : null);
		}

		public static IEnumerator DelayedRefreshWebTimeStamp(string location)
		{
			var request = new WWW(location);
			yield return request;
			LastLoadedWebIndexTimeStamp = string.IsNullOrEmpty(request.error) ? TimeStamp(request.text) : 0;
		}

		/// <summary>
		/// Reads a text file from the given source, handing null to done when it can't be read.
		/// </summary>
		public static IEnumerator ReadText(Index.IndexType source, string location, Action<string> done)
		{
			if (source == Index.IndexType.godoi)
			{
				var request = new WWW(location);
				yield return request;
				done(string.IsNullOrEmpty(request.error) ? request.text : null);
			}
			else if (source == Index.IndexType.web)
				done(File.Exists(location) ? File.ReadAllText(location) : null);
			else
				done(ReadResources(location));
		}

		/// <summary>
		/// The folder of a file's location, ending with a slash.
		/// </summary>
		public static string Folder(string location)
		{
			return location.Substring(0, location.LastIndexOf('/') + 1);
		}

		private static string ReadResources(string location)
		{
			string extension = Path.GetExtension(location);
			var asset = Resources.Load<TextAsset>(location.Substring(0, location.Length - extension.Length));
			return asset != null ? asset.text : null;
		}

		private static float TimeStamp(string indexText)
		{
			try
			{
				return indexText == null ? 0 : JSON.ToObject<Index>(indexText).timestamp;
			}
			catch (JsonException)
			{
				return 0;
			}
		}
	}
}
