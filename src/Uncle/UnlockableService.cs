using Sticky.Utils.Services;
using UnityEngine;

namespace Uncle
{
	/// <summary>
	/// The items the player can unlock, unlocked as the player's saved progress says.
	/// </summary>
	public class UnlockableService : IService
	{
		private class SavedUnlockable : IUnlockable
		{
			private readonly UnlockableItem item;

			public SavedUnlockable(UnlockableItem item)
			{
				this.item = item;
			}

			public bool IsUnlocked
			{
				get { return PlayerPrefs.GetInt(PREFS_KEY + item, 0) != 0; }
			}
		}

		/// <summary>
		/// Prefix of the saved progress key of an item.
		/// </summary>
		public const string PREFS_KEY = "unlocked_";

		public IUnlockable GetUnlockable(UnlockableItem item)
		{
			return new SavedUnlockable(item);
		}
	}
}
