/*
 * Tests the model explorer's steps: scoring individual utilities against holdout choice files,
 * resampling respondents into replicate files, splitting each respondent's tasks into test and
 * validation files, running the whole Go command with estimation, finding the startup window among
 * the embedded resources, and saving the view model as XML. Respondent builds legacy .cho text
 * from rows of levels, Read loads a file back through LegacyChoiceFileReader, and Tasks turns a
 * respondent into a text key, so a respondent can still be matched after its ID changes.
 * FiveRespondents and SimulatedStudy produce the input files, and each test writes into its own
 * TempFolder.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using BRASATEC.Data.Cbc.Abstractions;
using BRASATEC.Desktop.Data.XmlSerializers.Core;
using BRASATEC.Desktop.Wpf.Cbc.ModelExplorer.App;
using BRASATEC.Files.Readers.Cbc.LegacyCho;
using Xunit;
using Settings = BRASATEC.Desktop.Wpf.Cbc.ModelExplorer.App.Properties.Settings;

namespace BRASATEC.Tests
{
    public class ModelExplorerTests
    {
        /// <summary>
        /// One .cho respondent: its tasks as concept rows (levels) and the 1-based pick.
        /// </summary>
        private static string Respondent(int id, int none, params (int[][] concepts, int chosen)[] tasks)
        {
            // The header gives the ID, a zero demographics count, the attribute count taken from
            // the first concept's length, the task count and the none flag. Each task is then a
            // line with its concept count and 1, one line of levels per concept, and the pick with
            // a zero response time.
            var text = new StringBuilder($"{id} 0 {tasks[0].concepts[0].Length} {tasks.Length} {none}\n");
            foreach (var (concepts, chosen) in tasks)
            {
                text.Append($"{concepts.Length} 1\n");
                foreach (var concept in concepts)
                {
                    text.Append(string.Join(" ", concept) + "\n");
                }
                text.Append($"{chosen} 0\n");
            }
            return text.ToString();
        }

        private static List<CbcRespondent> Read(string file)
        {
            var respondents = new List<CbcRespondent>();
            using (var reader = LegacyChoiceFileReader.Open(file))
            {
                // ReadNextRespondent returns null at the end of the file.
                for (var r = reader.ReadNextRespondent(); r != null; r = reader.ReadNextRespondent())
                {
                    respondents.Add(r);
                }
            }
            return respondents;
        }

        /// <summary>
        /// A respondent's tasks as text, to tell respondents apart whatever their ID.
        /// </summary>
        private static string Tasks(CbcRespondent respondent) =>
            string.Join("|", respondent.Tasks.Select(t => string.Join(";", Enumerable.Range(0, t.NumConcepts).Select(c => string.Join(" ", t[c]))) + ">" + Array.IndexOf(t.Responses, 1.0)));

        [Fact]
        public void HitRatesScoreUtilitiesAgainstTheHoldoutsByRespondent()
        {
            using (var folder = new TempFolder())
            {
                // Effects coding of A (3 levels), B (2 levels) and the none: A1, A2, B1, None.
                var utilities = folder.Write("utils.csv", "ID,Fit,A1,A2,B1,None\n10,0.5,1,0,0.5,0.2\n20,0.6,-1,1,0,-3\n");
                // Respondent 20 is written first, so the calculator has to match each holdout
                // respondent to its utilities row by ID, not by position.
                var holdout = folder.Write("holdout.cho",
                    Respondent(20, 1, (new[] { new[] { 1, 1 }, new[] { 2, 2 } }, 2)) +
                    Respondent(10, 1, (new[] { new[] { 1, 1 }, new[] { 3, 2 } }, 1), (new[] { new[] { 2, 2 }, new[] { 1, 1 } }, 3)));
                // The attribute table is built from the holdout file itself.
                var model = LegacyChoiceFileReader.BuildAttributeTable(holdout);

                // Two of the three picks have the highest utility; the shares of the picks are
                // 0.8668 (20), 0.7562 and 0.1936 (10, the second a none).
                Assert.Equal(2.0 / 3, HitRateCalculator.FirstChoice(utilities, holdout, model), 6);
                // The mean of the picks' logit shares: (0.8668 + 0.7562 + 0.1936) / 3 is about
                // 0.6055.
                Assert.Equal(0.605546, HitRateCalculator.ShareOfPreference(utilities, holdout, model), 5);
                // The geometric mean: 0.8668 × 0.7562 × 0.1936 is about 0.1269, whose cube root is
                // about 0.5025.
                Assert.Equal(0.502514, HitRateCalculator.ShareOfPreferenceGeometricMean(utilities, holdout, model), 5);
            }
        }

        /// <summary>
        /// Respondents 11 to 55, each with three two-concept tasks and no none. The levels and
        /// picks follow id mod 3 and id mod 2, which leaves all five task keys different, so
        /// ToDictionary on Tasks does not throw.
        /// </summary>
        private static string FiveRespondents(TempFolder folder) => folder.Write("study.cho", string.Concat(Enumerable.Range(1, 5).Select(id =>
            Respondent(id * 11, 0,
                (new[] { new[] { id % 3 + 1, 1 }, new[] { 3 - id % 3, 2 } }, id % 2 + 1),
                (new[] { new[] { 1, id % 2 + 1 }, new[] { 2, 2 - id % 2 } }, 1),
                (new[] { new[] { 3, 1 }, new[] { id % 3 + 1, 2 } }, 2)))));

        [Fact]
        public void ResamplerDrawsRespondentsWithAndWithoutReplacement()
        {
            using (var folder = new TempFolder())
            {
                var file = FiveRespondents(folder);
                // Maps each respondent's task key to its ID, so a copied respondent can be traced
                // whatever ID it carries.
                var original = Read(file).ToDictionary(Tasks, r => r.ID);

                // As the checks below use them: three respondents per replicate, no replacement,
                // two replicates and seed 7. The files are named after the input with
                // _replicationN added.
                var without = ChoiceFileResampler.Resample(file, 3, false, 2, 7).ToList();
                Assert.Equal(new[] { folder.File("study_replication1.cho"), folder.File("study_replication2.cho") }, without);
                foreach (var replicate in without.Select(Read))
                {
                    // Three different respondents of the file, with their own IDs.
                    Assert.Equal(3, replicate.Select(r => r.ID).Distinct().Count());
                    // Without replacement each copied respondent keeps its own ID.
                    Assert.All(replicate, r => Assert.Equal(original[Tasks(r)], r.ID));
                }

                // The same seed writes the same replicate again (before the draw with replacement
                // below takes its name).
                var first = File.ReadAllText(without[0]);
                // A single replicate with the same seed must rewrite study_replication1.cho with
                // the same text.
                ChoiceFileResampler.Resample(file, 3, false, 1, 7);
                Assert.Equal(first, File.ReadAllText(without[0]));

                // Drawn with replacement, a respondent comes twice (seed 1), each copy under an
                // ID of its own so that the estimate's utilities can be looked up.
                var with = Read(ChoiceFileResampler.Resample(file, true, 1).Single());
                Assert.Equal(5, with.Count);
                Assert.Equal(new[] { "1", "2", "3", "4", "5" }, with.Select(r => r.ID));
                Assert.All(with, r => Assert.True(original.ContainsKey(Tasks(r))));
                // Fewer than five different keys means at least one respondent was drawn twice.
                Assert.True(with.Select(Tasks).Distinct().Count() < 5);
            }
        }

        [Fact]
        public void HoldoutPickerSplitsEachRespondentsTasks()
        {
            using (var folder = new TempFolder())
            {
                var file = FiveRespondents(folder);
                // This two-task respondent is added after the five three-task ones.
                File.AppendAllText(file, Respondent(99, 0, (new[] { new[] { 1, 1 }, new[] { 2, 2 } }, 1), (new[] { new[] { 2, 1 }, new[] { 1, 2 } }, 2)));

                // Two tasks are held out per respondent. The result maps each test file to its
                // validation file, and a holdouts log is written beside them.
                var pairs = ChoiceFileHoldoutPicker.Holdout(new[] { file }, 2);
                Assert.Equal(folder.File("study_validation.cho"), pairs[folder.File("study_test.cho")]);

                // Respondent 99 has no more tasks than are held out, and is left out of both.
                var all = Read(file);
                var test = Read(folder.File("study_test.cho"));
                var validation = Read(pairs[folder.File("study_test.cho")]);
                var log = File.ReadAllLines(folder.File("study_holdouts.csv"));
                Assert.Equal(new[] { "11", "22", "33", "44", "55" }, test.Select(r => r.ID));
                Assert.Equal(test.Select(r => r.ID), validation.Select(r => r.ID));
                // One log line per kept respondent, so respondent 99 has none.
                Assert.Equal(5, log.Length);
                for (var r = 0; r < 5; r++)
                {
                    // The log names the held-out tasks (1-based); the test file keeps the other one.
                    var held = log[r].Split(',').Skip(1).Select(t => int.Parse(t) - 1).ToArray();
                    Assert.Equal(all[r].ID, log[r].Split(',')[0]);
                    Assert.Equal(2, held.Length);
                    // The validation respondent holds exactly the logged tasks, in log order.
                    Assert.Equal(string.Join("|", held.Select(t => Tasks(all[r]).Split('|')[t])), Tasks(validation[r]));
                    // With three tasks and two held out, the test file keeps the single remaining
                    // one.
                    Assert.Equal(Tasks(all[r]).Split('|')[Enumerable.Range(0, 3).Except(held).Single()], Tasks(test[r]));
                }
            }
        }

        /// <summary>
        /// Respondents who choose by logit utilities around common part-worths: attribute 1
        /// [1.5, 0, -1.5], 2 [-1, 0.5, 0.5], 3 linear [-1, 0, 1], none -1.
        /// </summary>
        private static string SimulatedStudy(int respondents, int tasks)
        {
            // A fixed seed writes the same study on every run.
            var random = new Random(3);
            double[][] means = { new[] { 1.5, 0, -1.5 }, new[] { -1, 0.5, 0.5 }, new[] { -1.0, 0, 1 } };
            var text = new StringBuilder();
            for (var id = 1; id <= respondents; id++)
            {
                // Each respondent's part-worths are the common means, each shifted by a uniform
                // draw in [-0.5, 0.5).
                var worths = means.Select(m => m.Select(w => w + random.NextDouble() - 0.5).ToArray()).ToArray();
                var choices = new List<(int[][], int)>();
                for (var t = 0; t < tasks; t++)
                {
                    // Three concepts per task, each of three attributes with a level drawn from 1
                    // to 3.
                    var concepts = Enumerable.Range(0, 3).Select(c => Enumerable.Range(0, 3).Select(a => random.Next(3) + 1).ToArray()).ToArray();
                    // Each concept's utility is the sum of its levels' part-worths, and the none
                    // gets -1. Adding Gumbel noise -log(-log U) to each makes the maximum follow
                    // logit choice probabilities.
                    var utilities = concepts.Select(c => c.Select((level, a) => worths[a][level - 1]).Sum()).Concat(new[] { -1.0 })
                        .Select(u => u - Math.Log(-Math.Log(random.NextDouble()))).ToList();
                    // The pick is 1-based, so 4 is the none, matching the none flag 1 passed to
                    // Respondent.
                    choices.Add((concepts, utilities.IndexOf(utilities.Max()) + 1));
                }
                text.Append(Respondent(id, 1, choices.ToArray()));
            }
            return text.ToString();
        }

        [Fact]
        public void GoEstimatesEachCandidateOnTheTestTasksAndScoresItOnTheHoldouts()
        {
            using (var folder = new TempFolder())
            {
                var file = folder.Write("study.cho", SimulatedStudy(40, 10));
                // HBFile is the estimation program expected next to the test assembly; the
                // candidates come from linear attribute 3, the 1x2 interaction and one prior
                // variance with its degrees of freedom.
                var viewmodel = new ProjectViewModel
                {
                    InputFile = file,
                    HBFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CBCHBCon.exe"),
                    ReplaceRespondents = true,
                    AutoReplicationCount = false,
                    InteractionReplicationCount = 2,
                    LinearAttributes = "3",
                    Interactions = "1x2",
                    PriorVariances = "1.0",
                    PriorDegreesOfFreedom = "5",
                    HBBurnInIterations = 300,
                    HBSavedDraws = 200,
                    CleanupHBFiles = false,
                };
                viewmodel.Go.Execute(null);

                // The expected names show the steps: the input is resampled into replicates,
                // replicate 2 is split into test and validation files with a holdouts log, and
                // each candidate's utilities go into the modelexplorer folder.
                foreach (var name in new[] { "replication1.cho", "replication2_test.cho", "replication2_validation.cho", "replication2_holdouts.csv", "modelexplorer/study_replication2_test_linear3.csv" })
                {
                    Assert.True(File.Exists(folder.File("study_" + name)), name);
                }
                var results = File.ReadAllLines(folder.File("study_modelexplorer.csv")).Skip(1).Select(l => l.Split(',')).ToList();
                // One row for the base model, then one for each candidate that was set.
                Assert.Equal(new[] { "Base", "Linear 3", "Interaction 1x2", "Prior variance 1 d.f. 5" }, results.Select(r => r[0]));
                foreach (var result in results)
                {
                    // Four alternatives (three concepts and the none) give a chance of 0.25.
                    Assert.Equal("2", result[1]);
                    // The third column must be well above that 0.25 chance, and the fifth column
                    // at least 0.3.
                    Assert.InRange(double.Parse(result[2], CultureInfo.InvariantCulture), 0.45, 1);
                    Assert.InRange(double.Parse(result[4], CultureInfo.InvariantCulture), 0.3, 1);
                }

                // With the clean-up settings on, only the choice file and the results stay.
                viewmodel.LinearAttributes = string.Empty;
                // With the linear attribute cleared and both searches turned off, only the base
                // model is estimated.
                viewmodel.DoHBInteractionSearch = viewmodel.DoHBModelExplorer = false;
                viewmodel.CleanupHBFiles = viewmodel.CleanupSampleFiles = true;
                viewmodel.Go.Execute(null);
                Assert.Equal(new[] { file, folder.File("study_modelexplorer.csv") }, Directory.GetFileSystemEntries(folder.Path).OrderBy(f => f));
                // The results file is written anew with one data row, not appended to the earlier
                // four.
                Assert.Single(File.ReadAllLines(folder.File("study_modelexplorer.csv")).Skip(1));
            }
        }

        [Fact]
        public void StartupWindowIsAtTheRootWhereAppXamlLooks()
        {
            // App.xaml starts "MainWindow.xaml", resolved against the application root.
            var assembly = typeof(ProjectViewModel).Assembly;
            // The WPF build embeds compiled XAML as BAML in g.resources. The only key must be
            // mainwindow.baml, with no folder in front, for App.xaml's relative name to find it.
            using (var resources = new System.Resources.ResourceReader(assembly.GetManifestResourceStream("ModelExplorer.g.resources")))
            {
                Assert.Equal(new[] { "mainwindow.baml" }, resources.Cast<System.Collections.DictionaryEntry>().Select(entry => (string)entry.Key));
            }
        }

        [Fact]
        public void ViewModelSavedOnCloseComesBackOnLoad()
        {
            // SameSampleSize false must come back as DifferentSampleSize true, so the two hold
            // opposite values.
            var viewmodel = new ProjectViewModel { InputFile = "/data/study.cho", SameSampleSize = false, SampleSize = 40, PriorVariances = "0.5, 1.0", Seed = 9, RunHB = false };

            // As MainWindow's Closed and Loaded handlers write and read it.
            Settings.Default.ViewModel = XmlSerializer<ProjectViewModel>.WriteToString(viewmodel);
            // The round trip goes through the settings string, as the window's handlers do.
            var loaded = XmlSerializer<ProjectViewModel>.ReadFromString(Settings.Default.ViewModel);

            Assert.Equal("/data/study.cho", loaded.InputFile);
            Assert.True(loaded.DifferentSampleSize);
            Assert.Equal(40, loaded.SampleSize);
            Assert.Equal("0.5, 1.0", loaded.PriorVariances);
            Assert.Equal(9, loaded.Seed);
            Assert.False(loaded.RunHB);
            // The Go command must also be present on an instance made by deserialization.
            Assert.NotNull(loaded.Go);
            // Unreadable settings throw, which sends Loaded to the defaults.
            Assert.ThrowsAny<Exception>(() => XmlSerializer<ProjectViewModel>.ReadFromString("<ProjectViewModel>"));
        }
    }
}
