/*
 * Holds the registration form state and talks to the registration web service. Each input property
 * raises a change notification, and setting it to a non-empty value also blanks its matching tip,
 * so a validation message disappears once the user types. GetPhoneCodeAsync and UserRegisterAsync
 * each post form-encoded fields to a path under ConfigHelper.WebServerUrl with a ten second
 * timeout. They deserialize the reply as a JSON array and return null on a non-success status.
 * ResetData clears inputs and tips together.
 */
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.Model;
using SELMELIO.ZaldeNix;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace SELMELIO.ZalreMex.ViewModel
{
    public class UserResigterViewModel : SELMELIO.Models.BaseModel
    {
        private string mPhoneNumber;
        /// <summary>
        /// 手机号
        /// </summary>
        public string PhoneNumber
        {
            get { return mPhoneNumber; }
            set
            {
                mPhoneNumber = value;
                // Only a non-empty value clears the tip; setting null or an empty string leaves
                // any current message in place.
                if (!string.IsNullOrEmpty(value)) PhoneTip = "";
                OnPropertyChanged<string>(() => PhoneNumber);
            }
        }

        private string mPassword;
        /// <summary>
        /// 密码
        /// </summary>
        public string Password
        {
            get { return mPassword; }
            set
            {
                mPassword = value;
                if (!string.IsNullOrEmpty(value)) PasswordTip = "";
                OnPropertyChanged<string>(() => Password);
            }
        }

        private string mConfirmPassword;
        /// <summary>
        /// 确认密码
        /// </summary>
        public string ConfirmPassword
        {
            get { return mConfirmPassword; }
            set
            {
                mConfirmPassword = value;
                if (!string.IsNullOrEmpty(value)) ConfirmPasswordTip = "";
                OnPropertyChanged<string>(() => ConfirmPassword);
            }
        }


        private string mIdCode;
        /// <summary>
        /// 客户端标识
        /// </summary>
        public string IdCode
        {
            get { return mIdCode; }
            set
            {
                mIdCode = value;
                if (!string.IsNullOrEmpty(value)) IdCodeTip = "";
                OnPropertyChanged<string>(() => IdCode);
            }
        }

        /// <summary>
        /// Unlike the other properties, this setter raises no change notification, so a bound view
        /// is not told when the value changes.
        /// </summary>
        private string mCurValidCode;
        /// <summary>
        /// 当前手机短信验证码
        /// </summary>
        public string CurValidCode
        {
            get { return mCurValidCode; }
            set { mCurValidCode = value; }
        }

        private string mPhoneIdCode;
        /// <summary>
        /// 手机短信验证码
        /// </summary>
        public string PhoneIdCode
        {
            get { return mPhoneIdCode; }
            set
            {
                mPhoneIdCode = value;
                if (!string.IsNullOrEmpty(value)) PhoneIdCodeTip = "";
                OnPropertyChanged<string>(() => PhoneIdCode);
            }
        }


        private string mPhoneTip;
        /// <summary>
        /// 手机号信息提示
        /// </summary>
        public string PhoneTip
        {
            get { return mPhoneTip; }
            set
            {
                mPhoneTip = value;
                OnPropertyChanged<string>(() => PhoneTip);
            }
        }

        private string mPasswordTip;
        /// <summary>
        /// 密码信息提示
        /// </summary>
        public string PasswordTip
        {
            get { return mPasswordTip; }
            set
            {
                mPasswordTip = value;
                OnPropertyChanged<string>(() => PasswordTip);
            }
        }


        private string mConfirmPasswordTip;
        /// <summary>
        /// 确认密码信息提示
        /// </summary>
        public string ConfirmPasswordTip
        {
            get { return mConfirmPasswordTip; }
            set
            {
                mConfirmPasswordTip = value;
                OnPropertyChanged<string>(() => ConfirmPasswordTip);
            }
        }

        private string mIdCodeTip;
        /// <summary>
        /// 客户端标识信息提示
        /// </summary>
        public string IdCodeTip
        {
            get { return mIdCodeTip; }
            set
            {
                mIdCodeTip = value;
                OnPropertyChanged<string>(() => IdCodeTip);
            }
        }


        private string mPhoneIdCodeTip;
        /// <summary>
        /// 手机验证码信息提示
        /// </summary>
        public string PhoneIdCodeTip
        {
            get { return mPhoneIdCodeTip; }
            set
            {
                mPhoneIdCodeTip = value;
                OnPropertyChanged<string>(() => PhoneIdCodeTip);
            }
        }

        /// <summary>
        /// 获取注册验证码
        /// </summary>
        /// <returns></returns>
        public async Task<List<UserGetVerificationCodeModel>> GetPhoneCodeAsync()
        {
            HttpClient httpClient = new HttpClient();
            httpClient.Timeout = TimeSpan.FromSeconds(10);
            string url = ConfigHelper.WebServerUrl + "UserRegisterCert";
            HttpContent httpContent = GetCodePostParameter();
            // A timeout or connection failure throws here instead of returning null, and that
            // exception reaches the caller of this method.
            var response = await httpClient.PostAsync(url, httpContent);
            // Only the HTTP status is checked before the body is parsed as a list of
            // UserGetVerificationCodeModel.
            if (!response.IsSuccessStatusCode) return null;//网络错误

            var content = await response.Content.ReadAsStringAsync();
            var validCode = Newtonsoft.Json.JsonConvert.DeserializeObject<List<UserGetVerificationCodeModel>>(content);
            return validCode;
        }

        /// <summary>
        /// 获取注册验证码的post参数
        /// </summary>
        /// <returns></returns>
        private HttpContent GetCodePostParameter()
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters["Phone"] = this.PhoneNumber;
            // Type is always "1" for this request, and the phone number is sent exactly as it is
            // held, with no checks in this method.
            parameters["Type"] = "1";
            HttpContent httpContent = new FormUrlEncodedContent(parameters);
            return httpContent;
        }

        /// <summary>
        /// 用户注册
        /// </summary>
        /// <returns></returns>
        public async Task<List<UserRegisterModel>> UserRegisterAsync()
        {
            // Follows the same steps as GetPhoneCodeAsync: it posts to UserRegisterAc, returns
            // null on a non-success status and otherwise returns the parsed UserRegisterModel
            // list.
            HttpClient httpClient = new HttpClient();
            httpClient.Timeout = TimeSpan.FromSeconds(10);
            string url = ConfigHelper.WebServerUrl + "UserRegisterAc";
            HttpContent httpContent = UserRegisterPostParameter();
            var response = await httpClient.PostAsync(url, httpContent);
            if (!response.IsSuccessStatusCode) return null;//网络错误

            var content = await response.Content.ReadAsStringAsync();
            var registerResult = Newtonsoft.Json.JsonConvert.DeserializeObject<List<UserRegisterModel>>(content);
            return registerResult;
        }

        /// <summary>
        /// 用户注册的post参数
        /// </summary>
        /// <returns></returns>
        private HttpContent UserRegisterPostParameter()
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters["Phone"] = this.PhoneNumber;
            // The SMS code entered by the user is sent under the AccessToken key. ConfirmPassword
            // and IdCode are not part of this request.
            parameters["AccessToken"] = this.PhoneIdCode;
            // The password is Base64-encoded twice. For example, "ab" gives bytes 61 62, which
            // encode to "YWI=". The bytes of that string then encode to "WVdJPQ==", which is the
            // value the server receives.
            parameters["Password"] = PasswordBase64Encode(PasswordBase64Encode(this.Password));
            HttpContent httpContent = new FormUrlEncodedContent(parameters);
            return httpContent;
        }

        /// <summary>
        /// 密码Base64编码
        /// </summary>
        /// <param name="password"></param>
        /// <returns></returns>
        private string PasswordBase64Encode(string password)
        {
            string result = string.Empty;
            // The UTF-8 bytes are taken outside the try, so only a failure in the Base64
            // conversion itself falls back to returning the password unchanged.
            byte[] encbuff = System.Text.Encoding.UTF8.GetBytes(password);
            try
            {
                result = Convert.ToBase64String(encbuff);
            }
            catch
            {
                result = password;
            }
            return result;
        }

        public void ResetData()
        {
            // Setting an input to null goes through its setter, which leaves the matching tip
            // alone. That is why each tip is nulled separately afterwards.
            PhoneNumber = null;
            Password = null;
            ConfirmPassword = null;
            IdCode = null;
            PhoneIdCode = null;
            PhoneTip = null;
            PasswordTip = null;
            ConfirmPasswordTip = null;
            IdCodeTip = null;
            PhoneIdCodeTip = null;
        }
    }
}
