/*
 * Draws a straight ruler scale from 0 to RulerCentimeters along the top edge. For each whole
 * centimetre it draws a tick and a label, plus the half-centimetre and millimetre ticks of the
 * centimetre before it, using the base class's pens and pixel scale. RulerWidth is computed once,
 * in the constructor.
 */
using SELMELIO.Windows.XRuler.Extensions;
using System.Windows;
using System.Windows.Media;

namespace SELMELIO.Windows.XRuler
{
    /// <summary>
    /// 绘制直尺刻度
    /// </summary>
    public class GraduationRulerVisual : BasicGraduationRulerVisual
    {
        /// <summary>
        /// 尺子宽度： 单位：像素
        /// </summary>
        public double RulerWidth { get; set; }

        /// <summary>
        /// 厘米刻度长度
        /// </summary>
        public int CentimeterMarkLength { get; set; } = 20;

        /// <summary>
        /// 五毫米刻度长度
        /// </summary>
        public int FiveMillimetersMarkLength { get; set; } = 15;

        /// <summary>
        /// 毫米刻度长度
        /// </summary>
        public int MillimeterMarkLength { get; set; } = 10;

        /// <summary>
        /// 刻度尺长度 cm
        /// </summary>
        public double RulerCentimeters { get; set; } = 40;

        public GraduationRulerVisual() : base()
        {
            // Runs before any object initializer, so it uses the default 40 cm and zero margins;
            // changing RulerCentimeters or Margin later does not update RulerWidth.
            RulerWidth = RulerCentimeters * PixelEachCentimeter + this.Margin.Left + this.Margin.Right;
        }

        /// <summary>
        /// 绘制直尺
        /// </summary>
        public override void Draw()
        {
            using (var drawingContext = RenderOpen())
            {
                //绘制刻度
                OnRender(drawingContext);
            }
        }

        protected void OnRender(DrawingContext drawingContext)
        {
            //绘制刻度线  按照rulerCentimeters参数绘制
            for (double x = 0; x <= RulerCentimeters; x++)
            {
                var text = x == 1 ? $" {x} cm" : $"{x}";
                // Centimetres 0, 5, 10 and so on use the highlight pen for both tick and label;
                // only 1 carries the unit text.
                var line = x % 5 == 0 ? TrackPenZero : TrackPen;
                //绘制文本
                var actionText = text.GetFormattedText(line.Brush, 12);

                double offX = x * PixelEachCentimeter + this.Margin.Left;

                drawingContext.DrawSnappedLinesBetweenPoints(line, LINE_SIZE, LINE_SIZE,
                    new Point(offX, CentimeterMarkLength),
                    new Point(offX, 0));

                // The label is centred under the tick, 2 px below its end.
                drawingContext.DrawText(actionText,
                    new Point(offX - actionText.Width * 0.5,
                     CentimeterMarkLength + 2));

                //五毫米刻度长度
                var m5 = x * 10 - 5;
                // The half-centimetre tick belongs to the previous centimetre: x = 4 puts it at 35
                // mm, while x = 0 gives −5 and is skipped.
                if (m5 > 0)
                {
                    double m5OffX = m5 * PixelEachMillimeter + this.Margin.Left;
                    drawingContext.DrawSnappedLinesBetweenPoints(TrackPen, LINE_SIZE, LINE_SIZE,
                                                    new Point(m5OffX, FiveMillimetersMarkLength),
                                                   new Point(m5OffX, 0));
                }

                //毫米刻度长度
                for (double i = 1; i < 10; i++)
                {
                    var m = x * 10 - i;
                    // For x = 4 the millimetre ticks land at 39 down to 31, leaving 35 to the tick
                    // above; at x = 0 all are negative and skipped.
                    if (i == 5 || m <= 0) continue; // 因为五毫米刻度已经绘制
                    double mOffX = m * PixelEachMillimeter + this.Margin.Left;
                    drawingContext.DrawSnappedLinesBetweenPoints(TrackPen, LINE_SIZE, LINE_SIZE,
                                                new Point(mOffX, MillimeterMarkLength),
                                                new Point(mOffX, 0));
                }
            }
        }
    }
}
