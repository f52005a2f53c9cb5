/*
 * Draws the covariance matrix of the respondent-level betas at each sampler step. Initialize must
 * run first: it sizes the work buffers, starts Covariances at the identity, scales the prior and
 * picks the DrawCovariances method by the covariate count. Each later call to DrawCovariances
 * reads every respondent's covariates and betas from the shared ICurrentBetas store. It adds the
 * outer products of their deviations from the current mean to the scaled prior, inverts and
 * Cholesky-factors that sum, and builds InverseCovariances from normal draws before inverting it
 * to give Covariances.
 */
using BRASATEC.Analysis.Mathematics.Core.StatisticalDistributions;
using BRASATEC.Analysis.Mathematics.Core.Statistics;
using BRASATEC.Extensions.Core;

namespace BRASATEC.Analysis.LegacyHb
{
    public class CovarianceMatrix
	{
		private int respcount;
		private int varcount;
		private int covariatecount;
		private ZigguratGaussianSampler normals;
		private ICurrentBetas currentbetas;
		private double[][] priorcovariances;
		/// <summary>
		/// Scratch matrix rebuilt on every draw: first the scaled prior plus the deviation sums,
		/// then its inverse, then the Cholesky factor of that inverse.
		/// </summary>
		private double[][] aadCovariances;
		/// <summary>
		/// Buffers of length covariatecount and varcount that ICurrentBetas.Get fills for each
		/// respondent; adTemp is later reused for each normal vector.
		/// </summary>
		private double[] adZ;
		private double[] adTemp;
		private int posteriordegreesoffreedom;
		private double dCache;
		private double[] adCache;

		public double[][] Covariances { get;  private set; }
        public double[][] InverseCovariances { get; private set; }
        public void Initialize(int varcount, int covariatecount, int respcount, ZigguratGaussianSampler normals, ICurrentBetas currentbetas, double[][] priorcovariances, int priordegreesoffreedom = 5)
		{
			this.varcount = varcount;
			this.covariatecount = covariatecount;
			this.respcount = respcount;
			this.normals = normals;
			this.currentbetas = currentbetas;

			adZ = new double[this.covariatecount];
			adTemp = new double[this.varcount];
			// Posterior degrees of freedom: respondents plus variables plus the prior's, e.g.
			// 300 + 10 + 5 = 315 draws per update.
			posteriordegreesoffreedom = this.respcount + this.varcount + priordegreesoffreedom;

			Covariances = MatrixExtensions.AllocateMatrix<double>(this.varcount);
			for (int ivar = 0; ivar < this.varcount; ivar++)
			{
				Covariances[ivar][ivar] = 1;
			}
			InverseCovariances = LinearAlgebra.Inverse(Covariances);
			// With one covariate, alpha has a single row that is used directly as the mean;
			// otherwise each respondent's mean is its covariates weighted by the rows of alpha.
			if (this.covariatecount == 1)
			{
				DrawCovariances = DrawCovariancesNoCovariates;
			}
			else
			{
				DrawCovariances = DrawCovariancesFromCovariates;
			}

			this.priorcovariances = priorcovariances.Copy();
			for (int ivar1 = 0; ivar1 < this.varcount; ivar1++)
			{
				for (int ivar2 = 0; ivar2 < this.varcount; ivar2++)
				{
					// Prior scale is the prior covariance times (varcount + prior degrees of
					// freedom), e.g. 10 variables and 5 give a factor of 15.
					this.priorcovariances[ivar1][ivar2] *= (this.varcount + priordegreesoffreedom);
				}
			}
		}

