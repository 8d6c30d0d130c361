using System;
using System.Globalization;
using System.IO;
using Sticky.GameLocalizer;
using Sticky.Utils;
using UnityEngine;
using Xunit;
using Index = Sticky.GameLocalizer.Index;

namespace Game.Tests
{
    public class LocalizationTests : SceneTest
    {
        readonly CultureInfo culture = CultureInfo.CurrentUICulture;
        readonly string webUrl = Configuration.WebLocalizationURL, localizerUrl = Configuration.GameLocalizerURL;

        public LocalizationTests()
        {
            ResetLocalization();
            CultureInfo.CurrentUICulture = new CultureInfo("en-GB");
            Configuration.WebLocalizationURL = ServerUrl + "Localization/index.json";
            Configuration.GameLocalizerURL = ServerUrl + "GameLocalizer/index.json";
            if (Directory.Exists(ServedFolder)) Directory.Delete(ServedFolder, true);
        }

        static void ResetLocalization()
        {
            foreach (var property in new[] { "FinishedLoading", "isLoading", "CurrentIndex" })
                typeof(Localization).GetProperty(property, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
            typeof(Localization).TypeInitializer.Invoke(null, null);
        }

        public override void Dispose()
        {
            CultureInfo.CurrentUICulture = culture;
            Configuration.WebLocalizationURL = webUrl;
            Configuration.GameLocalizerURL = localizerUrl;
            Configuration.LocalizationEditorOverride = Configuration.LocalizationEditorSetting.NONE;
            base.Dispose();
        }

        /// <summary>Writes an index with its timestamp and two locales whose menu title is the given one.</summary>
        static void Publish(string folder, float timestamp, string title)
        {
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "index.json"), "{\"timestamp\":" + timestamp + ",\"locales\":[\"en-us\",\"fr-fr\"]}");
            foreach (var code in new[] { "en-us", "fr-fr" })
                File.WriteAllText(Path.Combine(folder, code + ".json"), "{\"Menu\":{\"title\":\"" + title + " " + code + "\",\"logo\":\"logo.png\"}}");
            File.Copy(Path.Combine(Resources.folder, "Localization", "logo.png"), Path.Combine(folder, "logo.png"), true);
        }

        static Localization Load()
        {
            var localization = Create("localization").AddComponent<Localization>();
            Assert.True(Engine.RunUntil(() => localization.Finished, 1000));
            Engine.RunFrames(5);
            return localization;
        }

        static string Text(string key, string sheet = "Menu") { return new Localization.LocalizedStringItem(sheet, key).Value; }

        static string LocalStorage { get { return Path.GetDirectoryName(LocalizationUtils.LocalStorageLocation); } }

        [Fact]
        public void LoadsTheClosestLocaleAndKeepsTheChosenLanguage()
        {
            var localization = Load();
            Assert.Equal("Main menu", Text("title"));
            Assert.Equal(Index.IndexType.resources, Localization.CurrentIndex.type);
            localization.ChangeLanguage(new Locale("fr", "ca"));
            Engine.RunFrames(5);
            Assert.Equal("Menu principal", Text("title"));
            localization.ChangeLanguage(new Locale("de", "de"));
            Engine.RunFrames(5);
            Assert.Equal("Main menu", Text("title"));

            localization.ChangeLanguage(new Locale("fr", "fr"));
            string storage = Application.persistentDataPath;
            Engine.Reset();
            Application.persistentDataPath = storage;
            ResetLocalization();
            Load();
            Assert.Equal("Menu principal", Text("title"));
        }

        [Fact]
        public void TranslationsFillParametersAndFallBack()
        {
            Load();
            var greeting = new Localization.LocalizedStringItem("Menu", "greeting", Effect.upperCase);
            greeting.SetParameter("name", new Localization.LocalizedStringItem("Menu", "title"));
            Assert.Equal("HELLO, MAIN MENU!", greeting.Value);
            Assert.True(Localization.HasTranslation("menu", "logo"));
            Assert.False(Localization.HasTranslation("Menu", "nothing"));
            Assert.Equal("localization error: no translator for Nothing", Text("title", "Nothing"));
            Assert.StartsWith("localization error", Text("nothing"));
            Assert.True(new Localization.Bool("Settings", "show_tips"));
            Assert.True(new Localization.Bool("Settings", "nothing", true));
            Assert.False(new Localization.Bool("Menu", "title"));
            Assert.Equal((4, 2), (new Localization.Image("Menu", "logo").Value.width, new Localization.Image("Menu", "logo").Value.height));
            Assert.Same(Imaging.clearTexture, new Localization.Image("Menu", "title").Value);
            Assert.Same(Imaging.clearTexture, new Localization.Image("Nothing", "logo").Value);
        }

