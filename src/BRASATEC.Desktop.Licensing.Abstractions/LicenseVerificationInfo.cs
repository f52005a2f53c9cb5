using System;
using System.Linq;

namespace BRASATEC.Desktop.Licensing.Abstractions
{
    /// <summary>
    /// Object type returned from our
    /// license validation logic.
    /// </summary>
    public class LicenseVerificationInfo
    {
        public string Error { get; set; }
        public bool IsError { get; set; } = false;
        /// <summary>
        /// Both flags start false, so a result counts as invalid until verification succeeds.
        /// </summary>
        public bool IsValid { get; set; } = false;
    }
}
