/*
 * Builds prior covariance matrices for the beta vector under several coding schemes. Effects walks
 * the attributes in order and fills a block for each one, then appends a block for each
 * interacting attribute pair, then a last entry for the none option; a running index ivar marks
 * where the next block begins. The Dummy overloads and MaxDiff set a diagonal of the prior
 * variance and, for ordered or grouped variables, a block with a doubled diagonal and off-diagonal
 * entries equal to the variance.
 */
using System;
using System.Linq;
using BRASATEC.Data.Conjoint.Attributes.Abstractions;
using BRASATEC.Data.Conjoint.Attributes.Core.Extensions;
using BRASATEC.Data.VariableCoding.Abstractions;
using BRASATEC.Extensions.Core;

namespace BRASATEC.Analysis.LegacyHb
{
    public static class PriorCovarianceMatrix
    {
        public static double[][] Effects(double priorvariance, IAttributeModel modelinfo, bool includenone)
        {
            // The matrix size comes from the model's own effect-coded parameter count, so every
            // block filled below has to fall inside it.
            int varcount = modelinfo.GetCodedParameterCount(VariableCodingMethod.Effect, includeNone: includenone);
            double[][] M = varcount.AllocateMatrix<double>();

            int ivar = 0;
            for (int iatt = 0; iatt < modelinfo.Count; iatt++)
            {
                // Coding methods other than the ones listed add no rows and do not move ivar.
                switch (modelinfo.AttributeCodingMethods[iatt])
                {
                    case AttributeCodingMethod.LessThan:
                        // For L levels the block is (L-1) square, with (L-1)·v/L on the diagonal
                        // and -v/L off it; L = 4 and v = 2 give 1.5 and -0.5.
                        int levelcount = modelinfo[iatt].Count;
                        for (int ilevel = 0; ilevel < levelcount - 1; ilevel++)
                        {
                            for (int ilevel2 = ilevel; ilevel2 < levelcount - 1; ilevel2++)
                            {
                                if (ilevel == ilevel2)
                                {
                                    M[ivar + ilevel][ivar + ilevel2] = (levelcount - 1) * priorvariance / levelcount; //special diagonal for monotonic
                                }
                                else
                                {
                                    M[ivar + ilevel][ivar + ilevel2] = -1 * priorvariance / levelcount; //special off-diagonal for monotonic
                                    M[ivar + ilevel2][ivar + ilevel] = M[ivar + ilevel][ivar + ilevel2];
                                }
                            }
                        }
                        // Uses L-1 parameters; an excluded attribute adds no rows.
                        ivar += (levelcount - 1);
                        break;

                    case AttributeCodingMethod.Linear:
                    case AttributeCodingMethod.Continuous:
                    case AttributeCodingMethod.Slope:
                    case AttributeCodingMethod.PriceSlope:
                    case AttributeCodingMethod.Quadratic:
                    case AttributeCodingMethod.Quartic:
                        // These codings take one parameter with variance v and no covariance with
                        // any other parameter.
                        M[ivar][ivar] = priorvariance;
                        ivar++;
                        break;

                    case AttributeCodingMethod.Categorical:
                        // L levels give L-1 parameters, each with variance v on the diagonal and
                        // zero off it.
                        for (int ilevel = 0; ilevel < modelinfo[iatt].Count - 1; ilevel++)
                        {
                            M[ivar][ivar] = priorvariance;
                            ivar++;
                        }
                        break;
                }
            }
            // Interaction blocks follow all main effects, one for each interacting pair, ordered
            // by the first and then the second attribute index.
            for (int iatt1 = 0; iatt1 < modelinfo.Count - 1; iatt1++)
            {
                for (int iatt2 = iatt1 + 1; iatt2 < modelinfo.Count; iatt2++)
                {
                    if (modelinfo.HasInteraction(iatt1, iatt2))
                    {
                        int attriblevelcount1 = modelinfo.GetCodedParameterCount(iatt1, VariableCodingMethod.Effect);
                        int attriblevelcount2 = modelinfo.GetCodedParameterCount(iatt2, VariableCodingMethod.Effect);
                        int interactionpermutations = attriblevelcount1 * attriblevelcount2;

                        // Math.Max makes an attribute with one coded parameter count as two, so it
                        // still contributes one row.
                        int dummycount1 = Math.Max(2, attriblevelcount1);
                        int dummycount2 = Math.Max(2, attriblevelcount2);

                        // Worked case: coded counts of 2 and 3 give 2 rows and ddiagdiff = v/6;
                        // the diagonal is 1·2·v/6 = v/3, and the two rows share their first index,
                        // so they get -(2-1)·v/6 = -v/6.
                        double ddiagdiff = priorvariance / interactionpermutations;

                        for (int idummy11 = 0; idummy11 < dummycount1 - 1; idummy11++)
                        {
                            for (int idummy12 = 0; idummy12 < dummycount2 - 1; idummy12++)
                            {
                                // Rows run fastest over the second attribute's index: ivar +
                                // (d2-1)·i1 + i2.
                                int ivar1 = ivar + (dummycount2 - 1) * idummy11 + idummy12;
                                for (int idummy21 = 0; idummy21 < dummycount1 - 1; idummy21++)
                                {
                                    for (int idummy22 = 0; idummy22 < dummycount2 - 1; idummy22++)
                                    {
                                        int ivar2 = ivar + (dummycount2 - 1) * idummy21 + idummy22;
                                        // Two distinct cells differ in at least one index, so one
                                        // of the branches below always sets the entry before it is
                                        // mirrored.
                                        if (ivar1 == ivar2)
                                        {
                                            M[ivar1][ivar2] = (dummycount1 - 1) * (dummycount2 - 1) * ddiagdiff; //diagonal values
                                        }
                                        else if (idummy11 != idummy21 && idummy12 != idummy22)
                                        {
                                            M[ivar1][ivar2] = ddiagdiff; //both combinations different
                                        }
                                        else if (idummy12 != idummy22)
                                        {
                                            M[ivar1][ivar2] = -(dummycount1 - 1) * ddiagdiff; //same main effect category
                                        }
                                        else if (idummy11 != idummy21)
                                        {
                                            M[ivar1][ivar2] = -(dummycount2 - 1) * ddiagdiff; //same interaction level 
                                        }
                                        M[ivar2][ivar1] = M[ivar1][ivar2];
                                    }
                                }
                            }
                        }
                        // Moves past the block just filled, so the next pair or the none entry
                        // starts after it.
                        ivar += ((dummycount1 - 1) * (dummycount2 - 1));
                    }
                }
            }

            // The none option takes the entry right after every block, with variance v.
            if (includenone)
            {
                M[ivar][ivar] = priorvariance;
            }
            return M;
        }

