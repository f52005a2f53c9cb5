/*
 * Holds one merged block's tab, top-left row and column, and its size in rows and columns.
 */
namespace BRASATEC.Shared.ReportGrid.Core
{
    internal class ReportGridMergedRegion
    {
        public string Tab { get; set; }
        public int Row { get; set; }
        public int Column { get; set; }
        public int RowCount { get; set; }
        public int ColumnCount { get; set; }
    }
}
