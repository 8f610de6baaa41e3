/*
 * Lets the user pick one of five eraser sizes, or clear all ink, for whichever board the shared
 * view model's SecletBoard names: "Whiteboard", "BackGroundboard" or "MaxScreen". The constructor
 * swaps in the shared WBDataContext.viewModel and registers the control in WBDataContext, so other
 * code can call SetOption. Sizes are stored divided by ViewModel.DPIRatio, and SetOptionM
 * multiplies back to find which radio button to check. Each change goes out to the windows as
 * MessageHub messages, and each confirmed clear pushes an empty StrokeCollection onto that board's
 * history.
 */
using System;
using System.Windows.Controls;
using System.Windows.Ink;
using VirtualWhiteboard.ViewModels;
using VirtualWhiteboard.ViewModels.Comands;
using System.Windows;
using Rostrum.Controls;
using MyMessageHub;

namespace VirtualWhiteboard.Model.Control
{
    /// <summary>
    /// EraserSizeControl.xaml 的交互逻辑
    /// </summary>
    public partial class EraserSizeControl : UserControl
    {
        /// <summary>
        /// The instance created here is replaced in the constructor by the shared one.
        /// </summary>
        public ViewModel viewModel = new ViewModel();
        public EraserSizeControl()
        {
            InitializeComponent();
            viewModel = WBDataContext.viewModel;
            DataContext = viewModel;
            WBDataContext.eraserSizeControl = this;
        }

        private void RDSize_Click(object sender, RoutedEventArgs e)
        {
            // The radio button's Tag is kept on the control's own Tag; any tag outside Size1 to
            // Size5 falls to the default 30-unit size.
            Tag = (sender as RadioButton).Tag;
            switch (Tag as string)
            {
                case "Size1":
                    // Example: with DPIRatio 1.5, Size1 gives 30 / 1.5 = 20, so a 20 by 20
                    // ellipse.
                    SetEraserSize(30f / ViewModel.DPIRatio);
                    break;
                case "Size2":
                    SetEraserSize(38f / ViewModel.DPIRatio);
                    break;
                case "Size3":
                    SetEraserSize(68f / ViewModel.DPIRatio);
                    break;
                case "Size4":
                    SetEraserSize(95f / ViewModel.DPIRatio);
                    break;
                case "Size5":
                    SetEraserSize(118f / ViewModel.DPIRatio);
                    break;
                default:
                    SetEraserSize(30f / ViewModel.DPIRatio);
                    break;
            }
        }

        /// <summary>
        /// 针对三种不同的小板书设置小板书的橡皮擦。
        /// </summary>
        /// <param name="size"></param>
        private void SetEraserSize(double size)
        {
            // SecletBoard must be non-null; a value matching none of the three names changes
            // nothing.
            if (viewModel.SecletBoard.Equals("Whiteboard"))
            {
                // Each board has its own shape property and its own pair of messages: one for the
                // ink eraser size and one for the mouse eraser shape.
                viewModel.BWEraserShape = new EllipseStylusShape(size, size, 0);
                MessageHub.Execute("EraserSizeSetForWB",size);
                MessageHub.Execute("SetEraserShapeMouse", size);
            }
            else if (viewModel.SecletBoard.Equals("BackGroundboard"))
            {
                viewModel.EraserShape = new EllipseStylusShape(size, size, 0);
                MessageHub.Execute("EraserSizeSetForBR", size);
                MessageHub.Execute("SetEraserShapeMouseForBG", size);
            }
            else if (viewModel.SecletBoard.Equals("MaxScreen"))
            {
                viewModel.EraserShapeFoucs = new EllipseStylusShape(size, size, 0);
                MessageHub.Execute("EraserSizeSetForMX", size);
                MessageHub.Execute("SetEraserShapeMouseForMX", size);
            }
        }

