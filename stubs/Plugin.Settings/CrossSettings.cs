// Stand-in for Xam.Plugins.Settings: CrossSettings.Current, the phone's preferences, kept in a JSON file across launches.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new SettingsImplementation();
    }

    // Path from GALRERIO_SETTINGS_FILE, read on every call so a host can switch files between app starts.
    public class SettingsImplementation : ISettings
    {
        public const string FileVariable = "GALRERIO_SETTINGS_FILE";

        readonly object _lock = new object();

        public static string FilePath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable(FileVariable);
                if (!string.IsNullOrEmpty(path))
                    return path;
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GALRERIO", "Settings.json");
            }
        }

        public T GetValueOrDefault<T>(string key, T defaultValue = default)
        {
            lock (_lock)
            {
                if (!Load().TryGetValue(key, out var text) || text == null)
                    return defaultValue;
                return FromText<T>(text);
            }
        }

        public bool AddOrUpdateValue<T>(string key, T value)
        {
            lock (_lock)
            {
                var values = Load();
                values.TryGetValue(key, out var old);
                if (value == null)
                    values.Remove(key);
                else
                    values[key] = ToText(value);
                values.TryGetValue(key, out var now);
                Save(values);
                return old != now;
            }
        }

        /// <summary>
        /// Every value is kept as invariant-culture text, with DateTime in round-trip form, and
        /// turned back with Convert.ChangeType on read, whereas the plugin on Android stores typed
        /// preferences.
        /// </summary>
        static string ToText<T>(T value)
        {
            if (value is DateTime date)
                return date.ToString("o", CultureInfo.InvariantCulture);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        static T FromText<T>(string text)
        {
            if (typeof(T) == typeof(DateTime))
                return (T)(object)DateTime.ParseExact(text, "o", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
        }

        static Dictionary<string, string> Load()
        {
            var path = FilePath;
            if (!File.Exists(path))
                return new Dictionary<string, string>();
            var json = File.ReadAllText(path);
            return JsonConvert.DeserializeObject<Dictionary<string, string>>(json, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None })
                ?? new Dictionary<string, string>();
        }

        static void Save(Dictionary<string, string> values)
        {
            var path = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllText(path, JsonConvert.SerializeObject(values, Formatting.Indented));
        }
    }
}
