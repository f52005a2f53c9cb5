/*
 * Accumulates, across respondents, how often each concept position in choice tasks was chosen, and
 * prints the totals as a fixed-width text table or into a report grid. The constructor fixes the
 * response type, the none handling and the drop options. Each Tally call then walks one
 * respondent's tasks, skips filtered-out ones, strips the rows the options drop, and passes each
 * task to a tally routine picked by the effective none option. Those routines grow and add to
 * shared per-position lists, which Report, ReportToGrid and the array properties read. The readers
 * show whatever has been tallied so far, so they can be called between Tally calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BRASATEC.Analysis.Build.Cbc.Abstractions;
using BRASATEC.Data.Cbc.Abstractions;
using BRASATEC.Extensions.Core;
using BRASATEC.Shared.ReportGrid.Abstractions;

namespace BRASATEC.Analysis.Cbc.BucketCounter;

/// <summary>
/// Holds running totals for one fixed configuration, so the same instance should see every
/// respondent whose counts are to be combined.
/// </summary>
public class CbcBucketCounter
{
    /// <summary>
    /// These settings are fixed at construction, so every Tally call uses the same list
    /// layout.
    /// </summary>
    private CbcChoiceTaskResponseType _responseType;
    /// <summary>
    /// The effective none option that picks the tally routine and report layout. It is forced to
    /// NoNone when DropNoneRows is set, even if the data has a 'None' concept.
    /// </summary>
    private CbcChoiceTaskNoneOption _noneOption;
    /// <summary>
    /// The none option of the data itself, which decides whether tasks hold a 'None' concept to
    /// drop.
    /// </summary>
    private CbcChoiceTaskNoneOption _dataNoneOption;
    /// <summary>
    /// May be null, in which case every task is tallied. Otherwise it is indexed by task position
    /// and must have an entry for each task the respondents hold.
    /// </summary>
    private ICbcChoiceTaskListItemList _taskFilterInfo;
    /// <summary>
    /// Flags that strip None, Best or Worst rows from tasks before tallying; the reports also check
    /// them to choose their layout.
    /// </summary>
    private CbcBuildRespondentOptions _buildOptions;

    /// <summary>
    /// Slot 0 holds 'None' choices and slots 1 to n hold concepts by position. Values are
    /// fractions, because each answered task adds up to 1.0 spread over its concepts.
    /// </summary>
    private List<double> _conceptChosen = new List<double>();
    /// <summary>
    /// Best and Worst counts use the same slot layout as _conceptChosen, but each task adds at most
    /// 1.0 to each list.
    /// </summary>
    private List<double> _conceptChosenBest = new List<double>();
    private List<double> _conceptChosenWorst = new List<double>();
    /// <summary>
    /// The dual response counts are indexed from concept 0, with no 'None' slot. All three lists
    /// are only grown together in TallyDualResponse, so they always have equal lengths.
    /// </summary>
    private List<int> _dualResponseWouldChoose = new List<int>();
    private List<int> _dualResponseWouldNotChoose = new List<int>();
    private List<int> _dualResponseMissing = new List<int>();

    /// <summary>
    /// ToArray returns a new array on each read, so callers can't alter the running totals.
    /// </summary>
    public double[] ConceptChosen { get { return _conceptChosen.ToArray(); } }
    public double[] ConceptChosenBest { get { return _conceptChosenBest.ToArray(); } }
    public double[] ConceptChosenWorst { get { return _conceptChosenWorst.ToArray(); } }
    public int[] DualResponseWouldChoose { get { return _dualResponseWouldChoose.ToArray(); } }
    public int[] DualResponseWouldNotChoose { get { return _dualResponseWouldNotChoose.ToArray(); } }
    public int[] DualResponseMissing { get { return _dualResponseMissing.ToArray(); } }
    /// <summary>
    /// Adds the three dual response lists position by position. It relies on their equal lengths,
    /// and it builds a new array on every read.
    /// </summary>
    public int[] DualResponseTotal
    {
        get
        {
            int[] total = new int[_dualResponseWouldChoose.Count];
            for (int i = 0; i < total.Length; i++)
            {
                total[i] = _dualResponseWouldChoose[i] + _dualResponseWouldNotChoose[i] + _dualResponseMissing[i];
            }
            return total;
        }
    }

    public CbcBucketCounter(CbcChoiceTaskResponseType response, CbcChoiceTaskNoneOption none, ICbcChoiceTaskListItemList taskfilters, CbcBuildRespondentOptions options = CbcBuildRespondentOptions.None)
    {
        _dataNoneOption = none;
        // With DropNoneRows, 'None' concepts are stripped in Tally, so the tally and the report
        // must treat the data as having no 'None'. _dataNoneOption keeps the original value for
        // that stripping check.
        if (options.HasFlag(CbcBuildRespondentOptions.DropNoneRows))
        {
            none = CbcChoiceTaskNoneOption.NoNone;
        }

        _responseType = response;
        _noneOption = none;
        _taskFilterInfo = taskfilters;
        _buildOptions = options;
    }

    /// <summary>
    /// Adds one respondent's tasks to the running totals. The lists grow to fit the largest task
    /// seen, so tasks with different concept counts share low slots.
    /// </summary>
    public void Tally(CbcRespondent resp)
    {
        for (int i = 0; i < resp.TaskCount; i++)
        {
            // When the filter is null, the comparison is null == false, which is false, so the
            // task is kept.
            if (_taskFilterInfo?[i].IncludeTask == false) continue;

            CbcChoiceTask task = resp.Tasks[i];

            // Stripping only happens when the data actually has a 'None' concept. The result
            // replaces the local task only, not the entry in resp.Tasks.
            if (_dataNoneOption != CbcChoiceTaskNoneOption.NoNone &&
                _buildOptions.HasFlag(CbcBuildRespondentOptions.DropNoneRows))
            {
                task = task.CopyWithoutNone();
            }
            // Worst and Best rows can only be dropped from BestWorst tasks. Both drops may apply
            // to the same task, one after the other.
            if (_responseType == CbcChoiceTaskResponseType.BestWorst &&
                _buildOptions.HasFlag(CbcBuildRespondentOptions.DropWorstRows))
            {
                task = task.CopyWithoutWorst();
            }
            if (_responseType == CbcChoiceTaskResponseType.BestWorst &&
                _buildOptions.HasFlag(CbcBuildRespondentOptions.DropBestRows))
            {
                task = task.CopyWithoutBest();
            }

            // The switch uses the effective option, so with DropNoneRows a task goes to
            // TallyNoNone after its 'None' has been stripped.
            switch (_noneOption)
            {
                case CbcChoiceTaskNoneOption.NoNone:
                    TallyNoNone(task);
                    break;
                case CbcChoiceTaskNoneOption.None:
                    TallyNone(task);
                    break;
                case CbcChoiceTaskNoneOption.DualResponse:
                    TallyDualResponse(task);
                    break;
            }
        }
    }

    /// <summary>
    /// Produces one of three text tables: dual response counts, Best/Worst counts with percentages,
    /// or plain counts with percentages. Concept rows come first and the NONE row is printed last.
    /// </summary>
    public string Report
    {
        get
        {
            //   The following uses extensively AppendLine(String, Object[]) which does string.Format()
            //   The 'String' is the format specification, and the 'Object[]' are the arguments
            //   All spacing is specified using the format specification.

            StringBuilder sb = new StringBuilder();

            // The dual response table prints raw counts per concept, numbered from 1, with no
            // percentages.
            if (_noneOption == CbcChoiceTaskNoneOption.DualResponse &&
                !_buildOptions.HasFlag(CbcBuildRespondentOptions.DropNoneRows))
            {
                sb.AppendLine("Total number of dual response choices in each response category:\n" +
                              "Concept      '" + "Would Choose' '" +
                              "Would Not Choose'       '" +
                              "Missing'           Total");

                sb.AppendLine("------------------------------------------------------------------------");
                for (int i = 0; i < DualResponseTotal.Length; i++)
                {
                    sb.AppendLine("{0,8} {1,15} {2,15} {3,15} {4,15}", i + 1, _dualResponseWouldChoose[i], _dualResponseWouldNotChoose[i], _dualResponseMissing[i], DualResponseTotal[i]);
                }
            }
            else if (_responseType == CbcChoiceTaskResponseType.BestWorst)
            {
                // Adding double.Epsilon keeps the division defined when nothing was tallied: 0 /
                // (0 + ε) gives 0 rather than NaN. Any nonzero sum such as 3.0 stays 3.0.
                double sumCCB = _conceptChosenBest.Sum() + double.Epsilon;
                double sumCCW = _conceptChosenWorst.Sum() + double.Epsilon;

                sb.AppendLine("Total number of choices in each response category:");

                sb.AppendLine("Concept     Number  Percent   Number  Percent");
                sb.AppendLine("                 Best             Worst");
                sb.AppendLine("-----------------------------------------------------");

                // With DropBestRows set, the Best columns print 0.0. The Worst columns take their
                // values and percentages from _conceptChosenBest, since that list is the one the
                // tallied rows filled.
                if (_buildOptions.HasFlag(CbcBuildRespondentOptions.DropBestRows))
                {
                    for (int i = 1; i < _conceptChosenBest.Count; i++)
                    {
                        sb.AppendLine("{0,9}{1,9:F1}{2,8:F2}%{3,9:F1}{4,8:F2}%", i, 0.0, 0.0, _conceptChosenBest[i], _conceptChosenBest[i] / sumCCB * 100.0);
                    }

                    // Slot 0 is printed as NONE only when 'None' was kept and tallied into slot 0.
                    // In the NoNone layout, slot 0 is always 0 and is never printed.
                    if (!_buildOptions.HasFlag(CbcBuildRespondentOptions.DropNoneRows) &&
                        _noneOption == CbcChoiceTaskNoneOption.None)
                    {
                        sb.AppendLine("     NONE{0,9:F1}{1,8:F2}%{2,9:F1}{3,8:F2}%", 0.0, 0.0, _conceptChosenBest[0], _conceptChosenBest[0] / sumCCB * 100.0);
                    }
                }
                else
                {
                    for (int i = 1; i < _conceptChosenBest.Count; i++)
                    {
                        sb.AppendLine("{0,9}{1,9:F1}{2,8:F2}%{3,9:F1}{4,8:F2}%", i, _conceptChosenBest[i], _conceptChosenBest[i] / sumCCB * 100.0, _conceptChosenWorst[i], _conceptChosenWorst[i] / sumCCW * 100.0);
                    }

                    if (!_buildOptions.HasFlag(CbcBuildRespondentOptions.DropNoneRows) &&
                        _noneOption == CbcChoiceTaskNoneOption.None)
                    {
                        sb.AppendLine("     NONE{0,9:F1}{1,8:F2}%{2,9:F1}{3,8:F2}%", _conceptChosenBest[0], _conceptChosenBest[0] / sumCCB * 100.0, _conceptChosenWorst[0], _conceptChosenWorst[0] / sumCCW * 100.0);
                    }
                }
            }
            else
            {
                // Percentages are each slot's share of all tallied weight. For example, slots 1 to
                // 3 holding 2.0, 1.0 and 1.0 print 50.00%, 25.00% and 25.00%.
                double sumCC = _conceptChosen.Sum() + double.Epsilon;

                sb.AppendLine("Total number of choices in each response category:");

                sb.AppendLine("Concept     Number  Percent");
                sb.AppendLine("-----------------------------------------------------");

                // The loop starts at 1 because slot 0 is reserved for 'None' and is printed
                // separately after the concepts.
                for (int i = 1; i < _conceptChosen.Count; i++)
                {
                    sb.AppendLine("{0,9}{1,9:F1}{2,8:F2}%", i, _conceptChosen[i], _conceptChosen[i] / sumCC * 100.0);
                }

                if (!_buildOptions.HasFlag(CbcBuildRespondentOptions.DropNoneRows) &&
                    _noneOption == CbcChoiceTaskNoneOption.None)
                {
                    sb.AppendLine("     NONE{0,9:F1}{1,8:F2}%", _conceptChosen[0], _conceptChosen[0] / sumCC * 100.0);
                }
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// Writes the same three layouts as Report, cell by cell with centred cells. Numbers are passed
    /// unformatted, so any rounding is left to the grid.
    /// </summary>
    public void ReportToGrid(IReportGrid grid)
    {
        if (_noneOption == CbcChoiceTaskNoneOption.DualResponse &&
            !_buildOptions.HasFlag(CbcBuildRespondentOptions.DropNoneRows))
        {
            grid.Write("Total number of dual response choices in each response category:");
            grid.LineFeed();
            grid.Write("Concept", cellStyle: ReportGridCellStyles.BoldHeader, alignment: ReportGridAlignment.Center);
            grid.Write("'Would Choose'", cellStyle: ReportGridCellStyles.BoldHeader, alignment: ReportGridAlignment.Center);
            grid.Write("'Would Not Choose'", cellStyle: ReportGridCellStyles.BoldHeader, alignment: ReportGridAlignment.Center);
            grid.Write("'Missing'", cellStyle: ReportGridCellStyles.BoldHeader, alignment: ReportGridAlignment.Center);
            grid.Write("Total", cellStyle: ReportGridCellStyles.BoldHeader, alignment: ReportGridAlignment.Center);
            grid.LineFeed();

            for (int i = 0; i < DualResponseTotal.Length; i++)
            {
                grid.Write(i + 1, alignment: ReportGridAlignment.Center);
                grid.Write(_dualResponseWouldChoose[i], alignment: ReportGridAlignment.Center);
                grid.Write(_dualResponseWouldNotChoose[i], alignment: ReportGridAlignment.Center);
                grid.Write(_dualResponseMissing[i], alignment: ReportGridAlignment.Center);
                grid.Write(DualResponseTotal[i], alignment: ReportGridAlignment.Center);
                grid.LineFeed();
            }
        }
        else if (_responseType == CbcChoiceTaskResponseType.BestWorst)
        {
            // The same epsilon guard as in Report, so an empty tally writes 0 instead of NaN.
            double sumCCB = _conceptChosenBest.Sum() + double.Epsilon;
            double sumCCW = _conceptChosenWorst.Sum() + double.Epsilon;

            grid.Write("Total number of choices in each response category:");
            grid.LineFeed();

            grid.Write("Concept", cellStyle: ReportGridCellStyles.BoldHeader, alignment: ReportGridAlignment.Center);
            grid.Write("Number Best", cellStyle: ReportGridCellStyles.BoldHeader, alignment: ReportGridAlignment.Center);
            grid.Write("Percent Best", cellStyle: ReportGridCellStyles.BoldHeader, alignment: ReportGridAlignment.Center);
            grid.Write("Number Worst", cellStyle: ReportGridCellStyles.BoldHeader, alignment: ReportGridAlignment.Center);
            grid.Write("Percent Worst", cellStyle: ReportGridCellStyles.BoldHeader, alignment: ReportGridAlignment.Center);
            grid.LineFeed();

            // It mirrors the text layout: zeros in the Best columns, and _conceptChosenBest values
            // under Worst.
            if (_buildOptions.HasFlag(CbcBuildRespondentOptions.DropBestRows))
            {
                for (int i = 1; i < _conceptChosenBest.Count; i++)
                {
                    grid.Write(i, alignment: ReportGridAlignment.Center);
                    grid.Write(0.0, alignment: ReportGridAlignment.Center);
                    grid.Write(0.0, alignment: ReportGridAlignment.Center);
                    grid.Write(_conceptChosenBest[i], alignment: ReportGridAlignment.Center);
                    grid.Write(_conceptChosenBest[i] / sumCCB * 100.0, alignment: ReportGridAlignment.Center);
                    grid.LineFeed();
                }

                if (!_buildOptions.HasFlag(CbcBuildRespondentOptions.DropNoneRows) &&
                    _noneOption == CbcChoiceTaskNoneOption.None)
                {
                    grid.Write("NONE", alignment: ReportGridAlignment.Center);
                    grid.Write(0.0, alignment: ReportGridAlignment.Center);
                    grid.Write(0.0, alignment: ReportGridAlignment.Center);
                    grid.Write(_conceptChosenBest[0], alignment: ReportGridAlignment.Center);
                    grid.Write(_conceptChosenBest[0] / sumCCB * 100.0, alignment: ReportGridAlignment.Center);
                    grid.LineFeed();
                }
            }
            else
            {
                for (int i = 1; i < _conceptChosenBest.Count; i++)
                {
                    grid.Write(i, alignment: ReportGridAlignment.Center);
                    grid.Write(_conceptChosenBest[i], alignment: ReportGridAlignment.Center);
                    grid.Write(_conceptChosenBest[i] / sumCCB * 100.0, alignment: ReportGridAlignment.Center);
                    grid.Write(_conceptChosenWorst[i], alignment: ReportGridAlignment.Center);
                    grid.Write(_conceptChosenWorst[i] / sumCCW * 100.0, alignment: ReportGridAlignment.Center);
                    grid.LineFeed();
                }

                if (!_buildOptions.HasFlag(CbcBuildRespondentOptions.DropNoneRows) &&
                    _noneOption == CbcChoiceTaskNoneOption.None)
                {
                    grid.Write("NONE", alignment: ReportGridAlignment.Center);
                    grid.Write(_conceptChosenBest[0], alignment: ReportGridAlignment.Center);
                    grid.Write(_conceptChosenBest[0] / sumCCB * 100.0, alignment: ReportGridAlignment.Center);
                    grid.Write(_conceptChosenWorst[0], alignment: ReportGridAlignment.Center);
                    grid.Write(_conceptChosenWorst[0] / sumCCW * 100.0, alignment: ReportGridAlignment.Center);
                    grid.LineFeed();
                }
            }
        }
        else
        {
            double sumCC = _conceptChosen.Sum() + double.Epsilon;

            grid.Write("Total number of choices in each response category:");
            grid.LineFeed();

            grid.Write("Concept", cellStyle: ReportGridCellStyles.BoldHeader, alignment: ReportGridAlignment.Center);
            grid.Write("Number", cellStyle: ReportGridCellStyles.BoldHeader, alignment: ReportGridAlignment.Center);
            grid.Write("Percent", cellStyle: ReportGridCellStyles.BoldHeader, alignment: ReportGridAlignment.Center);
            grid.LineFeed();

            for (int i = 1; i < _conceptChosen.Count; i++)
            {
                grid.Write(i, alignment: ReportGridAlignment.Center);
                grid.Write(_conceptChosen[i], alignment: ReportGridAlignment.Center);
                grid.Write(_conceptChosen[i] / sumCC * 100.0, alignment: ReportGridAlignment.Center);
                grid.LineFeed();
            }

            if (!_buildOptions.HasFlag(CbcBuildRespondentOptions.DropNoneRows) &&
                _noneOption == CbcChoiceTaskNoneOption.None)
            {
                grid.Write("NONE", alignment: ReportGridAlignment.Center);
                grid.Write(_conceptChosen[0], alignment: ReportGridAlignment.Center);
                grid.Write(_conceptChosen[0] / sumCC * 100.0, alignment: ReportGridAlignment.Center);
                grid.LineFeed();
            }
        }
    }

    /// <summary>
    /// Answered tasks are normalised so that each adds a total of 1.0. Unanswered tasks add nothing
    /// and do not grow the list.
    /// </summary>
    private void TallyNoNone(CbcChoiceTask task)
    {
        if (_responseType == CbcChoiceTaskResponseType.BestWorst)
        {
            TallyBestWorst(task);
            return;
        }

        if (!task.HasResponse)
        {
            return;
        }

        int length = task.NumConcepts;

        ExtendLength(ref _conceptChosen, length + 1);

        // Dividing by the sum lets graded answers share the task's weight. For example, responses
        // [2, 1, 1] add 0.5, 0.25 and 0.25 to slots 1 to 3.
        double sum = task.Responses.Sum();

        // An all-zero response adds nothing here, but the list has already been grown to length +
        // 1.
        if (sum != 0.0)
        {
            for (int i = 0; i < length; i++)
            {
                // Because there are no 'none' choices,
                // slot 0 stays unused: increment
                // _conceptChosen[1] by Responses[0] / sum,
                // ... _conceptChosen[n] by Responses[n-1] / sum
                _conceptChosen[i + 1] += task.Responses[i] / sum;
            }
        }
    }

    /// <summary>
    /// Like TallyNoNone, except that a task's 'None' concept is pulled out into slot 0 and the
    /// remaining concepts shift down to fill its place.
    /// </summary>
    private void TallyNone(CbcChoiceTask task)
    {
        if (_responseType == CbcChoiceTaskResponseType.BestWorst)
        {
            TallyBestWorst(task);
            return;
        }

        if (!task.HasResponse)
        {
            return;
        }

        int length = task.NumConcepts;

        // When one of the n concepts is 'None' it goes to slot 0, so the other n - 1 concepts fill
        // slots 1 to n - 1. With 4 concepts including 'None', slots 0 to 3 are used. A task
        // without 'None' fills slots 1 to n.
        ExtendLength(ref _conceptChosen, task.NoneConceptIndex > -1 ? length : length + 1);

        double sum = task.Responses.Sum();

        if (sum != 0.0)
        {
            // The pre-increment sends the first non-None concept to slot 1. For example, with 4
            // concepts, None at index 2 and responses [0, 0, 0, 1], indexes 0, 1 and 3 go to slots
            // 1, 2 and 3, so slot 3 gains 1.0.
            int index = 0;
            for (int i = 0; i < length; i++)
            {
                if (i != task.NoneConceptIndex)
                {
                    _conceptChosen[++index] += (task.Responses[i] / sum);
                }
                
            }

            // NoneConceptIndex is -1 when the task has no 'None'. In that case no index is
            // skipped, every concept goes to slots 1 to n, and slot 0 is untouched.
            if (task.NoneConceptIndex > -1)
            {
                // If the task contained 'None' increment
                // the 'None' value by it's ratio of 1 to it's sum.
                _conceptChosen[0] += (task.Responses[task.NoneConceptIndex] / sum);
            }
        }
    }

    /// <summary>
    /// Counts whole choices per concept, split by the follow-up answer. Tasks without a response
    /// are not skipped, and nothing is normalised.
    /// </summary>
    private void TallyDualResponse(CbcChoiceTask task)
    {
        // There is no return here, so a BestWorst task also fills the Best/Worst lists (through
        // the no-None branch of TallyBestWorst) before the dual counts below.
        if (_responseType == CbcChoiceTaskResponseType.BestWorst)
        {
            TallyBestWorst(task);
        }

        int length = task.NumConcepts;

        ExtendLength(ref _dualResponseWouldChoose, length);
        ExtendLength(ref _dualResponseWouldNotChoose, length);
        ExtendLength(ref _dualResponseMissing, length);

        // Only responses exactly equal to 1 are counted. A choice value that matches none of the
        // three cases adds nothing, though the lists have already been grown.
        switch (task.DualResponseChoice)
        {
            case CbcDualNoneResponse.WouldChoose:
                for (int i = 0; i < length; i++)
                {
                    // For example, responses [0, 1, 0] with WouldNotChoose add 1 to
                    // _dualResponseWouldNotChoose[1].
                    if (task.Responses[i] == 1)
                    {
                        _dualResponseWouldChoose[i] += 1;
                    }
                }
                break;

            case CbcDualNoneResponse.WouldNotChoose:
                for (int i = 0; i < length; i++)
                {
                    if (task.Responses[i] == 1)
                    {
                        _dualResponseWouldNotChoose[i] += 1;
                    }
                }
                break;

            case CbcDualNoneResponse.Missing:
                for (int i = 0; i < length; i++)
                {
                    if (task.Responses[i] == 1)
                    {
                        _dualResponseMissing[i] += 1;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// The first response equal to 1.0 counts as Best and the first equal to -1.0 counts as Worst.
    /// Each task therefore adds at most 1.0 to each list, and other values are ignored.
    /// </summary>
    private void TallyBestWorst(CbcChoiceTask task)
    {
        if (_noneOption == CbcChoiceTaskNoneOption.None)
        {
            // When the task has no 'None', noneIndex is set to length, so every index is below it
            // and maps to index + 1.
            int length = task.NumConcepts;

            // When the task has a 'None' concept, its choice goes to slot 0 and other concepts close
            // the gap it leaves, as in TallyNone. Without 'None' they go to their position + 1.
            int noneIndex = task.NoneConceptIndex > -1 ? task.NoneConceptIndex : length;
            // The size is length when a 'None' takes slot 0 and the rest fill 1 to length - 1, or
            // length + 1 when slots 1 to length are all needed.
            ExtendLength(ref _conceptChosenBest, noneIndex < length ? length : length + 1);

            // IndexOf returns -1 when no response is 1.0, and that task then adds nothing to Best.
            int indexBest = task.Responses.IndexOf(r => r == 1.0);

            if(indexBest != -1)
            {
                if (indexBest == task.NoneConceptIndex)
                {
                    _conceptChosenBest[0] += 1.0;
                }
                else
                {
                    // Indexes before the 'None' move up by one and indexes after it keep their
                    // value. For example, with 4 concepts and None at 1, Best at index 0 goes to
                    // slot 1 and Best at index 3 goes to slot 3.
                    _conceptChosenBest[indexBest < noneIndex ? indexBest + 1 : indexBest] += 1.0;
                }
            }

            ExtendLength(ref _conceptChosenWorst, noneIndex < length ? length : length + 1);

            int indexWorst = task.Responses.IndexOf(r => r == -1.0);

            if (indexWorst != -1)
            {
                if (indexWorst == task.NoneConceptIndex)
                {
                    _conceptChosenWorst[0] += 1.0;
                }
                else
                {
                    _conceptChosenWorst[indexWorst < noneIndex ? indexWorst + 1 : indexWorst] += 1.0;
                }
            }
        }
        else
        {
            // This branch serves NoNone and DualResponse. Slot 0 stays unused and concept i goes
            // to slot i + 1.
            int length = task.NumConcepts;

            ExtendLength(ref _conceptChosenBest, length + 1);

            int indexBest = task.Responses.IndexOf(r => r == 1.0);

            if (indexBest != -1)
            {
                _conceptChosenBest[indexBest + 1] += 1.0;
            }

            ExtendLength(ref _conceptChosenWorst, length + 1);

            int indexWorst = task.Responses.IndexOf(r => r == -1.0);

            if (indexWorst != -1)
            {
                _conceptChosenWorst[indexWorst + 1] += 1.0;
            }
        }
    }

    /// <summary>
    /// The list only grows and never shrinks. A call with a shorter length does nothing, and any
    /// padding is zero so existing totals are kept.
    /// </summary>
    private void ExtendLength(ref List<double> lst, int length)
    {
        // Pad the list with doubles until a certain length.
        while (lst.Count < length)
        {
            lst.Add(0.0);
        }
    }

    /// <summary>
    /// The int version used by the dual response lists; it works the same way as the double
    /// version, with 0 as padding.
    /// </summary>
    private void ExtendLength(ref List<int> lst, int length)
    {
        // Pad the list with zeros until a certain length.
        while (lst.Count < length)
        {
            lst.Add(0);
        }
    }

}
