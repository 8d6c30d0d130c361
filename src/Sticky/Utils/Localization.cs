/*
 * Holds the loaded translators in a static dictionary keyed by sheet name and acts as the
 * initializer that fills it. Initialize picks a load pathway from the editor configuration or a
 * "localizer" parameter. Each pathway chains loaders, handing an out-handle from each one to the
 * next, from environment locale to index, locale match, sheet, translators and updater.
 * UpdateTranslators swaps in the new dictionary, marks loading finished and raises
 * OnLocalizationLoaded. Lookups read that dictionary and fall back to error text, a clear texture
 * or a default until it is filled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sticky.GameLocalizer;

namespace Sticky.Utils
{
    public class Localization : Initializer
    {
		/// <summary>
		/// Resolves the texture on every read of Value, so a held Image follows whichever language
		/// is currently loaded.
		/// </summary>
		public struct Image : LocalizedItem<Texture2D>
		{
			private string key;
			private string sheet;

			public Image(string sheet, string key)
			{
				this.key = key;
				this.sheet = sheet;
			}

			public Texture2D Value
			{
				get
				{
					return GetImage(sheet, key);
				}
			}

			public static implicit operator Texture2D(Image i)
			{
				return i.Value;
			}
		}

		/// <summary>
		/// Resolves a localized boolean on each read, returning the stored default when the text is
		/// missing or does not parse.
		/// </summary>
		public struct Bool : LocalizedItem<bool>
		{
			private bool @default;
			private string key;
			private string sheet;

			public Bool(string sheet, string key, bool defaultValue = false)
			{
				this.key = key;
				this.sheet = sheet;
				@default = defaultValue;
			}

			public bool Value
			{
				get
				{
					return Localization.GetBool(sheet, key, @default);
				}
			}

			public static implicit operator bool(Bool b)
			{
				return b.Value;
			}
		}

        /// <summary>
        /// Reports the static loading flag, so every instance shares one completion state.
        /// </summary>
        public override bool Finished
        {
            get
            {
                return FinishedLoading;
            }
        }

        /// <summary>
        /// Keys are normalised sheet names; the whole dictionary is replaced by UpdateTranslators.
        /// </summary>
        private static Dictionary<string, Translator> translators = new Dictionary<string, Translator>();
        /// <summary>
        /// Starts with an empty delegate so raising the event never hits a null invocation list.
        /// </summary>
        public static event System.Action OnLocalizationLoaded = () => { };

        public static bool FinishedLoading
        {
            get;
            private set;
        }

        public static bool FinishedDownload
        {
            get;
            private set;
        }


        public static Sticky.GameLocalizer.Index CurrentIndex
        {
            get;
            private set;
        }

        /// <summary>
        /// Guards Initialize against re-entry; the handler subscribed in Initialize clears it when
        /// loading completes.
        /// </summary>
        private static bool isLoading
        {
            get;
            set;
        }

        /// <summary>
        /// The chosen locale persists in PlayerPrefs under "__oloc"; an empty string means no
        /// override, and setting null deletes the key.
        /// </summary>
        private static Locale? overrideLocale
        {
            get
            {
                string loc = PlayerPrefs.GetString("__oloc", string.Empty);
                if (loc == string.Empty)
                {
                    return null;
                }
                else
                {
                    return Sticky.GameLocalizer.Locale.FromStringSerialization(loc);
                }
            }
            set
            {
                if (value == null)
                {
                    PlayerPrefs.DeleteKey("__oloc");
                }
                else
                {
                    PlayerPrefs.SetString("__oloc", Sticky.GameLocalizer.Locale.ToStringSerialization(value.Value));
                }
            }
        }

        public override void Initialize()
        {
            if (isLoading || FinishedLoading)
                return;

            isLoading = true;
            // No download is pending at first; the cached pathway clears this only while it
            // fetches newer web files.
            FinishedDownload = true;
            // This handler also runs on later loads that raise the event, and each run clears
            // isLoading again.
            OnLocalizationLoaded += () =>
            {
                isLoading = false;
                Debug.Log("[Localization] Localization initialization complete", this);
            };

            if (Application.isEditor && Configuration.LocalizationEditorOverride != Configuration.LocalizationEditorSetting.NONE)
            {
                Debug.Log("<color=red>Configuration has forced GameLocalizer to override in Editor mode</color>: " + Configuration.LocalizationEditorOverride.ToString());
                switch (Configuration.LocalizationEditorOverride)
                {
                    case Configuration.LocalizationEditorSetting.FORCE_GAME_LOCALIZER:
                        // FORCE_WEB is the only case that passes no locale, so its matcher follows
                        // the environment.
                        LoadFromWeb(Configuration.GameLocalizerURL, locale: overrideLocale);
                        break;

                    case Configuration.LocalizationEditorSetting.FORCE_WEB:
                        LoadFromWebAndCache(Configuration.ResourcesURL, LocalizationUtils.LocalStorageLocation, Configuration.WebLocalizationURL);
                        break;

                    case Configuration.LocalizationEditorSetting.FORCE_RESOURCES:
                        LoadFromResources(Configuration.ResourcesURL, locale: overrideLocale);
                        break;

                    default:
                        break;
                }
            }
            else
            {
                // Any value that does not parse as a bool leaves the flag false, which selects
                // WebLocalizationURL as the web source.
                string overrideWebLoad = Sticky.Utils.ParameterGetter.GetParameter("localizer", "false");
                bool shouldOverrideWebLoad = false;
                bool.TryParse(overrideWebLoad, out shouldOverrideWebLoad);

                if (shouldOverrideWebLoad)
                {
                    LoadFromWebAndCache(Configuration.ResourcesURL, LocalizationUtils.LocalStorageLocation, Configuration.GameLocalizerURL, locale: overrideLocale);
                }
                else
                {
                    LoadFromWebAndCache(Configuration.ResourcesURL, LocalizationUtils.LocalStorageLocation, Configuration.WebLocalizationURL, locale: overrideLocale);
                }
            }
        }

		#region Load Pathways
		/// <summary>
		/// Loads from resources always, uses specific locale if provided and doesn't update the translators
		/// </summary>
		private void LoadFromResources(string location, Locale? locale = null, Index index = null)
		{
			Debug.Log("Loading localization from Resources: " + location);
			// Cleared so Finished reports false until UpdateTranslators runs for this load.
			FinishedLoading = false;

			EnvironmentLocaleLoader environmentLoader = EnvironmentLocaleFromOS.Create();
			IndexLoader indexLoader = IndexResourcesLoader.Create();
			// An explicit locale selects the custom matcher; otherwise the match is made against
			// the environment locale.
			LocaleMatcher languageSelector = locale == null ?
				LocaleClosestMatchToEnvironment.Create() as LocaleMatcher :
				LocaleClosestMatchToCustom.Create(locale.Value);
			SheetLoader sheetLoader = SheetResourcesLoader.Create();
			TranslatorLoader translatorLoader = TranslatorResourcesLoader.Create();
            TranslationUpdater updater = UpdateClassicLocalization.Create();

			EnvironmentLocaleHandle environmentLocale;
			environmentLoader.Load(location, out environmentLocale);

			// ChangeLanguage passes CurrentIndex here, which skips reloading the index and reuses
			// the one already loaded.
			if (index == null)
			{
				indexLoader.Load(environmentLocale, out index);
			}

			LocaleSelection selection;
			languageSelector.Load(index, out selection);

			SheetHandle sheet;
			sheetLoader.Load(selection, environmentLocale, out sheet);

			TranslatorHandle translators;
			// These calls all run in the same frame; each loader waits on its input handle inside
			// its own coroutine, so the call order sets the data flow, not the timing.
			translatorLoader.Load(sheet, out translators);

			updater.Load(translators);
		}

		/// <summary>
		/// Loads from web always, uses specific locale if provided and doesn't update the translators
		/// </summary>
		private void LoadFromWeb(string location, Locale? locale = null, Index index = null)
		{
			Debug.Log("Loading localization from Game Localizer: " + location);
			if (locale != null)
			{
				Debug.Log("Overriding locale with value '" + locale.Value.ToString() + "'");
			}
			FinishedLoading = false;

			EnvironmentLocaleLoader environmentLoader = EnvironmentLocaleFromOS.Create();
			IndexLoader indexLoader = IndexWebLoader.Create();
			LocaleMatcher languageSelector = locale == null ?
				LocaleClosestMatchToEnvironment.Create() as LocaleMatcher :
				LocaleClosestMatchToCustom.Create(locale.Value);
			SheetLoader sheetLoader = SheetWebLoader.Create();
			TranslatorLoader translatorLoader = TranslatorWebLoader.Create();
            TranslationUpdater updater = UpdateClassicLocalization.Create();

			EnvironmentLocaleHandle environmentLocale;
			environmentLoader.Load(location, out environmentLocale);

			if (index == null)
			{
				indexLoader.Load(environmentLocale, out index);
			}

			LocaleSelection selection;
			languageSelector.Load(index, out selection);

			SheetHandle sheet;
			sheetLoader.Load(selection, environmentLocale, out sheet);

			TranslatorHandle translators;
			translatorLoader.Load(sheet, out translators);

			updater.Load(translators);
		}

		private void LoadFromWebAndCache(string resourcesLocation, string localStorageLocation, string webLocation, Locale? locale = null, Index index = null)
		{
			// Runs on this component, so the load stops if its GameObject is destroyed or
			// disabled.
			StartCoroutine(LoadFromWebAsync(resourcesLocation, localStorageLocation, webLocation, locale, index));
		}

        private IEnumerator LoadFromWebAsync(string resourcesLocation, string localStorageLocation, string webLocation, Locale? locale = null, Index index = null)
        {
            if (locale != null)
            {
                Debug.Log("Overriding locale with value '" + locale.Value.ToString() + "'");
            }
            FinishedLoading = false;

            float resourcesTimeStamp = LocalizationUtils.GetResourcesTimeStamp(resourcesLocation);
            float localStorageTimeStamp = LocalizationUtils.GetLocalStorageTimeStamp(localStorageLocation);
            string loadFromLocation = string.Empty;
            IndexLoader indexLoader;
            SheetLoader sheetLoader;
            TranslatorLoader translatorLoader;

            // Local storage wins only when strictly newer; on a tie, Resources is used.
            if (localStorageTimeStamp > resourcesTimeStamp)
            {
                loadFromLocation = localStorageLocation;
                indexLoader = IndexLocalStorageLoader.Create();
                sheetLoader = SheetLocalStorageLoader.Create();
                translatorLoader = TranslatorLocalStorageLoader.Create();
            }
            else
            {
                loadFromLocation = resourcesLocation;
                indexLoader = IndexResourcesLoader.Create();
                sheetLoader = SheetResourcesLoader.Create();
                translatorLoader = TranslatorResourcesLoader.Create();
            }

            EnvironmentLocaleLoader localeLoader = EnvironmentLocaleFromOS.Create();
            LocaleMatcher languageSelector = locale == null ?
                LocaleClosestMatchToEnvironment.Create() as LocaleMatcher :
                LocaleClosestMatchToCustom.Create(locale.Value);
            TranslationUpdater updater = UpdateClassicLocalization.Create();

            EnvironmentLocaleHandle environmentLocale;
            localeLoader.Load(loadFromLocation, out environmentLocale);

            if (index == null)
            {
                indexLoader.Load(environmentLocale, out index);
            }

            LocaleSelection selection;
            languageSelector.Load(index, out selection);

            SheetHandle sheet;
            sheetLoader.Load(selection, environmentLocale, out sheet);

            TranslatorHandle translators;
            translatorLoader.Load(sheet, out translators);

            updater.Load(translators);

            // Waits one frame after starting the local load before asking for the web timestamp.
            yield return null;
            // Waits until the refresh finishes so LastLoadedWebIndexTimeStamp is current when read
            // below.
            yield return RefreshWebTimeStamp(webLocation);

            Debug.Log("[Localization] WEB TIME: " + LocalizationUtils.LastLoadedWebIndexTimeStamp + " LOCALSTORAGE TIME: " + localStorageTimeStamp + " RESOURCES TIME: " + resourcesTimeStamp);
            // A download happens only when the web index is newer than both local sources, and the
            // data loaded above stays active meanwhile.
            if (LocalizationUtils.LastLoadedWebIndexTimeStamp > localStorageTimeStamp && LocalizationUtils.LastLoadedWebIndexTimeStamp > resourcesTimeStamp)
            {
                // Needs update from web
                string localStorageFolder = localStorageLocation.ToLower().EndsWith(".json") ? localStorageLocation.Substring(0, localStorageLocation.LastIndexOf('/') + 1) : localStorageLocation;

                FinishedDownload = false;
                LocalizationDownloader downloader = LocalizationDownloader.Create();
                yield return downloader.Download(webLocation, localStorageFolder);

                FinishedDownload = true;

                // loads from local storage instead, if files have been downloaded
                if (LocalizationUtils.GetLocalStorageTimeStamp(localStorageLocation) > localStorageTimeStamp)
                    LoadFromWebAndCache(resourcesLocation, localStorageLocation, webLocation, locale);
            }
        }

        private YieldInstruction RefreshWebTimeStamp(string location)
        {
            // Wraps the utility coroutine so the caller can yield on it.
            return StartCoroutine(LocalizationUtils.DelayedRefreshWebTimeStamp(location));
        }
		#endregion


		#region Translation Methods
        /// <summary>
        /// Clears each translator before emptying the dictionary, then forces a full garbage
        /// collection to reclaim what they held.
        /// </summary>
        private static void ClearTranslators(Dictionary<string, Translator> translators)
        {
            foreach (Translator t in translators.Values)
            {
                t.Clear();
            }

            translators.Clear();
            System.GC.Collect();
        }

        /// <summary>
        /// Called when a load completes; with two sheets whose names normalise to the same key, the
        /// later one in the list wins.
        /// </summary>
        public static void UpdateTranslators(Sticky.GameLocalizer.Index index, List<Translator> translatorList)
        {
            ClearTranslators(translators);

            CurrentIndex = index;
            foreach (Translator t in translatorList)
            {
				translators[t.sheetName.ToCachedLower()] = t;
            }

            FinishedLoading = true;
            OnLocalizationLoaded();
        }

        public void ChangeLanguage(Locale l)
        {
			// The override is saved before the index check, so a failed install still loads the
			// new language at the next Initialize.
			Debug.Log ("CHange language: " + l);
            // Saves the language as override for future loads
            overrideLocale = l;

            if (CurrentIndex == null) // Can't change language if installation has failed
                return;

            // Reloads through the same pathway type that produced the current index, reusing that
            // index so only the locale selection changes.
            if (CurrentIndex.type == Index.IndexType.godoi)
            {
                LoadFromWeb(Configuration.GameLocalizerURL, locale: l, index: CurrentIndex);
            }
            else if (CurrentIndex.type == Index.IndexType.web)
            {
                LoadFromWebAndCache(Configuration.ResourcesURL, LocalizationUtils.LocalStorageLocation, Configuration.WebLocalizationURL, locale: l, index: CurrentIndex);
            }
            else if (CurrentIndex.type == Index.IndexType.resources)
            {
                LoadFromResources(Configuration.ResourcesURL, locale: l, index: CurrentIndex);
            }
        }

        public void ForceWebReload(string url = null)
        {
            // A null url defaults to the Game Localizer address, unlike Initialize, whose default
            // web source is WebLocalizationURL.
            if (url == null)
                url = Configuration.GameLocalizerURL;

            LoadFromWebAndCache(Configuration.ResourcesURL, LocalizationUtils.LocalStorageLocation, url, locale: overrideLocale);
        }

		private static Translator GetTranslator(string sheet)
		{
			Translator t;
			// Normalised the same way as keys stored in UpdateTranslators, so both sides match.
			string sheetKey = sheet.ToCachedLower();
			if (translators.TryGetValue(sheetKey, out t))
			{
				return t;
			}

			return null;
		}

		public static bool HasTranslation(string sheet, string key)
		{
			Translator t = GetTranslator(sheet);
			if (t == null)
			{
				return false;
			}

			return t.HasKey(key);
		}

		private static string Translate(string sheet, string key, params LocalizedParameter[] replacements)
		{
			Translator t = GetTranslator(sheet);
			// Errors come back as readable text rather than exceptions, so they appear in place of
			// the missing string.
			if (key == null)
			{
				return "localization error: <null> key";
			}

			if (t == null)
			{
				return "localization error: no translator for " + sheet;
			}

			return t.Translate(key, replacements);
		}

		private static Texture2D GetImage(string sheet, string key)
		{
			Translator t = GetTranslator(sheet);
			if (t == null || key == null)
			{
				// A missing translator or null key yields the shared clear texture rather than
				// null.
				return Imaging.clearTexture;
			}

			return t.GetTexture(key);
		}

		private static bool GetBool(string sheet, string key, bool defaultValue = false)
		{
			string value = Translate(sheet, key);
			// In the editor, every "!!" and "@" is removed before parsing, so "!!true@" reads as
			// true.
			if (Application.isEditor)
			{
				value = value.Replace("!!", string.Empty);
				value = value.Replace("@", string.Empty);
			}

			bool result;
			// TryParse ignores case, so "True" and "FALSE" both parse; an error string or any
			// other text falls back to defaultValue.
			if (bool.TryParse(value, out result))
			{
				return result;
			}

			return defaultValue;
		}

		/// <summary>
		/// A string item that resolves its sheet and key through the static translators each time
		/// its value is read, with optional named parameters.
		/// </summary>
		public class LocalizedStringItem : StringItem
        {
            public LocalizedStringItem(string sheet, string key, Effect effect = Effect.none)
                : base(effect)
            {
                this.key = key;
                this.sheet = sheet;
                this.parameters = null;
            }

            public string key;
            public string sheet;
            private LocalizedParameter[] parameters;

            /// <summary>
            /// Is true only when a translator for the sheet is loaded and has the key.
            /// </summary>
            public bool isValid
            {
                get
                {
                    return HasTranslation(sheet, key);
                }
            }

            protected override string GetVal()
            {
                // Outside play mode the raw key is shown, since no translators are loaded.
                if (!Application.isPlaying)
                    return key;

                if (parameters == null)
                    return Translate(sheet, key);
                else
                    return Translate(sheet, key, parameters);
            }

            /// <summary>
            /// Replaces an existing entry with the same key in place, or grows the array by one.
            /// With keys [a, b], setting "c" gives [a, b, c]; setting "a" again keeps the length at
            /// three.
            /// </summary>
            public void SetParameter(string key, StringItem parameter)
            {
                if (parameters == null)
                {
                    parameters = new LocalizedParameter[1];
                    parameters[0] = new LocalizedParameter(key, parameter);
                }
                else
                {
                    for (int i = 0; i < parameters.Length; i++)
                    {
                        if (parameters[i].Key == key)
                        {
                            parameters[i] = new LocalizedParameter(key, parameter);
                            return;
                        }
                    }
                    LocalizedParameter[] buff = new LocalizedParameter[parameters.Length + 1];
                    for (int i = 0; i < parameters.Length; i++)
                    {
                        buff[i] = parameters[i];
                    }
                    buff[buff.Length - 1] = new LocalizedParameter(key, parameter);
                    parameters = buff;
                }
            }
        }
        #endregion
    }
}