        /// <summary>
        /// 针对不同的小板书设置橡皮擦设置选项。
        /// </summary>
        public void SetOption()
        {
            // Reads the current board's stored shape so the checked radio button matches it.
            if (viewModel.SecletBoard.Equals("Whiteboard"))
            {
                SetOptionM(viewModel.BWEraserShape);
            }
            else if (viewModel.SecletBoard.Equals("BackGroundboard"))
            {
                SetOptionM(viewModel.EraserShape);
            }
            else if (viewModel.SecletBoard.Equals("MaxScreen"))
            {
                SetOptionM(viewModel.EraserShapeFoucs);
            }
        }

        private void SetOptionM(StylusShape stylusShape)
        {
            // Reverses the division in RDSize_Click: 20 * 1.5 = 30 selects Size1. The switch
            // compares doubles exactly, so any product that is not exactly one of the five values
            // falls to Size1.
            var size = stylusShape.Width * ViewModel.DPIRatio;
            switch (size)
            {
                case 30.0:
                    viewModel.Size1IsChecked = true;
                    break;
                case 38.0:
                    viewModel.Size2IsChecked = true;
                    break;
                case 68.0:
                    viewModel.Size3IsChecked = true;
                    break;
                case 95.0:
                    viewModel.Size4IsChecked = true;
                    break;
                case 118.0:
                    viewModel.Size5IsChecked = true;
                    break;
                default:
                    viewModel.Size1IsChecked = true;
                    break;
            }
        }

        private void Btn_Clear_Click(object sender, RoutedEventArgs e)
        {
            if (viewModel.SecletBoard.Equals("Whiteboard"))
            {
                // The confirmation dialog is owned by the matching board's window, and only OK
                // clears anything.
                DialogResultEx dgresult = Rostrum.Controls.MessageBoxWindow.DgShow("确认清除所有板书内容吗？", "", HelperMethod.VirtualWBmainWindow, DialogMode.OKCancel);
                if (dgresult == DialogResultEx.OK)
                {
                    viewModel.BWStrokeValue.Clear();
                    MessageHub.Execute("EraserClearForWB");
                    // After a clear the tool switches back to the mouse, and the toolbar is told
                    // to show Mouse as checked.
                    WBDataContext.helperMethod.Selcet_Mouse();
                    MessageHub.Execute("SetHToolBarChecked", "Mouse");
                    // The empty collection records the cleared state in the current page's
                    // history.
                    viewModel.VirtualWhiteboardDatas[viewModel.BwCurrentPage].History.Push(new StrokeCollection());
                    // Only the Whiteboard branch also clears the Drawer's lines and objects.
                    viewModel.Drawer.RemoveAllLine();
                    viewModel.Drawer.Objects.Clear();
                }
                // These two messages are sent whether or not the user confirmed.
                MessageHub.Execute("SetTopmost", true);
                MessageHub.Execute("SetTopmostV", true);
            }
            else if (viewModel.SecletBoard.Equals("BackGroundboard"))
            {
                DialogResultEx dgresult = Rostrum.Controls.MessageBoxWindow.DgShow("确认清除所有板书内容吗？", "", HelperMethod.BackGroundWindow, DialogMode.OKCancel);
                if (dgresult == DialogResultEx.OK)
                {
                    viewModel.StrokeValue.Clear();
                    WBDataContext.helperMethod.Selcet_Mouse();
                    MessageHub.Execute("SetHToolBarChecked", "Mouse");
                    viewModel.BackGroundHistory.Push(new StrokeCollection());
                }
            }
            else if (viewModel.SecletBoard.Equals("MaxScreen"))
            {
                DialogResultEx dgresult = Rostrum.Controls.MessageBoxWindow.DgShow("确认清除所有板书内容吗？", "", HelperMethod.maxScreenWindow, DialogMode.OKCancel);
                if (dgresult == DialogResultEx.OK)
                {
                    // MaxScreen clears the window canvas's strokes directly instead of a
                    // view-model collection.
                    HelperMethod.maxScreenWindow.BoardCanvas.Strokes.Clear();
                    WBDataContext.helperMethod.Selcet_Mouse();
                    MessageHub.Execute("SetHToolBarChecked", "Mouse");
                    viewModel.MaxScreenHistory.Push(new StrokeCollection());
                }
            }
        }
    }
}
