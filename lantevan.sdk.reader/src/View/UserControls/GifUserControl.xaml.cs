/*
 * Shows a resource as a clickable image. A left click passes ResId to the OpenRes callback, and
 * both resize methods set the control's width and height. ResetSize also copies ShowName into the
 * tooltip, so ShowName should be set first. When a storyboard completes, the image background is
 * reset from the btnBrush resource.
 */
using lantevan.sdk.utility;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace lantevan.sdk.reader.View.UserControls
{
    /// <summary>
    /// GifUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class GifUserControl : UserControl
    {
        /// <summary>
        /// Receives ResId on each left click; while null, clicks do nothing.
        /// </summary>
        public Action<string> OpenRes;

        private Storyboard storyboard;

        /// <summary>
        /// 图片的Res中的GUIDInfo
        /// </summary>
        public string ResId { get; set; }
        public string ShowName { get; set; }

        public GifUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 重设大小
        /// </summary>
        /// <param name="w"></param>
        /// <param name="h"></param>
        internal void ResetSizeOnly(double w, double h)
        {
            this.Width = w;
            this.Height = h;
        }

        /// <summary>
        /// 重设大小
        /// </summary>
        /// <param name="w"></param>
        /// <param name="h"></param>
        internal void ResetSize(double w, double h,string fileName)
        {
            this.Width = w;
            this.Height = h;

            // ShowName is read only here, so later changes to it do not reach the tooltip until
            // ResetSize runs again.
            this.ToolTip = this.ShowName;
        }

        internal void Dispose()
        {
        }

        private void image_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            OpenRes?.Invoke(this.ResId);
        }

        private void Storyboard_Completed(object sender, EventArgs e)
        {
            // The as cast yields null when btnBrush is missing or is not a SolidColorBrush, which
            // leaves the image with no background.
            this.image.Background = this.Resources["btnBrush"] as System.Windows.Media.SolidColorBrush;
        }
    }
}
