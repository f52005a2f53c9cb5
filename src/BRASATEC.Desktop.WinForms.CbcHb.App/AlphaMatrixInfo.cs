namespace BRASATEC.Desktop.WinForms.CbcHb.App
{
    public class AlphaMatrixInfo
    {
        /// <summary>
        /// How the upper-level mean of the part-worths (alpha) is drawn: from the respondents'
        /// mean alone, with the user's prior means and variances, or on covariates.
        /// </summary>
        public enum AlphaMatrixType
        {
            Default,
            CustomPrior,
            Covariates,
        }
    }
}
