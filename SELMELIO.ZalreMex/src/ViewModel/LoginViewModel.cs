using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using Newtonsoft.Json;
using SELMELIO.Models;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.Model;

namespace SELMELIO.ZalreMex.ViewModel
{
    /// <summary>
    /// 登录: sign-in, account activation (name, school, stage, subjects or grade), phone binding
    /// and password recovery, each a form post to the web API (WebServerUrl); passwords are sent
    /// Base64-encoded twice, as registration sends them.
    /// </summary>
    public class LoginViewModel : BaseModel
    {
        private bool mAutoLogin;
        public bool AutoLogin
        {
            get { return mAutoLogin; }
            set { SetProperty(ref mAutoLogin, value); }
        }

        private string mCode;
        public string Code
        {
            get { return mCode; }
            set { SetProperty(ref mCode, value); }
        }

        private string mCodeTip;
        public string CodeTip
        {
            get { return mCodeTip; }
            set { SetProperty(ref mCodeTip, value); }
        }

        private string mCurValidCode;
        public string CurValidCode
        {
            get { return mCurValidCode; }
            set { SetProperty(ref mCurValidCode, value); }
        }

        private string mGetBackId;
        public string GetBackId
        {
            get { return mGetBackId; }
            set { SetProperty(ref mGetBackId, value); }
        }

        private string mGetBackIdTip;
        public string GetBackIdTip
        {
            get { return mGetBackIdTip; }
            set { SetProperty(ref mGetBackIdTip, value); }
        }

        private Visibility mGetTestCodeVisibility = Visibility.Hidden;
        public Visibility GetTestCodeVisibility
        {
            get { return mGetTestCodeVisibility; }
            set { SetProperty(ref mGetTestCodeVisibility, value); }
        }

        private Visibility mLoginVisibility = Visibility.Visible;
        public Visibility LoginVisibility
        {
            get { return mLoginVisibility; }
            set { SetProperty(ref mLoginVisibility, value); }
        }

        private string mOrgIds;
        public string OrgIds
        {
            get { return mOrgIds; }
            set { SetProperty(ref mOrgIds, value); }
        }

        private string mPassword;
        public string Password
        {
            get { return mPassword; }
            set { SetProperty(ref mPassword, value); }
        }

        private string mPasswordTips;
        public string PasswordTips
        {
            get { return mPasswordTips; }
            set { SetProperty(ref mPasswordTips, value); }
        }

        private Visibility mPhoneBindingVisibility = Visibility.Hidden;
        public Visibility PhoneBindingVisibility
        {
            get { return mPhoneBindingVisibility; }
            set { SetProperty(ref mPhoneBindingVisibility, value); }
        }

        private string mPhoneNumber;
        public string PhoneNumber
        {
            get { return mPhoneNumber; }
            set { SetProperty(ref mPhoneNumber, value); }
        }

        private string mPhoneNumberTip;
        public string PhoneNumberTip
        {
            get { return mPhoneNumberTip; }
            set { SetProperty(ref mPhoneNumberTip, value); }
        }

        private string mResetCode;
        public string ResetCode
        {
            get { return mResetCode; }
            set { SetProperty(ref mResetCode, value); }
        }

        private string mResetCodeTip;
        public string ResetCodeTip
        {
            get { return mResetCodeTip; }
            set { SetProperty(ref mResetCodeTip, value); }
        }

        private string mResetPhone;
        public string ResetPhone
        {
            get { return mResetPhone; }
            set { SetProperty(ref mResetPhone, value); }
        }

        private string mResetRandomCode;
        public string ResetRandomCode
        {
            get { return mResetRandomCode; }
            set { SetProperty(ref mResetRandomCode, value); }
        }

        private string mResetUserID;
        public string ResetUserID
        {
            get { return mResetUserID; }
            set { SetProperty(ref mResetUserID, value); }
        }

        private Visibility mResetVisibility = Visibility.Hidden;
        public Visibility ResetVisibility
        {
            get { return mResetVisibility; }
            set { SetProperty(ref mResetVisibility, value); }
        }

        private string mSchoolId;
        public string SchoolId
        {
            get { return mSchoolId; }
            set { SetProperty(ref mSchoolId, value); }
        }

        private string mSchoolName;
        public string SchoolName
        {
            get { return mSchoolName; }
            set { SetProperty(ref mSchoolName, value); }
        }

