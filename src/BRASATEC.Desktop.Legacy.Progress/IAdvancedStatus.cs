using System.Collections.Generic;

using BRASATEC.Desktop.Application.Abstractions;

namespace BRASATEC.Desktop.Legacy.Progress
{
    /// <summary>
    /// An interface that contains IStatus methods plus a capability to show errors
    /// </summary>
    public interface IAdvancedStatus : IStatus
    {
        /// <summary>
        /// The error collection is optional and may be null.
        /// </summary>
        void SetShowErrors(ErrorDisplayStatus enumShowErrorInfo, IEnumerable<ErrorQueryInfo> colErrors = null);
    }
}
