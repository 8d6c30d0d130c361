using System.Collections;
using System.Collections.Generic;
using System.IO;
using Sticky.Utils;
using UnityEngine;

namespace Sticky.GameLocalizer
{
	/// <summary>
	/// Copies the web localization into a folder: each locale's file, its images, and the index last.
	/// </summary>
	public class LocalizationDownloader
	{
		public static LocalizationDownloader Create()
		{
			return new LocalizationDownloader();
		}

		public Coroutine Download(string webLocation, string folder)
		{
			return CoroutineService.StartCoroutineStatic(DownloadImpl(webLocation, folder), this);
		}

		private IEnumerator DownloadImpl(string webLocation, string folder)
		{
			string baseLocation = LocalizationUtils.Folder(webLocation);
			var files = new Dictionary<string, byte[]>();

			var indexRequest = new WWW(webLocation);
			yield return indexRequest;
			if (!string.IsNullOrEmpty(indexRequest.error))
			{
				Debug.LogError("[Localization] Download failed: " + webLocation + "\n" + indexRequest.error);
				yield break;
			}

			foreach (Locale locale in JSON.ToObject<Index>(indexRequest.text).locales)
			{
				string file = Locale.ToStringSerialization(locale) + ".json";
				var request = new WWW(baseLocation + file);
				yield return request;
				if (!string.IsNullOrEmpty(request.error))
				{
					Debug.LogError("[Localization] Download failed: " + request.url + "\n" + request.error);
					yield break;
				}
				files[file] = request.bytes;

				foreach (Dictionary<string, string> sheet in JSON.ToObject<Dictionary<string, Dictionary<string, string>>>(request.text).Values)
				{
					foreach (string text in sheet.Values)
					{
						if (!TranslatorLoader.IsImage(text) || files.ContainsKey(text))
							continue;
						var image = new WWW(baseLocation + text);
						yield return image;
						if (string.IsNullOrEmpty(image.error))
							files[text] = image.bytes;
					}
				}
			}

			Directory.CreateDirectory(folder);
			foreach (KeyValuePair<string, byte[]> file in files)
				File.WriteAllBytes(folder + file.Key, file.Value);
			File.WriteAllBytes(folder + Path.GetFileName(webLocation), indexRequest.bytes);
		}
	}
}
