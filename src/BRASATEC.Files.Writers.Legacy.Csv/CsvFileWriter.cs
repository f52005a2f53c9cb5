/*
 * Opens a file path as a CSV target and hands it to the stream-based writer.
 */
using System.Globalization;
using System.IO;
using System.Text;

namespace BRASATEC.Files.Writers.Legacy.Csv
{
  public class CsvFileWriter : CsvStreamWriter
  {
    public CsvFileWriter(string file, CultureInfo locale = null) : this(file, Encoding.UTF8, locale)
    {
    }

    /// <summary>
    /// Passing false overwrites an existing file instead of appending, and the base writer owns the
    /// StreamWriter.
    /// </summary>
    public CsvFileWriter(string file, Encoding encoding, CultureInfo locale = null) : base(new StreamWriter(file, false, encoding), encoding, locale)
    {
    }
  }
}
