using System;
using System.Globalization;
using System.Linq;
using BRASATEC.Files.Readers.Cbc.Design;

namespace BRASATEC.Files.Readers.Cbc.DualCsv
{
    /// <summary>
    /// A choice study in two CSV files: the design (the layout that <see cref="CbcDesignFile"/>
    /// reads) and the responses.
    /// </summary>
    public static class DualCsvChoiceFile
    {
        /// <summary>
        /// True when a concept of the fixed tasks or of the first version has all its levels 0;
        /// false for a missing or bad file.
        /// </summary>
        public static bool DesignHasNoneOption(string designFile, CultureInfo locale)
        {
            try
            {
                using (var design = new CbcDesignFile(designFile, locale))
                {
                    return design.ReadNextVersion(out var version)
                        && version.Any(task => task.Concepts.Any(concept => concept.All(level => level == 0)));
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
