// Stand-in for Plugin.Settings' CrossSettings / ISettings: app settings kept in settings.json (see FileStore).
using System.Globalization;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);
        bool GetValueOrDefault(string key, bool defaultValue);
        bool AddOrUpdateValue(string key, string value);
        bool AddOrUpdateValue(string key, bool value);
        void Remove(string key);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new FileSettings();
    }

    internal class FileSettings : ISettings
    {
        readonly FileStore store = new FileStore("settings.json");

        public string GetValueOrDefault(string key, string defaultValue) => store.Get(key) ?? defaultValue;

        public bool GetValueOrDefault(string key, bool defaultValue) =>
            bool.TryParse(store.Get(key), out var value) ? value : defaultValue;

        public bool AddOrUpdateValue(string key, string value)
        {
            store.Set(key, value);
            return true;
        }

        public bool AddOrUpdateValue(string key, bool value) => AddOrUpdateValue(key, value.ToString(CultureInfo.InvariantCulture));

        public void Remove(string key) => store.Remove(key);
    }
}
