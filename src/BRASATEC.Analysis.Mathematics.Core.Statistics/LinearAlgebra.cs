/*
 * Three dense operations on jagged double matrices: a Cholesky factor, a Gauss-Jordan inverse and
 * a matrix-vector product. The methods share no state, and each one reads its input matrix only
 * through the indices it loops over.
 */
using System;
using BRASATEC.Extensions.Core;

namespace BRASATEC.Analysis.Mathematics.Core.Statistics
{
    /// <summary>
    /// Operations on jagged matrices (arrays of rows).
    /// </summary>
    public static class LinearAlgebra
    {
        /// <summary>
        /// The lower-triangular L with A = L·Lᵀ of a symmetric positive-definite matrix.
        /// </summary>
        public static double[][] Cholesky(double[][] a)
        {
            // Builds L row by row, left to right. Each entry needs only earlier columns of the
            // same row and rows above, which are already filled. Example: a = [[4,2],[2,5]] gives
            // l00 = 2, l10 = 2/2 = 1 and l11 = sqrt(5 - 1·1) = 2.
            var n = a.Length;
            var l = n.AllocateMatrix<double>();
            for (var i = 0; i < n; i++)
            {
                for (var j = 0; j <= i; j++)
                {
                    // Only the lower triangle of a is read, so entries above the diagonal never
                    // affect the result.
                    var sum = a[i][j];
                    for (var k = 0; k < j; k++)
                    {
                        sum -= l[i][k] * l[j][k];
                    }
                    if (i == j)
                    {
                        // A zero or negative value here would make the square root invalid or the
                        // later divisions by l[j][j] undefined, so the factorisation stops at the
                        // first such diagonal.
                        if (sum <= 0)
                        {
                            throw new ArithmeticException("The matrix is not positive definite.");
                        }
                        l[i][i] = Math.Sqrt(sum);
                    }
                    else
                    {
                        // l[j][j] is already set, because column j's diagonal is computed in row
                        // j, which is finished before row i.
                        l[i][j] = sum / l[j][j];
                    }
                }
            }
            return l;
        }

        /// <summary>
        /// The inverse of a square matrix, as a new matrix (Gauss-Jordan with partial pivoting).
        /// </summary>
        public static double[][] Inverse(double[][] a)
        {
            var n = a.Length;
            // m is the working matrix that the row operations reduce to the identity; applying
            // each operation to inverse as well turns the identity into A⁻¹.
            var m = a.Copy();
            var inverse = n.AllocateMatrix<double>();
            for (var i = 0; i < n; i++)
            {
                inverse[i][i] = 1;
            }
            for (var col = 0; col < n; col++)
            {
                // Partial pivoting picks the row with the largest absolute value in this column,
                // at or below the diagonal, to limit rounding growth.
                var pivot = col;
                for (var row = col + 1; row < n; row++)
                {
                    if (Math.Abs(m[row][col]) > Math.Abs(m[pivot][col]))
                    {
                        pivot = row;
                    }
                }
                // Because the pivot has the largest magnitude in the column, a zero here means
                // every candidate row is zero in this column.
                if (m[pivot][col] == 0)
                {
                    throw new ArithmeticException("The matrix is singular.");
                }
                (m[col], m[pivot]) = (m[pivot], m[col]);
                (inverse[col], inverse[pivot]) = (inverse[pivot], inverse[col]);
                // The pivot is saved first because m[col][col] becomes 1 during the loop, and
                // later columns would otherwise be divided by 1.
                var scale = m[col][col];
                for (var k = 0; k < n; k++)
                {
                    m[col][k] /= scale;
                    inverse[col][k] /= scale;
                }
                // The factor is read before the row changes. Skipping the pivot row and zero
                // factors leaves those rows unchanged, which clears this column in every other
                // row.
                for (var row = 0; row < n; row++)
                {
                    var factor = m[row][col];
                    if (row != col && factor != 0)
                    {
                        for (var k = 0; k < n; k++)
                        {
                            m[row][k] -= factor * m[col][k];
                            inverse[row][k] -= factor * inverse[col][k];
                        }
                    }
                }
            }
            return inverse;
        }

        /// <summary>
        /// The product of a matrix and a vector.
        /// </summary>
        public static double[] Multiply(double[][] a, double[] x)
        {
            // One entry per row of a. The inner loop runs over x.Length, so each row needs at
            // least that many entries.
            var result = new double[a.Length];
            for (var i = 0; i < a.Length; i++)
            {
                for (var j = 0; j < x.Length; j++)
                {
                    result[i] += a[i][j] * x[j];
                }
            }
            return result;
        }
    }
}