        [Fact]
        public void NewerLocalStorageIsChosenOverResources()
        {
            Publish(LocalStorage, 5, "Stored");
            Load();
            Assert.Equal("Stored en-us", Text("title"));
            Assert.Equal(Index.IndexType.web, Localization.CurrentIndex.type);
        }

        [Fact]
        public void NewerWebIndexIsDownloadedAndLoaded()
        {
            Publish(Path.Combine(ServedFolder, "Localization"), 9, "Web");
            Load();
            Assert.True(Engine.RunUntil(() => Text("title") == "Web en-us", 1000));
            Assert.True(File.Exists(Path.Combine(LocalStorage, "logo.png")));
            Assert.Equal(4, new Localization.Image("Menu", "logo").Value.width);
        }

        [Fact]
        public void FailedDownloadIsNotRetriedInALoop()
        {
            Publish(Path.Combine(ServedFolder, "Localization"), 9, "Web");
            File.WriteAllText(Path.Combine(ServedFolder, "Localization", "fr-fr.json"), "{\"Menu\":");
            Load();
            Assert.True(Engine.RunUntil(() => !Localization.FinishedDownload, 1000));
            Assert.True(Engine.RunUntil(() => Localization.FinishedDownload, 1000));
            Assert.False(Engine.RunUntil(() => !Localization.FinishedDownload, 300));
            Assert.Equal("Main menu", Text("title"));
        }

        [Fact]
        public void FailedWebFetchKeepsTheLoadedTranslations()
        {
            Configuration.WebLocalizationURL = "http://127.0.0.1:1/Localization/index.json";
            Load();
            Engine.RunUntil(() => false, 300);
            Assert.Equal(0, LocalizationUtils.LastLoadedWebIndexTimeStamp);
            Assert.Equal("Main menu", Text("title"));
        }

        [Fact]
        public void LocalizerParameterAndForcedReloadUseTheGameLocalizer()
        {
            Publish(Path.Combine(ServedFolder, "GameLocalizer"), 7, "Localizer");
            Application.absoluteURL = "http://game.test/?localizer=true";
            var localization = Load();
            Assert.True(Engine.RunUntil(() => Text("title") == "Localizer en-us", 1000));
            Publish(Path.Combine(ServedFolder, "Other"), 8, "Other");
            localization.ForceWebReload(ServerUrl + "Other/index.json");
            Assert.True(Engine.RunUntil(() => Text("title") == "Other en-us", 1000));
        }

        [Fact]
        public void EditorOverrideLoadsStraightFromTheGameLocalizer()
        {
            Publish(Path.Combine(ServedFolder, "GameLocalizer"), 7, "Localizer");
            Application.isEditor = true;
            Configuration.LocalizationEditorOverride = Configuration.LocalizationEditorSetting.FORCE_GAME_LOCALIZER;
            Load();
            Assert.Equal("Localizer en-us", Text("title"));
            Assert.Equal(Index.IndexType.godoi, Localization.CurrentIndex.type);
            Assert.Equal(2, new Localization.Image("Menu", "logo").Value.height);
        }

        [Fact]
        public void UnidentifiedLocaleParsesAndSerializes()
        {
            var locale = UnidentifiedLocale.FromStringSerialization("en-US");
            Assert.Equal(("en-us", "en", "us"), (locale.code, locale.language, locale.country));
            Assert.Equal(("fr", "fr"), (new UnidentifiedLocale("FR").language, new UnidentifiedLocale("FR").country));
            Assert.Equal("pt-br", UnidentifiedLocale.ToStringSerialization(Locale.FromStringSerialization("PT-br")));
        }
    }
}
