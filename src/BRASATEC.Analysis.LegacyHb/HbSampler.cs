using System;
using System.Globalization;
using System.Linq;
using BRASATEC.Analysis.Legacy.RespondentList;
using BRASATEC.Analysis.Mathematics.Core.StatisticalDistributions;
using BRASATEC.Analysis.Mathematics.Core.Statistics;
using BRASATEC.Extensions.Core;

namespace BRASATEC.Analysis.LegacyHb
{
    /// <summary>
    /// Hierarchical Bayes multinomial logit. Each respondent's betas are normal around the
    /// upper-level mean (alpha, or alpha on the respondent's covariates) with covariance D; each
    /// iteration takes a Metropolis step for every respondent's betas, then draws alpha, then D
    /// (CovarianceMatrix, inverse Wishart). After the burn-in, every SkipDraws-th iteration,
    /// counted back from the last, is a saved draw: its constrained betas and fit (RLH) go into
    /// Betas and, when SaveDraws is set, into Draws.
    /// </summary>
    public class HbSampler : IDisposable
    {
        /// <summary>
        /// The prior precision of the covariate weights, relative to D.
        /// </summary>
        private const double CovariatePriorPrecision = 0.01;

        public int BurnInIterations { get; set; }

        public int SavedIterations { get; set; } = 1;

        public int SkipDraws { get; set; } = 1;

        public int SkipGraph { get; set; } = 1;

        public int SkipLog { get; set; } = 100;

        /// <summary>
        /// The weight of each task in a respondent's log-likelihood.
        /// </summary>
        public double TaskWeight { get; set; } = 1;

        public int RandomSeed { get; set; }

        public int PriorDegreesOfFreedom { get; set; } = 5;

        /// <summary>
        /// The prior covariance of the betas, one row per coded parameter.
        /// </summary>
        public double[][] PriorCovariances { get; set; }

        /// <summary>
        /// A normal prior on alpha, used when both are set and there are no covariates; otherwise
        /// alpha's prior is flat.
        /// </summary>
        public double[] PriorAlphaMeans { get; set; }

        public double[][] PriorAlphaCovariances { get; set; }

        public bool SaveDraws { get; set; }

        /// <summary>
        /// Maps a respondent's betas to those the likelihood and the results use.
        /// </summary>
        public Func<double[], double[]> Constrain { get; set; } = betas => betas;

        public ICumulativeBetas Betas { get; private set; }

        public ICumulativeDraws Draws { get; private set; }

        public int DrawCount { get; private set; }

        /// <summary>
        /// Alpha's first row (the mean betas) every SkipGraph iterations.
        /// </summary>
        public UtilityGraph Graph { get; private set; }