        /// <summary>
        /// Calculate the prior covariance matrix using dummy coding with an attribute model.
        /// </summary>
        /// <param name="priorvariance">Prior variance of the dummy coding prior covariance matrix.</param>
        public static double[][] Dummy(double priorvariance, IAttributeModel modelinfo, bool includenone)
        {
            // Every coded parameter starts with variance v on the diagonal and zero covariance.
            int varcount = modelinfo.GetCodedParameterCount(VariableCodingMethod.Dummy, includeNone: includenone);
            double[][] M = varcount.AllocateMatrix<double>();

            for (int ivar = 0; ivar < varcount; ivar++)
            {
                M[ivar][ivar] = priorvariance;
            }

            // The ordered blocks are added only when the model has no interactions; with any
            // interaction the matrix stays diagonal.
            if (modelinfo.Interactions.Count == 0)
            {
                //Standard coding
                int ivar = 0;
                for (int iatt = 0; iatt < modelinfo.Count; iatt++)
                {
                    switch (modelinfo.AttributeCodingMethods[iatt])
                    {
                        case AttributeCodingMethod.LessThan:
                            // Each ordered attribute with L levels gets an (L-1) block with 2v on
                            // the diagonal and v off it; L = 3 and v = 1 give rows (2, 1) and (1,
                            // 2).
                            int levelcount = modelinfo[iatt].Count;
                            for (int ilevel = 0; ilevel < levelcount - 1; ilevel++)
                            {
                                for (int ilevel2 = ilevel; ilevel2 < levelcount - 1; ilevel2++)
                                {
                                    if (ilevel == ilevel2)
                                    {
                                        M[ivar + ilevel][ivar + ilevel2] = priorvariance * 2; //special diagonal
                                    }
                                    else
                                    {
                                        M[ivar + ilevel][ivar + ilevel2] = priorvariance; //special off-diagonal
                                        M[ivar + ilevel2][ivar + ilevel] = M[ivar + ilevel][ivar + ilevel2];
                                    }
                                }
                            }
                            ivar += levelcount - 1;
                            break;

                        // Other codings keep their diagonal of v and only move ivar past their
                        // parameters.
                        case AttributeCodingMethod.Linear:
                        case AttributeCodingMethod.Continuous:
                        case AttributeCodingMethod.Slope:
                        case AttributeCodingMethod.PriceSlope:
                        case AttributeCodingMethod.Quadratic:
                        case AttributeCodingMethod.Quartic:
                            ivar++;
                            break;

                        case AttributeCodingMethod.Categorical:
                            ivar += modelinfo[iatt].Count - 1;
                            break;
                    }
                }
            }
            return M;
        }

        /// <summary>
        /// Groups are laid out in array order with the sizes given; an empty array gives varcount 0
        /// and sets no entries.
        /// </summary>
        public static double[][] Dummy(double priorvariance, int[] variablegroupsizes)
        {
            int varcount = variablegroupsizes.Sum();
            double[][] M = varcount.AllocateMatrix<double>();

            int ivar = 0;
            for (int ip = 0; ip < variablegroupsizes.Length; ip++)
            {
                // A group of size n > 1 gets an n-square block of v with 2v on the diagonal; sizes
                // {3, 1} with v = 1 give three rows like (2, 1, 1) and then a lone 1.
                if (variablegroupsizes[ip] > 1)
                {
                    for (int ilevel = 0; ilevel < variablegroupsizes[ip]; ilevel++)
                    {
                        for (int ilevel2 = ilevel; ilevel2 < variablegroupsizes[ip]; ilevel2++)
                        {
                            if (ilevel == ilevel2)
                            {
                                M[ivar + ilevel][ivar + ilevel2] = priorvariance * 2; //special diagonal
                            }
                            else
                            {
                                M[ivar + ilevel][ivar + ilevel2] = priorvariance; //special off-diagonal
                                M[ivar + ilevel2][ivar + ilevel] = M[ivar + ilevel][ivar + ilevel2];
                            }
                        }
                    }
                    ivar += variablegroupsizes[ip];
                }
                else
                {
                    M[ivar][ivar] = priorvariance;
                    ivar++;
                }
            }
            return M;
        }

        /// <summary>
        /// Starts from M.Initialize(priorvariance) and doubles each diagonal entry; when every
        /// entry starts at v = 1 with varcount 3, the rows are (2, 1, 1), (1, 2, 1) and (1, 1, 2).
        /// </summary>
        public static double[][] MaxDiff(double priorvariance, int varcount)
        {
            double[][] M = varcount.AllocateMatrix<double>();
            M.Initialize(priorvariance);
            for (int ivar = 0; ivar < varcount; ivar++)
            {
                //special diagonal
                M[ivar][ivar] *= 2;               
            }
            return M;
        }
    }
}
