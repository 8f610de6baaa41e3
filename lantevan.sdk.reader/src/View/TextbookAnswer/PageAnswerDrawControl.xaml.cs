using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using SELMELIO.Controls.Enums;

namespace lantevan.sdk.reader.View.TextbookAnswer
{
    /// <summary>
    /// 页面作答画笔工具: pen, highlighter, eraser, colour and thickness for drawing answers on the
    /// page; each choice is handed to SelectPainBrushInfo. btnPen.Tag holds the answer areas the
    /// pen belongs to (set by the reader).
    /// </summary>
    public partial class PageAnswerDrawControl : UserControl
    {
        private readonly PaintBrushInfo mBrushInfo = new PaintBrushInfo();

        /// <summary>Raised with the chosen brush; ExitEdite when the user leaves drawing.</summary>
        public event Action<PaintBrushInfo> SelectPainBrushInfo;

        public PageAnswerDrawControl()
        {
            InitializeComponent();
        }

        /// <summary>Hands the current brush (a drawing one) on, as when the tool opens.</summary>
        public void CallPaintBreushInfo()
        {
            if (mBrushInfo.SelectType == SelectType.Retract)
            {
                mBrushInfo.SelectType = SelectType.Free;
            }
            Raise();
        }

        private void Raise()
        {
            SelectPainBrushInfo?.Invoke(new PaintBrushInfo
            {
                PaintBrushType = mBrushInfo.PaintBrushType,
                PencilColorType = mBrushInfo.PencilColorType,
                SelectType = mBrushInfo.SelectType,
                Thickness = mBrushInfo.Thickness,
                ExitEdite = mBrushInfo.ExitEdite,
            });
        }

        private void btnPen_Click(object sender, RoutedEventArgs e)
        {
            mBrushInfo.PaintBrushType = PaintBrushType.Pen;
            mBrushInfo.SelectType = SelectType.Free;
            Raise();
        }

        private void btnHighlighter_Click(object sender, RoutedEventArgs e)
        {
            mBrushInfo.PaintBrushType = PaintBrushType.Highlighter;
            mBrushInfo.SelectType = SelectType.Free;
            Raise();
        }

        private void btnEraser_Click(object sender, RoutedEventArgs e)
        {
            mBrushInfo.SelectType = SelectType.Retract;
            Raise();
        }

        private void cmbColor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            StrokeColorType color;
            if ((cmbColor?.SelectedItem as ComboBoxItem)?.Tag is string tag && Enum.TryParse(tag, out color))
            {
                mBrushInfo.PencilColorType = color;
                // Only a change made by the user reaches the reader.
                if (IsLoaded)
                {
                    CallPaintBreushInfo();
                }
            }
        }

        private void cmbThickness_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            double thickness;
            if ((cmbThickness?.SelectedItem as ComboBoxItem)?.Tag is string tag
                && double.TryParse(tag, NumberStyles.Float, CultureInfo.InvariantCulture, out thickness))
            {
                mBrushInfo.Thickness = thickness;
                if (IsLoaded)
                {
                    CallPaintBreushInfo();
                }
            }
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            mBrushInfo.ExitEdite = true;
            Raise();
            mBrushInfo.ExitEdite = false;
        }
    }
}
