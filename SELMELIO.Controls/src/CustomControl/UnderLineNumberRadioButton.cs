/*
 * RadioButton subclass that only adds styling values: a number text and its font size, brushes for
 * the checked foreground and background, and a single corner radius. The class draws and reads
 * none of them itself; they are there for its default style and template to bind. Each is
 * registered with AffectsRender, so changing one invalidates rendering.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SELMELIO.Controls.CustomControl;

public class UnderLineNumberRadioButton : RadioButton
{
    /// <summary>
    /// No default brush: CheckedForegroundColor and CheckedBackgroundColor stay null until set.
    /// </summary>
    public static readonly DependencyProperty CheckedForegroundColorProperty = DependencyProperty.Register(
        nameof(CheckedForegroundColor), typeof(SolidColorBrush), typeof(UnderLineNumberRadioButton),
        new FrameworkPropertyMetadata(default, FrameworkPropertyMetadataOptions.AffectsRender));

    public static readonly DependencyProperty CheckedBackgroundColorProperty = DependencyProperty.Register(
        nameof(CheckedBackgroundColor), typeof(SolidColorBrush), typeof(UnderLineNumberRadioButton),
        new FrameworkPropertyMetadata(default, FrameworkPropertyMetadataOptions.AffectsRender));

    /// <summary>
    /// Registered under the name NumberText, which is the name XAML and bindings use; the field
    /// name differs, as do those of the two fields below.
    /// </summary>
    public static readonly DependencyProperty IconTextProerty = DependencyProperty.Register(
        nameof(NumberText),
        typeof(string),
        typeof(UnderLineNumberRadioButton),
        new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.AffectsRender));

    public static readonly DependencyProperty IconTextFontSizeProerty = DependencyProperty.Register(
        nameof(NumberTextFontSize),
        typeof(double),
        typeof(UnderLineNumberRadioButton),
        new FrameworkPropertyMetadata(12.0, FrameworkPropertyMetadataOptions.AffectsRender));
    
    /// <summary>
    /// A plain double rather than a CornerRadius, so one radius applies to all four corners,
    /// defaulting to 2.
    /// </summary>
    public static readonly DependencyProperty RadioButtonCornerRadiusProerty = DependencyProperty.Register(
        nameof(RadioButtonCornerRadius),
        typeof(double),
        typeof(UnderLineNumberRadioButton),
        new FrameworkPropertyMetadata(2.0, FrameworkPropertyMetadataOptions.AffectsRender));

    public SolidColorBrush CheckedForegroundColor
    {
        get => (SolidColorBrush)GetValue(CheckedForegroundColorProperty);
        set => SetValue(CheckedForegroundColorProperty, value);
    }

    public SolidColorBrush CheckedBackgroundColor
    {
        get => (SolidColorBrush)GetValue(CheckedBackgroundColorProperty);
        set => SetValue(CheckedBackgroundColorProperty, value);
    }

    public string NumberText
    {
        get => (string)GetValue(IconTextProerty);
        set => SetValue(IconTextProerty, value);
    }

    public double NumberTextFontSize
    {
        get => (double)GetValue(IconTextFontSizeProerty);
        set => SetValue(IconTextFontSizeProerty, value);
    }
    
    public double RadioButtonCornerRadius
    {
        get => (double)GetValue(RadioButtonCornerRadiusProerty);
        set => SetValue(RadioButtonCornerRadiusProerty, value);
    }

    /// <summary>
    /// Points the default style lookup at this type instead of RadioButton, so the control needs a
    /// style keyed by this type to get its template.
    /// </summary>
    static UnderLineNumberRadioButton()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(UnderLineNumberRadioButton),
            new FrameworkPropertyMetadata(typeof(UnderLineNumberRadioButton)));
    }
}
