/*
 * Stores values by key as JSON text files under one folder, one file per key, using
 * Newtonsoft.Json to write and read them.
 */
using System.IO;
using BRASATEC.Desktop.Licensing.Abstractions;
using Newtonsoft.Json;

namespace BRASATEC.Desktop.Licensing.Core
{
    /// <summary>
    /// Keeps each value as a JSON file named after its key in one folder.
    /// </summary>
    public class FilePersistData : IPersistData
    {
        public FilePersistData(string basePath)
        {
            BasePath = basePath;
        }

        public string BasePath { get; }

        public bool Exists(string key) => File.Exists(GetPath(key));

        public void Delete(string key) => File.Delete(GetPath(key));

        public void Store(string key, object data)
        {
            // The folder is created on the first store, so it does not need to exist beforehand;
            // CreateDirectory does nothing if the folder is already there.
            Directory.CreateDirectory(BasePath);
            File.WriteAllText(GetPath(key), JsonConvert.SerializeObject(data));
        }

        /// <summary>
        /// Reading a key that has no file throws, so check Exists first.
        /// </summary>
        public T Retrieve<T>(string key) => JsonConvert.DeserializeObject<T>(File.ReadAllText(GetPath(key)));

        public void Dispose()
        {
        }

        private string GetPath(string key) => Path.Combine(BasePath, key + ".json");
    }
}
