/*
 * Enum of two graph data modes, and an interface exposing a settable mode.
 */
namespace BRASATEC.Analysis.LegacyHb
{
    public enum GraphData
    {
        Normal = 0,
        ExponentialAverages = 1
    }


    public interface IGraphData
    {
        GraphData GraphData { get; set; }
    }
}
