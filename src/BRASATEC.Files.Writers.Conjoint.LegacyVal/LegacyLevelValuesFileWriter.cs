/*
 * Writes attribute labels and their level values to a text file as two lines per attribute: the
 * label, then its values joined by single spaces. One overload reads a table of attributes and the
 * other reads parallel arrays; both overwrite any existing file.
 */
using BRASATEC.Data.Conjoint.Attributes.Abstractions;
using BRASATEC.Data.Conjoint.Attributes.Core.Extensions;
using System.IO;
using System.Linq;
using System.Text;

namespace BRASATEC.Files.Writers.Conjoint.LegacyVal
{
    public static class LegacyLevelValuesFileWriter
    {
        public static void Create(string fileName, IAttributeTable attributeTable)
        {
            using var sw = new StreamWriter(fileName, false, Encoding.UTF8);

            for (int i = 0; i < attributeTable.Count; i++) 
            { 
                sw.WriteLine(attributeTable[i].Label);
                // InvariantCulture keeps a dot as the decimal mark on every machine, so 1.5 is
                // written as "1.5" and never "1,5".
                sw.WriteLine(string.Join(" ", attributeTable[i].GetLevelValues(false).Select( 
                    l => l.ToString(System.Globalization.CultureInfo.InvariantCulture)
                )));
            }
        }

        public static void Create(string fileName, string[] attributeLabels, double[][] levelValues) 
        {
            using var sw = new StreamWriter(fileName, false, Encoding.UTF8);

            // levelValues is read at the same index as attributeLabels, so it needs at least as
            // many rows; an empty label array leaves an empty file.
            for (int i = 0; i < attributeLabels.Length; i++)
            {
                sw.WriteLine(attributeLabels[i]);
                sw.WriteLine(string.Join(" ", levelValues[i].Select(
                    l => l.ToString(System.Globalization.CultureInfo.InvariantCulture)
                )));
            }
        }

    }
}