        /// <param name="covariates">Per respondent the covariate row, 1 (the intercept) first.</param>
        public void Run(RespondentList<HbRespondent> respondents, double[][] covariates, Action<string> progress)
        {
            int n = respondents.Count, k = covariates[0].Length, p = PriorCovariances.Length;
            var total = BurnInIterations + SavedIterations;
            var normals = new ZigguratGaussianSampler(RandomSeed);
            var weights = new double[n];
            var nullLogLikelihood = 0.0;
            double logLikelihood = 0;
            var z = new double[k];
            var betas = new double[p];
            var step = new double[p];

            using (var current = CurrentBetasFactory.Create(n, k, p))
            {
                for (var i = 0; i < n; i++)
                {
                    var tasks = respondents[i].Tasks.Where(t => t.Y.Sum() != 0).ToArray();
                    weights[i] = TaskWeight * tasks.Length;
                    nullLogLikelihood -= TaskWeight * tasks.Sum(t => Math.Log(t.Y.Length));
                    current.Set(i, LogLikelihood(respondents[i], Constrain(betas)), covariates[i], betas);
                }
                var covariance = new CovarianceMatrix();
                covariance.Initialize(p, k, n, normals, current, PriorCovariances, PriorDegreesOfFreedom);
                var alpha = k.AllocateMatrix<double>(p);
                var covariateCovariances = k > 1 ? CovariateCovariances(covariates) : null;

                DrawCount = (SavedIterations + SkipDraws - 1) / SkipDraws;
                Betas = CumulativeBetasFactory.Create(n, p);
                Draws = SaveDraws ? CumulativeDrawsFactory.Create(n, DrawCount, p) : null;
                Graph = new UtilityGraph
                {
                    Title = "Average utilities",
                    HorizontalAxis = "Iterations",
                    VerticalAxis = "Utility",
                    TotalIterations = total,
                    ConvergencePoint = BurnInIterations,
                };

                var jump = 0.1;
                var draw = 0;
                for (var iteration = 1; iteration <= total; iteration++)
                {
                    var chol = LinearAlgebra.Cholesky(covariance.Covariances);
                    var inverse = covariance.InverseCovariances;
                    var saved = iteration > BurnInIterations && (total - iteration) % SkipDraws == 0;
                    double accepted = 0, sumLogLikelihood = 0, sumSquares = 0;
                    for (var i = 0; i < n; i++)
                    {
                        var respondent = respondents[i];
                        current.Get(i, ref logLikelihood, ref z, ref betas);
                        var mean = Mean(alpha, z);
                        normals.DrawNormalVector(chol, ref step);
                        var candidate = betas.Select((b, j) => b + jump * step[j]).ToArray();
                        var candidateLogLikelihood = LogLikelihood(respondent, Constrain(candidate));
                        var ratio = candidateLogLikelihood - logLikelihood -
                                    0.5 * (Quadratic(inverse, candidate, mean) - Quadratic(inverse, betas, mean));
                        if (Math.Log(normals.DrawUniform()) < ratio)
                        {
                            betas = candidate;
                            logLikelihood = candidateLogLikelihood;
                            accepted++;
                            current.Set(i, logLikelihood, betas);
                        }
                        sumLogLikelihood += logLikelihood;
                        sumSquares += betas.Sum(b => b * b);
                        if (saved)
                        {
                            var fit = Math.Exp(logLikelihood / weights[i]);
                            var constrained = Constrain(betas);
                            Betas.Add(i, fit, constrained);
                            Draws?.Set(i, draw, fit, constrained);
                        }
                    }
                    draw += saved ? 1 : 0;
                    // The jump size keeps about 30% of the proposals.
                    jump *= accepted > 0.3 * n ? 1.1 : 0.9;

                    DrawAlpha(alpha, current, covariance, chol, covariateCovariances, normals, n);
                    covariance.DrawCovariances(alpha);

                    if (iteration % SkipGraph == 0)
                    {
                        Graph.AddIteration(iteration, alpha[0]);
                    }
                    if (iteration % SkipLog == 0)
                    {
                        progress?.Invoke(string.Format(CultureInfo.InvariantCulture,
                            "Iteration {0}/{1}: RLH {2:0.000}, Pct. Cert. {3:0.000}, Avg. Var. {4:0.000}, RMS {5:0.000}",
                            iteration, total, Math.Exp(sumLogLikelihood / weights.Sum()), 1 - sumLogLikelihood / nullLogLikelihood,
                            Enumerable.Range(0, p).Average(j => covariance.Covariances[j][j]), Math.Sqrt(sumSquares / (n * p))));
                    }
                }
            }
        }

        /// <summary>
        /// The weighted log-likelihood of the respondent's responses: per task the responses,
        /// taken as shares of their sum, times the log of the logit probabilities.
        /// </summary>
        public double LogLikelihood(HbRespondent respondent, double[] betas)
        {
            var result = 0.0;
            foreach (var task in respondent.Tasks)
            {
                double sum = 0, max = double.MinValue, expSum = 0;
                var utilities = new double[task.Y.Length];
                for (var c = 0; c < utilities.Length; c++)
                {
                    sum += task.Y[c];
                    var row = task.X[c];
                    for (var j = 0; j < betas.Length; j++)
                    {
                        utilities[c] += row[j] * betas[j];
                    }
                    max = Math.Max(max, utilities[c]);
                }
                if (sum == 0)
                {
                    continue;
                }
                for (var c = 0; c < utilities.Length; c++)
                {
                    expSum += Math.Exp(utilities[c] - max);
                }
                var logSum = max + Math.Log(expSum);
                for (var c = 0; c < utilities.Length; c++)
                {
                    result += TaskWeight * task.Y[c] / sum * (utilities[c] - logSum);
                }
            }
            return result;
        }

