using UnityEngine;

namespace Sticky.Utils
{
	/// <summary>
	/// A handle on an asset under a Resources path.
	/// </summary>
	public class ResourceHandle
	{
		public string Path { get; private set; }

		protected ResourceHandle(string path)
		{
			Path = path;
		}

		public static ResourceHandle<T> Load<T>(string path) where T : Object
		{
			return new ResourceHandle<T>(path);
		}
	}

	public class ResourceHandle<T> : ResourceHandle where T : Object
	{
		private T value;

		public ResourceHandle(string path) : base(path)
		{
		}

		/// <summary>
		/// The asset at the path, loaded on first use.
		/// </summary>
		public T Value
		{
			get
			{
				if (value == null)
					value = Resources.Load<T>(Path);
				return value;
			}
		}
	}
}
