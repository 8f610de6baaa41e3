/*
 * Small page-tool menu with Delete, Copy and Save buttons that report clicks as one bubbling
 * BtnClickEvent; the string passed as the event's source names the button. IsImage shows or hides
 * btnImgDeleta.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace VirtualWhiteboard
{
    /// <summary>
    /// ucBookmarkToolBtnMenu.xaml 控制类别旁边页面工具控件
    /// </summary>
    public partial class ucBookmarkToolBtnMenu : UserControl
    {
        private bool _IsHide;
        public bool IsHide
        {
            get { return _IsHide; }
            set { _IsHide = value; }
        }

        private bool _IsImage;
        public bool IsImage
        {
            get { return _IsImage; }
            // Switches btnImgDeleta between Visible and Collapsed before storing the flag, so its
            // visibility follows the last value assigned.
            set
            {
                if (value == true)
                {
                    this.btnImgDeleta.Visibility = Visibility.Visible;
                }
                else { this.btnImgDeleta.Visibility = Visibility.Collapsed; }
                _IsImage = value;
            }
        }

        /// <summary>
        /// Registered as bubbling, so any ancestor element can handle BtnClickEvent without a
        /// reference to this control.
        /// </summary>
        public static readonly RoutedEvent BtnClickEventRoutedEvent = EventManager.RegisterRoutedEvent("BtnClickEvent", RoutingStrategy.Bubble, typeof(EventHandler<RoutedEventArgs>), typeof(ucBookmarkToolBtnMenu));


        public event RoutedEventHandler BtnClickEvent
        {
            add { AddHandler(BtnClickEventRoutedEvent, value); }
            remove { RemoveHandler(BtnClickEventRoutedEvent, value); }
        }

        public ucBookmarkToolBtnMenu()
        {
            InitializeComponent();
            this.IsVisibleChanged += UcDrawToolBtnMenu_IsVisibleChanged;
        }

        private void UcDrawToolBtnMenu_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            
        }

        private void Deletebt_Click(object sender, RoutedEventArgs e)
        {
            // The RoutedEventArgs(routedEvent, source) constructor stores "Delete" as both Source
            // and OriginalSource, so handlers can tell the three buttons apart by that string.
            RoutedEventArgs eew = new RoutedEventArgs(BtnClickEventRoutedEvent, "Delete");
            
            this.RaiseEvent(eew);

        }

        private void Copybt_Click(object sender, RoutedEventArgs e)

        {
            RoutedEventArgs eew = new RoutedEventArgs(BtnClickEventRoutedEvent, "Copy");

            this.RaiseEvent(eew);
        }

        private void Savebt_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs eew = new RoutedEventArgs(BtnClickEventRoutedEvent, "Save");

            this.RaiseEvent(eew);
        }
    }
}
