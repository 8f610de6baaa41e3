using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using SELMELIO.LedDigital.Data;
using SELMELIO.LedDigital.Segments;

namespace SELMELIO.LedDigital
{
    /// <summary>
    /// An LED readout of Value, such as "00:05:30": each digit is drawn with seven segments, a colon
    /// and a dot with their own segments, in Foreground, scaled to the space given.
    /// </summary>
    public class DigitalPanelControl : UserControl
    {
        /// <summary>
        /// The segments lit for 0 to 9, in the order top, upper right, lower right, bottom, lower left,
        /// upper left, middle.
        /// </summary>
        private static readonly bool[][] DigitSegments =
        {
            new[] { true, true, true, true, true, true, false },
            new[] { false, true, true, false, false, false, false },
            new[] { true, true, false, true, true, false, true },
            new[] { true, true, true, true, false, false, true },
            new[] { false, true, true, false, false, true, true },
            new[] { true, false, true, true, false, true, true },
            new[] { true, false, true, true, true, true, true },
            new[] { true, true, true, false, false, false, false },
            new[] { true, true, true, true, true, true, true },
            new[] { true, true, true, true, false, true, true },
        };

        /// <summary>
        /// Every change of Value rebuilds all cells.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(string),
            typeof(DigitalPanelControl), new FrameworkPropertyMetadata("00:00:00", (d, e) => ((DigitalPanelControl)d).Draw()));

        private readonly DigitalParam _param = new DigitalParam();
        private readonly StackPanel _panel = new StackPanel { Orientation = Orientation.Horizontal };
        /// <summary>
        /// Ticks every 500 ms to switch opacity between full and dim.
        /// </summary>
        private readonly DispatcherTimer _twinkler = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(500) };

        public DigitalPanelControl()
        {
            Foreground = Brushes.Red;
            Content = new Viewbox { Child = _panel };
            // Anything below 1 goes to full, and full goes to 0.2.
            _twinkler.Tick += (s, e) => _panel.Opacity = _panel.Opacity < 1 ? 1 : 0.2;
            // Needed for the initial "00:00:00", because the change callback does not fire for the
            // default value.
            Draw();
        }

        public string Value
        {
            get { return (string)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Blinks the readout until StopTwinkler.
        /// </summary>
        public void TwinklerStart()
        {
            _twinkler.Start();
        }

        public void StopTwinkler()
        {
            _twinkler.Stop();
            // Reset to full so stopping mid-blink does not leave the readout dim.
            _panel.Opacity = 1;
        }

        private void Draw()
        {
            // Rebuilt from scratch each time; no cells are reused.
            _panel.Children.Clear();
            // A null Value draws nothing.
            foreach (char c in Value ?? string.Empty)
            {
                // Each side gets twice Space as margin.
                var cell = new Grid { Height = _param.Height, Margin = new Thickness(_param.Space * 2, 0, _param.Space * 2, 0) };
                var segments = new List<Segment>();
                if (c >= '0' && c <= '9')
                {
                    cell.Width = _param.Width;
                    // Indexed by c - '0', so '7' picks row 7.
                    var lit = DigitSegments[c - '0'];
                    // The order of these adds must match the columns of DigitSegments: top, upper
                    // right, lower right, bottom, lower left, upper left, middle.
                    segments.Add(new TopSegment(_param));
                    segments.Add(new UpRightSegment(_param));
                    segments.Add(new DownRightSegment(_param));
                    segments.Add(new BottomSegment(_param));
                    segments.Add(new DownLeftSegment(_param));
                    segments.Add(new UpLeftSegment(_param));
                    segments.Add(new MiddleSegment(_param));
                    for (int i = 0; i < segments.Count; i++)
                    {
                        // Foreground is read here, so a later change of Foreground shows only
                        // after the next redraw.
                        segments[i].SetLit(lit[i], Foreground);
                    }
                }
                else if (c == ':')
                {
                    // Colon and dot share the narrower ColonWidth and are always lit.
                    cell.Width = _param.ColonWidth;
                    segments.Add(new UpColonSegment(_param));
                    segments.Add(new DownColonSegment(_param));
                    segments.ForEach(s => s.SetLit(true, Foreground));
                }
                else if (c == '.')
                {
                    cell.Width = _param.ColonWidth;
                    segments.Add(new DotSegment(_param));
                    segments.ForEach(s => s.SetLit(true, Foreground));
                }
                else
                {
                    // Any other character is a blank digit.
                    cell.Width = _param.Width;
                }
                segments.ForEach(s => cell.Children.Add(s.Shape));
                _panel.Children.Add(cell);
            }
        }
    }
}
