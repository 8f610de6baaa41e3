/*
 * Password entry control whose template holds a masked PasswordBox and a plain TextBox kept in
 * sync, with a button that switches which one is shown. The Password dependency property is the
 * single value both boxes mirror: edits in either box flow into Password and into the other box,
 * and outside writes to Password flow into both boxes. A shared _isSyncing flag stops each of
 * these writes from echoing back through the change events. Toggling IsPasswordVisible swaps the
 * visible box, flips the eye icons and moves focus, with the caret at the end, on a later
 * dispatcher pass. OnApplyTemplate must run before anything reaches the boxes; until then only the
 * dependency properties hold state.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace SELMELIO.Controls.CustomControl;

/// <summary>
/// 密码输入框控件：内置显示/隐藏密码切换功能，支持自定义水印、图标及圆角等样式。
/// </summary>
[TemplatePart(Name = PartPasswordBox, Type = typeof(PasswordBox))]
[TemplatePart(Name = PartTextBox, Type = typeof(TextBox))]
[TemplatePart(Name = PartToggleButton, Type = typeof(Button))]
[TemplatePart(Name = PartEyeOn, Type = typeof(System.Windows.Shapes.Path))]
[TemplatePart(Name = PartEyeOff, Type = typeof(System.Windows.Shapes.Path))]
[TemplatePart(Name = PartWatermark, Type = typeof(TextBlock))]
public class PasswordInputBox : Control
{
    private const string PartPasswordBox = "PART_PasswordBox";
    private const string PartTextBox = "PART_TextBox";
    private const string PartToggleButton = "PART_ToggleButton";
    private const string PartEyeOn = "PART_EyeOn";
    private const string PartEyeOff = "PART_EyeOff";
    private const string PartWatermark = "PART_Watermark";

    /// <summary>
    /// Template parts looked up in OnApplyTemplate; any part the template lacks stays null, and the
    /// code checks for null before touching them.
    /// </summary>
    private PasswordBox _passwordBox;
    private TextBox _textBox;
    private Button _toggleButton;
    private System.Windows.Shapes.Path _eyeOn;
    private System.Windows.Shapes.Path _eyeOff;
    /// <summary>
    /// Re-entrancy guard shared by SyncPasswordToInputs, both box handlers and the Password
    /// callback: it is true while this control is itself writing Password or a box, so the change
    /// events those writes raise are ignored instead of bouncing back. All of this runs on the UI
    /// thread, so a plain bool is enough.
    /// </summary>
    private bool _isSyncing;


    /// <summary>
    /// 密码值依赖属性。
    /// </summary>
    public static readonly DependencyProperty PasswordProperty =
        DependencyProperty.Register(nameof(Password), typeof(string), typeof(PasswordInputBox),
            new FrameworkPropertyMetadata(string.Empty,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                OnPasswordPropertyChanged));

    /// <summary>
    /// 是否显示密码明文（切换后立即生效）。
    /// </summary>
    public static readonly DependencyProperty IsPasswordVisibleProperty =
        DependencyProperty.Register(nameof(IsPasswordVisible), typeof(bool), typeof(PasswordInputBox),
            new FrameworkPropertyMetadata(false,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                OnIsPasswordVisibleChanged));

    /// <summary>
    /// 水印文字依赖属性。
    /// </summary>
    public static readonly DependencyProperty WatermarkProperty =
        DependencyProperty.Register(nameof(Watermark), typeof(string), typeof(PasswordInputBox),
            new PropertyMetadata("请输入密码"));

    /// <summary>
    /// 水印文字颜色依赖属性。
    /// </summary>
    public static readonly DependencyProperty WatermarkForegroundProperty =
        DependencyProperty.Register(nameof(WatermarkForeground), typeof(Brush), typeof(PasswordInputBox),
            new PropertyMetadata(new SolidColorBrush(Color.FromRgb(170, 170, 170))));

    /// <summary>
    /// 密码是否为空的只读依赖属性键。
    /// </summary>
    private static readonly DependencyPropertyKey IsPasswordEmptyPropertyKey =
        DependencyProperty.RegisterReadOnly(nameof(IsPasswordEmpty), typeof(bool), typeof(PasswordInputBox),
            new PropertyMetadata(true));

    /// <summary>
    /// 密码是否为空（只读依赖属性）。
    /// </summary>
    public static readonly DependencyProperty IsPasswordEmptyProperty =
        IsPasswordEmptyPropertyKey.DependencyProperty;

    /// <summary>
    /// 控件外边缘的圆角半径依赖属性。
    /// </summary>
    public static readonly DependencyProperty CornerRadiusProperty =
        DependencyProperty.Register(
            nameof(CornerRadius),
            typeof(CornerRadius),
            typeof(PasswordInputBox),
            new PropertyMetadata(new CornerRadius(0)));

    /// <summary>
    /// 显示为密码掩码的字符。
    /// </summary>
    public static readonly DependencyProperty PasswordCharProperty =
        DependencyProperty.Register(
            nameof(PasswordChar),
            typeof(char),
            typeof(PasswordInputBox),
            new UIPropertyMetadata('●'));

    /// <summary>
    /// 最大字符数限制（0 表示不限制）。
    /// </summary>
    public static readonly DependencyProperty MaxLengthProperty =
        DependencyProperty.Register(nameof(MaxLength), typeof(int), typeof(PasswordInputBox), new PropertyMetadata(0));

    /// <summary>
    /// Makes WPF look for a default style keyed by this type; without it the control would fall
    /// back to the base type's style and get no template holding the named parts.
    /// </summary>
    static PasswordInputBox()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(PasswordInputBox),
            new FrameworkPropertyMetadata(typeof(PasswordInputBox)));
    }

    public string Password
    {
        get => (string)GetValue(PasswordProperty);
        set => SetValue(PasswordProperty, value);
    }

    private static void OnPasswordPropertyChanged(DependencyObject d,
        DependencyPropertyChangedEventArgs e)
    {
        // Handles writes from outside, such as bindings or code. When a box handler sets Password,
        // _isSyncing is true and this is skipped, which is why those handlers set IsPasswordEmpty
        // themselves.
        if (d is PasswordInputBox ctrl && !ctrl._isSyncing)
        {
            // A null Password is treated as empty, so both boxes receive "" and IsPasswordEmpty
            // becomes true.
            var newVal = (string)(e.NewValue ?? string.Empty);
            ctrl.SyncPasswordToInputs(newVal);
            ctrl.IsPasswordEmpty = string.IsNullOrEmpty(newVal);
        }
    }

    public bool IsPasswordVisible
    {
        get => (bool)GetValue(IsPasswordVisibleProperty);
        set => SetValue(IsPasswordVisibleProperty, value);
    }

    private static void OnIsPasswordVisibleChanged(DependencyObject d,
        DependencyPropertyChangedEventArgs e)
    {
        // WPF calls this only when the value actually changes, so setting the same value again
        // does not swap boxes or move focus.
        if (d is PasswordInputBox ctrl)
            ctrl.ApplyVisibilityState((bool)e.NewValue);
    }

    public string Watermark
    {
        get => (string)GetValue(WatermarkProperty);
        set => SetValue(WatermarkProperty, value);
    }

    public Brush WatermarkForeground
    {
        get => (Brush)GetValue(WatermarkForegroundProperty);
        set => SetValue(WatermarkForegroundProperty, value);
    }

    public bool IsPasswordEmpty
    {
        get => (bool)GetValue(IsPasswordEmptyProperty);
        private set => SetValue(IsPasswordEmptyPropertyKey, value);
    }

    public CornerRadius CornerRadius
    {
        get => (CornerRadius)GetValue(CornerRadiusProperty);
        set => SetValue(CornerRadiusProperty, value);
    }

    public char PasswordChar
    {
        get => (char)GetValue(PasswordCharProperty);
        set => SetValue(PasswordCharProperty, value);
    }

    public int MaxLength
    {
        get => (int)GetValue(MaxLengthProperty);
        set => SetValue(MaxLengthProperty, value);
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        // Detach from the previous template's parts first, so re-templating neither leaves
        // handlers on the old parts nor subscribes twice.
        if (_passwordBox is not null)
            _passwordBox.PasswordChanged -= PasswordBox_PasswordChanged;
        if (_textBox is not null)
            _textBox.TextChanged -= TextBox_TextChanged;
        if (_toggleButton is not null)
            _toggleButton.Click -= ToggleButton_Click;

        _passwordBox = GetTemplateChild(PartPasswordBox) as PasswordBox;
        _textBox = GetTemplateChild(PartTextBox) as TextBox;
        _toggleButton = GetTemplateChild(PartToggleButton) as Button;
        _eyeOn = GetTemplateChild(PartEyeOn) as System.Windows.Shapes.Path;
        _eyeOff = GetTemplateChild(PartEyeOff) as System.Windows.Shapes.Path;

        if (_passwordBox is not null)
            _passwordBox.PasswordChanged += PasswordBox_PasswordChanged;
        if (_textBox is not null)
            _textBox.TextChanged += TextBox_TextChanged;
        if (_toggleButton is not null)
            _toggleButton.Click += ToggleButton_Click;

        // Password may have been set before the template existed, when the callback had no boxes
        // to write to; this pushes that value into the new boxes and refreshes IsPasswordEmpty.
        SyncPasswordToInputs(Password);
        IsPasswordEmpty = string.IsNullOrEmpty(Password);
    }


    /// <summary>
    /// 将 Password 的值同步到两个输入框（防重入）。
    /// </summary>
    private void SyncPasswordToInputs(string value)
    {
        // Raising the flag first makes the PasswordChanged and TextChanged events fired by the
        // assignments below return early; finally lowers it again even if a setter throws.
        _isSyncing = true;
        try
        {
            // Assign only on a real difference, so no change event is raised when a box already
            // holds the value.
            if (_passwordBox is not null && _passwordBox.Password != value)
                _passwordBox.Password = value;
            if (_textBox is not null && _textBox.Text != value)
                _textBox.Text = value;
        }
        finally
        {
            _isSyncing = false;
        }
    }

    private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
    {
        // Ignore changes this control caused itself, in SyncPasswordToInputs or the TextBox
        // handler.
        if (_isSyncing) return;

        _isSyncing = true;
        try
        {
            // Example: typing "a" while Password is empty sets Password to "a" (its callback is
            // skipped under the flag), sets IsPasswordEmpty to false, and copies "a" into the
            // TextBox, whose TextChanged then returns early.
            var text = _passwordBox.Password;
            Password = text;
            IsPasswordEmpty = string.IsNullOrEmpty(text);
            if (_textBox is not null && _textBox.Text != text)
                _textBox.Text = text;
        }
        finally
        {
            _isSyncing = false;
        }
    }

    private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
    {
        if (_isSyncing) return;

        _isSyncing = true;
        try
        {
            // Mirror of PasswordBox_PasswordChanged, for edits made while the plain text is shown.
            var text = _textBox.Text;
            Password = text;
            IsPasswordEmpty = string.IsNullOrEmpty(text);
            if (_passwordBox is not null && _passwordBox.Password != text)
                _passwordBox.Password = text;
        }
        finally
        {
            _isSyncing = false;
        }
    }

    /// <summary>
    /// 切换按钮点击：直接翻转 IsPasswordVisible，由绑定和状态同步处理其他一切。
    /// </summary>
    private void ToggleButton_Click(object sender, RoutedEventArgs e)
    {
        // Flipping the property raises OnIsPasswordVisibleChanged, which calls
        // ApplyVisibilityState; a two-way binding on IsPasswordVisible also receives the new
        // value.
        IsPasswordVisible = !IsPasswordVisible;
    }


    /// <summary>
    /// 根据 isVisible 参数切换两个输入框的显示状态，并让新框获得焦点。
    /// </summary>
    private void ApplyVisibilityState(bool isVisible)
    {
        // Before the template is applied, or if either box part is missing, nothing is switched.
        if (_passwordBox is null || _textBox is null) return;

        if (isVisible)
        {
            _passwordBox.Visibility = Visibility.Collapsed;
            _textBox.Visibility = Visibility.Visible;
            if (_eyeOn is not null) _eyeOn.Visibility = Visibility.Visible;
            if (_eyeOff is not null) _eyeOff.Visibility = Visibility.Collapsed;
            // Captured in a local so the queued callback acts on this box even if a later template
            // swap replaces the field before it runs.
            var tb = _textBox;
            // Focusing is queued at Input priority, below layout and render, so it runs after the
            // box just made visible has been laid out and can take focus; the caret is then placed
            // after the last character.
            Dispatcher.InvokeAsync(() =>
            {
                tb.IsTabStop = true;
                tb.Focus();
                tb.CaretIndex = tb.Text.Length;
            }, DispatcherPriority.Input);
        }
        else
        {
            _textBox.Visibility = Visibility.Collapsed;
            // The hidden TextBox leaves the tab order, while the PasswordBox is a tab stop only
            // during its queued focus call.
            _textBox.IsTabStop = false;
            _passwordBox.Visibility = Visibility.Visible;
            if (_eyeOn is not null) _eyeOn.Visibility = Visibility.Collapsed;
            if (_eyeOff is not null) _eyeOff.Visibility = Visibility.Visible;
            var pb = _passwordBox;
            Dispatcher.InvokeAsync(() =>
            {
                pb.IsTabStop = true;
                pb.Focus();
                // Looks up a non-public instance method named Select by reflection and calls it
                // with (Password.Length, 0), an empty selection at the end, to put the caret after
                // the last character; if no such method is found the call is skipped.
                var selectMethod = pb.GetType()
                    .GetMethod("Select", BindingFlags.Instance | BindingFlags.NonPublic);
                selectMethod?.Invoke(pb, new object[] { pb.Password.Length, 0 });
                pb.IsTabStop = false;
            }, DispatcherPriority.Input);
        }
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        base.OnKeyDown(e);
        // Enter triggers CommandManager's RequerySuggested, so commands re-evaluate CanExecute
        // after the user presses Return in this control.
        if (e.Key == Key.Return)
            CommandManager.InvalidateRequerySuggested();
    }
}
