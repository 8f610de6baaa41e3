/*
 * Runs the registration form: the view model holds the entered values and hint texts, and this
 * control validates them and calls the view model's async requests. A picture code is drawn
 * locally and its expected text kept in the view model for comparison. Requesting a phone code
 * enables submitting and starts a countdown storyboard. A successful registration resets the view
 * model and hides the control.
 */
using SELMELIO.Logs;
using SELMELIO.ZalreMex.Model;
using SELMELIO.ZalreMex.ViewModel;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace SELMELIO.ZalreMex.View.UserControls
{
    /// <summary>
    /// UserResigterControl.xaml 的交互逻辑
    /// </summary>
    public partial class UserResigterControl : UserControl
    {
        public UserResigterControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clicking the picture replaces it with a new code.
        /// </summary>
        private void imageValidCode_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            GetValidCode();
        }

        private async void btnGetCode_Click(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as UserResigterViewModel;
            if (string.IsNullOrEmpty(vm.PhoneNumber))
            {
                vm.PhoneTip = "请输入手机号";
                e.Handled = true;
            }
            else if (!System.Text.RegularExpressions.Regex.IsMatch(vm.PhoneNumber, "^1[3|5|7|8|][0-9]{9}$"))
            {
                // Reached when the number is not 11 characters: a 1, one character from the class,
                // then nine digits; 13812345678 matches, while 1381234567 is one digit short and
                // fails.
                vm.PhoneTip = "请输入有效的手机号";
                e.Handled = true;
            }
            else
            {
                List<UserGetVerificationCodeModel> lstModel = null;
                try
                {
                    lstModel = await vm.GetPhoneCodeAsync();
                }
                catch (Exception ex)
                {
                    // A failed request is only logged; the tips and the submit button keep their
                    // current state.
                    LogHelper.Instance.Error(ex);
                    return;
                }
                // Only the first result is read; a Mark of 1 counts as success, clears the phone
                // hint, enables submit and starts the timerSb resource storyboard.
                if (lstModel[0].Mark == 1)
                {
                    vm.PhoneTip = "";
                    this.btnSubmit.IsEnabled = true;
                    (this.Resources["timerSb"] as System.Windows.Media.Animation.Storyboard).Begin();
                }
                else
                {
                    vm.PhoneIdCodeTip = lstModel[0].Message;
                    this.btnSubmit.IsEnabled = false;
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Draws four characters and stores the expected text in CurValidCode, which the submit
        /// check compares against. Nothing here calls it on construction, so an image appears only
        /// after a click or a wrong entry.
        /// </summary>
        public void GetValidCode()
        {
            var vh = new ValidCodeHelper(4, ValidCodeHelper.CodeType.Char);
            this.imageValidCode.Source = BitmapFrame.Create(vh.CreateCheckCodeImage());
            var vm = this.DataContext as UserResigterViewModel;
            vm.CurValidCode = vh.CheckCode;
        }

        /// <summary>
        /// Fields are checked in a fixed order; the first failure sets one hint and returns before
        /// any server call.
        /// </summary>
        private async void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as UserResigterViewModel;
            if (string.IsNullOrEmpty(vm.PhoneNumber))
            {
                vm.PhoneTip = "请输入手机号";
                return;
            }
            else if (!System.Text.RegularExpressions.Regex.IsMatch(vm.PhoneNumber, "^1[3|5|7|8|][0-9]{9}$"))
            {
                vm.PhoneTip = "请输入有效的手机号";
                return;
            }
            else if (string.IsNullOrEmpty(vm.Password))
            {
                vm.PasswordTip = "请输入密码";
                return;
            }
            else if (string.Compare(vm.Password, vm.ConfirmPassword) != 0)
            {
                // Any difference between the two passwords, including letter case, stops the
                // submission here.
                vm.ConfirmPasswordTip = "两次输入的密码不一致";
                return;
            }
            else if (string.IsNullOrEmpty(vm.IdCode))
            {
                vm.IdCodeTip = "请输入图形验证码";
                return;
            }
            else if (vm.IdCode != vm.CurValidCode)
            {
                // A wrong entry draws a new picture, so the same code cannot simply be retried.
                vm.IdCodeTip = "图形验证码不正确,请重新输入";
                GetValidCode();
                return;
            }
            else if (string.IsNullOrEmpty(vm.PhoneIdCode))
            {
                vm.PhoneIdCodeTip = "请输入手机验证码";
                return;
            }
            List<UserRegisterModel> lstReg = null;
            try
            {
                lstReg = await vm.UserRegisterAsync();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
                return;
            }
            // Only an ErrorNumber of 1001 is treated as success; the form is cleared and hidden.
            if (lstReg[0].ErrorNumber == 1001)
            {
                CustomMessageBox.Info("注册成功，请登录!", "提示");
                vm.ResetData();
                this.Visibility = Visibility.Hidden;
            }
            else
            {
                // On any other result the server's message is shown and the entered data stays in
                // place.
                CustomMessageBox.Info(lstReg[0].Message + ",请重新注册", "提示");
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancelling clears the entered data and hides the control without any server call.
            var vm = this.DataContext as UserResigterViewModel;
            vm.ResetData();
            this.Visibility = Visibility.Hidden;
        }
    }
}
