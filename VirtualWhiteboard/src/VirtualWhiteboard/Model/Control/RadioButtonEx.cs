/*
 * Radio button subclass with two string dependency properties holding the paths of the normal and
 * pressed images. Both default to an empty string and are flagged AffectsRender, so changing
 * either one triggers a re-render. The static constructor makes WPF look up a default style keyed
 * to this type instead of to RadioButton. The palette control finds these buttons in its mode
 * panel and compares their Tag values.
 */
using System.Windows;

namespace VirtualWhiteboard.Model.Control
{
    public class RadioButtonEx : System.Windows.Controls.RadioButton
    {
        #region 依赖属性
        /// <summary>
        /// 默认图片
        /// </summary>
        public static readonly DependencyProperty NormalImagePathProperty = DependencyProperty.Register("NormalImagePath", typeof(string),
                         typeof(RadioButtonEx), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.AffectsRender));
        /// <summary>
        /// 按下图片
        /// </summary>
        public static readonly DependencyProperty PressImagePathProperty = DependencyProperty.Register("PressImagePath", typeof(string),
                         typeof(RadioButtonEx), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Without this override, the control would keep RadioButton's default style and ignore any
        /// template defined for RadioButtonEx.
        /// </summary>
        static RadioButtonEx()
        {
            //重写依赖属性的资源字典key
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RadioButtonEx), new FrameworkPropertyMetadata(typeof(RadioButtonEx)));
        }

        #endregion

        #region 属性
        /// <summary>
        /// 用于获取或设置默认图片路径
        /// </summary>
        public string NormalImagePath
        {
            // XAML and bindings set the dependency property directly, so any logic added to these
            // wrappers would be skipped.
            get { return (string)GetValue(NormalImagePathProperty); }
            set { SetValue(NormalImagePathProperty, value); }
        }
        /// <summary>
        /// 设置或获取按下图片
        /// </summary>
        public string PressImagePath
        {
            get { return (string)GetValue(PressImagePathProperty); }
            set { SetValue(PressImagePathProperty, value); }
        }
        #endregion
    }
}
