/*
 * Pen palette that sets colour, size and drawing mode for the board named by
 * viewModel.SecletBoard: "Whiteboard", "BackGroundboard" or "MaxScreen". Each board has its own
 * DrawingAttributes and mode. The control shares the view model held in WBDataContext and
 * registers itself there. Click handlers copy the clicked radio button's Tag into this.Tag and map
 * it to a colour, a size of 3, 8 or 14, or a draw-mode message. SetOption and SetModeChecked work
 * the other way, reading the selected board's settings back into the view model's IsChecked flags.
 * A board name matching none of the three changes nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using VirtualWhiteboard.ViewModels;
using MyMessageHub;
using VirtualWhiteboard.ViewModels.Comands;
using VirtualWhiteboard.Model;
using VirtualWhiteboard.Model.Control;
using VirtualWhiteboard.View;
using System.Windows.Ink;

namespace VirtualWhiteboard.Model.Control
{
    /// <summary>
    /// PenColorAndSizeSetControl.xaml 的交互逻辑
    /// </summary>
    public partial class PenColorAndSizeSetControl : UserControl
    {
        //初始化viewModel对象
        public ViewModel viewModel = new ViewModel();

        /// <summary>
        /// 初始化
        /// </summary>
        public PenColorAndSizeSetControl()
        {
            // The XAML is loaded first, so Width and Height already hold their XAML values when
            // they are scaled below.
            InitializeComponent();
            //当切换白板背景画板后，记录的笔及橡皮擦属性均保留
            viewModel = WBDataContext.viewModel;
            // Bindings use the shared view model in place of the one created by the field
            // initializer, so pen settings picked here reach every board.
            this.DataContext = viewModel;
            // Each new instance replaces the previous one in WBDataContext.penColorAndSizeSet.
            WBDataContext.penColorAndSizeSet = this;

            // Scales the XAML size by the DPI ratio; for example, a width of 200 at a ratio of 1.5
            // becomes 300.
            this.Width *= ViewModel.DPIRatio;
            this.Height *= ViewModel.DPIRatio;
        }
        /// <summary>
        /// 设置画笔颜色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RDb_Click(object sender, RoutedEventArgs e)
        {
            //记录标注的画笔颜色
            this.Tag = (sender as RadioButton).Tag;
            // A tag that is not one of these strings, or is not a string at all, matches no case
            // and leaves the pen unchanged.
            switch (this.Tag as string)
            {
                case "White":
                    SetPenColor(Colors.White);
                    break;
                case "Red":
                    SetPenColor(Colors.Red);
                    break;
                case "Yellow":
                    SetPenColor(Colors.Yellow);
                    break;
                case "Blue":
                    SetPenColor(Colors.Blue);
                    break;
                case "Black":
                    SetPenColor(Colors.Black);
                    break;
                case "Pink":
                    SetPenColor(Colors.Pink);
                    break;
                case "Green":
                    // The "Green" tag sets Colors.GreenYellow, which is the colour SetOptionM maps
                    // back to the Green option.
                    SetPenColor(Colors.GreenYellow);
                    break;
            }
        }
        /// <summary>
        /// 设置画笔尺寸大小
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Size_Click(object sender, RoutedEventArgs e)
        {
            //记录标注的画笔粗细
            this.Tag = (sender as RadioButton).Tag;
            // The three sizes 3, 8 and 14 must match the values SetOptionM tests for, or reopening
            // the palette falls back to Min.
            switch (this.Tag as string)
            {
                case "Min":
                    SetPenSize(3);
                    break;
                case "Mid":
                    SetPenSize(8);
                    break;
                case "Max":
                    SetPenSize(14);
                    break;
            }
        }

        /// <summary>
        /// 画布画笔色设置
        /// </summary>
        /// <param name="color"></param>
        private void SetPenColor(Color color)
        {
            // SecletBoard must be non-null, because Equals is called on it; each board keeps its
            // own DrawingAttributes object.
            if (viewModel.SecletBoard.Equals("Whiteboard"))
            {
                viewModel.BWDrawingAttributes.Color = color;
            }
            else if (viewModel.SecletBoard.Equals("BackGroundboard"))
            {
                viewModel.DrawingAttributes.Color = color;
            }
            else if (viewModel.SecletBoard.Equals("MaxScreen"))
            {
                viewModel.DrawingAttributesFoucs.Color = color;
            }
        }
        /// <summary>
        /// 画布画笔粗细设置
        /// </summary>
        /// <param name="size"></param>
        private void SetPenSize(int size)
        {
            if (viewModel.SecletBoard.Equals("Whiteboard"))
            {
                // Width and height are set to the same value so the pen tip is even in both
                // directions.
                viewModel.BWDrawingAttributes.Width = size;
                viewModel.BWDrawingAttributes.Height = size;
            }
            else if (viewModel.SecletBoard.Equals("BackGroundboard"))
            {
                viewModel.DrawingAttributes.Width = size;
                viewModel.DrawingAttributes.Height = size;
            }
            else if (viewModel.SecletBoard.Equals("MaxScreen"))
            {
                viewModel.DrawingAttributesFoucs.Width = size;
                viewModel.DrawingAttributesFoucs.Height = size;
            }
        }
        /// <summary>
        /// 加载时将选中项调整至当前画布画笔设值
        /// </summary>
        public void SetOption()
        {
            // Called to sync the radio buttons with the selected board's current pen before the
            // palette is shown.
            if (viewModel.SecletBoard.Equals("Whiteboard"))
            {
                SetOptionM(viewModel.BWDrawingAttributes);
            }
            else if (viewModel.SecletBoard.Equals("BackGroundboard"))
            {
                SetOptionM(viewModel.DrawingAttributes);
            }
            else if (viewModel.SecletBoard.Equals("MaxScreen"))
            {
                SetOptionM(viewModel.DrawingAttributesFoucs);
            }
        }
        private void SetOptionM(DrawingAttributes drawingAttributes)
        {
            // Only Width is tested; any other size, such as 5, falls back to checking Min.
            double size = drawingAttributes.Width;
            if (size == 3)
                viewModel.MinIsChecked = true;
            else if (size == 8)
                viewModel.MidIsChecked = true;
            else if (size == 14)
                viewModel.MaxIsChecked = true;
            else
                viewModel.MinIsChecked = true;
            // A colour outside the seven palette colours sets no colour flag, leaving the flags as
            // they were.
            Color color = drawingAttributes.Color;
            if (color == Colors.White) viewModel.WhiteIsChecked = true;
            else if (color == Colors.Red) viewModel.RedIsChecked = true;
            else if (color == Colors.Yellow) viewModel.YellowIsChecked = true;
            else if (color == Colors.Blue) viewModel.BlueIsChecked = true;
            else if (color == Colors.Black) viewModel.BlackIsChecked = true;
            else if (color == Colors.Pink) viewModel.PinkIsChecked = true;
            else if (color == Colors.GreenYellow) viewModel.GreenIsChecked = true;
        }

        /// <summary>
        /// 切换个类型绘制方式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Eclipse_Click(object sender, RoutedEventArgs e)
        {
            // Tag must be non-null, because its ToString result is sent as the draw-mode name.
            this.Tag = (sender as RadioButton).Tag;
            if (viewModel.SecletBoard.Equals("Whiteboard"))
            {
                // Each board has its own pair of messages: one sets the draw mode from the tag,
                // the other switches the board to pen/mouse input.
                MessageHub.Execute("SetDrawModeForWB", this.Tag.ToString());
                MessageHub.Execute("SetPenMouse");
            }
            else if (viewModel.SecletBoard.Equals("BackGroundboard"))
            {
                MessageHub.Execute("SetDrawModeForBG", this.Tag.ToString());
                MessageHub.Execute("SetPenMouseForBG");
            }
            else if (viewModel.SecletBoard.Equals("MaxScreen"))
            {
                MessageHub.Execute("SetDrawModeForMX", this.Tag.ToString());
                MessageHub.Execute("SetPenMouseForMX");
            }

            // After the mode is sent, the other mode buttons are unchecked in the view model.
            SetModeIsChecken();
        }
        /// <summary>
        /// 给选中的按钮打上IsChecked为true的标记，去除其他的标记
        /// </summary>
        private void SetModeIsChecken()
        {
            // Only StackPanels placed directly under SPMode are searched, one level deep; radio
            // buttons anywhere else are not visited.
            foreach (var sp in SPMode.Children)
            {
                if (sp is StackPanel)
                {
                    var radioButtonList = (sp as StackPanel).Children;
                    foreach (var radioButton in radioButtonList)
                    {
                        if (radioButton is RadioButtonEx)
                        {
                            // Tag is typed as object, so == compares references here, not string
                            // contents.
                            if ((radioButton as RadioButtonEx).Tag == this.Tag)
                            {
                                continue;
                            }
                            else
                            {
                                // Only these four tags have a flag; any other tag is left alone.
                                switch ((radioButton as RadioButtonEx).Tag as string)
                                {
                                    case "Pen":
                                        viewModel.InkChecked = false;
                                        break;
                                    case "Line":
                                        viewModel.LineChecked = false;
                                        break;
                                    case "Circle":
                                        viewModel.CircleChecked = false;
                                        break;
                                    case "Rectangle":
                                        viewModel.RectangleChecked = false;
                                        break;
                                }
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the mode flags from the selected board's stored mode, checking exactly one of Ink,
        /// Line, Rectangle and Circle.
        /// </summary>
        public void SetModeChecked()
        {
            // Pen stays the mode when SecletBoard matches no board.
            DrawMode mode = DrawMode.Pen;
            if (viewModel.SecletBoard.Equals("Whiteboard"))
            {
                mode = viewModel.BWMode;
            }
            else if (viewModel.SecletBoard.Equals("BackGroundboard"))
            {
                mode = viewModel.BGMode;
            }
            else if (viewModel.SecletBoard.Equals("MaxScreen"))
            {
                mode = viewModel.MXMode;
            }

            switch (mode)
            {
                case DrawMode.Pen:
                    viewModel.InkChecked = true;
                    viewModel.LineChecked = false;
                    viewModel.RectangleChecked = false;
                    viewModel.CircleChecked = false;;
                    break;
                case DrawMode.Line:
                    viewModel.LineChecked = true;
                    viewModel.InkChecked = false;
                    viewModel.RectangleChecked = false;
                    viewModel.CircleChecked = false;
                    break;
                case DrawMode.Rectangle:
                    viewModel.RectangleChecked = true;
                    viewModel.LineChecked = false;
                    viewModel.InkChecked = false;
                    viewModel.CircleChecked = false;
                    break;
                case DrawMode.Circle:
                    viewModel.CircleChecked = true;
                    viewModel.RectangleChecked = false;
                    viewModel.LineChecked = false;
                    viewModel.InkChecked = false;
                    break;
                // Modes with no button, such as Select, Erase or Text, check Ink; for example, a
                // BWMode of Erase shows Pen as selected.
                default:
                    viewModel.InkChecked = true;
                    viewModel.LineChecked = false;
                    viewModel.RectangleChecked = false;
                    viewModel.CircleChecked = false;
                    break;
            }

        }
    }
}
