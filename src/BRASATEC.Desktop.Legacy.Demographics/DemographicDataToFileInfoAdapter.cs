/*
 * Exposes a legacy IDemographicData through the IDemographicFileInfo contract by forwarding the
 * availability check, the file path and change notifications to the wrapped instance.
 */
using System.Globalization;
using BRASATEC.Data.Demographics.Abstractions;
using BRASATEC.Shared.Progress.Abstractions;
using System;
using System.Threading;

namespace BRASATEC.Desktop.Legacy.Demographics
{
    //Wrapper for Legacy IDemographicData
    public class DemographicDataToFileInfoAdapter : IDemographicFileInfo
    {
        private readonly IDemographicData _demographicData;

        public DemographicDataToFileInfoAdapter(IDemographicData demographicData)
        {
            _demographicData = demographicData;
        }
        public IDemographicFileProvider Open(CultureInfo locale, IProgress<ProgressUpdate> progress, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public bool IsDemographicDataAvailable => _demographicData.IsDemographicDataAvailable;

        public string DemographicsFile
        {
            get => _demographicData.GetDemographicFile();
            // With DemographicData, a path that differs ignoring case raises
            // DemographicFileChanged and marks the data dirty; the returned dirty flag is dropped
            // here.
            set => _demographicData.SetDemographicFile(value);
        }

        /// <summary>
        /// Handlers are attached directly to the wrapped event, so the sender they receive is the
        /// wrapped object.
        /// </summary>
        public event EventHandler DemographicSourceChanged
        {
            add => _demographicData.DemographicFileChanged += value;
            remove => _demographicData.DemographicFileChanged -= value;
        }
    }
}
