/*
 * Draws the graduations for one side of a right-triangle ruler. Init works out the vertical and
 * hypotenuse lengths in whole centimetres, and the pixel size of the ruler, from the horizontal
 * length and ApexAngle. Draw then renders either the horizontal or the vertical edge, as
 * DrawTriangleRuler selects. Both edges use the same scheme: a labelled centimetre tick, a
 * half-centimetre tick and millimetre ticks, all measured from the edge at 0. Init runs inside the
 * constructor, so values changed afterwards, including by an object initializer, only take effect
 * once Init is called again.
 */
using SELMELIO.Windows.XRuler.Extensions;
using System;
using System.Windows;
using System.Windows.Media;

namespace SELMELIO.Windows.XRuler
{
    /// <summary>
    /// 绘制等腰三角形
    /// </summary>
    public class BaseTriangleVisual : BasicGraduationRulerVisual
    {
        /// <summary>
        /// Derived by Init and not kept in step with HorizenRulerCentimeters or ApexAngle; it
        /// bounds the loop in Vertical.
        /// </summary>
        public double VerticalRulerCentimeters { get; set; }

        /// <summary>
        /// 斜边刻尺
        /// </summary>
        public double HypotenuseRulerCentimeters { get; set; }

        /// <summary>
        /// 顶角角度
        /// </summary>
        public double ApexAngle { get; set; } = 45;

        /// <summary>
        /// 水平尺长
        /// </summary>
        public double HorizenRulerCentimeters { get; set; } = 20;

        /// <summary>
        /// 绘制等腰三角形宽度
        /// </summary>
        public double RulerWidth { get; set; }

        /// <summary>
        /// 绘制等腰三角形高度
        /// </summary>
        public double RulerHeght { get; set; }

        /// <summary>
        /// Tangent of ApexAngle, rounded to two decimals with ties to even, so the default 45 gives
        /// 1.
        /// </summary>
        public double TanApexAngle
        {
            get
            {
                return Math.Round(Math.Tan(ApexAngle.ToRadians()), 2, MidpointRounding.ToEven);
            }
        }

        //厘米刻度长度
        public int CentimeterMarkLength { get; set; } = 18;

        // 五毫米刻度长度
        public int FiveMillimetersMarkLength { get; set; } = 13;

        // 毫米刻度长度
        public int MillimeterMarkLength { get; set; } = 8;

        /// <summary>
        /// 绘制水平线还是垂线
        /// </summary>
        public DrawTriangleRulerLine DrawTriangleRuler { get; set; } = DrawTriangleRulerLine.Horizen;

        public BaseTriangleVisual()
        {
            Init();
        }

        public void Init()
        {
            // Rounds to a whole centimetre count, with ties to even. With the defaults, 20 × tan
            // 45° is about 20. An angle of 30 would give 20 × 0.577 ≈ 11.5, which rounds to 12.
            VerticalRulerCentimeters = Math.Round(HorizenRulerCentimeters * Math.Tan(ApexAngle.ToRadians()), MidpointRounding.ToEven);

            // The hypotenuse is the horizontal length divided by the sine of the angle: 20 / sin
            // 45° ≈ 28.28, which rounds to 28.
            HypotenuseRulerCentimeters = Math.Round(HorizenRulerCentimeters / Math.Sin(ApexAngle.ToRadians()), MidpointRounding.ToEven);

            RulerWidth = HorizenRulerCentimeters * PixelEachCentimeter + Margin.Left + Margin.Right;

            RulerHeght = VerticalRulerCentimeters * PixelEachCentimeter + Margin.Top + Margin.Bottom;
        }

        public override void Draw()
        {
            // RenderOpen replaces whatever this visual drew before; the new content is committed
            // when the context is disposed.
            using (var drawingContext = RenderOpen())
            {
                //绘制刻度
                OnRender(drawingContext);
            }
        }