        private MetaModel mSelectedGrade;
        public MetaModel SelectedGrade
        {
            get { return mSelectedGrade; }
            set { SetProperty(ref mSelectedGrade, value); }
        }

        private MetaModel mSelectedXD;
        public MetaModel SelectedXD
        {
            get { return mSelectedXD; }
            set { SetProperty(ref mSelectedXD, value); }
        }

        private string mSendMessageTip;
        public string SendMessageTip
        {
            get { return mSendMessageTip; }
            set { SetProperty(ref mSendMessageTip, value); }
        }

        private bool mStudent;
        public bool Student
        {
            get { return mStudent; }
            set { SetProperty(ref mStudent, value); }
        }

        private bool mTeacher = true;
        public bool Teacher
        {
            get { return mTeacher; }
            set { SetProperty(ref mTeacher, value); }
        }

        private string mTestCode;
        public string TestCode
        {
            get { return mTestCode; }
            set { SetProperty(ref mTestCode, value); }
        }

        private string mTestCodeTip;
        public string TestCodeTip
        {
            get { return mTestCodeTip; }
            set { SetProperty(ref mTestCodeTip, value); }
        }

        private string mUploadPhotoLocalUrl;
        public string UploadPhotoLocalUrl
        {
            get { return mUploadPhotoLocalUrl; }
            set { SetProperty(ref mUploadPhotoLocalUrl, value); }
        }

        private string mUploadPhotoRelativeUrl;
        public string UploadPhotoRelativeUrl
        {
            get { return mUploadPhotoRelativeUrl; }
            set { SetProperty(ref mUploadPhotoRelativeUrl, value); }
        }

        private Visibility mUploadPhotoVisibility = Visibility.Visible;
        public Visibility UploadPhotoVisibility
        {
            get { return mUploadPhotoVisibility; }
            set { SetProperty(ref mUploadPhotoVisibility, value); }
        }

        private Visibility mUserActivateVisibility = Visibility.Hidden;
        public Visibility UserActivateVisibility
        {
            get { return mUserActivateVisibility; }
            set { SetProperty(ref mUserActivateVisibility, value); }
        }

        private string mUserId;
        public string UserId
        {
            get { return mUserId; }
            set { SetProperty(ref mUserId, value); }
        }

        private string mUserIdTips;
        public string UserIdTips
        {
            get { return mUserIdTips; }
            set { SetProperty(ref mUserIdTips, value); }
        }

        private UserModel mUserInfo;
        public UserModel UserInfo
        {
            get { return mUserInfo; }
            set { SetProperty(ref mUserInfo, value); }
        }

        private string mUserName;
        public string UserName
        {
            get { return mUserName; }
            set { SetProperty(ref mUserName, value); }
        }

        private string mVerificationCode;
        public string VerificationCode
        {
            get { return mVerificationCode; }
            set { SetProperty(ref mVerificationCode, value); }
        }

        private string mVerificationCodeTip;
        public string VerificationCodeTip
        {
            get { return mVerificationCodeTip; }
            set { SetProperty(ref mVerificationCodeTip, value); }
        }

        private Visibility mWarningVisibility = Visibility.Hidden;
        public Visibility WarningVisibility
        {
            get { return mWarningVisibility; }
            set { SetProperty(ref mWarningVisibility, value); }
        }

        private MetaList mXDList;
        public MetaList XDList
        {
            get { return mXDList; }
            set { SetProperty(ref mXDList, value); }
        }

        private MetaList mGradeList;
        public MetaList GradeList
        {
            get { return mGradeList; }
            set { SetProperty(ref mGradeList, value); }
        }

        private MetaList mXKList;
        public MetaList XKList
        {
            get { return mXKList; }
            set { SetProperty(ref mXKList, value); }
        }

        /// <summary>
        /// 学段、年级和学科（常量1007、1008、1009）
        /// </summary>
        public void InitData()
        {
            XDList = CommonHandle.GetConstDataReal(ZalreMexEnums.ConstDataType.xd, "学段");
            GradeList = CommonHandle.GetConstDataReal(1008, "年级");
            XKList = CommonHandle.GetConstDataReal(ZalreMexEnums.ConstDataType.xk, "学科");
        }

