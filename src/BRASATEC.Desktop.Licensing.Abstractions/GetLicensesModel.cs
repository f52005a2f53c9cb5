/*
 * Holds the licenses returned by the licensing API and whether they came from a cache. Licenses
 * starts as an empty sequence rather than null.
 */
using System.Collections.Generic;
using System.Linq;

namespace BRASATEC.Desktop.Licensing.Abstractions
{
    public class GetLicensesModel
    {
        public GetLicensesModel()
            : base()
        {
            this.Licenses = Enumerable.Empty<License>();
        }

        public bool LicensesCameFromCache { get; set; } = false;
        public IEnumerable<License> Licenses { get; set; }
    }
}