        public delegate void DrawCovariancesHandler(double[][] alpha);
        /// <summary>
        /// Null until Initialize sets it, so invoking it before Initialize throws
        /// NullReferenceException.
        /// </summary>
        public DrawCovariancesHandler DrawCovariances { get; private set; }
        private void DrawCovariancesNoCovariates(double[][] alpha)
		{
			// Working on a copy leaves priorcovariances unchanged from one draw to the next.
			aadCovariances = priorcovariances.Copy();

			double[] adMean = alpha[0];
			for (int iresp = 0; iresp < respcount; iresp++)
			{
				currentbetas.Get(iresp, ref adZ, ref adTemp);
				for (int ivar = 0; ivar < varcount; ivar++)
				{
					adTemp[ivar] -= adMean[ivar];
				}
				// Adds the outer product of the deviation to the running sum; a deviation of (1,
				// 2) adds 1, 2, 2 and 4 to the four cells.
				for (int ivar1 = 0; ivar1 < varcount; ivar1++)
				{
					dCache = adTemp[ivar1];
					adCache = aadCovariances[ivar1];
					for (int ivar2 = 0; ivar2 < varcount; ivar2++)
					{
						adCache[ivar2] += dCache * adTemp[ivar2];
					}
				}
			}

			// The normal vectors below are drawn through the Cholesky factor of this inverted sum.
			aadCovariances = LinearAlgebra.Inverse(aadCovariances);
			aadCovariances = LinearAlgebra.Cholesky(aadCovariances);

			// The inverse covariance is a Wishart draw: the sum of posteriordegreesoffreedom outer products of those
			// normal vectors.
			InverseCovariances.InitializeZero();
			for (int idegfree = 0; idegfree < posteriordegreesoffreedom; idegfree++)
			{
				normals.DrawNormalVector(aadCovariances, ref adTemp);
				for (int ivar1 = 0; ivar1 < varcount; ivar1++)
				{
					dCache = adTemp[ivar1];
					adCache = InverseCovariances[ivar1];
					for (int ivar2 = 0; ivar2 < varcount; ivar2++)
					{
						adCache[ivar2] += dCache * adTemp[ivar2];
					}
				}
			}
			Covariances = LinearAlgebra.Inverse(InverseCovariances);
		}

		private void DrawCovariancesFromCovariates(double[][] alpha)
		{
			aadCovariances = priorcovariances.Copy();

			for (int iresp = 0; iresp < respcount; iresp++)
			{
				currentbetas.Get(iresp, ref adZ, ref adTemp);
				// Subtracts each row of alpha weighted by its covariate, so z = (1, 0.5) gives
				// beta - alpha[0] - 0.5·alpha[1].
				for (int icov = 0; icov < covariatecount; icov++)
				{
					dCache = adZ[icov];
					adCache = alpha[icov];
					for (int ivar = 0; ivar < varcount; ivar++)
					{
						adTemp[ivar] -= (dCache * adCache[ivar]);
					}
				}
				for (int ivar1 = 0; ivar1 < varcount; ivar1++)
				{
					dCache = adTemp[ivar1];
					adCache = aadCovariances[ivar1];
					for (int ivar2 = 0; ivar2 < varcount; ivar2++)
					{
						adCache[ivar2] += dCache * adTemp[ivar2];
					}
				}
			}
			aadCovariances = LinearAlgebra.Inverse(aadCovariances);
			aadCovariances = LinearAlgebra.Cholesky(aadCovariances);

			// The loop below adds with +=, so InverseCovariances must start from zero on each
			// call; it then sums posteriordegreesoffreedom outer products, as the one-covariate
			// path does.
			InverseCovariances.InitializeZero();
			for (int idegfree = 0; idegfree < posteriordegreesoffreedom; idegfree++)
			{
				normals.DrawNormalVector(aadCovariances, ref adTemp);
				for (int ivar1 = 0; ivar1 < varcount; ivar1++)
				{
					dCache = adTemp[ivar1];
					adCache = InverseCovariances[ivar1];
					for (int ivar2 = 0; ivar2 < varcount; ivar2++)
					{
						adCache[ivar2] += dCache * adTemp[ivar2];
					}
				}
			}

			// Covariances is the inverse of the InverseCovariances just drawn, so after each call
			// the two match.
			Covariances = LinearAlgebra.Inverse(InverseCovariances);
		}
	}
}
