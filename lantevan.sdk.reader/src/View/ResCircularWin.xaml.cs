/*
 * Shows a borderless-style popup of up to six resource items centered on an icon of the main
 * window. Init maps the icon's rectangle through the main window's device transform, sizes a
 * square window around it, gives every item a shared icon width and publishes them through
 * MenuDatas for binding. Clicking an item opens its data in the reader, and the window closes
 * itself once it loses activation.
 */
using Microsoft.Practices.Prism.Commands;
using SELMELIO.Utilities;


using lantevan.sdk.models;
using lantevan.sdk.reader.View.Textbook;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

using System.Windows.Input;
using System.ComponentModel;

namespace lantevan.sdk.reader.View
{
    /// <summary>
    /// ResCircularWin.xaml 的交互逻辑
    /// </summary>
    public partial class ResCircularWin : Window, INotifyPropertyChanged
    {
        public ICommand OnClickIconCommand { get; private set; }
        private ObservableCollection<ResCircularItemModel> mMenuDatas;
        public ObservableCollection<ResCircularItemModel> MenuDatas
        {
            get { return mMenuDatas; }
            set
            {
                mMenuDatas = value;
                NotifyPropertyChanged("MenuDatas");
            }
        }

        public ResCircularWin()
        {
            InitializeComponent();
            // Bindings in the XAML root resolve MenuDatas and OnClickIconCommand against this
            // window.
            this.root.DataContext = this;
            this.Deactivated += ResCircularWin_Deactivated;

            OnClickIconCommand = new DelegateCommand<ResCircularItemModel>(HandleIconClick);
        }

        public void Init(Rect centerIconRect, List<ResCircularItemModel> itemDatas)
        {
            var m = SELMELIO.Utilities.VisualHelper.GetTransformFromDevice(Application.Current.MainWindow);

            var p1 = m.Transform(centerIconRect.TopLeft);
            var p2 = m.Transform(centerIconRect.BottomRight);

            Size iconSize = new Size(Math.Abs(p2.X - p1.X), Math.Abs(p2.Y - p1.Y));

            double alignedIconWidth = iconSize.Width * 0.84d;
            // Example: a 100-wide icon with M11 of 1 gives items 84 wide, an inset of 75 and a
            // window 100+168+150 = 418 square, with Left 159 less than the icon's left.
            double alignedAppInset = iconSize.Width * 0.75d / m.M11;

            this.Width = iconSize.Width + alignedIconWidth * 2 + alignedAppInset * 2;
            this.Height = Width;
            this.Left = p1.X - (Width - iconSize.Width) / 2d;
            this.Top = p1.Y - (Height - iconSize.Height) / 2d;

            // Only the first six items are kept. The lambda sets IconWidth on the caller's own
            // objects, and it runs when the collection constructor enumerates the query.
            var menus = itemDatas.Take(6).Select(item =>
            {
                item.IconWidth = alignedIconWidth;
                return item;
            });
            MenuDatas = new ObservableCollection<ResCircularItemModel>(menus);
        }

        private void HandleIconClick(ResCircularItemModel iconData)
        {
            // Opening is queued on the dispatcher rather than run inside the command call.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                BaseBookReader.Instance.OpenAnnotRes2(iconData.Data, true);
            }));
        }

        private void ResCircularWin_Deactivated(object sender, EventArgs e)
        {
            try
            {
                // Any exception from Close is swallowed, so deactivation never surfaces an error.
                this.Close();
            }
            catch
            {
            }
        }

        //to notice change to view
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
