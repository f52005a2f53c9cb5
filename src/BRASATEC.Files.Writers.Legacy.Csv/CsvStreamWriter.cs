/*
 * Wraps a CsvHelper CsvWriter around a TextWriter to write rows of mixed-type values, one record
 * per WriteRecord call, formatted by the given culture or the invariant culture. Close or Dispose
 * releases the CsvWriter and the TextWriter under it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using CsvHelper;
using CsvHelper.Configuration;
using BRASATEC.Extensions.Core;

namespace BRASATEC.Files.Writers.Legacy.Csv
{
  public class CsvStreamWriter: IDisposable
  {
    protected CsvWriter Writer;

    public CsvStreamWriter(TextWriter stream, CultureInfo locale = null) : this(stream, Encoding.UTF8, locale)
    {
    }


    public CsvStreamWriter(TextWriter stream, Encoding encoding, CultureInfo locale = null)
    {
      // The final false is leaveOpen, so disposing Writer also disposes the stream.
      Writer = new CsvWriter(stream, new CsvConfiguration(locale ?? CultureInfo.InvariantCulture) {Encoding = encoding},
        false);
    }


    public void WriteRecord(IEnumerable<Object> fields)
    {
      WriteRecord(fields.AsArray());
    }

    public void WriteRecord(params Object[] fields)
    {
      foreach (var field in fields)
      {
        // Ints and doubles use typed overloads so the culture formats them, for example its
        // decimal separator in 2.5.
        if(field is int)
          Writer.WriteField((int)field);
        else if (field is double)
          Writer.WriteField((double) field);
        else if (field is string)
          Writer.WriteField((string) field);
        else
          Writer.WriteField(field.ToString());
      }

      // Ends the row even when no fields were given.
      Writer.NextRecord();
    }


    public void Close()
    {
      if (Writer!=null)
        Writer.Dispose();
    }

    public void Dispose()
    {
      Close();
    }
  }
}
