/*
 * A user control that turns three user actions into one bubbling ButtonClick routed event. The
 * delete button, the save button and a left click on the image each raise it with a Tag of
 * "Delete", "Save" or "Open", so a parent can handle every tile in one handler and tell the
 * actions apart by Tag. The public fields and auto-properties hold the tile's id, name, date,
 * image path, image and delete-button visibility for whoever creates the tile.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Controls;

namespace VirtualWhiteboard.Model.Control
{
    /// <summary>
    /// CloudWhiteboard.xaml 的交互逻辑
    /// </summary>
    public partial class CloudWhiteboard : UserControl
    {
        public string tag = "";
        public string WbId = "";
        public string SaveDateT
        { get; set; }
        public string SaveNameT
        { get; set; }
        public string ImgePath = "";
        public BitmapImage WhiteboardImg
        { get; set; }
        public Visibility IsDeletevisble
        { get; set; }
        public CloudWhiteboard()
        {
            InitializeComponent();
        }
        private void Button_Delete(object sender, RoutedEventArgs e)
        {
            // Source is this tile, so a listener higher in the tree knows which tile was acted on.
            ButtonClickEventArgs buttonClickEventArgs = new ButtonClickEventArgs(ButtonClickEvent, this);
            buttonClickEventArgs.Tag = "Delete";
            RaiseEvent(buttonClickEventArgs);
        }
        /// <summary>
        /// Bubble routing lets an ancestor catch clicks from every tile; handlers receive
        /// ButtonClickEventArgs and must cast the args to read Tag.
        /// </summary>
        public static readonly RoutedEvent ButtonClickEvent = EventManager.RegisterRoutedEvent("ButtonClick", RoutingStrategy.Bubble, typeof(EventHandler<ButtonClickEventArgs>), typeof(CloudWhiteboard));
        public event RoutedEventHandler ButtonClick
        {
            add { AddHandler(ButtonClickEvent, value); }
            remove { RemoveHandler(ButtonClickEvent, value); }
        }
        /// <summary>
        /// A left press on the image counts as the Open action.
        /// </summary>
        private void WhiteboadrImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ButtonClickEventArgs buttonClickEventArgs = new ButtonClickEventArgs(ButtonClickEvent, this);
            buttonClickEventArgs.Tag = "Open";
            RaiseEvent(buttonClickEventArgs);
        }

        public class ButtonClickEventArgs : RoutedEventArgs
        {
            public ButtonClickEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
            {
            }
            /// <summary>
            /// The only payload: the action name set by this control's three handlers.
            /// </summary>
            public string Tag { get; set; }          
        }

        private void Button_Save(object sender, RoutedEventArgs e)
        {
            ButtonClickEventArgs buttonClickEventArgs = new ButtonClickEventArgs(ButtonClickEvent, this);
            buttonClickEventArgs.Tag = "Save";
            RaiseEvent(buttonClickEventArgs);
        }
    }
}
