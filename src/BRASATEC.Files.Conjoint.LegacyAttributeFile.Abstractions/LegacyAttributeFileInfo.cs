/*
 * Holds the attribute file's extension and a file-dialog filter string in the
 * "Description|pattern" form.
 */
using System;

namespace BRASATEC.Files.Conjoint.LegacyAttributeFile.Abstractions
{
    public static class LegacyAttributeFileInfo
    {
        public const string FileFilter = "Attribute File (*.att)|*.att";
        public const string FileExtension = ".att";
    }
}
