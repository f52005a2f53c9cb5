/*
 * Runs the model search over one choice file or, in batch mode, over each .cho file in a folder.
 * For each file it resamples respondents into replicates and splits each replicate into a test
 * file and a holdout file. It then writes a CBC/HB script for each replicate and candidate. When
 * estimation is on, it runs the interpreter, scores each estimate CSV against the holdouts with
 * three hit rates, and writes the mean and SD of the scores per candidate. A candidate's tag names
 * all its files, and its scoring model must match the commands its script sends.
 */
namespace BRASATEC.Desktop.Wpf.Cbc.ModelExplorer.App;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using BRASATEC.Data.Cbc.Abstractions;
using BRASATEC.Data.Conjoint.Attributes.Abstractions;
using BRASATEC.Data.Conjoint.Attributes.Core;
using BRASATEC.Files.Readers.Cbc.LegacyCho;

/// <summary>
/// The model search that Go runs. For each choice file it draws replicate samples, holds out tasks
/// of each replicate, estimates every candidate model on the test tasks with CBCHBCon.exe, scores
/// the estimates against the held-out tasks and writes the mean and SD of the scores per candidate
/// to "&lt;file&gt;_modelexplorer.csv" beside the choice file. The scripts, projects and estimates
/// go into the folder "&lt;file&gt;_modelexplorer".
/// </summary>
public static class Search
{
    /// <summary>
    /// The number of replicates when the replication count is automatic.
    /// </summary>
    public const int AutoReplications = 10;

    /// <summary>
    /// Every number parsed from the settings or written to a script or result file uses this
    /// culture. So 0.5 stays "0.5" under a locale that writes "0,5", which would otherwise split a
    /// result cell in two.
    /// </summary>
    private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

    /// <summary>
    /// Name labels the result row, Tag goes into file names, and Commands go into the script.
    /// LinearAttribute (0-based, -1 for none) and Interaction let Model rebuild the same coding for
    /// scoring.
    /// </summary>
    private sealed class Candidate
    {
        public string Name;
        public string Tag;
        public List<string> Commands = new List<string>();
        public int LinearAttribute = -1;
        public AttributeInteraction Interaction;
    }

    public static void Version6(ProjectViewModel viewmodel)
    {
        // The interpreter is checked before any file is searched, so a wrong path fails before
        // anything is written.
        if (viewmodel.RunHB && !File.Exists(viewmodel.HBFile))
        {
            throw new FileNotFoundException($"The CBC/HB command interpreter '{viewmodel.HBFile}' does not exist.");
        }

        IEnumerable<string> files = new[] { viewmodel.InputFile };
        if (viewmodel.BatchMode)
        {
            // The replicate, test and validation files of an earlier run are not searched again.
            files = Directory.GetFiles(viewmodel.InputFile, "*.cho")
                .Where(f => !Regex.IsMatch(Path.GetFileName(f), @"_(replication\d+|test|validation)\.cho$", RegexOptions.IgnoreCase))
                .OrderBy(f => f);
        }

        foreach (string file in files.ToList())
        {
            SearchFile(viewmodel, file);
        }
    }

