// Stand-in for the engine's Application, PlayerPrefs and network reachability.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>
        /// These can be set here and start from the fixed values in ResetSettings, while in Unity
        /// they are read-only and reported by the running player.
        /// </summary>
        public static bool isEditor { get; set; }
        public static bool isPlaying { get; set; }
        public static string absoluteURL { get; set; }
        public static string dataPath { get; set; }
        public static string persistentDataPath { get; set; }
        public static NetworkReachability internetReachability { get; set; }

        static Application() { ResetSettings(); }

        internal static void ResetSettings()
        {
            isEditor = false;
            isPlaying = true;
            absoluteURL = string.Empty;
            dataPath = AppContext.BaseDirectory;
            persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game");
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }

        public static void Quit() { Engine.quitRequested = true; }

        /// <summary>Calls a function of the page around a web build; the editor has no page and only logs it.</summary>
        public static void ExternalCall(string functionName, params object[] args)
        {
            if (isEditor) Debug.Log("[ExternalCall] " + functionName);
            else WebPage.Call(functionName, args);
        }

        public static void ExternalEval(string script)
        {
            if (isEditor) Debug.Log("[ExternalEval] " + script);
            else WebPage.Eval(script);
        }
    }

    /// <summary>Kept in a file under persistentDataPath, so values last from one run to the next.</summary>
    public static class PlayerPrefs
    {
        internal static string loadedFrom;
        static Dictionary<string, object> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : new Dictionary<string, object>();
                }
                return values;
            }
        }

        /// <summary>
        /// Every Set writes the whole file at once, whereas Unity keeps changes in memory until
        /// PlayerPrefs.Save or a normal quit.
        /// </summary>
        static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
        }

        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out var v) ? Convert.ToString(v) : defaultValue; }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out var v) ? Convert.ToInt32(v) : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value); }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key)) Save();
        }
    }
}
