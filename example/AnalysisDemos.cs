using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using BRASATEC.Data.Cbc.Abstractions;
using BRASATEC.Desktop.WinForms.Analysis.Cbc;
using BRASATEC.Desktop.WinForms.CbcHb.App;

namespace BRASATEC.Example
{
    internal static partial class Program
    {
        /// <summary>
        /// tiedraws PROJECT.cbchb: the tie-draws dialog with the attributes, none parameter and
        /// constraints of a project that the console saved. calibrate [FOLDER]: the calibration
        /// dialog, its browsers starting in the folder. Each prints what the dialog reports.
        /// </summary>
        static partial void AddAnalysisDemos(IDictionary<string, Action<string[]>> demos)
        {
            demos["tiedraws"] = args =>
            {
                if (args.Length == 0)
                {
                    Console.WriteLine("Usage: Example.exe tiedraws PROJECT.cbchb");
                    return;
                }
                var project = Automation.Load(args[0]);
                using (var form = new TieDrawsForm())
                {
                    form.Initialize(project.GetAttributeModel(), project.EstimateNone && project.NoneOption != CbcChoiceTaskNoneOption.NoOption,
                        project.Constraints, file => Console.WriteLine("Written: " + file), CultureInfo.InvariantCulture);
                    Application.Run(form);
                }
            };
            demos["calibrate"] = args =>
            {
                using (var form = new UtilityCalibrateForm())
                {
                    form.Initialize(args.Length > 0 ? args[0] : Directory.GetCurrentDirectory(), text => Console.WriteLine(text));
                    Application.Run(form);
                }
            };
        }
    }
}