    private static void SearchFile(ProjectViewModel viewmodel, string file)
    {
        // Without replacement a sample can't exceed the respondents in the file. Short-circuiting
        // means CountRespondents, which reads the whole file, runs only in that case.
        if (!viewmodel.ReplaceRespondents && viewmodel.DifferentSampleSize && viewmodel.SampleSize > CountRespondents(file))
        {
            throw new ArgumentException($"A sample of {viewmodel.SampleSize} respondents drawn without replacement is larger than '{file}'.");
        }

        // A none option of any kind turns on none estimation in every script for this file.
        bool hasNone = LegacyChoiceFileReader.GetQuickNoneOption(file) != CbcChoiceTaskNoneOption.NoOption;
        // A MaxDiff flag, from either the settings or the file, leaves only the base and prior
        // candidates.
        bool isMaxDiff = viewmodel.IsMaxDiff || LegacyChoiceFileReader.IsMaxDiffData(file);
        List<Candidate> candidates = Candidates(viewmodel, LegacyChoiceFileReader.BuildAttributeTable(file).Count, isMaxDiff);

        int replications = viewmodel.AutoReplicationCount ? AutoReplications : viewmodel.InteractionReplicationCount;
        List<string> replicates = ChoiceFileResampler.Resample(file, viewmodel.SameSampleSize ? -1 : viewmodel.SampleSize, viewmodel.ReplaceRespondents, replications, viewmodel.Seed).ToList();
        Dictionary<string, string> holdouts = ChoiceFileHoldoutPicker.Holdout(replicates, viewmodel.HoldoutCount, viewmodel.Seed);

        // For "C:\s\data.cho", ChangeExtension with null gives "C:\s\data", so the folder is
        // "C:\s\data_modelexplorer".
        string folder = Path.ChangeExtension(file, null) + "_modelexplorer";
        Directory.CreateDirectory(folder);

        // Candidate doesn't override equality, so keys are the objects themselves and two
        // candidates with the same name still get separate rows. Each list gathers one score
        // triple per scored replicate.
        var scores = candidates.ToDictionary(c => c, c => new List<double[]>());
        foreach (KeyValuePair<string, string> pair in holdouts)
        {
            // The level counts for scoring come from the test file that the estimate is made on.
            IAttributeModel basemodel = LegacyChoiceFileReader.BuildAttributeTable(pair.Key);
            foreach (Candidate candidate in candidates)
            {
                // One stem per test file and tag names the script (.txt), the log, the project
                // (.cbchb) and the .csv that scoring reads. Tags therefore have to differ between
                // a file's candidates.
                string name = Path.Combine(folder, Path.GetFileNameWithoutExtension(pair.Key) + "_" + candidate.Tag);
                File.WriteAllLines(name + ".txt", Script(viewmodel, candidate, pair.Key, name + ".cbchb", hasNone));
                if (viewmodel.RunHB)
                {
                    RunHB(viewmodel.HBFile, name + ".txt", name + ".log");
                    IAttributeModel model = Model(basemodel, candidate);
                    // The order first choice, share of preference, geometric mean is fixed,
                    // because WriteResults reads the scores by index 0 to 2.
                    scores[candidate].Add(new[]
                    {
                        HitRateCalculator.FirstChoice(name + ".csv", pair.Value, model),
                        HitRateCalculator.ShareOfPreference(name + ".csv", pair.Value, model),
                        HitRateCalculator.ShareOfPreferenceGeometricMean(name + ".csv", pair.Value, model),
                    });
                }
            }
        }

        // Without the estimations the scripts are what the run leaves, with the files they name.
        if (!viewmodel.RunHB)
        {
            return;
        }

        WriteResults(Path.ChangeExtension(file, null) + "_modelexplorer.csv", scores);

        if (viewmodel.CleanupHBFiles)
        {
            // The folder holds the scripts, logs, projects and estimates. The results file lies
            // outside it and has already been written.
            Directory.Delete(folder, true);
        }
        if (viewmodel.CleanupSampleFiles)
        {
            foreach (string replicate in replicates)
            {
                File.Delete(replicate);
                // File.Delete doesn't throw when the file is absent, so a missing companion file
                // is no error.
                File.Delete(Path.ChangeExtension(replicate, null) + "_holdouts.csv");
            }
            foreach (KeyValuePair<string, string> pair in holdouts)
            {
                File.Delete(pair.Key);
                File.Delete(pair.Value);
            }
        }
    }

