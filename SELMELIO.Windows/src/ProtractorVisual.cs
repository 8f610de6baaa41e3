/*
 * Draws a half-circle protractor scale with one tick per degree from 0 to 180 on the outer edge
 * and a second set of ticks on an inner arc. Every ten degrees it labels the angle and, further
 * in, its supplement. GetPoint places every point on a ray from a centre fixed at half of
 * RulerWidth, stepping inward by an offset.
 */
using SELMELIO.Windows.XRuler.Extensions;
using System;
using System.Windows;
using System.Windows.Media;

namespace SELMELIO.Windows.XRuler
{
    /// <summary>
    /// 绘制量角器
    /// </summary>
    public class ProtractorVisual : BasicGraduationRulerVisual
    {
        /// <summary>
        /// 量角器宽度
        /// </summary>
        public double RulerWidth { get; private set; } = 560;

        /// <summary>
        /// 长刻度长度
        /// </summary>
        public int LongMarkLength { get; set; } = 18;

        /// <summary>
        /// 中刻度长度
        /// </summary>
        public int MiddleMarkLength { get; set; } = 13;

        /// <summary>
        /// 小刻度长度
        /// </summary>
        public int LitteMarkLength { get; set; } = 8;

        private int _angleTextOffset = 0;

        private int _angleLineOffset
        {
            get { return _angleTextOffset + _supplementaryAngleTextOffset + 55; }
        }
        /// <summary>
        /// 补角文本
        /// </summary>
        private int _supplementaryAngleTextOffset = 15;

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
            double r = RulerWidth * 0.5;
            Point center = new Point(r, r);

            // Both margins are subtracted from the radius. With RulerWidth 560 and zero margins, r
            // stays 280 and the centre is (280, 280).
            r -= this.Margin.Left + this.Margin.Right;

            for (double x = 0; x <= 180; x++)
            {
                bool isTenDegreeMark = x % 10 == 0;
                // True for 5, 15, … 175, because x is always a whole number here.
                bool isFiveDegreeMark = x.ToString().EndsWith("5");

                //判断像素的长度
                int mark = isTenDegreeMark ? LongMarkLength : LitteMarkLength;
                // Five-degree marks get the middle length, tens the long one, and all others the
                // little one.
                mark = isFiveDegreeMark ? MiddleMarkLength : mark;

                //角度转弧度
                double radians = x.ToRadians();

                //计算终点坐标
                Point p1 = GetPoint(center, r, radians, 0);
                Point p2 = GetPoint(center, r, radians, mark);

                //划线
                drawingContext.DrawLine(TrackPen, p1, p2);

                Point ap1 = isTenDegreeMark ? GetPoint(center, r * 0.76, radians, -mark) : GetPoint(center, r * 0.76, radians, 0);
                // Tens draw a long line on the inner ring, from 0.76r + mark in to 0.15r; other
                // degrees draw a short tick from 0.76r outward by mark.
                Point ap2 = isTenDegreeMark ? GetPoint(center, r, radians, r * 0.85) : GetPoint(center, r * 0.76, radians, -mark);

                drawingContext.DrawLine(TrackPen, ap1, ap2);

                //将度数绘制在坐标点上
                if (isTenDegreeMark)
                {
                    // The label point sits just inside the outer tick. Rotating by x − 90 around
                    // it turns each label to follow the arc, with 90 upright.
                    Point p = GetPoint(center, r, radians, mark + _angleTextOffset);
                    // 90 is drawn larger, in the highlight colour, and without a supplement, which
                    // would also be 90.
                    if (x == 90)
                    {
                        var text90 = x.ToString().GetFormattedText(TrackPenZero.Brush, 24);
                        double textWidth = text90.Width;

                        drawingContext.PushTransform(new RotateTransform(-90 + x, p.X, p.Y));

                        p.X -= (textWidth * 0.5);
                        drawingContext.DrawText(text90, p);

                        // Each PushTransform is paired with a Pop, so the rotation does not carry
                        // over to later drawing.
                        drawingContext.Pop();
                    }
                    else
                    {
                        // Multiples of 30 use the highlight brush for the label.
                        var line = x % 30 == 0 ? TrackPenZero : TrackPen;
                        var text = x.ToString().GetFormattedText(line.Brush, 12);
                        double textWidth = text.Width;

                        drawingContext.PushTransform(new RotateTransform(-90 + x, p.X, p.Y));

                        p.X -= (textWidth * 0.5);
                        drawingContext.DrawText(text, p);

                        drawingContext.Pop();

                        //绘制补角
                        double supplementaryAngle = 180 - x;
                        // The supplement sits 15 px further toward the centre; for example, 150
                        // goes under the 30 label.
                        p = GetPoint(center, r, radians, mark + _supplementaryAngleTextOffset);
                        text = supplementaryAngle.ToString().GetFormattedText(TrackPen.Brush, 12);
                        textWidth = text.Width;

                        drawingContext.PushTransform(new RotateTransform(-90 + x, p.X, p.Y));

                        p.X -= (textWidth * 0.5);
                        drawingContext.DrawText(text, p);

                        drawingContext.Pop();
                    }
                }
            }
        }

        private Point GetPoint(Point center, double r, double radians, double offset)
        {
            // Steps from the centre by r − offset along the angle, subtracting both parts. This
            // puts 0° left of the centre, 90° straight above it and 180° to its right. A positive
            // offset pulls the point inward; a negative one pushes it outward.
            return Point.Subtract(center, new Vector((r - offset) * Math.Cos(radians), (r - offset) * Math.Sin(radians)));
        }
    }
}
