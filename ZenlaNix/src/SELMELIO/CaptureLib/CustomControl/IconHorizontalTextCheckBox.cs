/*
 * A CheckBox subclass that adds styling values a template can bind to: brushes for the checked and
 * hover states, an icon string with its font size, and a corner radius. Each value is a dependency
 * property registered with AffectsRender, so a change triggers a new render pass. The CLR
 * properties are thin wrappers over GetValue and SetValue. The static constructor links the
 * control to a default style keyed by its own type.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SELMELIO.CaptureLib.CustomControl
{

    /// <summary>
    /// IconTextCheckBox
    /// </summary>
    public class IconHorizontalTextCheckBox : CheckBox
    {
        /// <summary>
        /// All five brush properties default to null, and this class picks no fallback, so a
        /// template bound to an unset brush receives null.
        /// </summary>
        public static readonly DependencyProperty CheckedForegroundColorProperty = DependencyProperty.Register("CheckedForegroundColor", typeof(SolidColorBrush), typeof(IconHorizontalTextCheckBox), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty CheckedBackgroundColorProperty = DependencyProperty.Register("CheckedBackgroundColor", typeof(SolidColorBrush), typeof(IconHorizontalTextCheckBox), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty CheckedBorderBrushColorProperty = DependencyProperty.Register("CheckedBorderBrushColor", typeof(SolidColorBrush), typeof(IconHorizontalTextCheckBox), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty HoverBorderBrushColorProperty = DependencyProperty.Register("HoverBorderBrushColor", typeof(SolidColorBrush), typeof(IconHorizontalTextCheckBox), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty HoverBackgroundColorProperty = DependencyProperty.Register("HoverBackgroundColor", typeof(SolidColorBrush), typeof(IconHorizontalTextCheckBox), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// IconText defaults to an empty string rather than null, and IconTextFontSize defaults to
        /// 22.0, so bindings get usable values before anything is set.
        /// </summary>
        public static readonly DependencyProperty IconTextProerty = DependencyProperty.Register("IconText", typeof(string), typeof(IconHorizontalTextCheckBox), new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty IconTextFontSizeProerty = DependencyProperty.Register("IconTextFontSize", typeof(Double), typeof(IconHorizontalTextCheckBox), new FrameworkPropertyMetadata(22.0, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Defaults to 2.0. Like every property here, this class stores it but never reads it
        /// itself.
        /// </summary>
        public static readonly DependencyProperty RadioButtonCornerRadiusProerty = DependencyProperty.Register("RadioButtonCornerRadius", typeof(Double), typeof(IconHorizontalTextCheckBox), new FrameworkPropertyMetadata(2.0, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// XAML, styles and bindings write dependency properties through SetValue without calling
        /// these wrappers, so code added to a setter here would not run for those writes.
        /// </summary>
        public SolidColorBrush CheckedForegroundColor
        {
            get { return (SolidColorBrush)GetValue(CheckedForegroundColorProperty); }
            set { SetValue(CheckedForegroundColorProperty, value); }
        }
        public SolidColorBrush CheckedBackgroundColor
        {
            get { return (SolidColorBrush)GetValue(CheckedBackgroundColorProperty); }
            set { SetValue(CheckedBackgroundColorProperty, value); }
        }
        public SolidColorBrush CheckedBorderBrushColor
        {
            get { return (SolidColorBrush)GetValue(CheckedBorderBrushColorProperty); }
            set { SetValue(CheckedBorderBrushColorProperty, value); }
        }
        public SolidColorBrush HoverBorderBrushColor
        {
            get { return (SolidColorBrush)GetValue(HoverBorderBrushColorProperty); }
            set { SetValue(HoverBorderBrushColorProperty, value); }
        }
        public SolidColorBrush HoverBackgroundColor
        {
            get { return (SolidColorBrush)GetValue(HoverBackgroundColorProperty); }
            set { SetValue(HoverBackgroundColorProperty, value); }
        }
        public String IconText
        {
            get { return (String)GetValue(IconTextProerty); }
            set { SetValue(IconTextProerty, value); }
        }
        public Double IconTextFontSize
        {
            get { return (Double)GetValue(IconTextFontSizeProerty); }
            set { SetValue(IconTextFontSizeProerty, value); }
        }


        public Double RadioButtonCornerRadius
        {
            get { return (Double)GetValue(RadioButtonCornerRadiusProerty); }
            set { SetValue(RadioButtonCornerRadiusProerty, value); }
        }
        /// <summary>
        /// Overriding DefaultStyleKey makes WPF look for a default style keyed by
        /// IconHorizontalTextCheckBox instead of using CheckBox's own. Without such a style the
        /// control has no template of its own. Since nothing in this class reads the properties
        /// above, they matter only where a style or template binds them.
        /// </summary>
        static IconHorizontalTextCheckBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(IconHorizontalTextCheckBox), new FrameworkPropertyMetadata(typeof(IconHorizontalTextCheckBox)));
        }
    }
}
