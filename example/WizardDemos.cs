using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using BRASATEC.Data.Cbc.Abstractions;
using BRASATEC.Desktop.Application.Abstractions;
using BRASATEC.Desktop.Data.Cbc;
using BRASATEC.Desktop.WinForms.Application.Cbc;
using BRASATEC.Desktop.WinForms.Application.Csv;
using BRASATEC.Files.Conjoint.LegacyAttributeFile.Abstractions;
using BRASATEC.Files.Writers.Cbc.LegacyCho;

namespace BRASATEC.Example
{
    /// <summary>
    /// The project wizards and the CSV tools. The wizards run on a folder of study files (a new
    /// sample folder when none is named) and print what they return.
    /// </summary>
    internal static partial class Program
    {
        static partial void AddWizardDemos(IDictionary<string, Action<string[]>> demos)
        {
            demos["cbcwizard"] = args => RunCbcWizard(StudyFolder(args));
            demos["csvwizard"] = args => RunCsvWizard(StudyFolder(args));
            demos["csveditor"] = args => RunCsvEditor(args);
            demos["csvfileview"] = args => RunCsvFileView();
            demos["culturepicker"] = args => RunCulturePicker(args);
        }

        /// <summary>
        /// Shows the CBC project wizard on the folder: a .cho with its .att, a single CSV, a dual
        /// CSV (design with a none concept, responses) and the project files as recent projects.
        /// </summary>
        private static void RunCbcWizard(string folder)
        {
            using (var wizard = new CbcProjectWizard())
            {
                // The companion files that the console's createproject reads beside a choice file.
                wizard.OptionalImportExtensions = new[] { LegacyAttributeFileInfo.FileExtension, ".eff", ".con" };
                wizard.Locale = CultureInfo.InvariantCulture;
                if (ShowWizard(wizard, folder) != DialogResult.OK || wizard.OpenType != ProjectWizardOpenType.New)
                {
                    return;
                }
                Console.WriteLine("DataType: " + wizard.DataType);
                Console.WriteLine("DataFile: " + wizard.DataFile);
                Console.WriteLine("ImportFiles: " + string.Join("; ", wizard.ImportFiles ?? new string[0]));
                if (wizard.DataType == DataFileInfo.DataFileTypes.LegacyChoice)
                {
                    Console.WriteLine("BackupLegacyImportFiles: " + wizard.BackupLegacyImportFiles);
                }
                if (wizard.DataType == DataFileInfo.DataFileTypes.DualCSV)
                {
                    Console.WriteLine("ResponseFile: " + wizard.ResponseFile);
                    Console.WriteLine("NoneOption: " + (int)wizard.NoneOption + " (0 none absent, 1 none concept, 2 dual response)");
                    Console.WriteLine("ResponseType: " + (int)wizard.ResponseType + " (0 choice, 1 constant sum, 2 best/worst)");
                }
            }
        }

        /// <summary>
        /// Shows the CSV project wizard with its demographics file on the folder.
        /// </summary>
        private static void RunCsvWizard(string folder)
        {
            using (var wizard = new CsvProjectWizard { ShowDemographicsFile = true })
            {
                if (ShowWizard(wizard, folder) == DialogResult.OK && wizard.OpenType == ProjectWizardOpenType.CreateNew)
                {
                    Console.WriteLine("DataFile: " + wizard.DataFile);
                    Console.WriteLine("DemographicsFile: " + wizard.DemographicsFile);
                }
            }
        }

        /// <summary>
        /// Sets what both wizards share, shows the wizard and prints how it was left.
        /// </summary>
        private static DialogResult ShowWizard(IWinFormsProjectWizard wizard, string folder)
        {
            wizard.ProjectFilter = "Projects (*.cbchb)|*.cbchb";
            wizard.DefaultFolder = folder;
            wizard.RecentFiles = Directory.GetFiles(folder, "*.cbchb");
            wizard.StartupOption = StartupOption.ShowWizard;
            var result = wizard.ShowDialog(null);
            Console.WriteLine("Result: " + result);
            Console.WriteLine("OpenType: " + wizard.OpenType);
            Console.WriteLine("StartupOption: " + wizard.StartupOption);
            Console.WriteLine("ProjectToOpen: " + wizard.ProjectToOpen);
            return result;
        }

