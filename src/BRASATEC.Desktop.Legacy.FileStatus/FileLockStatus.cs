using System.IO;

namespace BRASATEC.Desktop.Legacy.FileStatus
{
    public static class FileLockStatus
    {
        /// <summary>
        /// True when another handle keeps this file from being opened: with exclusive, any open
        /// handle counts; without, only one that lets no one else read. A missing file is not open.
        /// </summary>
        public static bool IsFileOpen(string path, bool exclusive)
        {
            if (!File.Exists(path))
            {
                return false;
            }
            try
            {
                using (new FileStream(path, FileMode.Open, FileAccess.Read, exclusive ? FileShare.None : FileShare.ReadWrite))
                {
                    return false;
                }
            }
            catch (IOException)
            {
                return true;
            }
        }
    }
}