        protected void OnRender(DrawingContext drawingContext)
        {
            // Any value other than the two handled ones leaves the visual empty, because the
            // context is still opened and closed.
            switch (DrawTriangleRuler)
            {
                case DrawTriangleRulerLine.Horizen:
                    Horizen(drawingContext);
                    break;
                case DrawTriangleRulerLine.Vertical:
                    Vertical(drawingContext);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Draws ticks hanging down from y = 0, with one pass per centimetre from 0 up to the
        /// length, inclusive; a fractional length stops at its whole part. Each pass also draws the
        /// finer ticks of the centimetre before x, so x = 0 draws only its own tick and label.
        /// </summary>
        private void Horizen(DrawingContext drawingContext)
        {
            //绘制刻度线  按照horizenRulerCentimeters参数绘制
            for (double x = 0; x <= HorizenRulerCentimeters; x++)
            {
                // Only the 1 label carries the unit, and its leading space shifts it slightly when
                // centred.
                var text = x == 1 ? $" {x} cm" : $"{x}";
                // Every fifth centimetre, including 0, uses the highlight pen, and that pen's
                // brush colours the label too.
                var line = x % 5 == 0 ? TrackPenZero : TrackPen;
                //绘制文本
                var actionText = text.GetFormattedText(line.Brush, 12);
                drawingContext.DrawSnappedLinesBetweenPoints(line, LINE_SIZE, LINE_SIZE,
                    new Point(x * PixelEachCentimeter + this.Margin.Left, CentimeterMarkLength),
                    new Point(x * PixelEachCentimeter + this.Margin.Left, 0));

                // The label sits 2 px below the centimetre tick and is centred on it by
                // subtracting half its measured width.
                drawingContext.DrawText(actionText,
                    new Point(x * PixelEachCentimeter - actionText.Width * 0.5 + this.Margin.Left,
                     CentimeterMarkLength + 2));

                //五毫米刻度长度
                var m5 = x * 10 - 5;
                // For x = 3, m5 is 25 mm; for x = 0 it is −5, so the tick is skipped.
                if (m5 > 0)
                {
                    drawingContext.DrawSnappedLinesBetweenPoints(TrackPen, LINE_SIZE, LINE_SIZE,
                                                    new Point(m5 * PixelEachMillimeter + this.Margin.Left, FiveMillimetersMarkLength),
                                                   new Point(m5 * PixelEachMillimeter + this.Margin.Left, 0));
                }

                //毫米刻度长度
                for (double i = 1; i < 10; i++)
                {
                    var m = x * 10 - i;
                    // For x = 3 this gives 29 down to 21 mm, leaving out 25; for x = 0 every m is
                    // negative, so nothing is drawn.
                    if (i == 5 || m <= 0) continue; // 因为五毫米刻度已经绘制
                    drawingContext.DrawSnappedLinesBetweenPoints(TrackPen, LINE_SIZE, LINE_SIZE,
                                                new Point(m * PixelEachMillimeter + this.Margin.Left, MillimeterMarkLength),
                                                new Point(m * PixelEachMillimeter + this.Margin.Left, 0));
                }
            }
        }

        /// <summary>
        /// Same scheme as Horizen turned on its side: ticks grow rightwards from x = 0, and
        /// positions run downwards from Margin.Top, up to VerticalRulerCentimeters.
        /// </summary>
        private void Vertical(DrawingContext drawingContext)
        {
            //绘制刻度线  按照verticalRulerCentimeters参数绘制
            for (double x = 0; x <= VerticalRulerCentimeters; x++)
            {
                var text = $"{x}";
                var line = x % 5 == 0 ? TrackPenZero : TrackPen;
                //绘制文本
                var actionText = text.GetFormattedText(line.Brush, 12);

                double offY = x * PixelEachCentimeter + this.Margin.Top;
                drawingContext.DrawSnappedLinesBetweenPoints(line, LINE_SIZE, LINE_SIZE,
                    new Point(0, offY),
                    new Point(CentimeterMarkLength, offY));
                // The 0 label is left out; the other labels sit 5 px right of the tick and are
                // centred vertically on it.
                if (x != 0)
                {
                    drawingContext.DrawText(actionText,
                    new Point(CentimeterMarkLength + 5,
                     offY - actionText.Height * 0.5));
                }

                //五毫米刻度长度
                var m5 = x * 10 - 5;
                if (m5 > 0)
                {
                    double m5OffY = m5 * PixelEachMillimeter + this.Margin.Top;
                    drawingContext.DrawSnappedLinesBetweenPoints(TrackPen, LINE_SIZE, LINE_SIZE,
                                                    new Point(0, m5OffY),
                                                    new Point(FiveMillimetersMarkLength, m5OffY));
                }

                //毫米刻度长度
                for (double i = 1; i < 10; i++)
                {
                    var m = x * 10 - i;
                    if (i == 5 || m <= 0) continue; // 因为五毫米刻度已经绘制
                    double mOffY = m * PixelEachMillimeter + this.Margin.Top;
                    drawingContext.DrawSnappedLinesBetweenPoints(TrackPen, LINE_SIZE, LINE_SIZE,
                                                new Point(0, mOffY),
                                                new Point(MillimeterMarkLength, mOffY));
                }
            }
        }
    }
}
