/*
 * Drives the CBC and CSV project wizards and checks the static readers that probe CSV choice and
 * design files. Each probe check writes a file to a TempFolder and reads back the response type,
 * none option or design none flag, including for bad and missing files. Each wizard is shown
 * modally on an STA thread through Drive, which starts a WinForms timer once the wizard is shown.
 * On the first tick a callback fills the wizard's controls; it then presses Continue once that is
 * enabled, or closes the wizard after two seconds. Afterwards the properties the wizard exposes
 * are compared with the files that were picked.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BRASATEC.Data.Cbc.Abstractions;
using BRASATEC.Desktop.Application.Abstractions;
using BRASATEC.Desktop.Data.Cbc;
using BRASATEC.Desktop.WinForms.Application.Cbc;
using BRASATEC.Desktop.WinForms.Application.Csv;
using BRASATEC.Desktop.WinForms.Core;
using BRASATEC.Files.Readers.Cbc.DualCsv;
using BRASATEC.Files.Readers.Cbc.SingleCsv;
using Xunit;

namespace BRASATEC.Tests
{
    public class WizardTests
    {
        /// <summary>
        /// de-DE has ';' as its list separator and ',' as its decimal separator, which matches the
        /// German-format files below.
        /// </summary>
        private static readonly CultureInfo German = CultureInfo.GetCultureInfo("de-DE");

        // Respondent 7, two tasks of two concepts and a none concept (levels 0).
        private const string ChoiceCsv = "Resp,Task,Concept,Brand,Price,Response\n"
            + "7,1,1,1,2,0\n7,1,2,2,1,1\n7,1,3,0,0,0\n"
            + "7,2,1,2,2,0\n7,2,2,1,1,0\n7,2,3,0,0,1\n"
            + "8,1,1,1,2,3\n";

        /// <summary>
        /// In these cases, two responses of 1, or values such as 60 and 40, read as ConstantSum,
        /// and a 1 with a -1 reads as BestWorst. ChoiceCsv, with its header row and 0/1 answers,
        /// reads as Choice. Only ChoiceCsv, whose third concepts have all levels 0, reports a none
        /// option.
        /// </summary>
        [Theory]
        [InlineData(ChoiceCsv, CbcChoiceTaskResponseType.Choice, CbcChoiceTaskNoneOption.Present)]
        [InlineData("1,1,1,1,2,60\n1,1,2,2,1,40\n", CbcChoiceTaskResponseType.ConstantSum, CbcChoiceTaskNoneOption.NotPresent)]
        [InlineData("1,1,1,1,2,1\n1,1,2,2,1,1\n", CbcChoiceTaskResponseType.ConstantSum, CbcChoiceTaskNoneOption.NotPresent)]
        [InlineData("1,1,1,1,2,1\n1,1,2,2,1,-1\n1,1,3,2,2,0\n", CbcChoiceTaskResponseType.BestWorst, CbcChoiceTaskNoneOption.NotPresent)]
        // Bad files give the defaults: text in a row, too few columns, no rows at all.
        [InlineData("1,1,1,1,2,2\n1,1,2,x,2,1\n1,1,3,0,0,0\n", CbcChoiceTaskResponseType.Choice, CbcChoiceTaskNoneOption.NotPresent)]
        [InlineData("1,1,0,1\n1,1,0,-1\n", CbcChoiceTaskResponseType.Choice, CbcChoiceTaskNoneOption.NotPresent)]
        [InlineData("", CbcChoiceTaskResponseType.Choice, CbcChoiceTaskNoneOption.NotPresent)]
        public void CsvChoiceFileQuickChecks(string text, CbcChoiceTaskResponseType responseType, CbcChoiceTaskNoneOption none)
        {
            using (var folder = new TempFolder())
            {
                // Each case gets a fresh folder, so the same file name can be used every time.
                var file = folder.Write("choices.csv", text);
                Assert.Equal(responseType, CsvChoiceFile.GetResponseType(file, CultureInfo.InvariantCulture));
                Assert.Equal(none, CsvChoiceFile.GetQuickNoneOption(file, CultureInfo.InvariantCulture));
            }
        }

        [Fact]
        public void CsvChoiceFileReadsTheFileCultureAndNeverThrowsOnAMissingFile()
        {
            using (var folder = new TempFolder())
            {
                // Fields split on ';', and '0,5' reads as one half under German. Two concepts of
                // 0.5 therefore give ConstantSum, and the concept with all levels 0 gives a none
                // option.
                var file = folder.Write("choices.csv", "1;1;1;1;2;0,5\n1;1;2;0;0;0,5\n");
                Assert.Equal(CbcChoiceTaskResponseType.ConstantSum, CsvChoiceFile.GetResponseType(file, German));
                Assert.Equal(CbcChoiceTaskNoneOption.Present, CsvChoiceFile.GetQuickNoneOption(file, German));
                // A missing file gives the same defaults as a bad one, Choice and NotPresent,
                // instead of throwing.
                Assert.Equal(CbcChoiceTaskResponseType.Choice, CsvChoiceFile.GetResponseType(folder.File("none.csv"), German));
                Assert.Equal(CbcChoiceTaskNoneOption.NotPresent, CsvChoiceFile.GetQuickNoneOption(folder.File("none.csv"), German));
            }
        }

        /// <summary>
        /// Both true cases have a concept with levels 0 next to other concepts in its task, one of
        /// them under a header row. A task holding only a zero concept, text levels, or rows of two
        /// columns each give false.
        /// </summary>
        [Theory]
        [InlineData("Version,Task,Concept,Brand,Price\n1,1,1,1,2\n1,1,2,2,1\n1,1,3,0,0\n2,1,1,2,2\n", true)]
        [InlineData("0,1,1,1,2\n0,1,2,0,0\n1,1,1,2,1\n1,1,2,1,2\n", true)]
        [InlineData("1,1,1,1,2\n1,1,2,2,1\n2,1,1,0,0\n", false)]
        [InlineData("1,1,1,1,2\n1,1,2,a,b\n1,1,3,0,0\n", false)]
        [InlineData("1,1\n1,2\n", false)]
        public void DualCsvDesignHasNoneOption(string design, bool expected)
        {
            using (var folder = new TempFolder())
            {
                Assert.Equal(expected, DualCsvChoiceFile.DesignHasNoneOption(folder.Write("design.csv", design), CultureInfo.InvariantCulture));
                // A missing design file returns false rather than throwing.
                Assert.False(DualCsvChoiceFile.DesignHasNoneOption(folder.File("missing.csv"), CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Shows the wizard; once it is up, drives its controls, then presses Continue as soon as
        /// the idle check enables it (or cancels after two seconds).
        /// </summary>
        private static DialogResult Drive(Form wizard, Action<Form> drive)
        {
            // A WinForms timer ticks on the UI thread inside ShowDialog's message loop, so the
            // tick handler can change the wizard's controls directly.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            var ticks = 0;
            timer.Tick += (sender, e) =>
            {
                var btContinue = Find<Button>(wizard, "btContinue");
                // The first tick only runs drive; Continue is looked at from the second tick on,
                // which leaves the wizard at least one interval to react to the changes.
                if (ticks++ == 0)
                {
                    drive(wizard);
                }
                else if (btContinue.Enabled || ticks > 40)
                {
                    // 40 ticks of 50 ms make the two-second limit; stopping first keeps further
                    // ticks from acting on a wizard that is closing.
                    timer.Stop();
                    // Closing without a click makes ShowDialog return Cancel, which is the result
                    // expected when Continue never becomes enabled.
                    if (btContinue.Enabled)
                        btContinue.PerformClick();
                    else
                        wizard.Close();
                }
            };
            // The handler is kept in a variable so it can be removed again. Some tests drive the
            // same wizard twice, and a leftover handler would start the disposed timer of the
            // earlier run.
            EventHandler start = (sender, e) => timer.Start();
            wizard.Shown += start;
            try
            {
                // ShowDialog blocks in its own message loop until the wizard closes, and each tick
                // runs inside that loop.
                return wizard.ShowDialog();
            }
            finally
            {
                wizard.Shown -= start;
                // Every Drive call makes a new timer, so each one is disposed here.
                timer.Dispose();
            }
        }

        /// <summary>
        /// The search covers all nested controls. Single throws unless exactly one control has the
        /// name, and the cast throws if that control is of another type.
        /// </summary>
        private static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true).Single();

        /// <summary>
        /// The file boxes inside a control, in layout order.
        /// </summary>
        private static FileBrowser[] Browsers(Control parent) => parent.Controls.Cast<Control>()
            .SelectMany(c => c is FileBrowser browser ? new[] { browser } : Browsers(c)).ToArray();

        /// <summary>
        /// Selects the tab page by name, then fills the browsers on it in layout order with the
        /// given files; any browsers beyond the files given are left untouched.
        /// </summary>
        private static void Pick(Form wizard, string tab, params string[] files)
        {
            var tabs = Find<TabControl>(wizard, "tabStripFileTypes");
            tabs.SelectedTab = Find<TabPage>(wizard, tab);
            // Browsers stops descending at each FileBrowser, so a browser nested inside another
            // browser is not counted.
            var browsers = Browsers(tabs.SelectedTab);
            for (var i = 0; i < files.Length; i++)
                browsers[i].FileName = files[i];
        }

        [Fact]
        public void CbcWizardReturnsEachNewDataFileTab()
        {
            using (var folder = new TempFolder())
            {
                var cho = folder.Write("study.cho", "1 0 2 1 0\n2\n1 2 0\n2 1 1\n");
                var att = folder.Write("study.att", "Brand\nA\nB\n");
                var csv = folder.Write("choices.csv", ChoiceCsv);
                // The design's second concept has all levels 0, which the wizard later reports as
                // a none option.
                var design = folder.Write("design.csv", "1,1,1,1,2\n1,1,2,0,0\n");
                var responses = folder.Write("responses.csv", "1,1,2\n");
                StaThread.Run(() =>
                {
                    // The default companion lists are empty: a .cho alone, nothing to import.
                    using (var wizard = new CbcProjectWizard())
                    {
                        // Picking only the .cho file is enough for Continue to become enabled on
                        // the legacy tab.
                        Assert.Equal(DialogResult.OK, Drive(wizard, w => Pick(w, "tabStripLegacyCho", cho)));
                        Assert.Equal(ProjectWizardOpenType.CreateNew, wizard.OpenType);
                        Assert.Equal(DataFileInfo.DataFileTypes.LegacyChoice, wizard.DataType);
                        Assert.Equal(cho, wizard.DataFile);
                        Assert.Empty(wizard.ImportFiles);
                    }
                    // A required companion is listed as "(Required)" and returned under its own name.
                    using (var wizard = new CbcProjectWizard { RequiredImportExtensions = new[] { ".att" }, OptionalImportExtensions = new[] { ".dem" } })
                    {
                        // A StartupOption set before showing is read back unchanged after OK.
                        wizard.StartupOption = StartupOption.OpenLastProject;
                        Assert.Equal(DialogResult.OK, Drive(wizard, w => Pick(w, "tabStripLegacyCho", cho)));
                        // Only study.att comes back: it shares the .cho file's name and folder,
                        // and no .dem file was written for the optional extension.
                        Assert.Equal(new[] { att }, wizard.ImportFiles);
                        Assert.Equal(StartupOption.OpenLastProject, wizard.StartupOption);
                        // ResponseFile throws for a legacy .cho project.
                        Assert.Throws<Exception>(() => wizard.ResponseFile);
                    }
                    using (var wizard = new CbcProjectWizard())
                    {
                        Assert.Equal(DialogResult.OK, Drive(wizard, w => Pick(w, "tabStripSingleCSV", csv)));
                        Assert.Equal(DataFileInfo.DataFileTypes.SingleCSV, wizard.DataType);
                        Assert.Equal(csv, wizard.DataFile);
                        // The single CSV tab gives no import list at all (null), unlike the empty
                        // list of the .cho tab.
                        Assert.Null(wizard.ImportFiles);
                    }
                    using (var wizard = new CbcProjectWizard())
                    {
                        // Continue waits for the response file; the design's none concept is found.
                        Assert.Equal(DialogResult.Cancel, Drive(wizard, w => Pick(w, "tabStripDualCSV", design)));
                        // The same wizard is driven a second time, now with both browsers filled
                        // in layout order: the design first, then the responses.
                        Assert.Equal(DialogResult.OK, Drive(wizard, w => Pick(w, "tabStripDualCSV", design, responses)));
                        Assert.Equal(DataFileInfo.DataFileTypes.DualCSV, wizard.DataType);
                        Assert.Equal(design, wizard.DataFile);
                        Assert.Equal(responses, wizard.ResponseFile);
                        // The response file is also the only import file returned.
                        Assert.Equal(new[] { responses }, wizard.ImportFiles);
                        Assert.Equal(CbcChoiceTaskNoneOption.Present, wizard.NoneOption);
                        Assert.Equal(CbcChoiceTaskResponseType.Choice, wizard.ResponseType);
                    }
                });
            }
        }

        /// <summary>
        /// Activating a recent project closes the wizard at once; a browsed one goes through
        /// Continue. Both wizards behave alike.
        /// </summary>
        [Fact]
        public void WizardsOpenARecentOrBrowsedProject()
        {
            using (var folder = new TempFolder())
            {
                var recent = new[] { folder.Write("a.cbchb", ""), folder.Write("b.cbchb", "") };
                StaThread.Run(() =>
                {
                    // Both wizards are handled only as a Form and an IWinFormsProjectWizard, so
                    // the same steps check each of them.
                    foreach (var create in new Func<IWinFormsProjectWizard>[] { () => new CbcProjectWizard(), () => new CsvProjectWizard() })
                    {
                        using (var wizard = (Form)create())
                        {
                            ((IWinFormsProjectWizard)wizard).RecentFiles = recent;
                            Assert.Equal(DialogResult.OK, Drive(wizard, w =>
                            {
                                // Checking the open-existing panel first enables the recent-file
                                // view it holds.
                                Find<RadioPanel>(w, "rdpOpenExisting").Checked = true;
                                var list = Find<Control>(w, "viewRecentFiles").Controls.OfType<ListBox>().Single();
                                list.SelectedIndex = 1;
                                // OnDoubleClick is protected, so reflection raises the list's
                                // DoubleClick the way a user's double-click would.
                                typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { EventArgs.Empty });
                            }));
                            // No Continue click was needed here: the double-click alone ended the
                            // dialog with OK.
                            Assert.Equal(ProjectWizardOpenType.OpenExisting, ((IWinFormsProjectWizard)wizard).OpenType);
                            Assert.Equal(recent[1], ((IWinFormsProjectWizard)wizard).ProjectToOpen);

                            // The same wizard is shown again. This time the browser inside the
                            // recent view gets the other path and Continue confirms it, which
                            // replaces ProjectToOpen.
                            Assert.Equal(DialogResult.OK, Drive(wizard, w => Browsers(Find<Control>(w, "viewRecentFiles")).Single().FileName = recent[0]));
                            Assert.Equal(recent[0], ((IWinFormsProjectWizard)wizard).ProjectToOpen);
                        }
                    }
                });
            }
        }

        [Fact]
        public void CsvWizardReturnsTheDataAndDemographicsFiles()
        {
            using (var folder = new TempFolder())
            {
                var data = folder.Write("data.csv", "ID,Q1\n1,3\n");
                var demographics = folder.Write("demographics.csv", "ID,Age\n1,34\n");
                StaThread.Run(() =>
                {
                    // ShowDemographicsFile adds the demographics browser that the second drive
                    // fills.
                    using (var wizard = new CsvProjectWizard { ShowDemographicsFile = true })
                    {
                        // A missing data file leaves Continue disabled, so Drive closes the wizard
                        // after two seconds and ShowDialog returns Cancel.
                        Assert.Equal(DialogResult.Cancel, Drive(wizard, w => Browsers(Find<Control>(w, "viewDataFile")).Single().FileName = folder.File("missing.csv")));
                        // The wizard is shown again on the same instance; with both files present,
                        // Continue enables and the result is OK.
                        Assert.Equal(DialogResult.OK, Drive(wizard, w =>
                        {
                            Browsers(Find<Control>(w, "viewDataFile")).Single().FileName = data;
                            Browsers(Find<Control>(w, "viewDemographicFile")).Single().FileName = demographics;
                        }));
                        Assert.Equal(ProjectWizardOpenType.CreateNew, wizard.OpenType);
                        Assert.Equal(data, wizard.DataFile);
                        Assert.Equal(demographics, wizard.DemographicsFile);
                    }
                });
            }
        }

        /// <summary>
        /// A file with decimal commas loads as numbers and edits are saved in the file's culture,
        /// whatever the thread's culture.
        /// </summary>
        [Fact]
        public void CsvEditorSavesInTheFileCulture()
        {
            using (var folder = new TempFolder())
            {
                // Semicolons separate the fields and commas mark the decimals, as in the German
                // format.
                var file = folder.Write("prices.csv", "Name;Preis;Menge\nA;1,5;2\nB;2,25;3\n");
                StaThread.Run(() =>
                {
                    // The thread culture is en-US, with '.' for decimals, so correct numbers can
                    // only come from the German culture passed to LoadFile.
                    Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo("en-US");
                    using (var editor = new CsvEditor())
                    {
                        // LoadFile must return true; the token is never cancelled here.
                        Assert.True(editor.LoadFile(file, German, CancellationToken.None));
                        var grid = Find<System.Windows.Forms.DataGridView>(editor, "viewData");
                        // Columns take their names from the file's header row.
                        Assert.Equal("Preis", grid.Columns[1].Name);
                        // '1,5' was read as the number 1.5, not kept as text.
                        Assert.Equal(1.5, grid[1, 0].Value);
                        grid[1, 1].Value = 3.75;
                        // The name now contains ';', the file's own field separator.
                        grid[0, 1].Value = "B;C";
                        // SaveFile is private, so it is called through reflection, and it writes
                        // back to the path that was loaded.
                        typeof(CsvEditor).GetMethod("SaveFile", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(editor, null);
                    }
                });
                // A text holding the separator is quoted, so the row keeps its three fields.
                Assert.Equal(new[] { "Name;Preis;Menge", "A;1,5;2", "\"B;C\";3,75;3" }, File.ReadAllLines(file));
            }
        }
    }
}
