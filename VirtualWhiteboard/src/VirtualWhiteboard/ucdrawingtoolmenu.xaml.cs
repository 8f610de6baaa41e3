/*
 * Shape-tool palette that chooses the drawing tool used by the view model's Drawer. The
 * constructor creates fourteen 68-by-68 RadioButtons, each carrying an icon image in Tag and the
 * name of a Tool enum member in Content, and adds them to the wp panel. A click parses that name
 * back into Tool and sets it as Drawer.DrawTool. It also turns BWIsHitTest off and
 * DrawingToolisHitTest on, then sends "SetHToolBarChecked" with "Mouse" through MessageHub before
 * calling Selcet_Mouse. Setting IsHide to true unchecks every button.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using DrawerLib;
using static VirtualWhiteboard.ViewModels.HelperMethod;
using MyMessageHub;

namespace VirtualWhiteboard
{
    /// <summary>
    /// ucDrawingToolMenu.xaml 指示工具控件
    /// </summary>
    public partial class ucDrawingToolMenu : UserControl
    {
        private bool _IsHide;
        public bool IsHide
        {
            get { return _IsHide; }
            set
            {
                // Only true acts: every child of wp is cast to RadioButton and unchecked, so wp
                // must hold nothing but RadioButtons; false just stores the value.
                _IsHide = value;
                if (value == true)
                {
                    foreach (RadioButton item in this.wp.Children)
                    {
                        item.IsChecked = false;
                    }
                }

            }
        }

        public ucDrawingToolMenu()
        {
            this.InitializeComponent();
            this.Unloaded += UcDrawingToolMenu_Unloaded;
            // Fourteen buttons, one per case 0 to 13 in the switch below; each Content string must
            // spell a Tool member exactly, since Rbt_Click feeds it to Enum.Parse.
            for (int i = 0; i < 14; i++)
            {



                RadioButton rbt = new RadioButton()
                {
                    Width = 68,
                    Height = 68
                };
                // All buttons share this one Click handler, which tells them apart only by their
                // Content.
                rbt.Click += Rbt_Click;
                switch (i)
                {
                    // Tag holds the icon as a BitmapImage from a pack URI into the drawerTool
                    // resources; Content holds the tool name.
                    case 0: rbt.Tag = new BitmapImage(new Uri($"pack://application:,,,/VirtualWhiteboard;component/Resources/drawerTool/circus@2x.png", UriKind.RelativeOrAbsolute));
                        rbt.Content = "EllipsePreserveSize";
                        break;
                    case 1: rbt.Tag = new BitmapImage(new Uri($"pack://application:,,,/VirtualWhiteboard;component/Resources/drawerTool/Polygon 14_1@2x.png", UriKind.RelativeOrAbsolute));
                        rbt.Content = "TriangleRegular";
                        break;
                    case 2: rbt.Tag = new BitmapImage(new Uri($"pack://application:,,,/VirtualWhiteboard;component/Resources/drawerTool/Rectangle 437_1@2x.png", UriKind.RelativeOrAbsolute));
                        rbt.Content = "RectanglePreserveSize";
                        break;
                    case 3: rbt.Tag = new BitmapImage(new Uri($"pack://application:,,,/VirtualWhiteboard;component/Resources/drawerTool/Line 20@2x.png", UriKind.RelativeOrAbsolute));
                        rbt.Content = "Line";
                        break;
                    case 4: rbt.Tag = new BitmapImage(new Uri($"pack://application:,,,/VirtualWhiteboard;component/Resources/drawerTool/Vector@2x.png", UriKind.RelativeOrAbsolute));
                        rbt.Content = "Parallelogram";
                        break;
                    case 5: rbt.Tag = new BitmapImage(new Uri($"pack://application:,,,/VirtualWhiteboard;component/Resources/drawerTool/Ellipse 48@2x.png", UriKind.RelativeOrAbsolute));
                        rbt.Content = "Ellipse";
                        break;
                    case 6: rbt.Tag = new BitmapImage(new Uri($"pack://application:,,,/VirtualWhiteboard;component/Resources/drawerTool/Polygon 14@2x.png", UriKind.RelativeOrAbsolute));
                        rbt.Content = "TriangleIsosceles";
                        break;
                    case 7: rbt.Tag = new BitmapImage(new Uri($"pack://application:,,,/VirtualWhiteboard;component/Resources/drawerTool/triangle.png", UriKind.RelativeOrAbsolute));
                        rbt.Content = "TriangleRightAngled";
                        break;
                    case 8: rbt.Tag = new BitmapImage(new Uri($"pack://application:,,,/VirtualWhiteboard;component/Resources/drawerTool/Rectangle 437@2x.png", UriKind.RelativeOrAbsolute));
                        rbt.Content = "Rectangle";
                        break;
                    case 9: rbt.Tag = new BitmapImage(new Uri("pack://application:,,,/VirtualWhiteboard;component/Resources/drawerTool/poly.png", UriKind.RelativeOrAbsolute));
                        rbt.Content = "Polygon";
                        break;
                    case 10: rbt.Tag = new BitmapImage(new Uri("pack://application:,,,/VirtualWhiteboard;component/Resources/drawerTool/column.png", UriKind.RelativeOrAbsolute));
                        rbt.Content = "Column";
                        break;
                    case 11: rbt.Tag = new BitmapImage(new Uri("pack://application:,,,/VirtualWhiteboard;component/Resources/drawerTool/Cube.png", UriKind.RelativeOrAbsolute));
                        rbt.Content = "Cube";
                        break;
                    case 12: rbt.Tag = new BitmapImage(new Uri("pack://application:,,,/VirtualWhiteboard;component/Resources/drawerTool/cone.png", UriKind.RelativeOrAbsolute));
                        rbt.Content = "Cone";
                        break;
                    case 13: rbt.Tag = new BitmapImage(new Uri("pack://application:,,,/VirtualWhiteboard;component/Resources/drawerTool/Line155@2x.png", UriKind.RelativeOrAbsolute));
                        rbt.Content = "Ranging";
                        break;
                }

                // Buttons are collected in radioButtons first and added to wp afterwards in the
                // same order, so their visual order follows the case numbers.
                radioButtons.Add(rbt);
            }

            foreach (RadioButton item in radioButtons)
            {
                this.wp.Children.Add(item);
            }
        }

        private void UcDrawingToolMenu_Unloaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Field initializers run before the constructor body, so this list already exists when the
        /// loop adds to it.
        /// </summary>
        List<RadioButton> radioButtons = new List<RadioButton>();
        private void Rbt_Click(object sender, RoutedEventArgs e)
        {
            VirtualWBmainWindow.viewModel.BWIsHitTest = false;



            // Runs after BWIsHitTest is turned off; a Content string that names no Tool member
            // makes Enum.Parse throw ArgumentException here.
            VirtualWBmainWindow.viewModel.Drawer.DrawTool = (Tool)Enum.Parse(typeof(Tool), (sender as RadioButton).Content.ToString());

            // DrawingToolisHitTest is set only after the new tool is in place.
            VirtualWBmainWindow.viewModel.DrawingToolisHitTest = true;

            // Sends "SetHToolBarChecked" with argument "Mouse" through MessageHub, then calls
            // Selcet_Mouse on the shared helper, in that order.
            MessageHub.Execute("SetHToolBarChecked", "Mouse");
            WBDataContext.helperMethod.Selcet_Mouse();
        }
    }
}
