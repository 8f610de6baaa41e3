using GalaSoft.MvvmLight;
using Student.Util;

namespace Student
{
    /// <summary>
    /// The account and password sign-in form. Each change of a checked field runs the form's
    /// rules: ErrorMessage tells what is wrong, isValidate whether the form may be sent.
    /// </summary>
    public class LoginUser : ObservableObject
    {
        private string userName;
        private string passWord = "";
        private string txtCode;
        private bool isRemember;
        private bool isShowPassword;
        private bool isPorotolChecked;
        private bool _isValidate;
        private string errorMessage;

        [Check(CheckEmpty = true, DisplayName = "账号")]
        public string UserName
        {
            get { return userName; }
            set { Set(ref userName, value); Validate(); }
        }

        [Check(CheckEmpty = true, CheckInitialValue = true, DisplayName = "密码")]
        public string PassWord
        {
            get { return passWord; }
            set { Set(ref passWord, value); Validate(); }
        }

        [Check(CheckEmpty = true, DisplayName = "验证码")]
        public string TxtCode
        {
            get { return txtCode; }
            set { Set(ref txtCode, value); Validate(); }
        }

        /// <summary>
        /// The id of the captcha shown, sent with its code.
        /// </summary>
        public string VerifyCodeID { get; set; }

        public bool IsRemember
        {
            get { return isRemember; }
            set { Set(ref isRemember, value); }
        }

        public bool IsShowPassword
        {
            get { return isShowPassword; }
            set { Set(ref isShowPassword, value); }
        }

        /// <summary>
        /// The user agreement and privacy policy are accepted.
        /// </summary>
        public bool IsPorotolChecked
        {
            get { return isPorotolChecked; }
            set { Set(ref isPorotolChecked, value); }
        }

        public bool isValidate
        {
            get { return _isValidate; }
            set { Set(ref _isValidate, value); }
        }

        public string ErrorMessage
        {
            get { return errorMessage; }
            set { Set(ref errorMessage, value); }
        }

        private void Validate()
        {
            ErrorMessage = CheckAttributeMethod<LoginUser>.GetErrorMessage(this).Trim();
            isValidate = ErrorMessage.Length == 0;
        }
    }
}
