/*
 * Code-behind for an ad window. The constructor loads the XAML and binds an AdViewModel that
 * receives this window and the ad list. The close button closes the window, and BeginAnimation
 * fades imgBox from fully transparent to opaque over 500 milliseconds.
 */
using Student.Entity;
using Student.Entity.EN;
using Student.Util;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Student
{
    /// <summary>
    /// AdView.xaml 的交互逻辑
    /// </summary>
    public partial class AdView: Window
    {
        public AdView(List<AdData> adData)
        {
            InitializeComponent();
            DataContext = new AdViewModel(this, adData);
        }

        private void btn_Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        public void BeginAnimation()
        {
            DoubleAnimation dob = new DoubleAnimation();
            dob.From = 0;
            dob.To = 1;
            dob.Duration = TimeSpan.FromMilliseconds(500);
            imgBox.BeginAnimation(Image.OpacityProperty, dob);
        }
    }
}
