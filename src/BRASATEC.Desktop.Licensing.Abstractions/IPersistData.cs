/*
 * Stores arbitrary objects by key under a base path, with existence checks, deletion and typed
 * retrieval.
 */
using System;

namespace BRASATEC.Desktop.Licensing.Abstractions
{
    public interface IPersistData : IDisposable
    {
        string BasePath { get; }
        bool Exists(string key);
        void Delete(string key);
        void Store(string key, object data);
        T Retrieve<T>(string key);
    }
}