        /// <summary>
        /// 回到登录页，清空输入和提示
        /// </summary>
        public void ResetData()
        {
            UserId = Password = UserIdTips = PasswordTips = null;
            Code = CodeTip = PhoneNumber = PhoneNumberTip = null;
            GetBackId = GetBackIdTip = TestCode = TestCodeTip = null;
            ResetCode = ResetCodeTip = VerificationCode = VerificationCodeTip = SendMessageTip = null;
            LoginVisibility = Visibility.Visible;
            UserActivateVisibility = PhoneBindingVisibility = GetTestCodeVisibility = ResetVisibility = WarningVisibility = Visibility.Hidden;
        }

        /// <summary>
        /// 登录，返回服务器给出的用户（Status 200 登录成功，302/305 需激活，304 需绑定手机）
        /// </summary>
        public async Task<UserModel> GetUserInfoAsync()
        {
            string json = await PostAsync("UserLogin", new Dictionary<string, string>
            {
                ["UserName"] = UserId,
                ["Password"] = PasswordBase64Encode(PasswordBase64Encode(Password))
            });
            return JsonConvert.DeserializeObject<List<UserModel>>(json)?.FirstOrDefault();
        }

        /// <summary>
        /// 激活账号: 姓名、学校、身份及学段学科或年级，Result 110 为成功
        /// </summary>
        public async Task<UserActivateModel> UpdateUserInfoAsync()
        {
            string json = await PostAsync("UserActivate", new Dictionary<string, string>
            {
                ["UserId"] = UserInfo?.UserId,
                ["Name"] = UserName,
                ["OrgId"] = SchoolId,
                ["OrgIds"] = OrgIds,
                ["UserType"] = Teacher ? "2" : "1",
                ["Xd"] = SelectedXD?.Id,
                ["Xk"] = string.Join(",", (XKList ?? new MetaList()).Where(x => x.Selected).Select(x => x.Id)),
                ["Grade"] = SelectedGrade?.Id,
                ["UserPhoto"] = UploadPhotoRelativeUrl
            });
            return JsonConvert.DeserializeObject<UserActivateModel>(json);
        }

        /// <summary>
        /// 绑定手机的短信验证码（类型2）
        /// </summary>
        public async Task<List<UserGetVerificationCodeModel>> GetPhoneCodeAsync()
        {
            string json = await PostAsync("UserRegisterCert", new Dictionary<string, string>
            {
                ["Phone"] = PhoneNumber,
                ["Type"] = "2"
            });
            return JsonConvert.DeserializeObject<List<UserGetVerificationCodeModel>>(json);
        }

        /// <summary>
        /// 绑定手机，Result 110 为成功
        /// </summary>
        public async Task<UserBindingPhoneModel> BindingPhoneNubmerAsync()
        {
            string json = await PostAsync("UserBindingPhone", new Dictionary<string, string>
            {
                ["UserId"] = UserInfo?.UserId,
                ["Phone"] = PhoneNumber,
                ["AccessToken"] = Code
            });
            return JsonConvert.DeserializeObject<UserBindingPhoneModel>(json);
        }

        /// <summary>
        /// 找回密码: 向账号绑定的手机发验证码；ErrorNumber 200 时 Message 为"用户ID&amp;随机码&amp;手机&amp;提示"
        /// </summary>
        public async Task<UserGetBackCodeModel> GetBackCodeAsync()
        {
            string json = await PostAsync("UserGetBackCode", new Dictionary<string, string>
            {
                ["UserName"] = GetBackId
            });
            return JsonConvert.DeserializeObject<UserGetBackCodeModel>(json);
        }

        /// <summary>
        /// 重设密码，返回结果代码（"110"为成功）
        /// </summary>
        public async Task<string> ResetCodeAsync()
        {
            return (await PostAsync("UserResetCode", new Dictionary<string, string>
            {
                ["UserId"] = ResetUserID,
                ["RandomCode"] = ResetRandomCode,
                ["Phone"] = ResetPhone,
                ["AccessToken"] = VerificationCode,
                ["Password"] = PasswordBase64Encode(PasswordBase64Encode(ResetCode))
            }))?.Trim().Trim('"');
        }

        private static async Task<string> PostAsync(string api, Dictionary<string, string> parameters)
        {
            using (var httpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(10) })
            {
                var response = await httpClient.PostAsync(ConfigHelper.WebServerUrl + api, new FormUrlEncodedContent(parameters.Where(p => p.Value != null)));
                return response.IsSuccessStatusCode ? await response.Content.ReadAsStringAsync() : null;
            }
        }

        private static string PasswordBase64Encode(string password)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(password ?? string.Empty));
        }
    }
}
