/*
 * Runs one demo chosen by its first argument, passing it the remaining arguments; the four partial
 * Add methods fill the name table first, and an absent or unknown name prints the sorted names and
 * returns 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace BRASATEC.Example
{
    /// <summary>
    /// The library's example: opens one dialog or control of the library by name, with the real
    /// classes, on the input named after it.
    /// </summary>
    internal static partial class Program
    {
        /// <summary>
        /// Windows Forms dialogs, such as the file dialogs the demos open, need a single-threaded
        /// apartment.
        /// </summary>
        [STAThread]
        private static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            // Sorted so the usage line lists names alphabetically; case-insensitive, so "Palette"
            // finds "palette".
            var demos = new SortedDictionary<string, Action<string[]>>(StringComparer.OrdinalIgnoreCase);
            AddCoreDemos(demos);
            AddWizardDemos(demos);
            AddAnalysisDemos(demos);
            AddLicensingDemos(demos);

            if (args.Length == 0 || !demos.TryGetValue(args[0], out var demo))
            {
                Console.WriteLine("Usage: Example.exe NAME [arguments]");
                Console.WriteLine("NAME is one of: " + string.Join(", ", demos.Keys));
                return 1;
            }

            // Drops the demo name: "editor notes.txt" passes only "notes.txt".
            demo(args.Skip(1).ToArray());
            return 0;
        }

        static partial void AddCoreDemos(IDictionary<string, Action<string[]>> demos);

        static partial void AddWizardDemos(IDictionary<string, Action<string[]>> demos);

        static partial void AddAnalysisDemos(IDictionary<string, Action<string[]>> demos);

        static partial void AddLicensingDemos(IDictionary<string, Action<string[]>> demos);
    }
}
