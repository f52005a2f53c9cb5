using System;
using System.IO;

namespace BRASATEC.Tests
{
    /// <summary>
    /// A folder under the temp path for one test's files, deleted when disposed.
    /// </summary>
    public sealed class TempFolder : IDisposable
    {
        public string Path { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "brasatec-" + Guid.NewGuid().ToString("N"));

        public TempFolder()
        {
            Directory.CreateDirectory(Path);
        }

        /// <summary>
        /// Writes the text into a file of the folder and returns its full path.
        /// </summary>
        public string Write(string name, string text)
        {
            var file = File(name);
            System.IO.File.WriteAllText(file, text);
            return file;
        }

        public string File(string name) => System.IO.Path.Combine(Path, name);

        public void Dispose()
        {
            try
            {
                Directory.Delete(Path, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