    /// <summary>
    /// The base model (every attribute by its levels); each listed attribute linear; with the
    /// interaction search, each listed interaction (every pair when none is listed); with the
    /// model explorer, each pair of prior variance and prior degrees of freedom. MaxDiff data
    /// have no linear or interaction candidates.
    /// </summary>
    private static List<Candidate> Candidates(ProjectViewModel viewmodel, int attributecount, bool isMaxDiff)
    {
        // The base candidate comes first and adds no commands, so its script keeps effects coding
        // for every attribute.
        var candidates = new List<Candidate> { new Candidate { Name = "Base", Tag = "base" } };
        if (!isMaxDiff)
        {
            // Settings number attributes from 1, as the script command does, while LinearAttribute
            // keeps the 0-based index. "3, 5" gives "Linear 3" and "Linear 5".
            foreach (int attribute in ParseList(viewmodel.LinearAttributes, a => int.Parse(a, Invariant)))
            {
                candidates.Add(new Candidate
                {
                    Name = $"Linear {attribute}",
                    Tag = $"linear{attribute}",
                    Commands = { $"setattributecodingmethod {attribute} Linear" },
                    LinearAttribute = attribute - 1,
                });
            }

            if (viewmodel.DoHBInteractionSearch)
            {
                // Each entry is a pair such as "2x4" or "2X4", and a part that isn't a whole
                // number makes int.Parse throw.
                List<int[]> pairs = ParseList(viewmodel.Interactions, p => p.Split('x', 'X').Select(a => int.Parse(a, Invariant)).ToArray());
                if (pairs.Count == 0)
                {
                    // Tries every unordered pair once. For 4 attributes, a=1 gives 1x2, 1x3 and
                    // 1x4, a=2 gives 2x3 and 2x4, a=3 gives 3x4, and a=4 gives none: six
                    // candidates.
                    pairs = Enumerable.Range(1, attributecount).SelectMany(a => Enumerable.Range(a + 1, attributecount - a).Select(b => new[] { a, b })).ToList();
                }
                foreach (int[] p in pairs)
                {
                    candidates.Add(new Candidate
                    {
                        Name = $"Interaction {p[0]}x{p[1]}",
                        Tag = $"interaction{p[0]}x{p[1]}",
                        Commands = { $"addinteraction {p[0]} {p[1]}" },
                        Interaction = new AttributeInteraction(p[0] - 1, p[1] - 1),
                    });
                }
            }
        }

        // Prior candidates are built even for MaxDiff data, one per variance and d.f. pair:
        // variances "1, 2" with d.f. "5" give two. They set no coding fields, so Model scores them
        // with the base model.
        if (viewmodel.DoHBModelExplorer)
        {
            foreach (double variance in ParseList(viewmodel.PriorVariances, v => double.Parse(v, Invariant)))
            {
                foreach (int df in ParseList(viewmodel.PriorDegreesOfFreedom, d => int.Parse(d, Invariant)))
                {
                    // The variance is formatted once, so the name, the tag and the command all
                    // show the same text.
                    string v = variance.ToString(Invariant);
                    candidates.Add(new Candidate
                    {
                        Name = $"Prior variance {v} d.f. {df}",
                        Tag = $"prior{v}_{df}",
                        Commands = { $"setpriorvariance {v}", $"setpriordegreesoffreedom {df}" },
                    });
                }
            }
        }

        return candidates;
    }

