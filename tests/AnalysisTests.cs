/*
 * Unit tests for the CBC bucket counter, the HB covariance and sampling code, the respondent lists
 * and the progress adapters. The bucket-counter tests feed choice files or hand-built respondents
 * into CbcBucketCounter. They check its text report against Row-formatted lines and its grid
 * output through CellRecorder, which keys each written cell by row and column. The HB tests check
 * the prior and drawn covariance matrices for symmetry and positive definiteness, and they check
 * sample moments of the Gaussian sampler. The progress tests drive each adapter in one direction
 * and record the calls it makes on the other side.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Threading;
using BRASATEC.Analysis.Cbc.BucketCounter;
using BRASATEC.Analysis.Build.Cbc.Abstractions;
using BRASATEC.Analysis.Legacy.RespondentList;
using BRASATEC.Analysis.LegacyHb;
using BRASATEC.Analysis.Mathematics.Core.StatisticalDistributions;
using BRASATEC.Analysis.Mathematics.Core.Statistics;
using BRASATEC.Data.Cbc.Abstractions;
using BRASATEC.Data.Conjoint.Attributes.Abstractions;
using BRASATEC.Data.Conjoint.Attributes.Core;
using BRASATEC.Data.Conjoint.Attributes.Core.Extensions;
using BRASATEC.Data.VariableCoding.Abstractions;
using BRASATEC.Desktop.Legacy.Progress;
using BRASATEC.Files.Readers.Cbc.LegacyCho;
using BRASATEC.Shared.Progress.Abstractions;
using BRASATEC.Shared.ReportGrid.Abstractions;
using BRASATEC.Shared.ReportGrid.Core;
using BRASATEC.Shared.SpecializedCollections;
using Xunit;

namespace BRASATEC.Tests
{
    public class BucketCounterTests
    {
        // Respondent 7 picks the none concept, then concept 1; respondent 8 picks concept 2.
        private const string ImplicitNone = "7 0 2 2 1\n2 1\n1 2\n2 1\n3 10\n2 1\n1 1\n2 2\n1 4\n" +
                                            "8 0 2 1 1\n2 1\n1 1\n2 2\n2 5\n";

        // One respondent: concept 2 with "would buy", then concept 1 with "would not buy".
        private const string Dual = "8 0 2 2 2\n2 1\n1 2\n2 1\n2 10 0 6\n2 1\n1 1\n2 2\n1 4 1 3\n";

        /// <summary>
        /// Writes the choice text to a temporary .cho file and tallies every respondent in it into
        /// a new counter. The counter's none option comes from the file itself.
        /// </summary>
        private static CbcBucketCounter Count(string cho, CbcChoiceTaskResponseType type, CbcBuildRespondentOptions options = CbcBuildRespondentOptions.None)
        {
            using (var folder = new TempFolder())
            using (var reader = LegacyChoiceFileReader.Open(folder.Write("study.cho", cho)))
            {
                var counter = new CbcBucketCounter(type, LegacyChoiceFileReader.GetQuickNoneOption(folder.File("study.cho")), null, options);
                for (var resp = reader.ReadNextRespondent(); resp != null; resp = reader.ReadNextRespondent())
                {
                    counter.Tally(resp);
                }
                return counter;
            }
        }

        /// <summary>
        /// Formats a report line: the concept right-aligned in 9 characters, then alternating count
        /// (9 wide, one decimal) and percentage (8 wide, two decimals, plus "%"). For example,
        /// Row(1, 1, 50) gives "        1      1.0   50.00%".
        /// </summary>
        private static string Row(object concept, params double[] values) =>
            string.Format("{0,9}", concept) + string.Concat(values.Select((v, i) => i % 2 == 0 ? string.Format("{0,9:F1}", v) : string.Format("{0,8:F2}%", v)));

        /// <summary>
        /// The cells a report grid is given, by (row, column), replayed from a ReportGridData.
        /// </summary>
        private static Dictionary<(int, int), object> Grid(CbcBucketCounter counter)
        {
            // The counter writes into ReportGridData, which is then replayed into CellRecorder to
            // get the cell positions.
            var data = new ReportGridData();
            data.BeginWriting(true, "Counts");
            counter.ReportToGrid(data);
            var cells = new CellRecorder();
            data.WriteTo(cells, "Counts");
            return cells.Cells;
        }

        [Fact]
        public void TalliesAChoiceFileIntoTheReportAndTheGrid()
        {
            var counter = Count(ImplicitNone, CbcChoiceTaskResponseType.Choice);

            // Three picks in all: concept 1, concept 2 and none, one each.
            Assert.Equal(new[] { 1.0, 1.0, 1.0 }, counter.ConceptChosen);
            var report = counter.Report;
            // Each pick is 1 of the 3 choices, so each shows as 33.33%.
            Assert.Contains(Row(1, 1, 100 / 3.0), report);
            Assert.Contains(Row(2, 1, 100 / 3.0), report);
            Assert.Contains(Row("NONE", 1, 100 / 3.0), report);

            var grid = Grid(counter);
            Assert.Equal("Number", grid[(1, 1)]);
            // Row 3 holds concept 2, with its number as an int and its count as a double.
            Assert.Equal(new object[] { 2, 1.0 }, new[] { grid[(3, 0)], grid[(3, 1)] });
            Assert.Equal(100 / 3.0, (double)grid[(3, 2)], 9);
            Assert.Equal("NONE", grid[(4, 0)]);
        }

        [Fact]
        public void DroppingNoneRowsLeavesTheNoneChoicesOut()
        {
            var counter = Count(ImplicitNone, CbcChoiceTaskResponseType.Choice, CbcBuildRespondentOptions.DropNoneRows);

            var report = counter.Report;
            // With the none pick dropped, only two choices remain, so each concept has 50%.
            Assert.Contains(Row(1, 1, 50), report);
            Assert.Contains(Row(2, 1, 50), report);
            Assert.DoesNotContain("NONE", report);
            // There is no third numbered row either, so the none pick is not moved to a concept
            // row.
            Assert.DoesNotContain(string.Format("{0,9}", 3), report);
        }

        [Fact]
        public void BestWorstDataCountsBothPicks()
        {
            var resp = new CbcRespondent { ID = "1" };
            // In each task, 1 marks the best concept and -1 the worst. Concept 2 is worst in the
            // first task and best in the second.
            foreach (var responses in new[] { new[] { 1.0, -1, 0 }, new[] { 0, 1.0, -1 } })
            {
                resp.AddTask(new CbcChoiceTask { Concepts = new[] { new[] { 1.0 }, new[] { 2.0 }, new[] { 3.0 } }, Responses = responses });
            }
            var counter = new CbcBucketCounter(CbcChoiceTaskResponseType.BestWorst, CbcChoiceTaskNoneOption.NoNone, null);
            counter.Tally(resp);

            // Concept 2 gets one best pick and one worst pick, each 1 of 2 tasks, so 50%.
            Assert.Contains(Row(2, 1, 50, 1, 50), counter.Report);
            var grid = Grid(counter);
            Assert.Equal("Number Worst", grid[(1, 3)]);
            // Grid columns are concept, best count, best percent and worst count. Concept 1 was
            // best once, and concept 3 was worst once.
            Assert.Equal(new object[] { 1, 1.0, 0.0 }, new[] { grid[(2, 0)], grid[(2, 1)], grid[(2, 3)] });
            Assert.Equal(new object[] { 3, 0.0, 1.0 }, new[] { grid[(4, 0)], grid[(4, 1)], grid[(4, 3)] });
        }

        [Fact]
        public void NoneStudyTasksCloseTheGapOfTheNoneConceptOrHaveNone()
        {
            // A none study's task without a none concept fills slots 1..n.
            var choice = new CbcRespondent { ID = "1" };
            choice.AddTask(new CbcChoiceTask { Concepts = new[] { new[] { 1.0 }, new[] { 2.0 } }, Responses = new[] { 0, 1.0 } });
            var counter = new CbcBucketCounter(CbcChoiceTaskResponseType.Choice, CbcChoiceTaskNoneOption.None, null);
            counter.Tally(choice);
            // The choice of concept 2 lands in slot 2, and slot 0 stays empty.
            Assert.Equal(new[] { 0, 0, 1.0 }, counter.ConceptChosen);

            // With none first, the best and worst of concepts 2 and 3 go to slots 1 and 2, as in
            // the choice counts.
            var bestWorst = new CbcRespondent { ID = "2" };
            bestWorst.AddTask(new CbcChoiceTask { Concepts = new[] { new[] { 0.0 }, new[] { 1.0 }, new[] { 2.0 } }, Responses = new[] { 0, 1.0, -1 }, NoneConceptIndex = 0 });
            counter = new CbcBucketCounter(CbcChoiceTaskResponseType.BestWorst, CbcChoiceTaskNoneOption.None, null);
            counter.Tally(bestWorst);
            Assert.Equal(new[] { 0, 1.0, 0 }, counter.ConceptChosenBest);
            Assert.Equal(new[] { 0, 0, 1.0 }, counter.ConceptChosenWorst);
        }

        [Fact]
        public void DualResponseDataCountsEachFollowUpAnswer()
        {
            var counter = Count(Dual, CbcChoiceTaskResponseType.Choice);

            // Dual-response data adds follow-up columns to the report and the grid.
            Assert.Contains("'Would Not Choose'", counter.Report);
            var grid = Grid(counter);
            Assert.Equal("'Would Choose'", grid[(1, 1)]);
            // Row 2 is concept 1 and row 3 is concept 2, each followed by its counts across
            // columns 1 to 4.
            Assert.Equal(new object[] { 1, 0, 1, 0, 1 }, Enumerable.Range(0, 5).Select(c => grid[(2, c)]));
            Assert.Equal(new object[] { 2, 1, 0, 0, 1 }, Enumerable.Range(0, 5).Select(c => grid[(3, c)]));
        }

        /// <summary>
        /// Stands in for a report grid and stores each written value under its (row, column)
        /// position. Only the calls that move the position or write data are recorded.
        /// </summary>
        private class CellRecorder : IReportGrid
        {
            private int _row, _column;

            public Dictionary<(int, int), object> Cells { get; } = new Dictionary<(int, int), object>();

            public void AddTab(string title = "") => (_row, _column) = (0, 0);

            public void SetPosition(int row, int column) => (_row, _column) = (row, column);

            public void Write(object data, ReportGridContentType contentType, int? numericPrecision, ReportGridAlignment alignment,
                ReportGridCellStyles cellStyle, int? fontSize, ReportGridFontStyles fontStyle, Color? fontColor, Color? cellColor) =>
                Cells[(_row, _column++)] = data;

            public void WriteArrayFormula(string formula, int arrayLength) { }

            public void MergeCells(int startRow, int startColumn, int rowCount, int columnCount) { }

            public void SetFrozenRowColumnCounts(int rowCount = 0, int columnCount = 0) { }

            /// <summary>
            /// Moves down by the given number of rows and back to column 0.
            /// </summary>
            public void LineFeed(int iNumRows = 1) => (_row, _column) = (_row + iNumRows, 0);
        }
    }

    /// <summary>
    /// Tests for the HB prior and drawn covariances and for the Gaussian sampler.
    /// </summary>
    public class HbTests
    {
        // A 3-level part-worth attribute, a continuous one and a linear one; the first two interact.
        private static readonly IAttributeModel Model = new AttributeModel(new[] { 3, 0, 4 }, null, null, null, null,
            new[] { AttributeCodingMethod.PartWorth, AttributeCodingMethod.Continuous, AttributeCodingMethod.Linear },
            new[] { new AttributeInteraction(0, 1) });

        /// <summary>
        /// Checks that the matrix is square and symmetric to 9 decimal places. Positive
        /// definiteness is left to LinearAlgebra.Cholesky, whose result is not looked at.
        /// </summary>
        private static void AssertSymmetricPositiveDefinite(double[][] m)
        {
            for (var i = 0; i < m.Length; i++)
            {
                Assert.Equal(m.Length, m[i].Length);
                for (var j = 0; j < i; j++)
                {
                    Assert.Equal(m[i][j], m[j][i], 9);
                }
            }
            LinearAlgebra.Cholesky(m);
        }

        [Fact]
        public void EffectsPriorHasARowForEveryCodedParameter()
        {
            var prior = PriorCovarianceMatrix.Effects(2.0, Model, true);

            // Effects coding gives 2 parameters for the 3-level part-worth, 1 each for the
            // continuous and linear attributes, 2 × 1 = 2 for their interaction and 1 for none, so
            // 7.
            Assert.Equal(7, Model.GetCodedParameterCount(VariableCodingMethod.Effects, includeNone: true));
            Assert.Equal(7, prior.Length);
            AssertSymmetricPositiveDefinite(prior);
            // The last diagonal entry equals the 2.0 passed in.
            Assert.Equal(2.0, prior[6][6]);
        }

        /// <summary>
        /// Fills 30 respondents' betas with normal draws where parameter p is scaled by p + 1. It
        /// then draws one covariance matrix from them, using a zero mean vector and the effects
        /// prior.
        /// </summary>
        private static double[][] DrawCovariances(int seed)
        {
            const int respondents = 30, parameters = 7;
            var sampler = new ZigguratGaussianSampler(seed);
            using (var betas = CurrentBetasFactory.Create(respondents, 1, parameters))
            {
                for (var r = 0; r < respondents; r++)
                {
                    betas.Set(r, 0, new[] { 1.0 }, Enumerable.Range(0, parameters).Select(p => sampler.DrawNormal() * (p + 1)).ToArray());
                }
                var covariances = new CovarianceMatrix();
                covariances.Initialize(parameters, 1, respondents, sampler, betas, PriorCovarianceMatrix.Effects(1.0, Model, true));
                covariances.DrawCovariances(new[] { new double[parameters] });
                return covariances.Covariances;
            }
        }

        [Fact]
        public void CovarianceDrawsAreSymmetricPositiveDefiniteAndRepeatWithTheSeed()
        {
            var draw = DrawCovariances(11);

            AssertSymmetricPositiveDefinite(draw);
            // The same seed must give the same matrix, and another seed a different one.
            Assert.Equal(draw, DrawCovariances(11));
            Assert.NotEqual(draw, DrawCovariances(12));
        }

        [Fact]
        public void NormalVectorsHaveTheCholeskyCovariance()
        {
            var sampler = new ZigguratGaussianSampler(5);
            // With lower-triangular L = [[2, 0], [1, 1]], x = 2·z1 and y = z1 + z2. The covariance
            // L·Lᵀ is then [[4, 2], [2, 2]].
            var chol = new[] { new[] { 2.0, 0 }, new[] { 1.0, 1 } };
            const int n = 50000;
            double[] v = null;
            double sx = 0, sxx = 0, sxy = 0, syy = 0, x4 = 0, u = 0;
            for (var i = 0; i < n; i++)
            {
                sampler.DrawNormalVector(chol, ref v);
                sx += v[0];
                sxx += v[0] * v[0];
                sxy += v[0] * v[1];
                syy += v[1] * v[1];
                // x / 2 is standard normal, whose fourth moment is 3.
                x4 += Math.Pow(v[0] / 2, 4);
                var uniform = sampler.DrawUniform();
                // Uniform draws must stay strictly inside (0, 1).
                Assert.InRange(uniform, double.Epsilon, 1 - double.Epsilon);
                u += uniform;
            }

            Assert.Equal(0, sx / n, 1);
            Assert.Equal(4, sxx / n, 1);
            Assert.Equal(2, sxy / n, 1);
            Assert.Equal(2, syy / n, 1);
            Assert.Equal(3, x4 / n, 1);
            Assert.Equal(0.5, u / n, 2);
        }
    }

    public class CollectionTests
    {
        /// <summary>
        /// Test record stored as an int count followed by that many doubles, so 4 + 8·n bytes.
        /// </summary>
        private class Record : IMemoryMappedFileSerialization, ISupportMemoryMappedFileSerialization
        {
            public double[] Values { get; set; } = new double[0];

            public int GetSerializedSize() => 4 + 8 * Values.Length;

            long ISupportMemoryMappedFileSerialization.GetSerializedSize() => GetSerializedSize();

            public void Serialize(BinaryWriter writer)
            {
                writer.Write(Values.Length);
                Array.ForEach(Values, writer.Write);
            }

            public long Deserialize(MemoryMappedViewAccessor va)
            {
                // Reads the count at offset 0 and each double at 4 + 8·i. It returns the bytes
                // consumed, so the list can step to the next record.
                Values = Enumerable.Range(0, va.ReadInt32(0)).Select(i => va.ReadDouble(4 + 8 * i)).ToArray();
                return GetSerializedSize();
            }
        }

        /// <summary>
        /// Record i holds i + 1 values counting up from start, so Records(3, 10)[2] is 10, 11, 12.
        /// </summary>
        private static Record[] Records(int count, double start) =>
            Enumerable.Range(0, count).Select(i => new Record { Values = Enumerable.Range(0, i + 1).Select(j => start + j).ToArray() }).ToArray();

        [Fact]
        public void RespondentListGivesBackWhatWasWrittenAlsoAfterASecondWriter()
        {
            using (var list = new RespondentList<Record>())
            {
                var writer = list.GetWriter();
                writer.AddRange(Records(3, 10));
                writer.Close();
                Assert.Equal(new[] { 10.0, 11, 12 }, list[2].Values);

                // A second writer replaces the list's contents instead of appending to them, so
                // only its two records remain.
                writer = list.GetWriter();
                writer.AddRange(Records(2, 20));
                writer.Close();
                Assert.Equal(2, list.Count);
                Assert.Equal(new[] { 20.0, 21 }, list[1].Values);
                Assert.Throws<IndexOutOfRangeException>(() => list[2]);
            }

            // The lists' cache gives the default value for a key it does not hold.
            using (var cache = new Cache<int, double>(RespondentList<Record>.CacheSize))
            {
                Assert.Equal(0.0, cache[5]);
            }
        }

        [Fact]
        public void MemoryMappedListGivesBackWhatWasWrittenAlsoAfterASecondWriter()
        {
            using (var list = new MemoryMappedList<Record>())
            {
                // This list's writer is closed by disposing it, where RespondentList's writer is
                // closed with Close.
                using (var writer = list.GetWriter())
                {
                    writer.AddRange(Records(3, 10));
                }
                Assert.Equal(new[] { 10.0, 11, 12 }, list[2].Values);

                using (var writer = list.GetWriter())
                {
                    writer.AddRange(Records(2, 20));
                }
                Assert.Equal(new[] { 20.0, 21 }, list.Last().Values);
                Assert.Equal(new[] { 20.0 }, list[0].Values);
                Assert.Equal(2, list.Count);
            }
        }

        [Fact]
        public void CircularListWrapsBothWays()
        {
            var list = new CircularList<string>(new[] { "a", "b", "c" });

            // Previous from the start wraps to the last item, and Next then wraps back to the
            // first.
            Assert.Equal("c", list.Previous());
            Assert.Equal("a", list.Next());
            Assert.Equal(new[] { "b", "c", "a" }, new[] { list.Next(), list.Next(), list.Next() });
        }
    }

    public class ProgressAdapterTests
    {
#pragma warning disable CS0618 // IProgressMeter is obsolete, and still what the legacy code drives.
        /// <summary>
        /// Fake legacy meter that records the calls the adapter makes. CancelRequested controls
        /// what CheckForCancel returns.
        /// </summary>
        private class Meter : IStatus, ISupportCancelationEvents
        {
            public List<string> Calls { get; } = new List<string>();

            public bool CancelRequested { get; set; }

            public event EventHandler Canceled;

            public void RaiseCanceled() => Canceled?.Invoke(this, EventArgs.Empty);

            public void Begin() => Calls.Add("Begin");

            public void End() => Calls.Add("End");

            public void EnableVisualProgress(bool bEnable) => Calls.Add("Visual " + bEnable);

            public bool EnableCancel(bool bEnable) => true;

            public void SetParameters(int iMin, int iMax, int iIncrement = 1) => Calls.Add($"Range {iMin}-{iMax}");

            public void SetPosition(int iPosition, string strMsg = "") => Calls.Add($"{iPosition} {strMsg}");

            public void IncrementPosition(string strMsg = "") { }

            public bool CheckForCancel() => CancelRequested;

            public void SetDefaultMessage(string strMsg) { }

            public void RestoreDefaultMessage() => Calls.Add("Restore");

            public string GetMessage() => string.Empty;

            public void SetMessage(string strMsg) { }

            public void SetMessage(string strFormat, params object[] oParams) { }
        }
#pragma warning restore CS0618

        [Fact]
        public void ProgressReportsDriveALegacyMeter()
        {
            var meter = new Meter();
            using (var adapter = new LegacyProgressMeterToIProgressAdapter(meter))
            {
                adapter.Report(new ProgressUpdate(0.25, "Reading"));
                adapter.Report(new ProgressUpdate(double.NaN, "Waiting"));
                Assert.False(adapter.CancellationToken.IsCancellationRequested);

                meter.CancelRequested = true;
                adapter.Report(new ProgressUpdate(0.5));
                // The adapter checks the meter on each report and cancels its token once
                // CheckForCancel returns true.
                Assert.True(adapter.CancellationToken.IsCancellationRequested);
            }

            // Construction sets the range 0-100 and begins. A fraction of 0.25 becomes position 25
            // with visual progress on. A NaN fraction only turns visual progress off. Disposing
            // ends the meter and restores its message.
            Assert.Equal(new[] { "Range 0-100", "Begin", "Visual True", "25 Reading", "Visual False", "Visual True", "50 ", "End", "Restore" }, meter.Calls);
        }

        [Fact]
        public void ACanceledEventCancelsAtOnce()
        {
            var meter = new Meter();
            var adapter = new LegacyProgressMeterToIProgressAdapter(meter);

            // The meter's Canceled event cancels the token without waiting for a report.
            meter.RaiseCanceled();

            Assert.True(adapter.CancellationToken.IsCancellationRequested);
        }

        [Fact]
        public void ALegacyMeterReportsFractionsAndMessages()
        {
            var updates = new List<ProgressUpdate>();
            var progress = new SynchronousProgress(updates.Add);
            using (var source = new CancellationTokenSource())
            {
                var status = new IProgressToLegacyProgressMeterAdapter(progress, source.Token);
                // For a range of 100 to 300 with an increment of 50, one increment reaches 150,
                // which is (150 - 100) / (300 - 100) = 0.25.
                status.SetParameters(100, 300, 50);
                status.IncrementPosition("first");
                // Setting a message reports again at the same fraction, with the formatted text.
                status.SetMessage("{0} done", "half");
                Assert.False(status.CheckForCancel());
                source.Cancel();
                Assert.True(status.CheckForCancel());
            }

            Assert.Equal(new[] { 0.25, 0.25 }, updates.Select(u => u.Value));
            Assert.Equal(new[] { "first", "half done" }, updates.Select(u => u.Status));
        }

        /// <summary>
        /// Calls the handler inline, so each update is in the list before the asserts run;
        /// Progress&lt;T&gt; would post it to the captured context instead.
        /// </summary>
        private class SynchronousProgress : IProgress<ProgressUpdate>
        {
            private readonly Action<ProgressUpdate> _report;

            public SynchronousProgress(Action<ProgressUpdate> report) => _report = report;

            public void Report(ProgressUpdate value) => _report(value);
        }
    }
}
