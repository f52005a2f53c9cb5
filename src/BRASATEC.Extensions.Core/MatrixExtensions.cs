namespace BRASATEC.Extensions.Core
{
    /// <summary>
    /// Jagged matrices as the analysis code holds them: an array of rows.
    /// </summary>
    public static class MatrixExtensions
    {
        public static T[][] AllocateMatrix<T>(this int rows, int columns)
        {
            var matrix = new T[rows][];
            for (var i = 0; i < rows; i++)
            {
                matrix[i] = new T[columns];
            }
            return matrix;
        }

        /// <summary>
        /// A square matrix of the given size.
        /// </summary>
        public static T[][] AllocateMatrix<T>(this int size)
        {
            return size.AllocateMatrix<T>(size);
        }

        /// <summary>
        /// A deep copy: no row is shared with the source.
        /// </summary>
        public static T[][] Copy<T>(this T[][] matrix)
        {
            var copy = new T[matrix.Length][];
            for (var i = 0; i < matrix.Length; i++)
            {
                copy[i] = (T[])matrix[i].Clone();
            }
            return copy;
        }

        public static void Initialize<T>(this T[][] matrix, T value)
        {
            foreach (var row in matrix)
            {
                row.Initialize(value);
            }
        }

        public static void InitializeZero(this double[][] matrix)
        {
            matrix.Initialize(0.0);
        }

        public static void InitializeZero(this int[] values)
        {
            values.Initialize(0);
        }
    }
}
