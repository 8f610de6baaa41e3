/*
 * Provides a small style picker: sixteen colour swatches, a font-size combo box and three
 * line-width radio buttons. Each change updates the control's own state and raises an event that
 * carries only the sender and raw event arguments, so subscribers read SelectedColor, FontSize or
 * LineWidth to get the value. Reset restores red, size 12, width 1 and the line-width panel.
 * ChangeToFontStyle sets the same colour and size but shows the font panel instead.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace SELMELIO.SpotLightLib.UserControls
{
    /// <summary>
    /// 颜色选择器
    /// </summary>
    public partial class ColorSelectorControl : UserControl
    {
        /// <summary>
        /// 当颜色发生变化时触发
        /// </summary>
        public event EventHandler OnColorChange;
        /// <summary>
        /// 当字体发生变化时触发
        /// </summary>
        public event EventHandler OnFontSizeChange;
        /// <summary>
        /// 当点宽度发生变化时触发
        /// </summary>
        public event EventHandler OnPointChange;
        /// <summary>
        /// 字体大小集合
        /// </summary>
        private List<string> mlstFontSize = new List<string> { "8", "9", "10", "11", "12", "14", "16", "18", "20" };
        /// <summary>
        /// 构造函数
        /// </summary>
        public ColorSelectorControl()
        {
            // Init needs the named elements that InitializeComponent creates.
            InitializeComponent();
            Init();
        }
        #region 接口数据获取
        /// <summary>
        /// 获取选择的颜色
        /// </summary>
        public Brush SelectedColor { get => colorSelected.Background; }
        /// <summary>
        /// 获取选择的字体大小
        /// </summary>
        public int FontSize { get => int.Parse(comboBoxFontSize.Text); }
        /// <summary>
        /// 获取线宽大小
        /// </summary>
        public float LineWidth { get => GetPointWidth(); }
        #endregion
        #region 初始化函数
        /// <summary>
        /// 初始化方法
        /// </summary>
        private void Init()
        {
            // Reset runs before InitEvent, so the defaults it sets raise none of the change
            // events.
            comboBoxFontSize.ItemsSource = mlstFontSize;
            Reset();
            InitEvent();
        }
        /// <summary>
        /// 初始化事件
        /// </summary>
        private void InitEvent()
        {
            // All sixteen swatches share one handler, which tells them apart by sender.
            this.color1.MouseLeftButtonDown += Color_MouseLeftButtonDown;
            this.color2.MouseLeftButtonDown += Color_MouseLeftButtonDown;
            this.color3.MouseLeftButtonDown += Color_MouseLeftButtonDown;
            this.color4.MouseLeftButtonDown += Color_MouseLeftButtonDown;
            this.color5.MouseLeftButtonDown += Color_MouseLeftButtonDown;
            this.color6.MouseLeftButtonDown += Color_MouseLeftButtonDown;
            this.color7.MouseLeftButtonDown += Color_MouseLeftButtonDown;
            this.color8.MouseLeftButtonDown += Color_MouseLeftButtonDown;
            this.color9.MouseLeftButtonDown += Color_MouseLeftButtonDown;
            this.color10.MouseLeftButtonDown += Color_MouseLeftButtonDown;
            this.color11.MouseLeftButtonDown += Color_MouseLeftButtonDown;
            this.color12.MouseLeftButtonDown += Color_MouseLeftButtonDown;
            this.color13.MouseLeftButtonDown += Color_MouseLeftButtonDown;
            this.color14.MouseLeftButtonDown += Color_MouseLeftButtonDown;
            this.color15.MouseLeftButtonDown += Color_MouseLeftButtonDown;
            this.color16.MouseLeftButtonDown += Color_MouseLeftButtonDown;
            this.comboBoxFontSize.SelectionChanged += ComboBoxFontSize_SelectionChanged;
            this.radioPoint1.Click += RadioPoint_Click;
            this.radioPoint2.Click += RadioPoint_Click;
            this.radioPoint3.Click += RadioPoint_Click;
        }

        private void RadioPoint_Click(object sender, RoutedEventArgs e)
        {
            this.OnPointChange?.Invoke(sender, e);
        }

        private void ComboBoxFontSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Copies the selected item into Text so FontSize returns the new size when subscribers
            // handle the event.
            if (comboBoxFontSize.SelectedItem != null) comboBoxFontSize.Text = comboBoxFontSize.SelectedItem.ToString();
            this.OnFontSizeChange?.Invoke(sender, e);
        }
        /// <summary>
        /// 颜色按钮点击事件
        /// </summary>
        private void Color_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Senders that are not a Border are ignored; the swatch's own brush object is
            // assigned, not a copy.
            var senderBorder = sender as Border;
            if (senderBorder == null) return;
            this.colorSelected.Background = senderBorder.Background;
            this.OnColorChange?.Invoke(sender, e);
        }

        /// <summary>
        /// 重置事件
        /// </summary>
        public void Reset()
        {
            // Default colour is pure red, size "12" and line width 1.
            this.colorSelected.Background = new SolidColorBrush(Color.FromRgb(255, 0, 0));
            comboBoxFontSize.Text = "12";
            panelPoint.Visibility = Visibility.Visible;
            panelFont.Visibility = Visibility.Collapsed;
            radioPoint1.IsChecked = true;
            radioPoint2.IsChecked = false;
            radioPoint3.IsChecked = false;
        }
        /// <summary>
        /// 切换为字体样式
        /// </summary>
        public void ChangeToFontStyle()
        {
            // Unlike Reset, this leaves the line-width radio buttons as they were.
            this.colorSelected.Background = new SolidColorBrush(Color.FromRgb(255, 0, 0));
            comboBoxFontSize.Text = "12";
            panelPoint.Visibility = Visibility.Collapsed;
            panelFont.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// 获取选择的线宽
        /// </summary>
        private float GetPointWidth()
        {
            // Returns 1, 2 or 3 for the first checked button. If none is checked, the first is
            // checked again and 1 is returned.
            if (this.radioPoint1.IsChecked.Value) return 1;
            if (this.radioPoint2.IsChecked.Value) return 2;
            if (this.radioPoint3.IsChecked.Value) return 3;
            this.radioPoint1.IsChecked = true;
            return 1f;
        }
        #endregion
    }
}
