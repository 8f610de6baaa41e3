using GalaSoft.MvvmLight;
using Student.Util;

namespace Student
{
    /// <summary>
    /// The phone and SMS code sign-in form. Each change runs the form's rules: a valid phone number
    /// lets the code be asked for (IsUserNameValidate), a valid number and code let the form be
    /// sent (isValidate); ErrorMessage tells what is wrong.
    /// </summary>
    public class LoginUser_Phone : ObservableObject
    {
        private string userName;
        private string txtCode;
        private bool isPorotolChecked;
        private bool _isValidate;
        private bool isUserNameValidate;
        private string errorMessage;

        [Check(CheckRegex = true, RegexStr = @"^1\d{10}$", DisplayName = "请输入正确的手机号")]
        public string UserName
        {
            get { return userName; }
            set
            {
                Set(ref userName, value);
                IsUserNameValidate = !string.IsNullOrEmpty(value) && CheckAttributeMethod<LoginUser_Phone>.GetSignalPropertity(GetType().GetProperty(nameof(UserName)), this).Length == 0;
                Validate();
            }
        }

        [Check(CheckRegex = true, RegexStr = @"^\d{4,6}$", DisplayName = "请输入正确的验证码")]
        public string TxtCode
        {
            get { return txtCode; }
            set { Set(ref txtCode, value); Validate(); }
        }

        public bool IsPorotolChecked
        {
            get { return isPorotolChecked; }
            set { Set(ref isPorotolChecked, value); }
        }

        /// <summary>
        /// The phone number is valid, so the SMS code may be asked for (false while it counts down).
        /// </summary>
        public bool IsUserNameValidate
        {
            get { return isUserNameValidate; }
            set { Set(ref isUserNameValidate, value); }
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
            ErrorMessage = CheckAttributeMethod<LoginUser_Phone>.GetErrorMessage(this).Trim();
            isValidate = ErrorMessage.Length == 0 && !string.IsNullOrEmpty(userName) && !string.IsNullOrEmpty(txtCode);
        }
    }
}
