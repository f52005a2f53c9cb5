/*
 * Holds one respondent's parsed record: its number and its calibrations in file order, each with a
 * response and one level per attribute.
 */
using System.Collections.Generic;
using System.Linq;

namespace BRASATEC.Files.Readers.Conjoint.LegacyCalib
{
    public class LegacyCalibFileRespondentInfo
    {
        public int RespNum { get; set; }

        public LegacyCalibFileCalibrationInfo[] CalibrationInfo { get; set; }

        public IList<double> Responses
        {
            get
            {
                // Builds a new list on each call, in calibration order, and gives null when
                // CalibrationInfo is unset.
                return CalibrationInfo == null ? null : CalibrationInfo.Select(c => c.Response).ToList();
            }
        }
    }

    public class LegacyCalibFileCalibrationInfo
    {
        public int[] Levels { get; set; }
        public double Response { get; set; }
    }

}
