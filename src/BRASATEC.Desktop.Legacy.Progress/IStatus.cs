namespace BRASATEC.Desktop.Legacy.Progress
{
    /// <summary>
    /// Adds a text message line to the meter, with a default message that can be restored.
    /// </summary>
    public interface IStatus : IProgressMeter
    {
        void SetDefaultMessage(string strMsg);

        void RestoreDefaultMessage();

        /// <summary>
        /// Get the status message </summary>
        /// <returns>Current status message</returns>
        string GetMessage();

        void SetMessage(string strMsg);

        /// <summary>
        /// Formats the message with the given parameters, in the manner of string.Format.
        /// </summary>
        void SetMessage(string strFormat, params object[] oParams);
    }

    /// <summary>
    /// Controls whether the error count is shown and when it is checked.
    /// </summary>
    public enum ErrorDisplayStatus
    {
        /// <summary>
        /// Hide error info from display
        /// </summary>
        Hide,

        /// <summary>
        /// Show error count & colorify if non-zero while checking
        /// </summary>
        ShowChecking,

        /// <summary>
        /// Show error count & colorify if non-zero, check at End()
        /// </summary>
        Show,
    }
}
