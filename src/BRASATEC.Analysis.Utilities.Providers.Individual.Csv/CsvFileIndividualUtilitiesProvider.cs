/*
 * Converts a numeric CSV of per-respondent fit and utility values into a temporary binary file,
 * then serves each respondent's values from a read-only memory-mapped view of that file. The
 * constructor writes every record as doubles and stores its starting byte offset under the
 * respondent id from the first column. Lookups combine that offset with the fixed record length to
 * read one record. Dispose releases the mapping before deleting the temporary file; a failed or
 * canceled load deletes it in the constructor instead.
 */
using BRASATEC.Analysis.Abstractions;
using BRASATEC.Analysis.Utilities.Abstractions;
using BRASATEC.Diagnostics.Core;
using BRASATEC.Files.Readers.Legacy.Csv;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace BRASATEC.Analysis.Utilities.Providers.Individual.Csv;

public class CsvFileIndividualUtilitiesProvider :
    IUtilityProviderFileInfo,
    IRespondentIdsProvider
{
    private readonly string _mmfFileName = string.Empty;
    private readonly MemoryMappedFile? _mmf;
    /// <summary>
    /// Maps each respondent id to the byte offset of its record in the temporary file; Add rejects
    /// a repeated id, which the loop reports as a duplicate respondent.
    /// </summary>
    private readonly Dictionary<string, long> _offsets = new();
    private readonly int _utilityCount;
    private readonly int _recordLength;

    public CsvFileIndividualUtilitiesProvider(string strFile, CultureInfo locale, CancellationToken cancellationToken = default)
    {
        try
        {
            using var traceTimer = new TraceTimer($"Open {strFile}", false);

            _mmfFileName = Path.GetTempFileName();

            using var reader = new NumericCsvFileReader(strFile, locale);

            var fields = reader.ReadRecord();
            var importedFields = fields.Count();

            // The first record's field count fixes the layout for all records, e.g. 12 fields give
            // 10 utilities.
            _utilityCount = importedFields - 2; // skip respondent id and fit columns
            // With 10 utilities a record takes 8 * 11 = 88 bytes, so records sit at offsets 0, 88,
            // 176 and so on.
            _recordLength = sizeof(double) * (_utilityCount + 1); // consists of Fit + _utilityCount utilities

            using var tempFile = new BinaryWriter(new FileStream(_mmfFileName, FileMode.Create, FileAccess.Write));

            while (fields is not null)
            {
                try
                {
                    // The offset is taken before anything is written, so it points at this
                    // record's fit value.
                    var offset = tempFile.BaseStream.Position;
                    var respondentId = fields[0];

                    _offsets.Add(respondentId, offset);

                    tempFile.Write(System.Convert.ToDouble(fields[1], locale));  // fit

                    // Later records are read only up to the first record's field count; a shorter
                    // record fails here and is reported through the general catch.
                    for (var index = 2; index < importedFields; index++)  // skip respondent id and fit columns
                    {
                        if (string.IsNullOrWhiteSpace(fields[index]))
                        {
                            // Blank cells become NaN so every record keeps the same byte length
                            // and the offsets stay valid.
                            tempFile.Write(double.NaN);
                        }
                        else
                        {
                            tempFile.Write(double.Parse(fields[index], locale));
                        }
                    }
                }
                catch (System.ArgumentException)
                {
                    throw new System.ArgumentException($"On or near line {reader.Line}: There is a duplicate respondent number in the utility data.");
                }
                catch (System.FormatException)
                {
                    throw new System.Exception($"On or near line {reader.Line}: One or more fields cannot be converted to numbers.");
                }
                catch (System.Exception e)
                {
                    throw new System.Exception($"On or near line {reader.Line}: {e.Message}");
                }

                // Cancellation is checked between records and propagates unwrapped because the
                // outer handler rethrows it.
                cancellationToken.ThrowIfCancellationRequested();

                fields = reader.ReadRecord();
            }

            // The writer is closed before mapping so its buffered data reaches the file and the
            // file is no longer open for writing.
            tempFile.Close();

            // The mapping covers the whole file at its final length and is read-only.
            _mmf = MemoryMappedFile.CreateFromFile(_mmfFileName, FileMode.Open, System.Guid.NewGuid().ToString(), new FileInfo(_mmfFileName).Length, MemoryMappedFileAccess.Read);

            traceTimer.Finish();
        }
        catch (IOException e)
        {
            throw new IOException($"The file '{strFile}' could not be opened.  It may be open in another application.", e);
        }
        catch (System.OperationCanceledException)
        {
            throw;
        }
        catch (System.Exception e)
        {
            throw new System.Exception($"An error occurred reading the utility file.  The file may be corrupted or have non-numeric values (excluding the header row).\n\nMore information: {e.Message}");
        }
        finally
        {
            // A failed or canceled load is never disposed, so its temporary file goes here.
            if (_mmf is null && File.Exists(_mmfFileName))
            {
                File.Delete(_mmfFileName);
            }
        }
    }

    public string Name => "CSV Individual Utilities";
    public UtilityType UtilityType => UtilityType.Individual;
    public bool SupportsFitStatistic => true;
    public string? FileFilter => "Comma-separated values (*.csv)|*.csv";

    public Task<UtilityProviderMetaData> GetProviderMetaDataAsync(CancellationToken cancellationToken) => Task.FromResult(new UtilityProviderMetaData
    {
        UtilityType = UtilityType.Individual,
        UtilityCount = _utilityCount,
        RespondentCount = _offsets.Count,
    });

    public Task<UtilityRecord> GetUtilitiesAsync(string id, CancellationToken cancellationToken = default)
    {
        var utilityRecord = new UtilityRecord
        {
            ID = id,
            Weight = 1,
        };

        utilityRecord.Utilities = new double[_utilityCount];

        // An id that was not loaded makes the dictionary lookup throw instead of reading data.
        using (var accessor = _mmf!.CreateViewAccessor(_offsets[id], _recordLength, MemoryMappedFileAccess.Read))
        {
            utilityRecord.Fit = accessor.ReadDouble(0);

            // Utilities start right after the 8-byte fit value at the start of the view.
            accessor.ReadArray(sizeof(double), utilityRecord.Utilities, 0, _utilityCount);
        }

        return Task.FromResult(utilityRecord);
    }

    public Task<IEnumerable<string>> GetRespondentIdsAsync(CancellationToken cancellationToken) => Task.FromResult(_offsets.Keys.AsEnumerable());

    public void Dispose()
    {
        // The mapping is released first so the file is no longer held by it when deletion is
        // attempted.
        _mmf?.Dispose();

        try
        {
            if (File.Exists(_mmfFileName))
            {
                File.Delete(_mmfFileName);
            }
        }
        catch { }  // best effort
    }
}