        /// <summary>
        /// Alpha given the betas and D: with no covariates normal around the mean betas with
        /// covariance D/n, or the posterior of the user's normal prior; with covariates the
        /// multivariate regression of the betas on them.
        /// </summary>
        private void DrawAlpha(double[][] alpha, ICurrentBetas current, CovarianceMatrix covariance, double[][] chol,
            double[][] covariateCovariances, ZigguratGaussianSampler normals, int n)
        {
            int k = alpha.Length, p = alpha[0].Length;
            var z = new double[k];
            var betas = new double[p];
            var sums = k.AllocateMatrix<double>(p);
            for (var i = 0; i < n; i++)
            {
                current.Get(i, ref z, ref betas);
                for (var c = 0; c < k; c++)
                {
                    for (var j = 0; j < p; j++)
                    {
                        sums[c][j] += z[c] * betas[j];
                    }
                }
            }

            var v = new double[p];
            if (k > 1)
            {
                var cholZ = LinearAlgebra.Cholesky(covariateCovariances);
                var noise = Enumerable.Range(0, k).Select(c =>
                {
                    normals.DrawNormalVector(chol, ref v);
                    return (double[])v.Clone();
                }).ToArray();
                for (var c = 0; c < k; c++)
                {
                    for (var j = 0; j < p; j++)
                    {
                        alpha[c][j] = 0;
                        for (var m = 0; m < k; m++)
                        {
                            alpha[c][j] += covariateCovariances[c][m] * sums[m][j] + cholZ[c][m] * noise[m][j];
                        }
                    }
                }
            }
            else if (PriorAlphaMeans != null && PriorAlphaCovariances != null)
            {
                var priorInverse = LinearAlgebra.Inverse(PriorAlphaCovariances);
                var posterior = LinearAlgebra.Inverse(priorInverse.Select((row, a) => row.Select((x, b) => x + n * covariance.InverseCovariances[a][b]).ToArray()).ToArray());
                var priorTerm = LinearAlgebra.Multiply(priorInverse, PriorAlphaMeans);
                var dataTerm = LinearAlgebra.Multiply(covariance.InverseCovariances, sums[0]);
                var mean = LinearAlgebra.Multiply(posterior, priorTerm.Select((x, j) => x + dataTerm[j]).ToArray());
                normals.DrawNormalVector(LinearAlgebra.Cholesky(posterior), ref v);
                alpha[0] = mean.Select((x, j) => x + v[j]).ToArray();
            }
            else
            {
                normals.DrawNormalVector(chol, ref v);
                alpha[0] = sums[0].Select((s, j) => s / n + v[j] / Math.Sqrt(n)).ToArray();
            }
        }

        /// <summary>
        /// (Z'Z + cI)⁻¹ over the covariate rows: the row covariance of the covariate weights.
        /// </summary>
        private static double[][] CovariateCovariances(double[][] covariates)
        {
            var k = covariates[0].Length;
            var product = k.AllocateMatrix<double>();
            for (var a = 0; a < k; a++)
            {
                for (var b = 0; b < k; b++)
                {
                    product[a][b] = covariates.Sum(row => row[a] * row[b]) + (a == b ? CovariatePriorPrecision : 0);
                }
            }
            return LinearAlgebra.Inverse(product);
        }

        private static double[] Mean(double[][] alpha, double[] z)
        {
            var mean = new double[alpha[0].Length];
            for (var c = 0; c < alpha.Length; c++)
            {
                for (var j = 0; j < mean.Length; j++)
                {
                    mean[j] += z[c] * alpha[c][j];
                }
            }
            return mean;
        }

        /// <summary>
        /// (x - m)' A (x - m).
        /// </summary>
        private static double Quadratic(double[][] a, double[] x, double[] m)
        {
            var result = 0.0;
            for (var i = 0; i < x.Length; i++)
            {
                for (var j = 0; j < x.Length; j++)
                {
                    result += (x[i] - m[i]) * a[i][j] * (x[j] - m[j]);
                }
            }
            return result;
        }

        public void Dispose()
        {
            Betas?.Dispose();
            Draws?.Dispose();
            Graph?.Dispose();
        }
    }
}
