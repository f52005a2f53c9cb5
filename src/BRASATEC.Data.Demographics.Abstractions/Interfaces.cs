using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using BRASATEC.Shared.Progress.Abstractions;

namespace BRASATEC.Data.Demographics.Abstractions
{
    /// <summary>
    /// The demographic variables of a project, by label.
    /// </summary>
    public interface IDemographicVariableInfo
    {
        void RenameVariable(string oldLabel, string newLabel);

        void AddVariable(DemographicVariable variable);

        void RemoveVariable(string label);

        IEnumerable<DemographicVariable> DemographicVariables { get; set; }

        DemographicVariable this[string label] { get; set; }
    }

    /// <summary>
    /// The respondents' demographic answers, once a demographic file is opened.
    /// </summary>
    public interface IDemographicFileProvider
    {
    }

    /// <summary>
    /// Where a project's demographic file is, and whether it can be read.
    /// </summary>
    public interface IDemographicFileInfo
    {
        IDemographicFileProvider Open(CultureInfo locale, IProgress<ProgressUpdate> progress, CancellationToken cancellationToken);

        bool IsDemographicDataAvailable { get; }

        string DemographicsFile { get; set; }

        event EventHandler DemographicSourceChanged;
    }
}
