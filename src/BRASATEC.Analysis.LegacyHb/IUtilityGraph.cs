using System.Runtime.InteropServices;

namespace BRASATEC.Analysis.LegacyHb
{
    /// <summary>
    /// COM interface bound through IUnknown only, so clients reach each member by its position in
    /// this declaration, not by its DispId. Reordering, removing or changing the signature of any
    /// member breaks clients already built against it. New members belong in a new interface with
    /// its own Guid, as IUtilityGraph2 and IUtilityGraph3 do. The ref array parameters also let the
    /// callee hand back a different array.
    /// </summary>
    [ComVisible(true), Guid("CBC00C02-5205-11D1-A694-444553540000"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IUtilityGraph
    {
        // Activates the utility graphing window,
        // which becomes the child of the given window
        [DispId(1)]
        void SetParentWindow(int hWnd);

        // Set up the graph window using the given title text
        [DispId(2)]
        void ShowGraph(string strTitle);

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

        // Set the encapsulated utility values sequentially one at a
        // time, indexed by each iteration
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
    }
}
