/*
 * A shape-editing toolbar for the whiteboard, with buttons for fill colour, border colour, border
 * thickness, delete and info. Each choice has two sets of radio buttons: one in panels that open
 * downward, and one in `_UP` panels that open upward. Property setters sync both sets from a
 * shape's current style. Click handlers apply the choice to
 * `HelperMethod.VirtualWBmainWindow.viewModel.Drawer`, or raise `BtnClickEvent` with a string
 * command for the host. The fill and stroke handlers also move the toolbar on the main window's
 * canvas, so each panel stays on the primary screen.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using VirtualWhiteboard.ViewModels;

namespace VirtualWhiteboard
{
    /// <summary>
    /// ucDrawToolBtnMenu.xaml 的交互逻辑
    /// </summary>
    public partial class ucDrawToolBtnMenu : UserControl
    {

        #region 路由事件
        /// <summary>
        /// Bubbling routed event shared by all command buttons. The command text ("Delete",
        /// "ShowInfo", "FillIn", "FillBroder") is passed as the `RoutedEventArgs` source, so a
        /// handler reads `e.Source` to tell the buttons apart.
        /// </summary>
        public static readonly RoutedEvent BtnClickEventRoutedEvent = EventManager.RegisterRoutedEvent("BtnClickEvent", RoutingStrategy.Bubble, typeof(EventHandler<RoutedEventArgs>), typeof(ucDrawToolBtnMenu));

        /// <summary>
        /// Routes through AddHandler/RemoveHandler so XAML and code can subscribe like a normal
        /// event.
        /// </summary>
        public event RoutedEventHandler BtnClickEvent
        {
            add { this.AddHandler(BtnClickEventRoutedEvent, value); }
            remove { this.RemoveHandler(BtnClickEventRoutedEvent, value); }
        }
        #endregion

        private double _BorderSize;
        /// <summary>
        /// Only checks the radio buttons that match the size in both panel sets. It does not change
        /// the drawer, and the getter returns the last value stored.
        /// </summary>
        public double BorderSize
        {
            get { return _BorderSize; }
            set
            {
                // 3 selects thin and 14 selects thick. Any other value falls into default and
                // selects mid, so 8 or 0 both show as mid.
                switch (value)
                {
                    case 3:
                        rbt_thin.IsChecked = true;
                        rbt_thin_UP.IsChecked = true;
                        break;
                    default:
                        rbt_mid.IsChecked = true;
                        rbt_mid_UP.IsChecked = true;
                        break;
                    case 14:
                        rbt_thick.IsChecked = true;
                        rbt_thick_UP.IsChecked = true;
                        break;
                }
                _BorderSize = value;
            }
        }

        private Brush _BorderColor;
        /// <summary>
        /// Reflects a shape's border brush in both colour groups.
        /// </summary>
        public Brush BorderColor
        {
            get { return _BorderColor; }
            set
            {
                _BorderColor = value;
                // Matches on the brush's string form, which for a SolidColorBrush is the
                // `#AARRGGBB` colour. Other brush types, or colours outside this list, match
                // nothing and leave the previous radio checked.
                switch (_BorderColor.ToString())
                {
                    case "#FF000000": rbt_Black.IsChecked = true;  rbt_Black_UP.IsChecked = true; break;
                    case "#FFFFFFFF": rbt_white.IsChecked = true;  rbt_white_UP.IsChecked = true; break;
                    case "#FFF23030": rbt_red.IsChecked = true;    rbt_red_UP.IsChecked = true; break;
                    case "#FFFFB0D1": rbt_pink.IsChecked = true;   rbt_pink_UP.IsChecked = true; break;
                    case "#FFFBF318": rbt_yellow.IsChecked = true; rbt_yellow_UP.IsChecked = true; break;
                    case "#FF4FC830": rbt_green.IsChecked = true;  rbt_green_UP.IsChecked = true; break;
                    case "#FF3B7DFF": rbt_blue.IsChecked = true;   rbt_blue_UP.IsChecked = true; break;
                }

            }
        }

        private Brush _FillColor;
        /// <summary>
        /// Same matching as BorderColor, on the fill radio groups.
        /// </summary>
        public Brush FillColor
        {
            get { return _FillColor; }
            set
            {
                _FillColor = value;
                switch (_FillColor.ToString())
                {
                    // `#00FFFFFF` is the string form of `Colors.Transparent`, the brush
                    // `BtnColor_Click` builds for transparent fill.
                    case "#00FFFFFF": rbt_FillTransparent.IsChecked = true; rbt_FillTransparent_UP.IsChecked = true; break;
                    case "#FF000000": rbt_FillBlack.IsChecked = true; rbt_FillBlack_UP.IsChecked = true; break;
                    case "#FFFFFFFF": rbt_FillWhite.IsChecked = true; rbt_FillWhite_UP.IsChecked = true; break;
                    case "#FFF23030": rbt_FillRed.IsChecked = true; rbt_FillRed_UP.IsChecked = true; break;
                    case "#FFFFB0D1": rbt_FillPink.IsChecked = true; rbt_FillPink_UP.IsChecked = true; break;
                    case "#FFFBF318": rbt_FillYellow.IsChecked = true; rbt_FillYellow_UP.IsChecked = true; break;
                    case "#FF4FC830": rbt_FillGreen.IsChecked = true; rbt_FillGreen_UP.IsChecked = true; break;
                    case "#FF3B7DFF": rbt_FillBlue.IsChecked = true; rbt_FillBlue_UP.IsChecked = true; break;
                }

            }
        }

        private bool _IsHide;
        /// <summary>
        /// Setting true resets the toolbar: it unchecks the radios in `spRtn` and closes both
        /// downward panels. Setting false only stores the flag.
        /// </summary>
        public bool IsHide
        {
            get { return _IsHide; }
            set
            {
                if (value)
                {
                    foreach (var item in spRtn.Children)
                    {
                        if (item is RadioButton)
                        {
                            (item as RadioButton).IsChecked = false;
                        }

                    }
                    btn_deleteImg.IsChecked = false;
                    this.FillTool.Visibility = Visibility.Hidden;
                    this.StrokeTool.Visibility = Visibility.Hidden;
                    bd_2.Visibility = Visibility.Hidden;
                    // Restores `bd_1`, which the open and flip handlers switch to collapsed or
                    // hidden.
                    bd_1.Visibility = Visibility.Visible;
                }
                _IsHide = value;
            }
        }

        private bool _IsLine;
        /// <summary>
        /// Line shapes cannot be filled, so the fill button is disabled while true. The image
        /// delete button is always collapsed here.
        /// </summary>
        public bool IsLine
        {
            get { return _IsLine; }
            set
            {
                btnImgDeleta.Visibility = Visibility.Collapsed;
                if (value)
                {
                    this.FillIn.IsEnabled = false;
                    ToolMenu.Visibility = Visibility.Visible;
                }
                else
                {
                    this.FillIn.IsEnabled = true;
                }
                _IsLine = value;
            }
        }

        private bool _IsCube;
        /// <summary>
        /// Same behaviour as IsLine, for cube shapes.
        /// </summary>
        public bool IsCube
        {
            get { return _IsCube; }
            set
            {
                btnImgDeleta.Visibility = Visibility.Collapsed;
                if (value)
                {
                    this.FillIn.IsEnabled = false;
                    ToolMenu.Visibility = Visibility.Visible;
                }
                else
                {
                    this.FillIn.IsEnabled = true;
                }
                _IsCube = value;
            }
        }

        private bool _IsImage;
        /// <summary>
        /// Images show only the image delete button; other shapes get the normal tool menu back.
        /// </summary>
        public bool IsImage
        {
            get { return _IsImage; }
            set
            {
                if (value)
                {
                    ToolMenu.Visibility = Visibility.Collapsed;
                    btnImgDeleta.Visibility = Visibility.Visible;
                }
                else
                {
                    ToolMenu.Visibility = Visibility.Visible;
                    btnImgDeleta.Visibility = Visibility.Collapsed;
                }
                _IsImage = value;
            }
        }
        #region  初始化函数
        public ucDrawToolBtnMenu()
        {
            InitializeComponent();

            // Watches visibility so the upward panels do not stay open while the toolbar is
            // collapsed.
            this.IsVisibleChanged += UcDrawToolBtnMenu_IsVisibleChanged;
        }

        void UcDrawToolBtnMenu_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // `IsVisibleChanged` also fires for Hidden or for a hidden parent. The upward panels
            // are reset only when this control's own Visibility is Collapsed.
            if (this.Visibility == Visibility.Collapsed)
            {
                FillTool_UP.Visibility = Visibility.Collapsed;
                StrokeTool_UP.Visibility = Visibility.Collapsed;
            }
        }
        #endregion

        #region 删除按钮事件
        /// <summary>
        /// Tells the host to delete the selected item.
        /// </summary>
        private void Deletebt_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs ree = new RoutedEventArgs(ucDrawToolBtnMenu.BtnClickEventRoutedEvent, "Delete");
            this.RaiseEvent(ree);
        }
        #endregion
        /// <summary>
        /// Tells the host to show information for the selected item.
        /// </summary>
        private void ShowInfo_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs ree = new RoutedEventArgs(ucDrawToolBtnMenu.BtnClickEventRoutedEvent, "ShowInfo");
            this.RaiseEvent(ree);
        }

        #region 菜单内填充色按钮事件
        /// <summary>
        /// Toggles the fill-colour panel. Any open stroke panel closes first. If its upward version
        /// was open, the toolbar moves down 145, as in the `StrokeTool_UP` block of the border
        /// handler. A click while the upward fill panel is open closes it, moves the toolbar down
        /// 85 and raises "FillIn". Otherwise the downward panel toggles, and if the toolbar's top
        /// plus 165 would pass the primary screen height, the upward panel is used instead.
        /// </summary>
        private void FillIn_Click(object sender, RoutedEventArgs e)
        {
            bd_1.Visibility = Visibility.Collapsed;
            bd_2.Visibility = Visibility.Visible;
            this.StrokeTool.Visibility = Visibility.Collapsed;
            if (this.StrokeTool_UP.Visibility == Visibility.Visible)
            {
                this.StrokeTool_UP.Visibility = Visibility.Collapsed;

                Canvas.SetTop(HelperMethod.VirtualWBmainWindow.VBToolMenu, Canvas.GetTop(HelperMethod.VirtualWBmainWindow.VBToolMenu) + 145);
            }

            if (this.FillTool_UP.Visibility == Visibility.Visible)
            {
                this.FillTool_UP.Visibility = Visibility.Collapsed;
                Canvas.SetTop(HelperMethod.VirtualWBmainWindow.VBToolMenu, Canvas.GetTop(HelperMethod.VirtualWBmainWindow.VBToolMenu) + 85);
                bd_1.Visibility = Visibility.Visible;
                // The button is unchecked because the panel is now closed, so its checked state
                // stays in step with the panel.
                RoutedEventArgs ree = new RoutedEventArgs(ucDrawToolBtnMenu.BtnClickEventRoutedEvent, "FillIn");
                FillIn.IsChecked = false;
                this.RaiseEvent(ree);
            }
            else
            {
                this.FillTool.Visibility = this.FillTool.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;


                RoutedEventArgs ree = new RoutedEventArgs(ucDrawToolBtnMenu.BtnClickEventRoutedEvent, "FillIn");
                this.RaiseEvent(ree);
                if (this.FillTool.Visibility == Visibility.Collapsed)
                {
                    FillIn.IsChecked = false;
                }

                // Example: with screen height 1080 and top 950, 950 + 165 = 1115 > 1080. The
                // downward panel closes, the upward one toggles, and the top is clamped to 915.
                if (Canvas.GetTop(HelperMethod.VirtualWBmainWindow.VBToolMenu) + 165 > SystemParameters.PrimaryScreenHeight)
                {
                    this.FillTool.Visibility = Visibility.Collapsed;
                    // This toggles rather than sets, so a second overflowing click closes the
                    // upward panel.
                    this.FillTool_UP.Visibility = this.FillTool_UP.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
                    bd_1.Visibility = Visibility.Hidden;
                    Canvas.SetTop(HelperMethod.VirtualWBmainWindow.VBToolMenu, SystemParameters.PrimaryScreenHeight - 165);
                }
            }
        }
        #endregion

        #region 菜单内边线按钮事件
        /// <summary>
        /// Border panel counterpart of `FillIn_Click`, using 145 where that uses 85 and 215 where
        /// that uses 165. First any fill panel is closed; if the upward fill panel was open, the
        /// toolbar moves back down 85.
        /// </summary>
        private void FillBroder_Click(object sender, RoutedEventArgs e)
        {
            bd_1.Visibility = Visibility.Collapsed;
            bd_2.Visibility = Visibility.Visible;
            this.FillTool.Visibility = Visibility.Collapsed;
            if (this.FillTool_UP.Visibility == Visibility.Visible)
            {
                this.FillTool_UP.Visibility = Visibility.Collapsed;
                Canvas.SetTop(HelperMethod.VirtualWBmainWindow.VBToolMenu, Canvas.GetTop(HelperMethod.VirtualWBmainWindow.VBToolMenu) + 85);
            }
            if (this.StrokeTool_UP.Visibility == Visibility.Visible)
            {
                this.StrokeTool_UP.Visibility = Visibility.Collapsed;
                // Undoes the upward placement when the upward stroke panel closes, then restores
                // `bd_1` and raises "FillBroder".
                Canvas.SetTop(HelperMethod.VirtualWBmainWindow.VBToolMenu, Canvas.GetTop(HelperMethod.VirtualWBmainWindow.VBToolMenu) + 145);
                bd_1.Visibility = Visibility.Visible;
                RoutedEventArgs ree = new RoutedEventArgs(ucDrawToolBtnMenu.BtnClickEventRoutedEvent, "FillBroder");
                FillBroder.IsChecked = false;
                this.RaiseEvent(ree);
            }
            else
            {
                this.StrokeTool.Visibility = this.StrokeTool.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
                if (this.StrokeTool.Visibility == Visibility.Collapsed)
                {
                   FillBroder.IsChecked = false;
                }
                RoutedEventArgs ree = new RoutedEventArgs(ucDrawToolBtnMenu.BtnClickEventRoutedEvent, "FillBroder");
                this.RaiseEvent(ree);

                // Example: with height 1080 and top 900, 900 + 215 = 1115 > 1080. The panel flips
                // upward and the top becomes 865.
                if (Canvas.GetTop(HelperMethod.VirtualWBmainWindow.VBToolMenu) + 215 > SystemParameters.PrimaryScreenHeight)
                {
                    this.StrokeTool.Visibility = Visibility.Collapsed;
                    this.StrokeTool_UP.Visibility = this.FillTool_UP.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
                    bd_1.Visibility = Visibility.Hidden;
                    Canvas.SetTop(HelperMethod.VirtualWBmainWindow.VBToolMenu, SystemParameters.PrimaryScreenHeight - 215);
                }
            }

        }
        #endregion

        #region 填充颜色按钮事件
        /// <summary>
        /// Shared by every colour radio. The Tag holds either "Fill_" plus a colour string for
        /// fill, or a bare colour string for the border. Any Tag containing "Transparent" uses
        /// `Colors.Transparent` instead of being parsed.
        /// </summary>
        private void BtnColor_Click(object sender, RoutedEventArgs e)
        {
            RadioButton tmp = sender as RadioButton;
            if (tmp.Tag.ToString().StartsWith("Fill_"))
            {
                if (tmp.Tag.ToString().Contains("Transparent"))
                {
                    HelperMethod.VirtualWBmainWindow.viewModel.Drawer.SetBackground(new SolidColorBrush(Colors.Transparent));
                }
                else
                {
                    // Removes the "Fill_" prefix so `ColorConverter` gets a plain colour string. A
                    // Tag it cannot parse makes `ConvertFromString` throw.
                    HelperMethod.VirtualWBmainWindow.viewModel.Drawer.SetBackground(new SolidColorBrush((Color)ColorConverter.ConvertFromString(tmp.Tag.ToString().Replace("Fill_", ""))));
                }
            }
            else
            {
                if (tmp.Tag.ToString().Contains("Transparent"))
                {
                    HelperMethod.VirtualWBmainWindow.viewModel.Drawer.SetBorder(new SolidColorBrush(Colors.Transparent));
                }
                else
                {
                    HelperMethod.VirtualWBmainWindow.viewModel.Drawer.SetBorder(new SolidColorBrush((Color)ColorConverter.ConvertFromString(tmp.Tag.ToString())));
                }
                // The line in `lineThumb`'s template previews the border colour. `FindName` only
                // finds it once that template has been applied; before then the result is null.
                Line line = (Line)HelperMethod.VirtualWBmainWindow.lineThumb.Template.FindName("line", HelperMethod.VirtualWBmainWindow.lineThumb);
                line.Stroke = new SolidColorBrush((Color)ColorConverter.ConvertFromString(tmp.Tag.ToString()));
            }
        }
        #endregion

        #region 边线粗细按钮事件
        /// <summary>
        /// Each thickness radio's Tag holds an integer size. That size goes to the drawer, and the
        /// preview line in `lineThumb`'s template gets that size plus 10.
        /// </summary>
        private void BtnThiness_Click(object sender, RoutedEventArgs e)
        {
            RadioButton tmp = sender as RadioButton;
            HelperMethod.VirtualWBmainWindow.viewModel.Drawer.SetBorderSize(Convert.ToInt32(tmp.Tag.ToString()));
            Line line = (Line)HelperMethod.VirtualWBmainWindow.lineThumb.Template.FindName("line", HelperMethod.VirtualWBmainWindow.lineThumb);
            // Example: Tag "3" sets border size 3 and preview thickness 13. A non-integer Tag
            // makes `Convert.ToInt32` throw `FormatException`.
            line.StrokeThickness = Convert.ToInt32(tmp.Tag.ToString()) + 10;
        }
        #endregion
    }
}
