using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using BRASATEC.Desktop.Application.Abstractions;
using BRASATEC.Desktop.Legacy.FileStatus;

namespace BRASATEC.Desktop.Legacy.Demographics
{
    /// <summary>
    /// Holds the path of the demographic file and, after ReadDemographicFile, its parsed contents.
    /// The path is the only state that changes the dirty flag.
    /// </summary>
    public class DemographicData : IRequireApplicationSettings, IDemographicData, ISupportDirtyEvents, ISupportErrorQueries
    {
        public string DemographicsFile { get; set; }

        private DemographicFile _demographicsFile;
        private bool _isDirty;

        public event EventHandler DemographicFileChanged;

        public DemographicData()
        {
            DemographicsFile = string.Empty;
        }
        [XmlIgnore]
        public IApplicationSettings ApplicationSettings { get; set; }

        #region DEMOGRAPHICS    

        public string GetDemographicFile()
        {
            return DemographicsFile;
        }
        public bool SetDemographicFile(string demographicsFile)
        {
            // The comparison ignores case, so changing only the case of the path raises no event
            // and leaves the dirty flag as it was.
            if (string.Compare(DemographicsFile, demographicsFile, ignoreCase: true) != 0)
            {
                DemographicsFile = demographicsFile;
                DemographicFileChanged?.Invoke(this, EventArgs.Empty);
                ((ISupportDirtyEvents)this).SetDirty();
            }
            // Returns the dirty flag, not whether the path changed, so it can be true when the new
            // path equals the old one but an earlier change is still unsaved.
            return _isDirty;
        }

        /// <summary>
        /// Checks the disk on every call, so the result can change between calls without any call
        /// to SetDemographicFile.
        /// </summary>
        public bool IsDemographicDataAvailable => !string.IsNullOrEmpty(DemographicsFile) && File.Exists(DemographicsFile);

        /// <summary>
        /// Returns demographic file labels, if any (accounts for content of the DemographicsFile property).  If no labels are found, an empty array is returned.
        /// </summary>
        /// <returns>List of labels.</returns>
        public IList<string> DemographicLabels
        {
            get
            {
                if (IsDemographicDataAvailable)
                {
                    // Reads the header row from disk on each access; nothing here is cached.
                    return DemographicFile.GetVariableLabels(DemographicsFile, ApplicationSettings.CurrentCulture);
                }
                else
                {
                    return new string[0];
                }
            }
        }

        /// <summary>
        /// Returns the specified demographic variable label
        /// </summary>
        /// <param name="idx">The demographic of interest</param>
        /// <returns>The label of interest</returns>
        public string GetDemographicLabel(int idx)
        {
            // Unlike DemographicLabels, this does not check that the file exists, and idx must be
            // below the number of non-ID columns.
            return DemographicFile.GetVariableLabels(DemographicsFile, ApplicationSettings.CurrentCulture)[idx];
        }

        /// <summary>
        /// Returns a list describing demographic variables: nominal is represented by their number of categories, -1 is a continuous variable.
        /// </summary>
        public IList<int> DemographicCategories
        {
            get
            {
                if (IsDemographicDataAvailable)
                {

                    // Opens and parses the whole file on each access, so reading this property
                    // costs as much as a full load.
                    return DemographicFile.BuildDemographicCategories(DemographicsFile, ApplicationSettings.CurrentCulture);
                }
                else
                    return new int[0];
            }
        }

        /// <summary>
        /// Returns all respondent IDs for the current demographic file.
        /// </summary>
        public IEnumerable<string> RespondentIDs => _demographicsFile.RespondentIDs;



        /// <summary>
        /// Reads the demographic file into memory.
        ///
        /// The <see cref="DemographicFile"/>> class keeps all the demographic file in a dictionary
        /// as the responses are required for analyses such as cross-validation.
        /// </summary>
        public void ReadDemographicFile(CancellationToken cancellationToken)
        {
            // Replaces any earlier parsed contents. GetRespondent and RespondentIDs use this copy,
            // which can differ from the file on disk if the path changed afterwards.
            _demographicsFile = DemographicFile.Open(DemographicsFile, ApplicationSettings.CurrentCulture, cancellationToken);
        }

