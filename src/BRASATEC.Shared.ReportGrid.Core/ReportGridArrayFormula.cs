/*
 * Holds one array formula's tab, formula text, anchor row and column, and the number of columns it
 * spans.
 */
namespace BRASATEC.Shared.ReportGrid.Core
{
    internal class ReportGridArrayFormula
    {
        public string Tab { get; set; }
        public string Formula { get; set; }
        public int Row { get; set; }
        public int Column { get; set; }
        public int ColumnCount { get; set; }
    }
}
