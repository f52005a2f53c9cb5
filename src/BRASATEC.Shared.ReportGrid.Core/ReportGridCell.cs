/*
 * Holds one cell's position, value and formatting as recorded by ReportGridData, so it can later
 * be replayed into another grid; the nullable members stay null when no value was given for them.
 */
using BRASATEC.Shared.ReportGrid.Abstractions;
using System.Drawing;

namespace BRASATEC.Shared.ReportGrid.Core
{
    internal class ReportGridCell
    {
        public int Row { get; set; }
        public int Column { get; set; }
        public object Data { get; set; }
        public ReportGridContentType ContentType { get; set; }
        public int? NumericPrecision { get; set; }
        public ReportGridAlignment HorizontalAlignment { get; set; }
        public ReportGridCellStyles CellStyle { get; set; }
        public int? FontSize { get; set; }
        public ReportGridFontStyles FontStyle { get; set; }
        public Color? FontColor { get; set; }
        public Color? CellColor { get; set; }
    }
}
