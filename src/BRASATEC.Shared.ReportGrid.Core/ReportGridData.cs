// Report Grid Data is used as an intermediary to store in memory the contents of reports that
// may be generated multiple times into different formats. Writing this once into this object
// and then reusing it multiple times avoids regenerating reports that can be written
// statically into PDF, Excel or other formats or split by plot or other property.

using BRASATEC.Shared.ReportGrid.Abstractions;
using BRASATEC.Shared.SpecializedDictionaries;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Drawing;

namespace BRASATEC.Shared.ReportGrid.Core
{
  public class ReportGridData : IReportGrid
  {
    /// <summary>
    /// Cells for each tab title, each store addressed by a row and column pair.
    /// </summary>
    private readonly Dictionary<string, MultikeyDictionary<int, ReportGridCell>> _tabs =
      new Dictionary<string, MultikeyDictionary<int, ReportGridCell>>();
    /// <summary>
    /// Merged regions and array formulas are shared by all tabs and tagged with the tab that was
    /// current when they were recorded; these classes don't override equality, so the sets compare
    /// by reference and keep repeated entries.
    /// </summary>
    private readonly HashSet<ReportGridMergedRegion> _mergedRegions =
      new HashSet<ReportGridMergedRegion>();
    private readonly HashSet<ReportGridArrayFormula> _arrayFormulas =
      new HashSet<ReportGridArrayFormula>();
    /// <summary>
    /// Holds at most one frozen row and column pair per tab; a later call for the same tab replaces
    /// the earlier pair.
    /// </summary>
    private readonly Dictionary<string, (int rowCount, int columnCount)> _frozenRowColumnCounts =
          new Dictionary<string, (int rowCount, int columnCount)>();
    /// <summary>
    /// Starts empty, so Write needs AddTab or BeginWriting(true) first; SetCurrentTab alone does
    /// not create a tab's cell store.
    /// </summary>
    private string _currentTab = string.Empty;

    public IEnumerable<String> Tabs => _tabs.Keys;

    /// <summary>
    /// Returns null rather than an empty sequence for an unknown tab.
    /// </summary>
    internal IEnumerable<ReportGridCell> this[string tab]
    {
      get => _tabs.ContainsKey(tab) ? _tabs[tab].Values : null;
    }

    /// <summary>
    /// Replays everything into another grid, tab by tab: cells, then merges, then array formulas,
    /// then frozen counts. With several tabs each is named tabName-tab, e.g. Report-Tab1; a single
    /// tab takes tabName alone.
    /// </summary>
    public void WriteTo(IReportGrid reportGrid, string tabName)
    {
      foreach (var tab in Tabs)
      {
        if (Tabs.Count() > 1)
          reportGrid.AddTab(tabName + "-" + tab);
        else reportGrid.AddTab(tabName);

        foreach (var cell in _tabs[tab].Values)
        {
          // Each cell is positioned explicitly because the target's Write moves its cursor, and
          // stored cells need not sit next to each other.
          reportGrid.SetPosition(cell.Row, cell.Column);
          reportGrid.Write(
            cell.Data,
            cell.ContentType,
            cell.NumericPrecision,
            cell.HorizontalAlignment,
            cell.CellStyle,
            cell.FontSize,
            cell.FontStyle,
            cell.FontColor,
            cell.CellColor
            );
        }

        foreach (var mergedRegion in _mergedRegions.Where(x => x.Tab == tab))
        {
          reportGrid.MergeCells(
            mergedRegion.Row,
            mergedRegion.Column,
            mergedRegion.RowCount,
            mergedRegion.ColumnCount);
        }

        foreach (var arrayFormula in _arrayFormulas.Where(x => x.Tab == tab))
        {
          reportGrid.SetPosition(arrayFormula.Row, arrayFormula.Column);
          reportGrid.WriteArrayFormula(
            arrayFormula.Formula,
            arrayFormula.ColumnCount);
        }

        // Dictionary keys are unique, so this body runs at most once per tab.
        foreach (var frozenCounts in _frozenRowColumnCounts.Where(x => x.Key == tab))
        {
          var (rowCount, columnCount) = frozenCounts.Value;
          reportGrid.SetFrozenRowColumnCounts(rowCount, columnCount);
        }
      }
    }
    /// <summary>
    /// Leaves the current tab name and the cursor as they were.
    /// </summary>
    public void Clear()
    {
      _tabs.Clear();
      _mergedRegions.Clear();
      _arrayFormulas.Clear();
      _frozenRowColumnCounts.Clear();
    }


