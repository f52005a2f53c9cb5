/*
 * Scores individual-level utilities against held-out choice tasks. Each method streams respondents
 * from the holdout file and looks up that respondent's utilities by ID in the CSV. It codes the
 * tasks with effects coding through ToBuildResp and multiplies each task's design matrix by the
 * utility vector, giving one total utility per alternative. The chosen alternative is the index of
 * the largest response in Y. FirstChoice counts exact hits, while the two share methods turn
 * totals into logit shares and average the chosen alternative's share arithmetically or
 * geometrically.
 */
namespace BRASATEC.Desktop.Wpf.Cbc.ModelExplorer.App;

using System;
using System.Linq;
using BRASATEC.Analysis.Build.Cbc.Abstractions;
using BRASATEC.Analysis.Build.Cbc.Legacy;
using BRASATEC.Analysis.Mathematics;
using BRASATEC.Analysis.Mathematics.Core.Statistics;
using BRASATEC.Analysis.Utilities.Providers.Individual.Csv;
using BRASATEC.Data.Cbc.Abstractions;
using BRASATEC.Data.Conjoint.Attributes.Abstractions;
using BRASATEC.Data.VariableCoding.Abstractions;
using BRASATEC.Extensions.Core;
using BRASATEC.Files.Readers.Cbc.LegacyCho;

public static class HitRateCalculator
{
    public static double FirstChoice(string utilitiesfile, string holdoutfile, IAttributeModel model)
    {
        double numerator = 0.0;
        double denominator = 0.0;
        using (CsvFileIndividualUtilitiesProvider utilsProvider = new CsvFileIndividualUtilitiesProvider(utilitiesfile, System.Globalization.CultureInfo.InvariantCulture))
        {
            using (LegacyChoiceFileReader reader = LegacyChoiceFileReader.Open(holdoutfile))
            {
                CbcRespondent? respondent = reader.ReadNextRespondent();
                while (respondent != null)
                {
                    // Blocks on the async lookup; respondents and utilities are matched only by
                    // ID.
                    Analysis.Utilities.Abstractions.UtilityRecord utils = utilsProvider.GetUtilitiesAsync(respondent.ID).GetAwaiter().GetResult();

                    CbcBuildRespondent buildresp = respondent.ToBuildResp(model, null, CbcChoiceTaskResponseType.Discrete, reader.NoneOption, VariableCodingMethod.Effects, CbcBuildRespondentOptions.None);
                    // Every task of every respondent counts once, so respondents with more tasks
                    // weigh more in the rate.
                    denominator += buildresp.Tasks.Count();
                    for (int i = 0; i < buildresp.Tasks.Count(); i++)
                    {
                        double[] utilsums = LinearAlgebra.Multiply(buildresp.Tasks[i].X, utils.Utilities);
                        // A hit needs the alternative with the largest total to be the one chosen;
                        // totals 0.3, 1.1 and -0.2 with the second alternative chosen count as a
                        // hit.
                        int alternatewithmaxutility = utilsums.IndexOf(x=> x == utilsums.Max());
                        int chosenalternate = buildresp.Tasks[i].Y.IndexOf(y=> y == buildresp.Tasks[i].Y.Max());

                        if (chosenalternate == alternatewithmaxutility)
                        {
                            numerator++;
                        }
                    }
                    respondent = reader.ReadNextRespondent();
                }
            }
        }

        // With no tasks read, the rate is reported as 0 instead of dividing by zero.
        if (denominator == 0.0)
        {
            return 0.0;
        }
        else
        {
            return numerator / denominator;
        }
    }

    public static double ShareOfPreference(string utilitiesfile, string holdoutfile, IAttributeModel model)
    {
        var chosenshares = new System.Collections.Generic.List<double>();
        using (CsvFileIndividualUtilitiesProvider utilsProvider = new CsvFileIndividualUtilitiesProvider(utilitiesfile, System.Globalization.CultureInfo.InvariantCulture))
        {
            using (LegacyChoiceFileReader reader = LegacyChoiceFileReader.Open(holdoutfile))
            {
                CbcRespondent? respondent = reader.ReadNextRespondent();
                while (respondent != null)
                {
                    Analysis.Utilities.Abstractions.UtilityRecord utils = utilsProvider.GetUtilitiesAsync(respondent.ID).GetAwaiter().GetResult();

                    CbcBuildRespondent buildresp = respondent.ToBuildResp(model, null, CbcChoiceTaskResponseType.Discrete, reader.NoneOption, VariableCodingMethod.Effects, CbcBuildRespondentOptions.None);

                    for (int i = 0; i < buildresp.Tasks.Count(); i++)
                    {
                        // Logit shares: totals 0 and ln 3 exponentiate to 1 and 3, which normalize
                        // to 0.25 and 0.75.
                        double[] probs = LinearAlgebra.Multiply(buildresp.Tasks[i].X, utils.Utilities).Exp().Normalize();

                        int chosenalternate = buildresp.Tasks[i].Y.IndexOf(y => y == buildresp.Tasks[i].Y.Max());

                        chosenshares.Add(probs[chosenalternate]);
                    }
                    respondent = reader.ReadNextRespondent();
                }
            }
        }

        // Average throws on an empty list, so a holdout file with no tasks raises here.
        return chosenshares.Average();
    }
    public static double ShareOfPreferenceGeometricMean(string utilitiesfile, string holdoutfile, IAttributeModel model)
    {
        var chosenshares = new System.Collections.Generic.List<double>();
        using (CsvFileIndividualUtilitiesProvider utilsProvider = new CsvFileIndividualUtilitiesProvider(utilitiesfile, System.Globalization.CultureInfo.InvariantCulture))
        {
            using (LegacyChoiceFileReader reader = LegacyChoiceFileReader.Open(holdoutfile))
            {
                CbcRespondent? respondent = reader.ReadNextRespondent();
                while (respondent != null)
                {
                    Analysis.Utilities.Abstractions.UtilityRecord utils = utilsProvider.GetUtilitiesAsync(respondent.ID).GetAwaiter().GetResult();

                    CbcBuildRespondent buildresp = respondent.ToBuildResp(model, null, CbcChoiceTaskResponseType.Discrete, reader.NoneOption, VariableCodingMethod.Effects, CbcBuildRespondentOptions.None);

                    for (int i = 0; i < buildresp.Tasks.Count(); i++)
                    {
                        double[] probs = LinearAlgebra.Multiply(buildresp.Tasks[i].X, utils.Utilities).Exp().Normalize();

                        int chosenalternate = buildresp.Tasks[i].Y.IndexOf(y=> y == buildresp.Tasks[i].Y.Max());

                        // Logs are averaged and exponentiated below; a share of 0 gives negative
                        // infinity and a final result of 0.
                        chosenshares.Add(Math.Log(probs[chosenalternate]));
                    }
                    respondent = reader.ReadNextRespondent();
                }
            }
        }

        // Geometric mean of the shares: 0.5 and 0.2 give sqrt(0.1), about 0.316, against an
        // arithmetic mean of 0.35; with no tasks, 0.0/0 yields NaN.
        return Math.Exp(chosenshares.Sum() / chosenshares.Count());
    }
}
