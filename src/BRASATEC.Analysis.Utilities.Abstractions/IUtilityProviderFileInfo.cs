/*
 * Declares the shared shapes of utility files: their kind, summary counts, one respondent's
 * record, and a disposable per-respondent reader.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BRASATEC.Analysis.Utilities.Abstractions
{
    /// <summary>
    /// Individual files give one record per respondent; draws files give several records per
    /// respondent.
    /// </summary>
    public enum UtilityType
    {
        Individual,
        Draws,
    }

    public class UtilityProviderMetaData
    {
        public UtilityType UtilityType { get; set; }

        public int UtilityCount { get; set; }

        public int RespondentCount { get; set; }
    }

    /// <summary>
    /// One respondent's values, or one draw of them. The draws providers shown here group records
    /// by ID.
    /// </summary>
    public class UtilityRecord
    {
        public string ID { get; set; }

        /// <summary>
        /// Every shown provider sets this to 1.
        /// </summary>
        public double Weight { get; set; }

        public double Fit { get; set; }

        /// <summary>
        /// The order must follow the layout of the attribute model, for example the one built by
        /// LegacyUtilityFileWriter.GetValueLabels.
        /// </summary>
        public double[] Utilities { get; set; }
    }

    /// <summary>
    /// A file of utilities read by respondent.
    /// </summary>
    public interface IUtilityProviderFileInfo : IDisposable
    {
        string Name { get; }

        UtilityType UtilityType { get; }

        bool SupportsFitStatistic { get; }

        string? FileFilter { get; }

        Task<UtilityProviderMetaData> GetProviderMetaDataAsync(CancellationToken cancellationToken);

        Task<UtilityRecord> GetUtilitiesAsync(string id, CancellationToken cancellationToken);
    }
}
