/*
 * Collects one utility vector per iteration and renders them as a colored scatter plot bitmap.
 * AddIteration converts each vector to floats, widens a running Y range and appends the record to
 * a memory-mapped file. CreateGraph lays out the title, axis bands and a shaded region up to
 * ConvergencePoint, then reads every record back and draws one dot per parameter. TotalIterations
 * must be set before the first AddIteration, because it sizes the mapped file. CreateGraph sets
 * the plot rectangle and X ratio that the two coordinate converters read, so they are only
 * meaningful after it runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO.MemoryMappedFiles;
using System.Linq;
using BRASATEC.Diagnostics.Core;

namespace BRASATEC.Analysis.LegacyHb
{
    public class UtilityGraph : IDisposable
    {
        public string Title { get; set; }
        public string HorizontalAxis { get; set; }
        public string VerticalAxis { get; set; }
        /// <summary>
        /// Width of the shaded region is ConvergencePoint / TotalIterations of the plot width.
        /// </summary>
        public int ConvergencePoint { get; set; }
        /// <summary>
        /// Sizes the mapped file on the first AddIteration and scales the X axis; ConvertXValue
        /// returns the left edge when this is zero.
        /// </summary>
        public int TotalIterations { get; set; }
        /// <summary>
        /// Lower bound on the dot diameter in pixels; see the size calculation in CreateGraph.
        /// </summary>
        public float DefaultPointDiameter { get; set; }

        /// <summary>
        /// One record: the iteration number and that iteration's utilities as floats.
        /// </summary>
        [Serializable]
        class Iteration
        {
            public int X { get; set; }
            public float[] Utilities { get; set; }
            public Iteration() { }
            public Iteration(int iNumUtilities) { Utilities = new float[iNumUtilities]; }
        }

        /// <summary>
        /// Append-only list of fixed-size records held in a memory-mapped file; _offsets holds each
        /// record's start byte in insertion order.
        /// </summary>
        class IterationList : IDisposable
        {
            private readonly MemoryMappedFile _mmf;
            private readonly int _numUtilities;
            /// <summary>
            /// For example 3 utilities give 3 * 4 + 4 = 16 bytes per record.
            /// </summary>
            private readonly int _recordLength;
            private readonly List<long> _offsets = new List<long>();
            public IterationList(int iNumUtilities, int iNumIterations)
            {
                _numUtilities = iNumUtilities;
                // 4 bytes per utility value, with an added int for the iteration
                _recordLength = (_numUtilities * 4) + 4; 
                // Capacity is one record per expected iteration plus 1 MiB extra; e.g. 16-byte
                // records and 1000 iterations give 16,000 + 1,048,576 bytes. The new GUID gives
                // each map its own name.
                _mmf = MemoryMappedFile.CreateNew(Guid.NewGuid().ToString(), (_recordLength * iNumIterations) + (1024 * 1024),
                    MemoryMappedFileAccess.ReadWrite);
            }
            ~IterationList() { Dispose(); }

            public int Count { get { return _offsets.Count; } }

            /// <summary>
            /// Each access reads a new copy from the file, so changing the returned object does not
            /// change the stored record.
            /// </summary>
            public Iteration this[int idx]
            {
                get
                {
                    // Valid indexes are 0 to Count - 1.
                    if ((idx < 0) || (idx > _offsets.Count - 1))
                    {
                        throw new IndexOutOfRangeException();
                    }
                    Iteration ret = new Iteration(_numUtilities);
                    using (var accessor = _mmf.CreateViewAccessor(_offsets[idx], _recordLength, MemoryMappedFileAccess.Read))
                    {
                        // Layout is the iteration number at byte 0 and the floats from byte 4,
                        // matching Add.
                        ret.X = accessor.ReadInt32(0);
                        accessor.ReadArray(4, ret.Utilities, 0, _numUtilities);
                    }
                    return ret;
                }
            }

            /// <summary>
            /// Records are written back to back; with 16-byte records the offsets go 0, 16, 32.
            /// </summary>
            public void Add(Iteration iter)
            {
                long offset = 0;
                if (_offsets.Count > 0)
                {
                    offset = _offsets.Last() + _recordLength;
                }
                using (var accessor = _mmf.CreateViewAccessor(offset, _recordLength, MemoryMappedFileAccess.Write))
                {
                    accessor.Write(0, iter.X);
                    accessor.WriteArray(4, iter.Utilities, 0, _numUtilities);
                }
                // The offset is recorded only after the write, so Count counts only written
                // records.
                _offsets.Add(offset);
            }

            /// <summary>
            /// Also run by the finalizer.
            /// </summary>
            public void Dispose()
            {
                if (_mmf != null)
                {
                    _mmf.Dispose();
                }
            }
        }

        private IterationList _iterations;
        private int _numParameters;

        /// <summary>
        /// The starting values are replaced by the first AddIteration. Until then max is below min,
        /// so ConvertYValue places everything at mid-height.
        /// </summary>
        private float _maxY = int.MinValue;
        private float _minY = int.MaxValue;
        /// <summary>
        /// Both are set by CreateGraph and read by ConvertXValue and ConvertYValue.
        /// </summary>
        private Rectangle _rectGraphArea;
        private float _xRatio;

        public UtilityGraph()
        {
            DefaultPointDiameter = 2.25f;
        }

        ~UtilityGraph() { Dispose(); }

        /// <summary>
        /// The first call fixes the parameter count and creates the storage; later calls with a
        /// different array length throw.
        /// </summary>
        public void AddIteration(int iIteration, double[] adUtilities)
        {
            if ((_numParameters == 0) || (_iterations == null))
            {
                _numParameters = adUtilities.Length;
                _iterations = new IterationList(_numParameters, TotalIterations);
            }
            else if (_numParameters != adUtilities.Length)
            {
                throw new Exception("The number of parameters has changed.");
            }

            // Let's convert the array here
            Iteration iter = new Iteration
            {
                X = iIteration,
                Utilities = adUtilities.Select(d => Convert.ToSingle(d)).ToArray(),
            };

            // One range covers all parameters and iterations, so every series shares the same Y
            // scale.
            _maxY = Math.Max(_maxY, iter.Utilities.Max());
            _minY = Math.Min(_minY, iter.Utilities.Min());

            _iterations.Add(iter);
        }

        /// <summary>
        /// Renders at 400 x 300 pixels.
        /// </summary>
        public Bitmap CreateGraph()
        {
            return CreateGraph(new Size(400, 300));
        }

        public Bitmap CreateGraph(Size size)
        {
            using var timer = new TraceTimer("UtilityGraph.CreateGraph", false);

            int width = size.Width;
            int height = size.Height;

            // With 400 x 300, the background is (3,3,394,294) and the plot area is
            // (28,16,369,263), so its bottom is 279.
            int iMargin = 3;
            float defFontSize = 8.5f;

            // The background area inside the margin.
            Rectangle rectBackground = new Rectangle(iMargin, iMargin, width - iMargin * 2, height - iMargin * 2);

            // A new rectangle that is shifted inside, to accommodate labels.
            _rectGraphArea = new Rectangle(rectBackground.Left + 25, rectBackground.Top + 13, rectBackground.Width - 25, rectBackground.Height - 31);

            // Pixels per iteration; 369 px over 1000 iterations gives 0.369.
            _xRatio = (float)_rectGraphArea.Width / TotalIterations;

            // A 16-pixel title band across the top of the background.
            Rectangle rectTitle = new Rectangle(rectBackground.Left, rectBackground.Top, rectBackground.Width, 16);
            // An 18-pixel label band directly under the plot area, from y 279 to 297 in the
            // example.
            Rectangle rectHorizontal = new Rectangle(_rectGraphArea.Left, _rectGraphArea.Bottom, _rectGraphArea.Width, 18);
            // ConvergencePoint 500 of 1000 over 369 px gives 184.5, which Convert.ToInt32 rounds
            // to even, so 184.
            Rectangle rectHighlight = new Rectangle(_rectGraphArea.X, _rectGraphArea.Y,
                Convert.ToInt32((double)ConvergencePoint / TotalIterations * _rectGraphArea.Width), _rectGraphArea.Height);
            // The strip left of the plot area, 25 px wide, holds the rotated vertical label.
            Rectangle rectVertical = new Rectangle(rectBackground.X, _rectGraphArea.Y, _rectGraphArea.X - rectBackground.X, _rectGraphArea.Height);

            // Generate the graph we effectively just return at the end.
            Bitmap bm = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            using Graphics g = Graphics.FromImage(bm);

            // The whole thing is white.
            g.FillRectangle(Brushes.White, 0, 0, width, height);

            // Draw in highlight color for convergence area.
            g.FillRectangle(new SolidBrush(Color.FromArgb(240, 240, 240)), rectHighlight);

            // String format to draw text.
            StringFormat centeredText = new StringFormat
            {
                LineAlignment = StringAlignment.Center,
                Alignment = StringAlignment.Center,
            };

            // Visual for the top label/title.
            g.DrawString(Title, new Font("Arial", defFontSize, FontStyle.Bold), Brushes.Black, rectTitle, centeredText);

            // Visuals for the horizontal axis labels.
            centeredText.LineAlignment = StringAlignment.Far;
            // The same band is drawn three times, changing only the horizontal alignment: axis
            // name centered, 0 at the left, the total at the right.
            centeredText.Alignment = StringAlignment.Center;
            g.DrawString(HorizontalAxis, new Font("Arial", defFontSize), Brushes.Black, rectHorizontal, centeredText);
            centeredText.Alignment = StringAlignment.Near;
            g.DrawString("0", new Font("Arial", defFontSize), Brushes.Black, rectHorizontal, centeredText);
            centeredText.Alignment = StringAlignment.Far;
            g.DrawString(TotalIterations.ToString(), new Font("Arial", defFontSize), Brushes.Black, rectHorizontal, centeredText);

            // Draw small black markers for 10 units.
            for (int i = 1; i <= 10; i++)
            {
                // Tick offsets are tenths of the band width, 369 / 10 = 36.9 rounding to 37 for
                // the first; i = 10 puts the last tick at the right end.
                int number = Convert.ToInt32((rectHorizontal.Width / 10.0) * i);
                g.DrawLine(Pens.Black, rectHorizontal.Left + number, rectHorizontal.Top,
                    rectHorizontal.Left + number, rectHorizontal.Top + 4);
            }

            // The zero label on the Y axis.
            SizeF zeroSize = g.MeasureString("0", new Font("Arial", defFontSize));
            // The vertical text swaps width and height, so the height sets the horizontal offset
            // and half the width centers the label on the zero line.
            g.DrawString("0", new Font("Arial", defFontSize), Brushes.Black, _rectGraphArea.Left - zeroSize.Height - 3, ConvertYValue(0) - zeroSize.Width / 2,
                new StringFormat(StringFormatFlags.DirectionVertical));

            // The vertical axis label, rotated.
            StringFormat verticalCentered = new StringFormat(StringFormatFlags.DirectionVertical)
            {
                LineAlignment = StringAlignment.Far,
                Alignment = StringAlignment.Center
            };
            // After this translate and the 180-degree turn, a point (x,y) maps to (29 - x, 295 -
            // y) in the example. rectVertical (x 3..28, y 16..279) then lands on x 1..26, y
            // 16..279, nearly the same strip, with the text turned to read upward.
            g.TranslateTransform(rectVertical.Left + rectVertical.Width + 1, rectVertical.Top * 2 + rectVertical.Height);
            g.RotateTransform(180);
            g.DrawString(VerticalAxis, new Font("Arial", defFontSize), Brushes.Black, rectVertical, verticalCentered);
            // Later drawing must not be rotated.
            g.ResetTransform();

            // A thin gray line across for the zero position, then both axes.
            g.DrawLine(new Pen(Color.FromArgb(170, 170, 170)), _rectGraphArea.Left, ConvertYValue(0), _rectGraphArea.Right, ConvertYValue(0));
            // Flat caps keep the 2-pixel axis lines from extending past their end points.
            Pen blackThick = new Pen(Color.Black, 2) { EndCap = LineCap.Flat };
            // The axes are shifted 1-2 px outward so the thick lines sit on the plot area's edge
            // rather than over its points.
            g.DrawLine(blackThick, _rectGraphArea.Left - 1, _rectGraphArea.Top, _rectGraphArea.Left - 1, _rectGraphArea.Bottom);
            g.DrawLine(blackThick, _rectGraphArea.Left - 2, _rectGraphArea.Bottom, _rectGraphArea.Right + 1, _rectGraphArea.Bottom);

            // The scaled representation of X*Y points will be divided by this to get exact center of the point.
            float fSizeValue = Math.Max(Math.Min((float)_rectGraphArea.Width / TotalIterations, 1), DefaultPointDiameter);
            // The inner Min caps the value at 1, so whenever DefaultPointDiameter is at least 1
            // the diameter equals it; e.g. Max(Min(0.369, 1), 2.25) = 2.25.
            float fRectOffset = fSizeValue / 2;

            // Initial Drawing the graph itself. Needs to be clipped, because
            // sometimes the Ys are outside the area a little bit.
            Rectangle rectClip = _rectGraphArea;
            // Dots at the minimum value map exactly to Bottom, so the lower half of those dots is
            // clipped away.
            rectClip.Height -= 1;
            g.SetClip(rectClip);

            // With no iterations added, only the frame, labels and axes are drawn.
            if (_iterations != null)
            {
                for (int j = 0; j < _iterations.Count; j++)
                {
                    // Each indexer use reads the record from the mapped file again, once here and
                    // once per parameter below.
                    int cx = ConvertXValue(_iterations[j].X);
                    for (int k = 0; k < _numParameters; k++)
                    {
                        int cy = ConvertYValue(_iterations[j].Utilities[k]);
                        // Colors repeat every 25 parameters; parameter 25 uses the same brush as
                        // parameter 0.
                        g.FillEllipse(GraphBrushes[k % GraphBrushes.Length], cx - fRectOffset, cy - fRectOffset, fSizeValue, fSizeValue);
                    }
                }
            }

            timer.Finish();

            return bm;
        }

        /// <summary>
        /// Iteration 500 with ratio 0.369 gives 184.5, rounded to 184, so x = 28 + 184 = 212.
        /// </summary>
        private int ConvertXValue(int i)
        {
            if (TotalIterations == 0)
            {
                return _rectGraphArea.Left;
            }
            return _rectGraphArea.Left + Convert.ToInt32(i * _xRatio);
        }

        /// <summary>
        /// Maps _minY to the plot bottom and _maxY to its top. With min -2, max 3 and height 263,
        /// there are 52.6 px per unit, so 0 gives 105.2, rounded to 105, and y = 279 - 105 = 174.
        /// </summary>
        private int ConvertYValue(float f)
        {
            // Catches equal min and max, and also the no-data state where max is still below min.
            if ((_maxY - _minY) < float.Epsilon)
            {
                // just put them all halfway
                return _rectGraphArea.Top + (_rectGraphArea.Height / 2);
            }

            // difference between low and high values
            float diffHL = _maxY - _minY;

            // pixels per unit on the graph
            float pixelsPerUnit = _rectGraphArea.Height / diffHL;

            int dif = Convert.ToInt32((f - _minY) * pixelsPerUnit);

            return _rectGraphArea.Bottom - dif;
        }

        /// <summary>
        /// Releases the mapped file; the finalizer calls this too.
        /// </summary>
        public void Dispose()
        {
            if (_iterations != null)
            {
                _iterations.Dispose();
            }
        }

        /// <summary>
        /// The same 25 RGB values in the same order as GraphBrushes.
        /// </summary>
        public static readonly Color[] GraphColors =
        {
            Color.FromArgb(0, 0, 0),
            Color.FromArgb(0, 0, 255),
            Color.FromArgb(0, 255, 0),
            Color.FromArgb(0, 255, 255),
            Color.FromArgb(255, 0, 0),
            Color.FromArgb(255, 0, 255),
            Color.FromArgb(255, 192, 0),
            Color.FromArgb(0, 0, 128),
            Color.FromArgb(0, 128, 0),
            Color.FromArgb(0, 128, 128),
            Color.FromArgb(128, 0, 0),
            Color.FromArgb(128, 0, 128),
            Color.FromArgb(128, 128, 0),
            Color.FromArgb(128, 128, 128),
            Color.FromArgb(0, 191, 255),
            Color.FromArgb(127, 255, 0),
            Color.FromArgb(176, 224, 230),
            Color.FromArgb(240, 128, 128),
            Color.FromArgb(255, 105, 180),
            Color.FromArgb(255, 140, 0),
            Color.FromArgb(72, 61, 139),
            Color.FromArgb(154, 205, 50),
            Color.FromArgb(176, 196, 222),
            Color.FromArgb(255, 99, 71),
            Color.FromArgb(255, 215, 0)
        };
        /// <summary>
        /// Static brushes shared by all instances, picked by parameter index modulo the array
        /// length.
        /// </summary>
        public static readonly Brush[] GraphBrushes =
        {
            new SolidBrush(Color.FromArgb(0, 0, 0)),
            new SolidBrush(Color.FromArgb(0, 0, 255)),
            new SolidBrush(Color.FromArgb(0, 255, 0)),
            new SolidBrush(Color.FromArgb(0, 255, 255)),
            new SolidBrush(Color.FromArgb(255, 0, 0)),
            new SolidBrush(Color.FromArgb(255, 0, 255)),
            new SolidBrush(Color.FromArgb(255, 192, 0)),
            new SolidBrush(Color.FromArgb(0, 0, 128)),
            new SolidBrush(Color.FromArgb(0, 128, 0)),
            new SolidBrush(Color.FromArgb(0, 128, 128)),
            new SolidBrush(Color.FromArgb(128, 0, 0)),
            new SolidBrush(Color.FromArgb(128, 0, 128)),
            new SolidBrush(Color.FromArgb(128, 128, 0)),
            new SolidBrush(Color.FromArgb(128, 128, 128)),
            new SolidBrush(Color.FromArgb(0, 191, 255)),
            new SolidBrush(Color.FromArgb(127, 255, 0)),
            new SolidBrush(Color.FromArgb(176, 224, 230)),
            new SolidBrush(Color.FromArgb(240, 128, 128)),
            new SolidBrush(Color.FromArgb(255, 105, 180)),
            new SolidBrush(Color.FromArgb(255, 140, 0)),
            new SolidBrush(Color.FromArgb(72, 61, 139)),
            new SolidBrush(Color.FromArgb(154, 205, 50)),
            new SolidBrush(Color.FromArgb(176, 196, 222)),
            new SolidBrush(Color.FromArgb(255, 99, 71)),
            new SolidBrush(Color.FromArgb(255, 215, 0))
        };
    }
}
