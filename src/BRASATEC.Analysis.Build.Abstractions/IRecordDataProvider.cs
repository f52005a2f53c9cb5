using System.Threading.Tasks;

namespace BRASATEC.Analysis.Build.Abstractions;

// provider for data to be inserted into the database
public interface IRecordDataProvider
{
    int RecordCount { get; }

    /// <summary>
    /// Fetches one record by index; RecordCount gives how many exist.
    /// </summary>
    Task<DataRecord> GetAsync(int idx);
}
