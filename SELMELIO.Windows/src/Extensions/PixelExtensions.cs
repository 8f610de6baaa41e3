/*
 * Converts between millimeters and device-independent pixels at a fixed 4 pixels per millimeter,
 * and supplies the drawing helpers the rulers use: pixel-snapped line segments, single-line
 * formatted text and rendering a visual into a bitmap. The static constructor reads the system DPI
 * once into _dpi, and GetFormattedText later passes that value as the last FormattedText
 * constructor argument.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace SELMELIO.Windows.XRuler.Extensions;

public static class PixelExtensions
{
    /// <summary>
    /// Starts at 96 but is overwritten by the static constructor before any member can use it.
    /// </summary>
    private static readonly int _dpi = 96;

    static PixelExtensions()
    {
        // Reads the non-public static DpiX property of SystemParameters through reflection and
        // unboxes it to int.
        _dpi = (int)typeof(SystemParameters).GetProperty("DpiX",
            BindingFlags.NonPublic | BindingFlags.Static).GetValue(null, null);
    }

    /// <summary>
    /// Example: 25 mm gives 100.0 pixels.
    /// </summary>
    public static double ToPixel(int millimeters)
    {
        return Convert.ToDouble(millimeters * 4);
    }

    public static int ToMillimeters(this double pixel)
    {
        // Convert.ToInt32 rounds half to even, so 10 px (2.5) gives 2 mm and 14 px (3.5) gives 4
        // mm.
        return Convert.ToInt32(pixel / 4);
    }

    #region DrawingContext扩展

    /// <summary>
    /// Points are taken in pairs (0-1, 2-3, …), and each pair becomes one segment; a trailing odd
    /// point still adds guidelines but draws nothing.
    /// </summary>
    public static void DrawSnappedLinesBetweenPoints(this DrawingContext dc,
        Pen pen,
        double lineThickness,
        double opacity = 1,
        params Point[] points)
    {
        GuidelineSet guidelines = new GuidelineSet();
        foreach (var p in points)
        {
            guidelines.GuidelinesX.Add(p.X);
            guidelines.GuidelinesY.Add(p.Y);
        }

        // Guidelines use the unshifted coordinates, while the drawn points move by half the
        // thickness; with thickness 1 a point at (10,0) is drawn at (10.5,0.5).
        double half = lineThickness / 2;
        points = points.Select(p => new Point(p.X + half, p.Y + half)).ToArray();
        dc.PushGuidelineSet(guidelines);
        for (int i = 0; i < points.Length - 1; i += 2)
        {
            // Each segment pushes and pops its own opacity, so the final Pop only removes the
            // guideline set.
            dc.PushOpacity(opacity);
            dc.DrawLine(pen, points[i], points[i + 1]);
            dc.Pop();
        }

        dc.Pop();
    }

    #endregion

    #region GetFormattedText 获取FormattedText

    /// <summary>
    /// 获取FormattedText
    /// </summary>
    /// <param name="text"></param>
    /// <param name="brush"></param>
    /// <param name="fontSize"></param>
    /// <returns></returns>
    public static FormattedText GetFormattedText(this string text, Brush brush, int fontSize = 12)
    {
        var a = new FormattedText(
            text,
            CultureInfo.CurrentCulture,
            FlowDirection.LeftToRight,
            new Typeface(new FontFamily("Arial"),
                FontStyles.Normal,
                FontWeights.UltraLight,
                FontStretches.Normal
            ),
            fontSize,
            brush,
            _dpi
        )
        {
            // Text is kept to one line and trimmed with an ellipsis when it overflows.
            MaxLineCount = 1,
            TextAlignment = TextAlignment.Justify,
            Trimming = TextTrimming.CharacterEllipsis
        };


        return a;
    }

    #endregion
    #region RenderToBitmap
    /// <summary>
    /// 获取Visual在内存中的图形对象图片
    /// </summary>
    /// <param name="visual"></param>
    /// <param name="width"></param>
    /// <param name="height"></param>
    /// <returns></returns>
    public static RenderTargetBitmap RenderToBitmap(this Visual visual, double width, double height)
    {
        const int dpi = 96;
        // Sizes are rounded up to whole pixels, so 10.2 x 5 gives an 11 x 5 bitmap at 96 DPI.
        var bitmapSource = new RenderTargetBitmap((int)Math.Ceiling(width), (int)Math.Ceiling(height), dpi, dpi,
            PixelFormats.Pbgra32);
        bitmapSource.Render(visual);
        return bitmapSource;
    }
    #endregion
}