    public void BeginWriting(bool addTab, string title = "")
    {
      this.Clear();
      if (addTab)
        this.AddTab(title);
    }

    public void AddTab(string title = "")
    {
      if (String.IsNullOrEmpty(title))
        title = $"Tab{_tabs.Count + 1}";
      _currentTab = title;
      _tabs[title] = new MultikeyDictionary<int, ReportGridCell>();
      _col = 0;
      _row = 0;
    }

    public void SetCurrentTab(string tabName)
    {
      // Moves the cursor back to (0,0) of that tab without creating it or clearing its cells.
      _currentTab = tabName;
      _row = 0;
      _col = 0;
    }

    public void SetPosition(int row, int column) => (_row, _col) = (row, column);

    private int _row;
    private int _col;
    public int Row => _row;
    public int Column => _col;

    public void Write(object data,
                ReportGridContentType contentType = ReportGridContentType.Default,
                int? numericPrecision = null,
                ReportGridAlignment horizontalAlignment = ReportGridAlignment.Default,
                ReportGridCellStyles cellStyle = ReportGridCellStyles.Default,
                int? fontSize = null,
                ReportGridFontStyles fontStyle = ReportGridFontStyles.Default,
                Color? fontColor = null,
                Color? cellColor = null
      )
    {
      // Stores the cell at the cursor, then steps one column right, so writing at (2,3) leaves the
      // cursor at (2,4).
      _tabs[_currentTab]
        [_row, _col] =
        new ReportGridCell
        {
          Row = _row,
          Column = _col,
          Data = data,
          ContentType = contentType,
          NumericPrecision = numericPrecision,
          HorizontalAlignment = horizontalAlignment,
          CellStyle = cellStyle,
          CellColor = cellColor,
          FontSize = fontSize,
          FontStyle = fontStyle,
          FontColor = fontColor
        };

      NextColumn();
    }

    public void WriteArrayFormula(string formula, int arrayLength)
    {
      // The formula is kept apart from the cells and anchored at the cursor; the cursor then skips
      // the spanned columns, so from column 1 with length 3 the next write lands in column 4.
      _arrayFormulas.Add(new ReportGridArrayFormula()
      {
        Tab = _currentTab,
        Formula = formula,
        Row = _row,
        Column = _col,
        ColumnCount = arrayLength
      });

      NextColumn(arrayLength);
    }

    public void MergeCells(int startRow, int startColumn, int rowCount, int columnCount)
    {
      // Uses the given coordinates rather than the cursor, and leaves the cursor where it is.
      _mergedRegions.Add(new ReportGridMergedRegion()
      {
        Tab = _currentTab,
        Row = startRow,
        Column = startColumn,
        RowCount = rowCount,
        ColumnCount = columnCount
      });
    }

    public void SetFrozenRowColumnCounts(int rowCount = 0, int columnCount = 0) => _frozenRowColumnCounts[_currentTab] = (rowCount, columnCount);
    
    public void NextColumn(int columnCount = 1) => _col += columnCount;
    /// <summary>
    /// Moves down and back to column 0, e.g. (2,5) with two rows gives (4,0).
    /// </summary>
    public void LineFeed(int iNumRows = 1) => (_row, _col) = (_row + iNumRows, 0);
    /// <summary>
    /// There is nothing to flush, since all content stays in memory until WriteTo or Clear.
    /// </summary>
    public void FinishedWriting() { }
  }
}
