/*
 * Turns ruler drawing events into ink strokes on an InkCanvas, one stroke per gesture. The caller
 * holds the current stroke by reference: Started creates it and adds it to the canvas, Drawing
 * reshapes it in place, and End drops the reference while the stroke stays drawn. Lines are two
 * points whose end follows the pointer; arcs are rebuilt as a chain of points around a center.
 */
using SELMELIO.Windows.XRuler;
using SELMELIO.Windows.XRuler.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;

namespace SELMELIO.Windows.BlackBoardIsGreen.XRuler.Commands
{
    public class DrawRulerPath
    {
        /// <summary>
        /// Event points arrive in screen coordinates and are mapped into the canvas first. A
        /// Drawing event relies on the stroke that Started created for the same geometry.
        /// </summary>
        public void OnDrawing(SELMELIO.Windows.XRuler.DrawArgs e, InkCanvas inkCanvas, ref Stroke stroke, DrawingAttributes attributes)
        {
            var newAttr = attributes.Clone();
            // Straight lines are drawn with a rectangular stylus tip
            newAttr.StylusTip = StylusTip.Rectangle;

            if (e.GeometryType == SELMELIO.Windows.XRuler.DrawGeometryType.Polyline)
            {
                if (e.State == SELMELIO.Windows.XRuler.DrawRulerState.Started)
                {
                    // With a single screen point, first and last coincide, giving a zero-length
                    // line until the pointer moves.
                    var firstPoint = e.ScreenPoints.First().ScreenToVisualPoint(inkCanvas);
                    var lastPoint = e.ScreenPoints.Last().ScreenToVisualPoint(inkCanvas);

                    stroke = new Stroke(new StylusPointCollection(new[] { firstPoint, lastPoint }));
                    stroke.DrawingAttributes = newAttr;

                    inkCanvas.Strokes.Add(stroke);
                }
                else if (e.State == SELMELIO.Windows.XRuler.DrawRulerState.Drawing)
                {
                    // Update the last point of the current stroke
                    var lastPoint = e.ScreenPoints.Last().ScreenToVisualPoint(inkCanvas);
                    // Only the end point moves; the anchor at index 0 stays where Started put it.
                    int lastIndex = stroke.StylusPoints.Count - 1;

                    stroke.StylusPoints[lastIndex] = new StylusPoint(lastPoint.X, lastPoint.Y);
                }
                if (e.State == SELMELIO.Windows.XRuler.DrawRulerState.End)
                {
                    // Clearing the ref stroke ends the gesture, so the next one must begin with
                    // Started.
                    stroke = null;
                }
            }

            if (e.GeometryType == SELMELIO.Windows.XRuler.DrawGeometryType.Arc)
            {
                if (e.State == SELMELIO.Windows.XRuler.DrawRulerState.Started)
                {
                    var center = e.ScreenArc.Center.ScreenToVisualPoint(inkCanvas);
                    // A lone center point stands in until the first Drawing event supplies the
                    // arc.
                    stroke = new Stroke(new StylusPointCollection(new[] { center }));
                    // The arc keeps the caller's stylus tip, as it clones the original attributes
                    // rather than newAttr.
                    stroke.DrawingAttributes = attributes.Clone();

                    inkCanvas.Strokes.Add(stroke);
                }
                else if (e.State == SELMELIO.Windows.XRuler.DrawRulerState.Drawing)
                {
                    var center = e.ScreenArc.Center.ScreenToVisualPoint(inkCanvas);
                    var startPoint = e.ScreenArc.StartPoint.ScreenToVisualPoint(inkCanvas);
                    double radius = e.ScreenArc.Radius;
                    double centerAngle = e.ScreenArc.CenterAngle;
                    var points = CreateArcFromPoints(center, startPoint, radius, centerAngle);

                    // The whole point list is replaced each time, so the arc follows changes to
                    // start point and angle.
                    stroke.StylusPoints = new StylusPointCollection(points);
                }
                if (e.State == SELMELIO.Windows.XRuler.DrawRulerState.End)
                {
                    stroke = null;
                }
            }

        }
        /// <summary>
        /// Emits about one point per degree of sweep around center at the given radius. A
        /// centerAngle of 90 gives 91 points: the start plus 90 one-degree steps; 0 gives only the
        /// start.
        /// </summary>
        private List<StylusPoint> CreateArcFromPoints(Point center, Point startPoint, double radius, double centerAngle)
        {
            var stylusPoints = new List<StylusPoint>();

            // Calculate the starting angle based on the provided start point
            Vector vector = startPoint - center;
            // WPF's y axis points down, so a positive sweep turns clockwise on screen.
            double startAngle = Math.Atan2(vector.Y, vector.X);

            // Convert the center angle from degrees to radians
            double sweepAngle = centerAngle.ToRadians();

            // Number of stylus points to generate, default 1 segment per degree
            double segments = Math.Abs(centerAngle);

            stylusPoints.Add(new StylusPoint(startPoint.X, startPoint.Y));

            for (int i = 1; i <= segments; i++)
            {
                // Interpolate between 0 and the full sweep angle
                double currentFraction = i / segments;
                // sweepAngle carries the sign of centerAngle, so a negative angle walks the other
                // way with the same point count.
                double angle = startAngle + sweepAngle * currentFraction;

                // Calculate the new stylus point position based on the angle and radius
                Point currentPoint = new Point(center.X + Math.Cos(angle) * radius, center.Y + Math.Sin(angle) * radius);
                stylusPoints.Add(new StylusPoint(currentPoint.X, currentPoint.Y));
            }

            return stylusPoints;
        }
    }
}
