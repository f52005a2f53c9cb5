using System.Drawing;

namespace BRASATEC.Shared.ReportGrid.Abstractions
{
    /// <summary>
    /// A grid that a report is written into cell by cell: Write puts a cell at the current
    /// position and moves one column on; LineFeed moves down and back to column 0.
    /// </summary>
    public interface IReportGrid
    {
        void AddTab(string title = "");

        void SetPosition(int row, int column);

        void Write(object data,
                   ReportGridContentType contentType = ReportGridContentType.Default,
                   int? numericPrecision = null,
                   ReportGridAlignment alignment = ReportGridAlignment.Default,
                   ReportGridCellStyles cellStyle = ReportGridCellStyles.Default,
                   int? fontSize = null,
                   ReportGridFontStyles fontStyle = ReportGridFontStyles.Default,
                   Color? fontColor = null,
                   Color? cellColor = null);

        void WriteArrayFormula(string formula, int arrayLength);

        void MergeCells(int startRow, int startColumn, int rowCount, int columnCount);

        void SetFrozenRowColumnCounts(int rowCount = 0, int columnCount = 0);

        void LineFeed(int iNumRows = 1);
    }
}
