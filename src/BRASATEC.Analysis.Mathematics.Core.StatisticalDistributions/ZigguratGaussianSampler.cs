using System;

namespace BRASATEC.Analysis.Mathematics.Core.StatisticalDistributions
{
    /// <summary>
    /// Standard normal draws by Marsaglia and Tsang's Ziggurat method (128 layers), on a seeded
    /// xorshift64* generator: the same seed gives the same sequence of draws.
    /// </summary>
    public class ZigguratGaussianSampler
    {
        private const int Layers = 128;
        private const double TailStart = 3.442619855899;
        private const double LayerArea = 9.91256303526217e-3;
        private const double Scale = 2147483648.0;

        private readonly uint[] _kn = new uint[Layers];
        private readonly double[] _wn = new double[Layers];
        private readonly double[] _fn = new double[Layers];
        private ulong _state;
        private double[] _z = new double[0];

        public ZigguratGaussianSampler(int seed)
        {
            // splitmix64 of the seed, so that every seed (0 included) gives a non-zero state.
            _state = unchecked((ulong)seed + 0x9E3779B97F4A7C15UL);
            _state = unchecked((_state ^ (_state >> 30)) * 0xBF58476D1CE4E5B9UL);
            _state = unchecked((_state ^ (_state >> 27)) * 0x94D049BB133111EBUL);
            _state ^= _state >> 31;
            if (_state == 0)
            {
                _state = 1;
            }

            var dn = TailStart;
            var tn = dn;
            var q = LayerArea / Math.Exp(-0.5 * dn * dn);
            _kn[0] = (uint)(dn / q * Scale);
            _kn[1] = 0;
            _wn[0] = q / Scale;
            _wn[Layers - 1] = dn / Scale;
            _fn[0] = 1.0;
            _fn[Layers - 1] = Math.Exp(-0.5 * dn * dn);
            for (var i = Layers - 2; i >= 1; i--)
            {
                dn = Math.Sqrt(-2.0 * Math.Log(LayerArea / dn + Math.Exp(-0.5 * dn * dn)));
                _kn[i + 1] = (uint)(dn / tn * Scale);
                tn = dn;
                _fn[i] = Math.Exp(-0.5 * dn * dn);
                _wn[i] = dn / Scale;
            }
        }

        private ulong NextBits()
        {
            _state ^= _state >> 12;
            _state ^= _state << 25;
            _state ^= _state >> 27;
            return unchecked(_state * 0x2545F4914F6CDD1DUL);
        }

        /// <summary>
        /// A uniform draw on the open interval (0, 1).
        /// </summary>
        public double DrawUniform() => ((NextBits() >> 11) + 0.5) / 9007199254740992.0;

        /// <summary>
        /// A standard normal N(0, 1) draw.
        /// </summary>
        public double DrawNormal()
        {
            while (true)
            {
                var hz = unchecked((int)(NextBits() >> 32));
                var iz = hz & (Layers - 1);
                var x = hz * _wn[iz];
                if ((uint)Math.Abs((long)hz) < _kn[iz])
                {
                    return x;
                }
                if (iz == 0)
                {
                    // The base layer's tail beyond TailStart, by Marsaglia's exponential method.
                    double tail, y;
                    do
                    {
                        tail = -Math.Log(DrawUniform()) / TailStart;
                        y = -Math.Log(DrawUniform());
                    }
                    while (y + y < tail * tail);
                    return hz > 0 ? TailStart + tail : -TailStart - tail;
                }
                // The wedge between this layer's rectangle and the curve.
                if (_fn[iz] + DrawUniform() * (_fn[iz - 1] - _fn[iz]) < Math.Exp(-0.5 * x * x))
                {
                    return x;
                }
            }
        }

        /// <summary>
        /// Fills v with chol·z for z of independent N(0, 1) draws, so v has covariance chol·cholᵀ
        /// (chol the lower Cholesky factor). v is allocated when it is null or of the wrong size.
        /// </summary>
        public void DrawNormalVector(double[][] chol, ref double[] v)
        {
            var n = chol.Length;
            if (v == null || v.Length != n)
            {
                v = new double[n];
            }
            if (_z.Length != n)
            {
                _z = new double[n];
            }
            for (var i = 0; i < n; i++)
            {
                _z[i] = DrawNormal();
            }
            for (var i = 0; i < n; i++)
            {
                var sum = 0.0;
                var row = chol[i];
                for (var j = 0; j < row.Length && j < n; j++)
                {
                    sum += row[j] * _z[j];
                }
                v[i] = sum;
            }
        }
    }
}