        /// <summary>
        /// Returns true if the specified respondent could be found in current demographics.  OUT variable is provided with demographics if found.  (A call to <see cref="ReadDemographicFile"/> is required prior to this function, or it will return false.)
        /// </summary>
        /// <param name="respID">Respondent ID</param>
        /// <param name="demographics">List of demographics</param>
        /// <returns>True if the specified respondent could be found in current demographics</returns>
        public bool GetRespondent(string respID, out double[] demographics)
        {
            if (_demographicsFile == null)
            {
                demographics = null;
                return false;
            }
            else
            {
                // The indexer returns null for an unknown ID instead of throwing, which is why
                // null is checked next.
                DemographicFile.RespondentDemographicInfo respDemographics = _demographicsFile[respID];
                if (respDemographics == null)
                {
                    demographics = null;
                    return false;
                }
                else
                {
                    // Hands back the stored array itself, so changes the caller makes show up in
                    // later lookups.
                    demographics = respDemographics.Variables;
                    return true;
                }
            }
        }

        #endregion DEMOGRAPHICS

        #region Dirty Support

        #region ISupplyDirty

        event DirtyEventHandler ISupportDirtyEvents.DirtyChanged
        {
            add
            {
                // Adding the same handler twice is ignored, so one handler is never called twice
                // for one change.
                if (eventDirtyChanged == null || !eventDirtyChanged.GetInvocationList().Contains(value))
                    eventDirtyChanged += value;
            }
            remove { eventDirtyChanged -= value; }
        }

        bool ISupportDirtyEvents.IsDirty => _isDirty;

        void ISupportDirtyEvents.SetDirty()
        {
            // SetDirty only ever sets the flag; only ClearDirty clears it.
            _isDirty = true;
            // Raised even when the flag was already set, so listeners can get repeated Dirty
            // notices.
            eventDirtyChanged?.Invoke(this, _isDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
        }

        void ISupportDirtyEvents.ClearDirty()
        {
            _isDirty = false;
            eventDirtyChanged?.Invoke(this, _isDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
        }
        #endregion ISupplyDirty

        private event DirtyEventHandler eventDirtyChanged;

        #endregion Dirty Support

        #region ISupportErrorQueries
        IEnumerable<ErrorQueryInfo> ISupportErrorQueries.QueryErrors(params object[] context)
        {
            var errors = new ErrorQueryList();

            // An empty path means no demographic file is in use, and no errors are reported.
            if (!string.IsNullOrEmpty(DemographicsFile))//is demo file enabled
            {
                if (!File.Exists(DemographicsFile))
                    errors.Add(ErrorQueryType.Critical, "Error: The demographic data file does not exist.");
                else if (_demographicsFile == null && FileLockStatus.IsFileOpen(DemographicsFile, true))
                    errors.Add(ErrorQueryType.Warning, $"The demogaphic data file '{DemographicsFile}' is open in another application.");
                else
                {
                    var demoExtension = $"*{Path.GetExtension(DemographicsFile)}";
                    // The filter alternates description and pattern, as in "Comma-separated values
                    // (*.csv)|*.csv", so an odd count means a pair is broken.
                    var filter = DemographicFile.FileFilter.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                    if (filter.Length % 2 == 1)
                        throw new Exception("The file filter could not be parsed correctly.");
                    var allowedExtensions = new List<string>();
                    // Odd indexes hold the patterns, and each pattern can list several extensions
                    // separated by ';'.
                    for (var fi = 1; fi < filter.Length; fi += 2)
                        allowedExtensions.AddRange(filter[fi].Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
                    var foundDemoExtension = false;
                    foreach (var ext in allowedExtensions)
                    {

                        // Compares as "*.csv" against the file's "*" plus its extension, ignoring
                        // case. A file with no extension gives "*" and never matches.
                        if (string.Compare(ext.Trim(), demoExtension, ignoreCase: true) == 0)
                        {
                            foundDemoExtension = true;
                            break;
                        }
                    }

                    if (!foundDemoExtension)
                        errors.Add(ErrorQueryType.Critical, "Error: The response file requires one of the following extensions: " + string.Join("; ", allowedExtensions.ToArray()));
                }


            }

            return errors;
        }
        #endregion ISupportErrorQueries
    }



}
