/*
 * Lets a WatermarkPasswordBox's password take part in data binding through attached properties.
 * Setting Attach to true subscribes to PasswordChanged, so typing copies the box's password into
 * the attached Password property. Setting Password, for example from a binding, writes the value
 * into the box. IsUpdating marks a copy that runs from the box to the property, so the
 * property-changed callback does not write that same value back into the box while the user types.
 */
using System.Windows;
using Xceed.Wpf.Toolkit;

namespace SELMELIO.ZalreMex.Common
{
    public static class PasswordBoxHelper
    {
        // 定义密码属性用于绑定用
        public static readonly DependencyProperty PasswordProperty = DependencyProperty.RegisterAttached("Password", typeof(string), typeof(PasswordBoxHelper), new PropertyMetadata(string.Empty, new PropertyChangedCallback(OnPasswordPropertyChanged)));
        // 定义绑定属性
        public static readonly DependencyProperty AttachProperty = DependencyProperty.RegisterAttached("Attach", typeof(bool), typeof(PasswordBoxHelper), new PropertyMetadata(false, new PropertyChangedCallback(Attach)));
        // 判断是否正在被更新
        public static readonly DependencyProperty IsUpdatingProperty = DependencyProperty.RegisterAttached("IsUpdating", typeof(bool), typeof(PasswordBoxHelper));

        /// <summary>
        /// 获取设置的密码
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetPassword(DependencyObject obj)
        {
            return (string)obj.GetValue(PasswordProperty);
        }

        /// <summary>
        /// 设置密码
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetPassword(DependencyObject obj, string value)
        {
            obj.SetValue(PasswordProperty, value);
        }

        /// <summary>
        /// 设置密码相关触发事件
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void OnPasswordPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            WatermarkPasswordBox psdBox = d as WatermarkPasswordBox;
            if (psdBox != null)
            {
                // Removing the handler before writing stops the box's own PasswordChanged from
                // copying the value straight back; adding it afterwards keeps exactly one
                // subscription and attaches it even if Attach was never set to true.
                psdBox.PasswordChanged -= PasswordBox_PasswordChanged;
                if (!GetIsUpdating(psdBox))
                {// 设置更新内容
                    // This is skipped when the change came from typing, so the box is not
                    // rewritten with the value it already holds.
                    psdBox.Password = (string)e.NewValue;
                }
                psdBox.PasswordChanged += PasswordBox_PasswordChanged;
            }
        }

        /// <summary>
        /// 密码变化时触发
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            WatermarkPasswordBox psdBox = sender as WatermarkPasswordBox;
            if (psdBox != null)
            {// 设置更新状态
                // The flag must be set before SetPassword, because that call raises
                // OnPasswordPropertyChanged synchronously, and the flag is what makes that
                // callback skip the write.
                SetIsUpdating(psdBox, true);
                // 更新密码框密码
                SetPassword(psdBox, psdBox.Password);
                // 更新完成，设置状态为false
                SetIsUpdating(psdBox, false);
            }
        }

        /// <summary>
        /// 判断是否处于绑定状态
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool GetAttach(DependencyObject obj)
        {
            return (bool)obj.GetValue(AttachProperty);
        }

        /// <summary>
        /// 设置绑定状态
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetAttach(DependencyObject obj, bool value)
        {
            obj.SetValue(AttachProperty, value);
        }

        /// <summary>
        /// 设置绑定属性时挂接相关事件
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void Attach(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            WatermarkPasswordBox psdBox = d as WatermarkPasswordBox;
            if (psdBox == null)
            {
                return;
            }

            // This callback only runs when Attach actually changes, so removing and adding the
            // handler always happen in matching pairs.
            if ((bool)e.OldValue)
            {   // 如果原状态为绑定状态，则解除密码变化事件
                psdBox.PasswordChanged -= PasswordBox_PasswordChanged;
            }

            if ((bool)e.NewValue)
            {  // 如果新状态为绑定状态，则挂接密码相关事件到挂接属性的处理方法上
                psdBox.PasswordChanged += PasswordBox_PasswordChanged;
            }
        }

        /// <summary>
        /// 获取更新状态
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool GetIsUpdating(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsUpdatingProperty);
        }

        /// <summary>
        /// 设置更新状态
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetIsUpdating(DependencyObject obj, bool value)
        {
            obj.SetValue(IsUpdatingProperty, value);
        }
    }
}
