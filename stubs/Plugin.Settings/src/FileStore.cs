// Stand-in part of Plugin.Settings and Plugin.SecureStorage (linked into both): the file their values are kept in, one JSON object of strings, in the folder named
// by the environment variable FINETUNER_DATA_DIR (default: "Finetuner" under the user's local application data).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Plugin.Settings
{
    internal class FileStore
    {
        public const string DataDirVariable = "FINETUNER_DATA_DIR";

        readonly object gate = new object();
        readonly string fileName;

        public FileStore(string fileName)
        {
            this.fileName = fileName;
        }

        string FilePath
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable(DataDirVariable);
                if (string.IsNullOrEmpty(folder))
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Finetuner");
                return Path.Combine(folder, fileName);
            }
        }

        /// <summary>Null when the key is not stored.</summary>
        public string Get(string key)
        {
            lock (gate)
                return Load().TryGetValue(key, out var value) ? value : null;
        }

        public void Set(string key, string value)
        {
            lock (gate)
            {
                var values = Load();
                values[key] = value;
                Save(values);
            }
        }

        public bool Remove(string key)
        {
            lock (gate)
            {
                var values = Load();
                if (!values.Remove(key))
                    return false;
                Save(values);
                return true;
            }
        }

        Dictionary<string, string> Load()
        {
            var path = FilePath;
            return File.Exists(path)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>()
                : new Dictionary<string, string>();
        }

        void Save(Dictionary<string, string> values)
        {
            var path = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonConvert.SerializeObject(values, Formatting.Indented));
        }
    }
}