        /// <summary>
        /// The folder named by the first argument, or a new folder of sample study files.
        /// </summary>
        private static string StudyFolder(string[] args)
        {
            if (args.Length > 0)
            {
                return Path.GetFullPath(args[0]);
            }
            var folder = Path.Combine(Path.GetTempPath(), "brasatec-study-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(folder);
            var respondent = new CbcRespondent { ID = "1" };
            respondent.AddTask(new CbcChoiceTask { Concepts = new[] { new double[] { 1, 2 }, new double[] { 2, 1 } }, Responses = new double[] { 0, 1 } });
            using (var writer = new LegacyChoiceFileWriter(Path.Combine(folder, "study.cho"), CbcChoiceTaskNoneOption.NotPresent))
            {
                writer.AddRespondent(respondent);
            }
            File.WriteAllText(Path.Combine(folder, "study.att"), "Brand\nA\nB\n\nPrice\nLow\nHigh\n");
            File.WriteAllText(Path.Combine(folder, "choices.csv"), "Resp,Task,Concept,Brand,Price,Response\n1,1,1,1,2,0\n1,1,2,2,1,1\n1,1,3,0,0,0\n");
            File.WriteAllText(Path.Combine(folder, "design.csv"), "Version,Task,Concept,Brand,Price\n1,1,1,1,2\n1,1,2,2,1\n1,1,3,0,0\n");
            File.WriteAllText(Path.Combine(folder, "responses.csv"), "Resp,Version,Task1\n1,1,2\n");
            File.WriteAllText(Path.Combine(folder, "data.csv"), "ID,Q1,Q2\n1,3,4\n2,5,1\n");
            File.WriteAllText(Path.Combine(folder, "demographics.csv"), "ID,Age\n1,34\n2,51\n");
            // Empty files stand for saved projects: the wizards only return their paths.
            File.WriteAllText(Path.Combine(folder, "study.cbchb"), "");
            File.WriteAllText(Path.Combine(folder, "pilot.cbchb"), "");
            Console.WriteLine("Study folder: " + folder);
            return folder;
        }

        /// <summary>
        /// Opens the CSV file named by the first argument, in the culture named by the second
        /// (invariant when none), and saves it in that culture when closed with Yes.
        /// </summary>
        private static void RunCsvEditor(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("Usage: Example.exe csveditor FILE.csv [CULTURE]");
                return;
            }
            var culture = args.Length > 1 ? CultureInfo.GetCultureInfo(args[1]) : CultureInfo.InvariantCulture;
            using (var editor = new CsvEditor())
            {
                Console.WriteLine("Loaded: " + editor.LoadFile(Path.GetFullPath(args[0]), culture, CancellationToken.None));
                editor.ShowDialog();
            }
        }

        private static void RunCsvFileView()
        {
            var view = new CsvFileView
            {
                Text = "Data file (.csv): one row per respondent, the respondent ID first and then one column per question; a header row of labels is optional.",
                Dock = DockStyle.Top,
            };
            ShowOnForm("CSV file view", view);
            Console.WriteLine("DataFile: " + view.DataFile + ", valid: " + view.IsValidDataFile);
        }

        /// <summary>
        /// The culture picker, showing the culture named by the first argument (the current one
        /// when none).
        /// </summary>
        private static void RunCulturePicker(string[] args)
        {
            var picker = new CsvCulturePicker { Dock = DockStyle.Top };
            picker.CurrentCulture = args.Length > 0 ? CultureInfo.GetCultureInfo(args[0]) : CultureInfo.CurrentCulture;
            ShowOnForm("CSV culture", picker);
            Console.WriteLine("CurrentCulture: " + picker.CurrentCulture?.Name);
        }

        private static void ShowOnForm(string title, Control control)
        {
            using (var form = new Form { Text = title, Width = 560, Height = 200 })
            {
                form.Controls.Add(control);
                form.ShowDialog();
            }
        }
    }
}
