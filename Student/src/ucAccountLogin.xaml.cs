/*
 * Filters password input in both the masked PasswordBox and the plain text box to characters
 * matching [a-zA-Z0-9!?@#%$]. The handler for the box that is not currently shown does nothing.
 * When a disallowed character is removed, the handler raises TPasswordeorrVisibility and hides
 * PasswordeorrVisibility. A valid change swaps the two back. All exceptions in both handlers are
 * discarded.
 */
using Student.Entity;
using System;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;

namespace Student
{
    /// <summary>
    /// 账号登录界面
    /// </summary>
    public partial class ucAccountLogin : UserControl
    {
        private bool ispswtextchange = false;//密码明文框默认字符改变事件标志
        private bool IsPreviewTextInput = false;

        public ucAccountLogin()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 编辑框文本变更响应事件(字符替换后进行校验)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Txt_Pwd_PasswordChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                // Matched characters are joined into rg. For example, typing "ab c" gives three
                // matches against a length of four, so rg becomes "abc".
                if (AppViewModel.Login.loginUser.IsShowPassword == false)
                {
                    string strRegex = "[a-zA-Z0-9!?@#%$]";
                    string rg = "";
                    MatchCollection mt = Regex.Matches((sender as PasswordBox).Password, strRegex);
                    foreach (var i in mt)
                    {
                        rg += i.ToString();
                    }
                    if (mt.Count != (sender as PasswordBox).Password.Length)
                    {
                        AppViewModel.Login.TPasswordeorrVisibility = Visibility.Visible;
                        AppViewModel.Login.PasswordeorrVisibility = Visibility.Hidden;
                        // The view model is updated before the box is rewritten. The write to
                        // txt_Pwd.Password re-enters this handler with only allowed characters,
                        // and because both values are then equal, that pass changes nothing.
                        AppViewModel.Login.loginUser.PassWord = rg;
                        txt_Pwd.Password = rg;
                        // With start at the password length and length 0, the caret lands at the
                        // end with nothing selected.
                        SetSelection(txt_Pwd, txt_Pwd.Password.Length, 0);
                    }
                    else if (AppViewModel.Login.loginUser.PassWord != (sender as PasswordBox).Password)
                    {
                        AppViewModel.Login.TPasswordeorrVisibility = Visibility.Hidden;
                        AppViewModel.Login.PasswordeorrVisibility = Visibility.Visible;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 编辑框文本变更响应事件(字符替换后进行校验)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Txt_Pwd_Show_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (AppViewModel.Login.loginUser.IsShowPassword == true)
                {
                    string strRegex = "[a-zA-Z0-9!?@#%$]";
                    string rg = "";
                    MatchCollection mt = Regex.Matches((sender as TextBox).Text, strRegex);
                    foreach (var i in mt)
                    {
                        rg += i.ToString();
                    }
                    if (mt.Count != (sender as TextBox).Text.Length)
                    {
                        AppViewModel.Login.TPasswordeorrVisibility = Visibility.Visible;
                        AppViewModel.Login.PasswordeorrVisibility = Visibility.Hidden;
                        // Unlike the masked branch, this one writes only the view model's
                        // password. If the resulting text change comes back here with only allowed
                        // characters, the flag makes that pass reset itself instead of swapping
                        // the visibilities.
                        ispswtextchange = true;
                        AppViewModel.Login.loginUser.PassWord = rg;
                    }
                    else
                    {
                        if (ispswtextchange == false)
                        {
                            AppViewModel.Login.TPasswordeorrVisibility = Visibility.Hidden;
                            AppViewModel.Login.PasswordeorrVisibility = Visibility.Visible;
                        }
                        else
                        {
                            ispswtextchange = false;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 设置光标位置
        /// </summary>
        /// <param name="passwordBox"></param>
        /// <param name="start"></param>
        /// <param name="length"></param>
        private void SetSelection(PasswordBox passwordBox, int start, int length)
        {
            // Calls the PasswordBox's non-public instance Select method through reflection.
            passwordBox.GetType().GetMethod("Select", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(passwordBox, new object[] { start, length });
        }

        private void txt_Pwd_Show_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {

        }

        /// <summary>
        /// Picking an account of the history fills it in (the view model reads the list).
        /// </summary>
        private void UserList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AppViewModel.Login.UserListSelectionChangedCmd.Execute(sender);
        }
    }
}
