/*
 * Builds resampled replicate choice files from one legacy choice file. All respondents are first
 * read into memory. Each replicate then draws respondent indices with or without replacement and
 * writes those respondents, in draw order, to a new file. The static _random is reseeded at the
 * start of each Resample call and is read by both draw helpers, so they must only run after that
 * step. The replicate paths are returned in order.
 */
namespace BRASATEC.Desktop.Wpf.Cbc.ModelExplorer.App;

using System.Collections.Generic;
using System.IO;
using BRASATEC.Data.Cbc.Abstractions;
using BRASATEC.Files.Readers.Cbc.LegacyCho;
using BRASATEC.Files.Writers.Cbc.LegacyCho;

public static class ChoiceFileResampler
{
    /// <summary>
    /// Reseeded from the seed argument on every Resample call, so a given seed repeats the same
    /// draws.
    /// </summary>
    private static System.Random _random;

    public static IEnumerable<string> Resample(string file, bool replace, int replicationcount, int seed = 1)
    {
        // A sample size of -1 stands for the full respondent count, as handled below.
        return Resample(file, -1, replace, replicationcount, seed);
    }

    public static IEnumerable<string> Resample(string file, int samplesize, bool replace, int replicationcount, int seed = 1)
    {
        List<CbcRespondent> respondents = new List<CbcRespondent>();
        CbcChoiceTaskNoneOption noneOption = CbcChoiceTaskNoneOption.NoOption;

        using (LegacyChoiceFileReader reader = LegacyChoiceFileReader.Open(file))
        {
            CbcRespondent? respondent = reader.ReadNextRespondent();
            while (respondent != null)
            {
                respondents.Add(respondent);
                respondent = reader.ReadNextRespondent();
            }
            // Taken from the reader so each replicate carries the source file's none option.
            noneOption = reader.NoneOption;
        }

        int respondentcount = respondents.Count;

        if (samplesize == -1)
        {
            samplesize = respondentcount;
        }

        _random = new System.Random(seed);

        List<string> resampledfiles = new List<string>();
        for (int i = 0; i < replicationcount; i++)
        {
            string newfilepath = Path.ChangeExtension(file, null);
            // For data.cho and three replications this gives data_replication1.cho to
            // data_replication3.cho.
            newfilepath = newfilepath + string.Format("_replication{0}.cho", i + 1);
            resampledfiles.Add(newfilepath);

            int[] chosen;
            if (replace)
            {
                chosen = DrawSampleWithReplacement(respondentcount, samplesize);
            }
            else
            {
                chosen = DrawSampleWithoutReplacement(respondentcount, samplesize);
            }
            using (LegacyChoiceFileWriter writer = new LegacyChoiceFileWriter(newfilepath, noneOption))
            {
                for (int k = 0; k < chosen.Length; k++)
                {
                    if (replace)
                    {
                        // A respondent drawn twice must not repeat an ID, which the utilities of
                        // an estimate are looked up by, so each is numbered by its place in the
                        // sample (the writer writes it at once).
                        respondents[chosen[k]].ID = (k + 1).ToString();
                    }
                    writer.AddRespondent(respondents[chosen[k]]);
                }
            }
        }
        return resampledfiles;
    }

    /// <summary>
    /// The same respondent may be drawn several times.
    /// </summary>
    private static int[] DrawSampleWithReplacement(int max, int count)
    {
        int[] choices = new int[count];
        for (int i = 0; i < count; i++)
        {
            // Each index is drawn independently in 0..max-1, so duplicates are expected.
            choices[i] = _random.Next(max);
        }

        return choices;
    }

    private static int[] DrawSampleWithoutReplacement(int max, int count)
    {

        List<int> chosen = new List<int>();
        // Rejection sampling: an index already held is redrawn, so the result holds count distinct
        // indices in draw order; it can only finish when count is no greater than max.
        while (chosen.Count < count)
        {
            int choice = _random.Next(max);
            while (chosen.Contains(choice))
            {
                choice = _random.Next(max);
            }
            chosen.Add(choice);
        }
        return chosen.ToArray();
    }
}
