// Stand-in for Plugin.SecureStorage's CrossSecureStorage / ISecureStorage: string values kept in securestorage.json
// (see FileStore); the platform key store that would encrypt them is not on this machine.
using Plugin.SecureStorage.Abstractions;
using Plugin.Settings;

namespace Plugin.SecureStorage.Abstractions
{
    public interface ISecureStorage
    {
        string GetValue(string key, string defaultValue = null);
        bool SetValue(string key, string value);
        bool DeleteKey(string key);
        bool HasKey(string key);
    }
}

namespace Plugin.SecureStorage
{
    public static class CrossSecureStorage
    {
        public static ISecureStorage Current { get; } = new FileSecureStorage();
    }

    internal class FileSecureStorage : ISecureStorage
    {
        readonly FileStore store = new FileStore("securestorage.json");

        public string GetValue(string key, string defaultValue = null) => store.Get(key) ?? defaultValue;

        public bool SetValue(string key, string value)
        {
            store.Set(key, value);
            return true;
        }

        public bool DeleteKey(string key) => store.Remove(key);

        public bool HasKey(string key) => store.Get(key) != null;
    }
}
