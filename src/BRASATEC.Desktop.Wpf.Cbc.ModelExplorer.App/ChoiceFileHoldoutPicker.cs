/*
 * Splits each legacy choice file into a test file and a validation file. For each respondent, a
 * fixed number of randomly picked tasks go to the validation file and the rest go to the test
 * file, and a log records which tasks were picked. One seeded Random serves all files in turn, so
 * the same file list, order and seed give the same split. The returned map, from each test file
 * path to its validation file path, lets later steps pair the two outputs.
 */
namespace BRASATEC.Desktop.Wpf.Cbc.ModelExplorer.App;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BRASATEC.Data.Cbc.Abstractions;
using BRASATEC.Files.Readers.Cbc.LegacyCho;
using BRASATEC.Files.Writers.Cbc.LegacyCho;

public static class ChoiceFileHoldoutPicker
{
    public static Dictionary<string, string> Holdout(IEnumerable<string> files, int holdoutcount, int seed = 1)
    {
        Dictionary<string, string> result = new Dictionary<string, string>();
        Random random = new Random(seed);
        foreach (string path in files)
        {
            // For input data.cho the outputs sit beside it as data_test.cho, data_validation.cho
            // and data_holdouts.csv; the csv log is overwritten on each run.
            string testfile = Path.ChangeExtension(path, null) + "_test.cho";
            string validationfile = Path.ChangeExtension(path, null) + "_validation.cho";

            result[testfile] = validationfile;


            // The none option taken from the source is handed to both writers, so both outputs
            // keep the source's setting.
            CbcChoiceTaskNoneOption noneOption = LegacyChoiceFileReader.GetQuickNoneOption(path);
            using (LegacyChoiceFileReader reader = LegacyChoiceFileReader.Open(path))
            using (LegacyChoiceFileWriter testWriter = new LegacyChoiceFileWriter(testfile, noneOption))
            using (LegacyChoiceFileWriter validationWriter = new LegacyChoiceFileWriter(validationfile, noneOption))
            {
                using (StreamWriter holdoutlog = new StreamWriter(Path.ChangeExtension(path, null) + "_holdouts.csv", false))
                {
                    CbcRespondent respondent = reader.ReadNextRespondent();
                    while (respondent != null)
                    {
                        // Respondents with no more tasks than holdoutcount are written to neither
                        // file and drop out of both outputs.
                        if (respondent.TaskCount > holdoutcount)
                        {
                            List<int> holdouttasks = new List<int>();
                            // Redraws until holdoutcount distinct task indices in 0..TaskCount-1
                            // are held; the test above guarantees enough tasks exist for this to
                            // end.
                            while (holdouttasks.Count() != holdoutcount)
                            {
                                int nexttask = random.Next(respondent.TaskCount);
                                if (!holdouttasks.Contains(nexttask))
                                {
                                    holdouttasks.Add(nexttask);
                                }
                            }

                            holdouttasks.Sort();
                            // Log rows are 1-based: holdouts at indices 0 and 3 for respondent 7
                            // give the row 7,1,4.
                            holdoutlog.WriteLine(respondent.ID + "," + string.Join(",", holdouttasks.Select(x => x + 1)));

                            // Both copies keep the source ID and Demographics, so validation tasks
                            // can be matched by ID to utilities estimated from the test file.
                            CbcRespondent testresp = new()
                            {
                                ID = respondent.ID,
                                Demographics = respondent.Demographics
                            };

                            CbcRespondent validresp = new CbcRespondent()
                            {
                                ID = respondent.ID,
                                Demographics = respondent.Demographics
                            };
                            for (int i = 0; i < respondent.TaskCount; i++)
                            {
                                if (holdouttasks.Contains(i))
                                {
                                    validresp.AddTask(respondent.Tasks[i]);
                                }
                                else
                                {
                                    testresp.AddTask(respondent.Tasks[i]);
                                }
                            }

                            testWriter.AddRespondent(testresp);
                            validationWriter.AddRespondent(validresp);
                        }

                        respondent = reader.ReadNextRespondent();
                    }
                }
            }
        }

        return result;
    }
    
}
