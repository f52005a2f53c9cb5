using System;
using System.Runtime.InteropServices;

namespace BRASATEC.Analysis.LegacyHb
{
    /// <summary>
    /// Same as IUtilityGraph2, member for member and in the same order, with SetGraphingSkipFactor
    /// added last as DispId 20. Each version is a separate, fixed COM contract. A client built
    /// against IUtilityGraph2 queries for that Guid and calls the first nineteen slots, so those
    /// slots here must match it exactly. Because the Guids differ, one object can implement all
    /// three interfaces, and old and new clients use it side by side. Once clients exist, neither
    /// the Guid nor any member above may change; extend with a further interface instead.
    /// </summary>
    [ComVisible(true), Guid("CBC00C04-5205-11D1-A694-444553540000"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IUtilityGraph3
    {
        // Activates the utility graphing window,
        // which becomes the child of the given window
        [DispId(1)]
        void SetParentWindow(int hWnd);

        // Set up the graph window using the given title text
        [DispId(2)]
        void ShowGraph(String strTitle);

        // Set the text for the title on the graph window,
        // the horizontal axis, and the vertical axis
        [DispId(3)]
        void SetGraphLegendText(string strTitle, string strHorzAxis, string strVertAxis);

        // Set the minimum and maximum X scaling values
        // by specifying the convergence iterations and
        // the total iterations for the algorithm
        [DispId(4)]
        void SetGraphXScale(int iXConvergence, int iTotalIters);

        // A slash delimited string containing 
        // statistics for the given parameter
        [DispId(5)]
        void SetGraphStatistics(string strStats);
        
        // Set the encapsulated utility values sequentially one at 
        // a time, indexed by each iteration
        [DispId(6)]
        void SetGraphUtilities(int iIteration, ref double[] adGraphUtils, ref double[] adDisplayUtils);

        // Render a graphic representation of the parameters
        [DispId(7)]
        void PumpGraph();

        // Render a graphic representation of the parameters, 
        // then display the graph, until closed by the user
        [DispId(8)]
        void PumpGraphUntilClose();

        // Iconize the graph window
        [DispId(9)]
        void HideGraph();

        // Create the progress window with the given title,
        // and hight-correct the graph window
        [DispId(10)]
        void ShowProgress(string strTitle);

        // Re-display the wait cursor, after the graph
        // window has been restored
        [DispId(11)]
        void RestoreProgressWaitCursor();

        // Cycle the progress window, apply latest updates
        [DispId(12)]
        void PumpProgress();

        // Create or reset the progress display window with the given initial status
        [DispId(13)]
        void AddProgressMessage(string strText, double dProgress);

        // Destroy the progress display window
        [DispId(14)]
        void HideProgress();

        // Determines if the statistics panel should be displayed
        [DispId(15)]
        void DisplayStats(bool bDisplayStats);

        // Determines if the graphic panel should be displayed
        [DispId(16)]
        void DisplayGraph(bool bDisplayGraph);

        // Determines if the latest graphed utilities should be displayed in the
        // statistics panel
        [DispId(17)]
        void DisplayUtils(bool bDisplayUtils);

        // Sets the default message that should be displayed in the cancel dialog
        // box if the user chooses to cancel the estimation
        [DispId(18)]
        void SetCancelMsg(string strMsg);

        // Updates the graph, and returns true if the user has pressed the cancel button
        // on the progress window
        [DispId(19)]
        bool PumpGraphCheckIsCanceled();

        // Set the number of iterations that we should skip in between calculation of statistical parameters
        // used for showing convergence.
        [DispId(20)]
        void SetGraphingSkipFactor(int iSkipFactor);
    }
}