    private static List<T> ParseList<T>(string text, Func<string, T> parse)
    {
        // Null or blank text gives an empty list, and empty entries are dropped, so "1,,2" gives
        // two items.
        return (text ?? string.Empty).Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).Select(parse).ToList();
    }

    /// <summary>
    /// Effects coding, as the hit rates code the holdout tasks, and the none parameter when the
    /// data have a none option; the custom commands come last before the project is saved.
    /// </summary>
    private static List<string> Script(ProjectViewModel viewmodel, Candidate candidate, string testfile, string project, bool hasNone)
    {
        // The project is created from the test file before any setting is sent. The candidate and
        // custom commands follow the common settings and come before saveas, so the saved and
        // estimated project includes them.
        var script = new List<string>
        {
            "rem " + candidate.Name,
            $"createproject \"{testfile}\"",
            "setvariablecoding Effects",
            "setestimatenone " + (hasNone ? "true" : "false"),
            "setburniniterations " + viewmodel.HBBurnInIterations.ToString(Invariant),
            "setsaveddraws " + viewmodel.HBSavedDraws.ToString(Invariant),
            "setrandomseed " + viewmodel.Seed.ToString(Invariant),
        };
        script.AddRange(candidate.Commands);
        // Splitting on both '\r' and '\n' leaves empty pieces for "\r\n" endings, and the filter
        // drops them along with blank lines.
        script.AddRange((viewmodel.HBCustomCommands ?? string.Empty).Split('\r', '\n').Where(l => l.Trim().Length > 0));
        script.Add($"saveas \"{project}\"");
        script.Add($"estimateproject \"{project}\"");
        script.Add("exit");
        return script;
    }

    /// <summary>
    /// The interpreter always exits with 0, so its log is read for the errors of the commands.
    /// </summary>
    private static void RunHB(string hbfile, string script, string log)
    {
        // Paths are quoted so that folders with spaces pass as one argument.
        var info = new ProcessStartInfo(hbfile, $"/in:\"{script}\" /out:\"{log}\"")
        {
            UseShellExecute = false,
            CreateNoWindow = true,
            RedirectStandardOutput = true,
        };
        using (Process process = Process.Start(info))
        {
            // Draining the redirected output before WaitForExit keeps a full output pipe from
            // stalling the interpreter while this waits for it.
            process.StandardOutput.ReadToEnd();
            process.WaitForExit();
        }

        // Only the first line starting with "Error:" is reported, and a log without one counts as
        // success.
        string error = File.ReadAllLines(log).FirstOrDefault(l => l.StartsWith("Error:"));
        if (error != null)
        {
            throw new Exception($"CBC/HB failed on '{script}' (see '{log}'): {error}");
        }
    }

    /// <summary>
    /// The candidate's model, coded as its script codes it.
    /// </summary>
    private static IAttributeModel Model(IAttributeModel basemodel, Candidate candidate)
    {
        // ToArray copies the codings, so making one attribute linear leaves basemodel as it was
        // for the next candidate.
        AttributeCodingMethod[] codings = basemodel.AttributeCodingMethods.ToArray();
        if (candidate.LinearAttribute >= 0)
        {
            codings[candidate.LinearAttribute] = AttributeCodingMethod.Linear;
        }
        AttributeInteraction[] interactions = candidate.Interaction == null ? null : new[] { candidate.Interaction };
        return new AttributeModel(basemodel.Select(a => a.Count).ToArray(), null, null, null, null, codings, interactions);
    }

    private static void WriteResults(string path, Dictionary<Candidate, List<double[]>> scores)
    {
        // Eight columns: the name, the number of replicates, then the mean and SD of each score in
        // stored order.
        var lines = new List<string> { "Model,Replicates,FirstChoice,FirstChoiceSD,ShareOfPreference,ShareOfPreferenceSD,ShareOfPreferenceGeometricMean,ShareOfPreferenceGeometricMeanSD" };
        foreach (KeyValuePair<Candidate, List<double[]>> candidate in scores)
        {
            var cells = new List<string> { candidate.Key.Name, candidate.Value.Count.ToString(Invariant) };
            for (int i = 0; i < 3; i++)
            {
                double[] values = candidate.Value.Select(s => s[i]).ToArray();
                double mean = values.Average();
                // Sample SD with n − 1. Scores 0.6 and 0.8 give a mean of 0.7 and an SD of
                // sqrt((0.01 + 0.01) / 1) ≈ 0.141, and a single replicate gives an SD of 0.
                double sd = values.Length > 1 ? Math.Sqrt(values.Sum(v => (v - mean) * (v - mean)) / (values.Length - 1)) : 0.0;
                cells.Add(mean.ToString(Invariant));
                cells.Add(sd.ToString(Invariant));
            }
            lines.Add(string.Join(",", cells));
        }
        File.WriteAllLines(path, lines);
    }

    private static int CountRespondents(string file)
    {
        int count = 0;
        using (LegacyChoiceFileReader reader = LegacyChoiceFileReader.Open(file))
        {
            // A null respondent marks the end of the file, so the count is the number of
            // respondent records.
            while (reader.ReadNextRespondent() != null)
            {
                count++;
            }
        }
        return count;
    }
}
