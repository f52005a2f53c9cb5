using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

namespace BRASATEC.Tests
{
    /// <summary>
    /// A generated CBC study and the built CBCHBCon.exe run on it as a user runs it.
    /// </summary>
    internal static class CbcHbStudy
    {
        /// <summary>
        /// The part-worths the choices follow: three attributes of three levels, an interaction
        /// of the first two, and the none option.
        /// </summary>
        public static readonly double[][] PartWorths = { new[] { 1.2, 0, -1.2 }, new[] { 0.9, 0, -0.9 }, new[] { 0.8, 0, -0.8 } };

        public static readonly double[,] Interaction = { { 0.6, 0, -0.6 }, { 0, 0, 0 }, { -0.6, 0, 0.6 } };

        public const double None = 0.5;

        /// <summary>
        /// Writes study.cho (implicit none; per respondent one demographic, r mod 3 + 1, and 10
        /// tasks of 3 concepts, each answer drawn by logit) and demo.csv (Group, r mod 2 + 1).
        /// </summary>
        public static void Write(TempFolder folder, int respondents)
        {
            var random = new Random(1);
            var text = new StringBuilder();
            for (var r = 1; r <= respondents; r++)
            {
                text.Append($"{r} 1 3 10 1\n{r % 3 + 1}\n");
                for (var t = 0; t < 10; t++)
                {
                    text.Append("3 1\n");
                    var utilities = new[] { 0, 0, 0, None };
                    for (var c = 0; c < 3; c++)
                    {
                        var levels = Enumerable.Range(0, 3).Select(a => random.Next(3)).ToArray();
                        text.Append(string.Join(" ", levels.Select(l => l + 1)) + "\n");
                        utilities[c] = levels.Select((l, a) => PartWorths[a][l]).Sum() + Interaction[levels[0], levels[1]];
                    }
                    var u = random.NextDouble() * utilities.Sum(Math.Exp);
                    var chosen = 0;
                    while (chosen < 3 && (u -= Math.Exp(utilities[chosen])) > 0)
                    {
                        chosen++;
                    }
                    text.Append($"{chosen + 1} 5\n");
                }
            }
            folder.Write("study.cho", text.ToString());
            folder.Write("demo.csv", "Respondent,Group\n" + string.Concat(Enumerable.Range(1, respondents).Select(r => $"{r},{r % 2 + 1}\n")));
        }

        /// <summary>
        /// Runs the script with /in: and /out: in the folder and returns the log.
        /// </summary>
        public static string Run(TempFolder folder, params string[] script)
        {
            File.WriteAllLines(folder.File("script.txt"), script);
            Start(folder, "/in:script.txt /out:log.txt");
            return File.ReadAllText(folder.File("log.txt"));
        }

        /// <summary>
        /// Runs CBCHBCon.exe (the folder's own copy, if it holds one) in the folder with its input at
        /// its end and returns what it printed.
        /// </summary>
        public static string Start(TempFolder folder, string arguments)
        {
            var exe = File.Exists(folder.File("CBCHBCon.exe")) ? folder.File("CBCHBCon.exe") : Path.Combine(Path.GetDirectoryName(typeof(CbcHbStudy).Assembly.Location), "CBCHBCon.exe");
            var info = new ProcessStartInfo(exe, arguments)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = folder.Path,
            };
            info.EnvironmentVariables["LANG"] = "C";
            info.EnvironmentVariables["LC_ALL"] = "C";
            using (var process = Process.Start(info))
            {
                process.StandardInput.Close();
                var errors = process.StandardError.ReadToEndAsync();
                var output = process.StandardOutput.ReadToEndAsync();
                if (!process.WaitForExit(60000))
                {
                    process.Kill();
                    throw new TimeoutException("CBCHBCon.exe did not end at the end of its input.");
                }
                return output.Result + errors.Result;
            }
        }

        /// <summary>
        /// The rows of a CSV file that holds no quoted commas in its data rows, header first.
        /// </summary>
        public static string[][] ReadCsv(string file)
        {
            return File.ReadAllLines(file).Select(l => l.Split(',')).ToArray();
        }
    }
}
