/*
 * Holds the bindable state behind the personal-info screens and the static server calls they make.
 * Instance properties cover the profile form, where the sex and user-type flags set IDs and labels
 * and SelectedXD rebuilds XKList. They also cover the password, phone and reset inputs with their
 * tip texts, and SelectMode switches which panel is visible. Static methods post parameter
 * dictionaries to paths under AppConstants.SERVER_PERSONAL_HOST; five of them go through
 * GetRequest, which maps the returned status code to text in the shared static ErrorMsg. Every
 * phone, SMS code and password sent passes through rSA.Encode first.
 */
using SELMELIO.Models;
using SELMELIO.SelvaRa.Common;
using SELMELIO.ZalreMex.Common;
using SELMELIO.SelvaRa.Model;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.Utilities;
using SELMELIO.Utilities.Cryptography;
using lantevan.sdk.utility;
using lantevan.sdk.utility.Paramter;
using lantevan.sdk.sdkContext;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media.Imaging;

namespace miviTo.ViewModel
{
    /// <summary>
    /// Derives from BaseModel for OnPropertyChanged; most setters below store the value and then
    /// raise the change for that one property.
    /// </summary>
    public class PersonalInfoBaseViewModel : BaseModel
    {
        /// <summary>
        /// 找回的手机号
        /// 值传输
        /// </summary>
        public static string ResetPhone { get; set; }
        private string smsCode = string.Empty;

        private string phoneNum = String.Empty;

        private string userName = String.Empty;

        public string UserName
        {
            get { return userName; }
            set
            {
                userName = value;
                this.OnPropertyChanged(() => UserName);
            }
        }

        /// <summary>
        /// Starts empty; HandleSdkMessage replaces it with a new menu list whenever the SDK sends
        /// ClearUserData.
        /// </summary>
        private PersonalMenuModelList personalMenus = new PersonalMenuModelList();

        private bool mSexMan;

        /// <summary>
        /// Setting true writes SexId 2 and SexName "男". Setting false changes neither and does not
        /// touch SexWoman, so nothing here keeps the two flags exclusive; whichever was last set
        /// true decides SexId and SexName.
        /// </summary>
        public bool SexMan
        {
            get { return mSexMan; }
            set
            {
                mSexMan = value;
                if (mSexMan)
                {
                    SexId = 2;
                    SexName = "男";
                }
                this.OnPropertyChanged(() => SexMan);
            }
        }

        private bool mSexWoman;

        /// <summary>
        /// Mirror of SexMan: true writes SexId 1 and SexName "女", while false leaves both of them
        /// and SexMan unchanged.
        /// </summary>
        public bool SexWoman
        {
            get { return mSexWoman; }
            set
            {
                mSexWoman = value;
                if (mSexWoman)
                {
                    SexId = 1;
                    SexName = "女";
                }
                this.OnPropertyChanged(() => SexWoman);
            }
        }

        private int mSexId;

        /// <summary>
        /// Raises no change notification; it is written by SexMan and SexWoman, so after SexWoman =
        /// true it reads 1.
        /// </summary>
        public int SexId
        {
            get { return mSexId; }
            set { mSexId = value; }
        }

        private string mSexName;

        public string SexName
        {
            get { return mSexName; }
            set
            {
                mSexName = value;
                this.OnPropertyChanged(() => SexName);
            }
        }

        /// <summary>
        /// The initializer bypasses the Student setter, so TypeId and TypeName stay null until
        /// Student or Teacher is assigned, even though Student already reads true.
        /// </summary>
        private bool mStudent = true;

        /// <summary>
        /// True stores "A02" and the 教师 label, then clears Student. Student's setter does nothing
        /// extra for false, so the two setters cannot call each other in a loop. Setting false
        /// leaves Student and TypeId as they were.
        /// </summary>
        public bool Teacher
        {
            get { return mTeacher; }
            set
            {
                mTeacher = value;
                if (mTeacher)
                {
                    TypeId = "A02";
                    TypeName = "教师";
                    Student = false;
                }
                this.OnPropertyChanged(() => Teacher);
            }
        }

        private bool mTeacher;

        /// <summary>
        /// True stores "A01" and the 学生 label and clears Teacher; together with the Teacher setter
        /// this keeps at most one of the pair true when both are set through these properties.
        /// </summary>
        public bool Student
        {
            get { return mStudent; }
            set
            {
                mStudent = value;
                if (mStudent)
                {
                    TypeId = "A01";
                    TypeName = "学生";
                    Teacher = false;
                }
                this.OnPropertyChanged(() => Student);
            }
        }

        private string mTypeId;

        /// <summary>
        /// Holds "A01" or "A02" as set above; UpdateUserInfo maps those same two codes to "1" and
        /// "2". Like SexId it raises no change notification.
        /// </summary>
        public string TypeId
        {
            get { return mTypeId; }
            set { mTypeId = value; }
        }

        private string mTypeName;

        public string TypeName
        {
            get { return mTypeName; }
            set
            {
                mTypeName = value;
                this.OnPropertyChanged(() => TypeName);
            }
        }


        private BitmapImage mUploadPhotoLocalUrl;

        /// <summary>
        /// Image for the chosen photo; the separate UploadPhotoRelativeUrl below is a plain
        /// auto-property and raises no notification.
        /// </summary>
        public BitmapImage UploadPhotoLocalUrl
        {
            get { return mUploadPhotoLocalUrl; }
            set
            {
                mUploadPhotoLocalUrl = value;
                this.OnPropertyChanged(() => UploadPhotoLocalUrl);
            }
        }

        public string UploadPhotoRelativeUrl { get; set; }

        private string mSchoolName = "";

        public string SchoolName
        {
            get { return mSchoolName; }
            set
            {
                mSchoolName = value;
                this.OnPropertyChanged(() => SchoolName);
            }
        }


        private MetaList mXKLst;


        /// <summary>
        /// Rebuilt by RefreshOnlyXKsByXD on every SelectedXD change and set by InitComboxData,
        /// which stamps its items Type 1.
        /// </summary>
        public MetaList XKList
        {
            get { return mXKLst; }
            set
            {
                mXKLst = value;
                this.OnPropertyChanged(() => XKList);
            }
        }

        private MetaList mXDList;


        /// <summary>
        /// Filled by InitComboxData from GetConstData(1007, ...), with every item stamped Type 0.
        /// </summary>
        public MetaList XDList
        {
            get { return mXDList; }
            set
            {
                mXDList = value;
                this.OnPropertyChanged(() => XDList);
            }
        }


        /// <summary>
        /// The "-100" id marks the entry that InitComboxData tests for and RefreshOnlyXKsByXD
        /// strips from XKList; Type 1 matches what InitComboxData stamps on XK items.
        /// </summary>
        private MetaModel mSelectXK = new MetaModel { Id = "-100", Type = 1 };


        /// <summary>
        /// Assigning an XD rebuilds XKList through RefreshOnlyXKsByXD before the change is raised.
        /// SelectedXK is not reset, so it can still point at an item missing from the new list. A
        /// null value passes a null id, which yields the unfiltered list.
        /// </summary>
        public MetaModel SelectedXD
        {
            get { return mSelectXD; }
            set
            {
                mSelectXD = value;
                RefreshOnlyXKsByXD(mSelectXD?.Id);
                this.OnPropertyChanged(() => SelectedXD);
            }
        }


        /// <summary>
        /// Type 0 is the value InitComboxData stamps on XD items.
        /// </summary>
        private MetaModel mSelectXD = new MetaModel { Id = "-100", Type = 0 };


        /// <summary>
        /// Plain selection holder; changing it does not touch XDList or XKList.
        /// </summary>
        public MetaModel SelectedXK
        {
            get { return mSelectXK; }
            set
            {
                mSelectXK = value;
                this.OnPropertyChanged(() => SelectedXK);
            }
        }

        public string RealUserName
        {
            get { return realUserName; }
            set
            {
                realUserName = value;
                this.OnPropertyChanged(() => RealUserName);
            }
        }

        private string realUserName = string.Empty;

        private bool mIsEditable = true;

        public bool IsEditable
        {
            get { return mIsEditable; }
            set
            {
                mIsEditable = value;
                this.OnPropertyChanged(() => IsEditable);
            }
        }

        private bool mIsSectionEditable = true;

        public bool IsSectionEditable
        {
            get { return mIsSectionEditable; }
            set
            {
                mIsSectionEditable = value;
                this.OnPropertyChanged(() => IsSectionEditable);
            }
        }

        /// <summary>
        /// Status code GetRequest treats as success; SendSms instead looks for this text anywhere
        /// in the raw response.
        /// </summary>
        private static readonly string SuccessCode = "500110";
        /// <summary>
        /// 修改用户信息路径
        /// </summary>
        private static readonly string UpdateUserInfoUrl = @"app/saas/user/updateUserInfo.json";
        /// <summary>
        /// 修改用户密码路径
        /// </summary>
        private static readonly string UpdatePwdUrl = @"app/saas/user/updatePwd.json";
        /// <summary>
        /// 找回密码路径
        /// </summary>
        private static readonly string FindPwdUrl = @"app/saas/user/findPwd.json";
        /// <summary>
        /// 绑定手机号路径
        /// </summary>
        private static readonly string BindPhoneUrl = @"app/saas/user/bindPhone.json";
        /// <summary>
        /// 解绑手机号路径
        /// </summary>
        private static readonly string UnBindPhoneUrl = @"app/saas/user/unbindPhone.json";

        /// <summary>
        /// 查询手机号是否绑定路径
        /// </summary>
        private static readonly string CheckBindPhoneUrl = @"app/saas/user/queryUserInfo.json";
        /// <summary>
        /// vid获取图形验证码路径
        /// </summary>
        private static readonly string ChannelListUrl = @"app/saas/user/getClient.json";

        /// <summary>
        /// 图形验证码 URL
        /// </summary>
        private static string VERIFYCODE_URL = "app/saas/user/getVerifyCode.json";

        /// <summary>
        /// 发送验证码路径
        /// </summary>
        private static readonly string SmscodeUrl = @"app/saas/user/sendSmsCode.json";
        /// <summary>
        /// 获取图形验证码
        /// </summary>
        /// <param name="vid"></param>
        /// <returns></returns>
        internal static VerifyCodeRoot GetVerifyCode(string vid)
        {
            try
            {
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("v", vid);
                // The "s" field carries DateTime.Now.Ticks, a new value on each call, as every
                // request here does except SendSms and GetChannelListString.
                param.Add("s", DateTime.Now.Ticks.ToString());

                string strResult = HttpHelper.HttpPost(Path.Combine(AppConstants.SERVER_PERSONAL_HOST, VERIFYCODE_URL), param, null, SecurityConst.SecurityKey, true);
                // A null or empty reply, a reply that does not deserialize and any exception all
                // end as null, so callers need only a null check.
                if (string.IsNullOrEmpty(strResult))
                {
                    return null;
                }

                VerifyCodeRoot props = JsonHelper.Instance.JsonsDeserialize<VerifyCodeRoot>(strResult);
                if (props == null)
                    return null;

                return props;
            }
            catch (Exception ex)
            {
                // The failure is logged and swallowed; the caller just sees null.
                SELMELIO.Logs.LogHelper.Instance.Error("获取图形验证码失败：" + ex.Message);
                return null;
            }
        }
        /// <summary>
        /// PEM public key from which the shared rSA is built.
        /// </summary>
        internal static readonly string PUBLICKEY = "-----BEGIN PUBLIC KEY-----\nMIGfMA0GCSqGSIb3DQEBAQUAA4GNADCBiQKBgQDlKNohrEhgCHoEQIqGnN7LQynkB5TyjE4dp+72AhN0zHaSrfSjzkdXFh56LqopMAbHnK9uS6mPXongawAFmgfGzyvRwkm5Da1jagtNhf8BU2516GC7lncu74xUPAHmwFDVh/XNQaTU0hZpl9e4sh/Ux24o3i3ueD4JEszRowqYbQIDAQAB\n-----END PUBLIC KEY-----";
        /// <summary>
        /// One static instance serves every method here that encodes phones, SMS codes, passwords
        /// or the user id.
        /// </summary>
        internal static RSA rSA = new RSA(PUBLICKEY, true);
        internal static string GetChannelListString()
        {
            try
            {
                Dictionary<string, string> param = new Dictionary<string, string>();
                // Posts an empty parameter set and hands back the raw response text without
                // parsing; on an exception it logs and returns an empty string instead.
                string strResult = HttpHelper.HttpPost(Path.Combine(AppConstants.SERVER_PERSONAL_HOST, ChannelListUrl), param, null, SecurityConst.SecurityKey, true);
                return strResult;
            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error("修改用户头像路径失败：" + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// 修改密码
        /// </summary>
        /// <param name="old_pwd"></param>
        /// <param name="new_pwd"></param>
        /// <returns></returns>
        internal static bool UpdatePwd(string old_pwd, string new_pwd)
        {
            try
            {
                Dictionary<string, string> param = new Dictionary<string, string>();
                // Each password is Base64-encoded twice before rSA.Encode: "abc" becomes "YWJj"
                // and then "WVdKag==". FindPwd, by contrast, passes its new password straight to
                // rSA.Encode.
                param.Add("new_pwd", rSA.Encode((PasswordBase64Encode(PasswordBase64Encode(new_pwd)))));
                param.Add("old_pwd", rSA.Encode((PasswordBase64Encode(PasswordBase64Encode(old_pwd)))));
                param.Add("s", DateTime.Now.Ticks.ToString());

                // True only when GetRequest reads status "500110"; a wrong old password comes back
                // as 500206 and leaves "原始密码错误" in ErrorMsg.
                return GetRequest(Path.Combine(AppConstants.SERVER_PERSONAL_HOST, UpdatePwdUrl), param);
            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error("修改密码失败：" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 找回密码
        /// </summary>
        /// <param name="phone"></param>
        /// <param name="smsCode"></param>
        /// <param name="pwd"></param>
        /// <returns></returns>
        internal static bool FindPwd(string phone, string smsCode, string type, string pwd)
        {
            try
            {
                // Cleared first so a phone from an earlier call cannot outlive a failed one;
                // GetRequest refills it only on success with non-null data.
                ResetPhone = "";

                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("phone", rSA.Encode(phone));
                param.Add("smsCode", rSA.Encode(smsCode));
                param.Add("pwd", rSA.Encode(pwd));
                param.Add("s", DateTime.Now.Ticks.ToString());
                // type goes unencoded, unlike the three values above.
                param.Add("type", type);
                // On success GetRequest also puts a masked-phone notice in ErrorMsg, so ErrorMsg
                // is not empty after this returns true.
                return GetRequest(Path.Combine(AppConstants.SERVER_PERSONAL_HOST, FindPwdUrl), param);
            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error("找回密码失败：" + ex.Message);
                return false;
            }
        }


        /// <summary>
        /// 发送验证码
        /// </summary>
        /// <param name="phone"></param>
        internal static bool SendSms(string phone)
        {
            try
            {
                Dictionary<string, string> param = new Dictionary<string, string>();
                // Only the encoded phone is sent; there is no "s" or type field on this request.
                param.Add("phone", rSA.Encode(phone));

                string strResult = HttpHelper.HttpPost(Path.Combine(AppConstants.SERVER_PERSONAL_HOST, SmscodeUrl), param, null, SecurityConst.SecurityKey, true);
                if (string.IsNullOrEmpty(strResult))
                {
                    return  false;
                }
                // Success is a text search for "500110" in the raw reply with no JSON parsing.
                // ErrorMsg is never written here, so it still holds whatever the previous call
                // left.
                return (strResult.IndexOf(SuccessCode) >= 0);

            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error("找回密码失败：" + ex.Message);
                return false;
            }
        }


        /// <summary>
        /// 绑定手机
        /// </summary>
        /// <param name="phone"></param>
        /// <param name="smsCode"></param>
        /// <returns></returns>
        internal static bool BindPhone(string phone, string smsCode, string type)
        {
            try
            {
                Dictionary<string, string> param = new Dictionary<string, string>();
                // Phone and code are encoded; type and the timestamp go as plain text.
                param.Add("phone", rSA.Encode(phone));
                param.Add("smsCode", rSA.Encode(smsCode));
                param.Add("s", DateTime.Now.Ticks.ToString());
                param.Add("type", type);


                // On failure GetRequest picks the ErrorMsg text from the status code, for example
                // 500203 for a phone already in use.
                return GetRequest(Path.Combine(AppConstants.SERVER_PERSONAL_HOST, BindPhoneUrl), param);
            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error("绑定手机失败：" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 检查是否绑定过手机
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        internal static bool CheckBindPhone(string id)
        {
            try
            {
                Dictionary<string, string> param = new Dictionary<string, string>();
                // The user id is encoded here, while UpdateUserInfo sends user_id as plain text.
                param.Add("user_id", rSA.Encode(id));
                param.Add("s", DateTime.Now.Ticks.ToString());

                string strResult = HttpHelper.HttpPost(Path.Combine(AppConstants.SERVER_PERSONAL_HOST, CheckBindPhoneUrl), param, null, SecurityConst.SecurityKey, true);
                if (string.IsNullOrEmpty(strResult))
                {
                    return false;
                }

                // Parsed here rather than through GetRequest, since success for this call is
                // 500211, which GetRequest would not accept.
                PersonalObject props = JsonHelper.Instance.JsonsDeserialize<PersonalObject>(strResult);
                if (props != null && props.statusCode == "500211")
                {
                    return true;
                }
                else if (props != null && props.statusCode == "500210")
                {
                    // 500210 gives false with a message. Any other code also gives false but
                    // leaves ErrorMsg as it was, because this method does not clear it first.
                    ErrorMsg = "该账号尚未绑定手机号，如想找回密码请联系客服。";
                }
                return false;
            }
            catch (Exception ex)
            {
                // Exceptions set a retry message in ErrorMsg as well as being logged.
                ErrorMsg = "检查是否绑定过手机失败，请稍候再试。";
                SELMELIO.Logs.LogHelper.Instance.Error("检查绑定手机失败：" + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// 解绑手机
        /// </summary>
        /// <param name="phone"></param>
        /// <param name="smsCode"></param>
        /// <returns></returns>
        internal static bool UnBindPhone(string phone, string smsCode, string type)
        {
            try
            {
                Dictionary<string, string> param = new Dictionary<string, string>();
                // Same request shape as BindPhone, sent to the unbind path.
                param.Add("phone", rSA.Encode(phone));
                param.Add("smsCode", rSA.Encode(smsCode));
                param.Add("s", DateTime.Now.Ticks.ToString());
                param.Add("type", type);
                return GetRequest(Path.Combine(AppConstants.SERVER_PERSONAL_HOST, UnBindPhoneUrl), param);
            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error("解绑手机失败：" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 更新用户信息
        /// </summary>
        /// <param name="name"></param>
        /// <param name="rkxd"></param>
        /// <param name="school"></param>
        /// <param name="sex"></param>
        /// <param name="userId"></param>
        /// <param name="usertype"></param>
        /// <param name="zxxkc"></param>
        /// <param name="photo"></param>
        /// <returns></returns>
        internal static bool UpdateUserInfo(string name, string rkxd, string school, string sex, string userId, string usertype, string zxxkc, string photo)
        {
            try
            {
                Dictionary<string, string> param = new Dictionary<string, string>();
                // All profile fields go as plain values; none pass through rSA.
                param.Add("rkxd", rkxd);
                param.Add("zxxkc", zxxkc);
                param.Add("name", name);
                param.Add("school", school);
                param.Add("sex", sex);
                param.Add("user_id", userId);
                // "A01" maps to "1", "A02" to "2", and anything else, null included, to an empty
                // string.
                param.Add("user_type", usertype == "A01" ? "1" : (usertype == "A02" ? "2" : ""));
                param.Add("s", DateTime.Now.Ticks.ToString());
                // The photo key is left out entirely when photo is null or empty, rather than sent
                // blank.
                if (!string.IsNullOrEmpty(photo))
                {
                    param.Add("photo", photo);
                }


                return GetRequest(Path.Combine(AppConstants.SERVER_PERSONAL_HOST, UpdateUserInfoUrl), param);
            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error("修改用户信息失败：" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 获取接口请求
        /// </summary>
        /// <param name="requestUrl"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        private static bool GetRequest(string requestUrl, Dictionary<string, string> parameters)
        {
            try
            {
                // Cleared first so each call starts with no message; a status code with no case
                // below returns false with ErrorMsg still empty.
                ErrorMsg = string.Empty;
                string strResult = HttpHelper.HttpPost(requestUrl, parameters, null, SecurityConst.SecurityKey, true);
                if (string.IsNullOrEmpty(strResult))
                {
                    return false;
                }
                PersonalObject props = JsonHelper.Instance.JsonsDeserialize<PersonalObject>(strResult);
                if (props != null && props.statusCode == SuccessCode)
                {
                    // Only the find-password path is recognised, by URL suffix, and its data is
                    // taken as the phone number.
                    if (props.data != null && requestUrl.EndsWith(FindPwdUrl))
                    {
                        ResetPhone = props.data.ToString();
                        // Keeps the first three characters and the four from index 7, so
                        // "13812345678" shows as "138****5678". Data shorter than 11 characters
                        // makes Substring throw, and the catch below turns that into false with
                        // the exception text in ErrorMsg.
                        ErrorMsg = string.Format("验证码已发送至:{0}****{1},请查收", ResetPhone.Substring(0, 3), ResetPhone.Substring(7, 4));
                    }
                    return true;
                }
                // Maps known failure codes to user-facing text; the method returns false whichever
                // case runs.
                switch (props.statusCode)
                {
                    case "500203":
                        ErrorMsg = "手机号已被占用";
                        break;
                    case "500204":
                        ErrorMsg = "验证码错误";
                        break;
                    case "500205":
                        ErrorMsg = "发送验证码失败";
                        break;
                    case "500192":
                        ErrorMsg = "参数无效";
                        break;
                    case "500190":
                        ErrorMsg = "操作失败,服务器异常";
                        break;
                    case "500206":
                        ErrorMsg = "原始密码错误";
                        break;
                    case "500220":
                        ErrorMsg = "密码强度太弱，请重新设置";
                        break;
                    case "500305":
                        ErrorMsg = "请不要频繁获取验证码。请稍候再试";
                        break;
                    case "500306":
                        ErrorMsg = "当日验证码发送已达到最大限制";
                        break;
                }
                return false;
            }
            catch (Exception ex)
            {
                // The exception text itself is placed in ErrorMsg after the fixed prefix.
                ErrorMsg = "提交信息发生错误：" + ex.Message;
                SELMELIO.Logs.LogHelper.Instance.Error("修改用户信息时发生错误：" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Static, so every instance and every static call here shares one message, and the most
        /// recent writer wins. GetRequest and CheckBindPhone write it; SendSms, GetVerifyCode and
        /// GetChannelListString do not.
        /// </summary>
        public static string ErrorMsg { get; set; } = string.Empty;


        private string phoneNumberNew = string.Empty;

        private string phoneNumberNewTip = string.Empty;

        private string phoneNumberTip = string.Empty;

        private string smsCodeTop = string.Empty;

        private string smsCode2 = string.Empty;

        private string smsCodeTip2 = string.Empty;


        private string mResetCode;

        private string mResetCodeAgain;

        private string mResetCodeTip;

        private string mResetCodeSecondTip;


        #region Protected Methods

        /// <summary>
        /// 密码Base64的加密
        /// </summary>
        /// <param name="password">源密码</param>
        /// <returns></returns>
        internal static string PasswordBase64Encode(string password)
        {
            string result = string.Empty;
            // GetBytes runs before the try, so a null password throws ArgumentNullException to the
            // caller; UpdatePwd catches that and returns false.
            byte[] bytes = Encoding.UTF8.GetBytes(password);
            try
            {
                result = Convert.ToBase64String(bytes);
            }
            catch
            {
                // If the Base64 step throws, the raw text is returned unchanged.
                result = password;
            }
            return result;
        }

        #endregion

        #region 根据学段信息添加学科列表
        /// <summary>
        /// 初始化学段和学科下拉数据
        /// </summary>
        /// <param name="strInitXD">初始学段</param>
        /// <param name="strInitXK">初始学科</param>
        internal void InitComboxData(string strInitXD = "", string strInitXK = "")
        {
            try
            {
                // Loads list 1007 and marks every item Type 0, the type the SelectedXD default
                // also carries.
                this.XDList = CommonHandle.GetConstData(1007, "学段");
                foreach (MetaModel item in this.XDList)
                {
                    item.Type = 0;
                }
                // An initial id is used only if it exists in the list, otherwise the first item is
                // taken. Either assignment runs the SelectedXD setter, which already rebuilds
                // XKList.
                if (!string.IsNullOrEmpty(strInitXD) && this.XDList.Any(a => { return a.Id == strInitXD; }))
                {
                    this.SelectedXD = this.XDList.Where(a => { return a.Id == strInitXD; }).FirstOrDefault();
                }
                else
                {
                    // On an empty list this is null, and reading its Id below throws into the
                    // catch, which only logs.
                    this.SelectedXD = this.XDList.FirstOrDefault();
                }

                // For a real XD this rebuilds XKList a second time with the same id. For the
                // "-100" entry XKList is replaced with the raw 1009 list, without the "-100"
                // filtering RefreshOnlyXKsByXD applies.
                if (this.SelectedXD.Id != "-100")
                {
                    this.RefreshOnlyXKsByXD(this.SelectedXD.Id);
                }
                else
                {
                    this.XKList = CommonHandle.GetConstData(1009, "学科");
                }
                // Only the "0" entry GetConstData puts first is removed; a stage's filtered list
                // has none, and its first item is a real subject.
                if (XKList != null && XKList.Count() > 0 && XKList[0].Id == "0")
                {
                    XKList.RemoveAt(0);
                }
                foreach (MetaModel item in XKList)
                {
                    item.Type = 1;
                }
                // Same choice as for XD: the given id if present, else the first item, which is
                // null on an empty list.
                if (!string.IsNullOrEmpty(strInitXK) && this.XKList.Any(a => { return a.Id == strInitXK; }))
                {
                    this.SelectedXK = this.XKList.Where(a => { return a.Id == strInitXK; }).FirstOrDefault();
                }
                else
                {
                    this.SelectedXK = this.XKList.FirstOrDefault();
                }

            }
            catch (Exception ex)
            {
                // Failures are only logged; lists and selections keep whatever was assigned before
                // the exception.
                SELMELIO.Logs.LogHelper.Instance.Error("初始化常量失败，等待完成后刷新：" + ex.Message);
            }
        }

        /// <summary>
        /// 根据学段更新学科列表
        /// </summary>
        /// <param name="xdId">学段类型</param>
        internal void RefreshOnlyXKsByXD(string xdId)
        {
            // The 1009 list is fetched on every call and is the source for both branches below.
            var xkList = CommonHandle.GetConstData(1009, "学科");
            var dicXK = new MetaList(); //筛选后的学科数据
            var constHelper = new ConstDatasHelper();
            // Known XD ids. An empty id, or one not in this dictionary, skips filtering and keeps
            // the whole list.
            var xds = constHelper.GetXDs();

            if (!string.IsNullOrEmpty(xdId) && xds != null && xds.ContainsKey(xdId))
            {
                //请选择放在最前
                var reMeta = xkList.Where(o => o.Id == "-100");
                // Any "-100" entry added here is dropped again by the filter before XKList is
                // filled, so the final list never holds it.
                if (reMeta != null && reMeta.Count() > 0)
                {
                    dicXK.Add(reMeta.First());
                }
                //获取当前学段下的学科
                var xks = constHelper.GetXDCascadeXK(xdId);

                // Keeps the items whose id is a key of the cascade dictionary, in the order of the
                // 1009 list rather than the dictionary.
                if (xks != null && xks.Count > 0)
                {
                    foreach (var item in xkList)
                    {
                        if (xks.ContainsKey(item.Id))
                        {
                            dicXK.Add(item);
                        }
                    }
                }
                //发现：科目类型，是所有学段都可以选择
                var yxkm = xkList.Where(o => o.Id == "91");
                // "91" is appended at the end if the 1009 list has it and the cascade did not
                // already add it; a cascade of {"01","02"} gives 01, 02, 91.
                if (yxkm != null && yxkm.Count() > 0)
                {
                    var xkm = dicXK.FirstOrDefault(m => m.Id == "91");
                    if (xkm == null)//如果学段当中没有科目类型
                    {
                        //添加
                        dicXK.Add(yxkm.First());
                    }
                }
            }
            else
            {
                dicXK = xkList;
            }

            // A new MetaList is assigned before it is filled, and "-100" entries are skipped while
            // copying.
            this.XKList = new MetaList();
            var list = dicXK?.Where(item => item.Id != "-100");
            foreach (var item in list)
            {
                this.XKList.Add(item);
            }

            // With no XD id there is nothing to preselect, so no item is marked Selected.
            if (string.IsNullOrEmpty(xdId))
            {
                return;
            }
            #region 处理个性化数据，选择选项
            // Preselection only runs for a logged-in user whose token carries a non-empty zxxkc
            // value.
            if (CommonParamter.Instance.IsLogin && CommonParamter.Instance.AccToken != null && CommonParamter.Instance.AccToken.userAttribute != null && !string.IsNullOrEmpty(CommonParamter.Instance.AccToken.userAttribute.zxxkc))
            {
                if (string.IsNullOrEmpty(CommonParamter.Instance.AccToken.userAttribute.rkxd))
                {
                    return;
                }
                // Contains here is a substring test on the whole rkxd string, not a lookup in a
                // split list.
                if (!CommonParamter.Instance.AccToken.userAttribute.rkxd.Contains(xdId))
                {
                    return;
                }

                // Splits on '|' and drops empty pieces, so "01||03" gives 01 and 03.
                var zxxkc = CommonParamter.Instance.AccToken.userAttribute.zxxkc.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                if (zxxkc == null || zxxkc.Length == 0)
                {
                    return;
                }
                // Each id marks at most one matching item Selected and moves on. Ids not in XKList
                // are ignored, and nothing here clears Selected on other items.
                foreach (var m in zxxkc)
                {
                    foreach (var item in XKList)
                    {
                        if (item.Id == m)
                        {
                            item.Selected = true;
                            break;
                        }
                    }
                }
            }
            #endregion

        }
        #endregion


        #region 个人信息新控件
        /// <summary>
        /// 选择模式
        /// </summary>
        
        private ModifySelectModelEnum mSelectMode;

        /// <summary>
        /// Each set first recomputes the two styles from SDKContext.Instance.IsJunior. The switch
        /// then sets exactly one of the three Selected flags true and at most one phone-step panel
        /// Visible; a value with no case leaves the flags as they were but still raises the change.
        /// </summary>
        public ModifySelectModelEnum SelectMode
        {
            get { return mSelectMode; }
            set
            {
                mSelectMode = value;
                // Setting JuniorStyle to Visible already collapses DefaultStyle through its own
                // setter, so the DefaultStyle line after it repeats the same value.
                if (SDKContext.Instance.IsJunior)
                {
                    JuniorStyle = Visibility.Visible;
                    DefaultStyle = Visibility.Collapsed;
                }
                else
                {
                    JuniorStyle = Visibility.Collapsed;
                    DefaultStyle = Visibility.Visible;
                }

                switch (mSelectMode)
                {
                    case ModifySelectModelEnum.SelectUserInfo:
                        SelectedUserInfo = true;
                        SelectedModifyPW = false;
                        SelectedModifyPhone = false;

                        SelectedModifyPhone1 = Visibility.Collapsed;
                        SelectedModifyPhone2 = Visibility.Collapsed;
                        SelectedModifyPhone3 = Visibility.Collapsed;
                        break;
                    case ModifySelectModelEnum.SelectModifyPW:
                        SelectedUserInfo = false;
                        SelectedModifyPW = true;
                        SelectedModifyPhone = false;

                        SelectedModifyPhone1 = Visibility.Collapsed;
                        SelectedModifyPhone2 = Visibility.Collapsed;
                        SelectedModifyPhone3 = Visibility.Collapsed;
                        break;
                    // SelectModifyPhone and SelectModifyPhone1 produce the same state: the phone
                    // panel with its first step shown.
                    case ModifySelectModelEnum.SelectModifyPhone:
                        SelectedUserInfo = false;
                        SelectedModifyPW = false;
                        SelectedModifyPhone = true;

                        SelectedModifyPhone1 = Visibility.Visible;
                        SelectedModifyPhone2 = Visibility.Collapsed;
                        SelectedModifyPhone3 = Visibility.Collapsed;
                        break;
                    case ModifySelectModelEnum.SelectModifyPhone1:
                        SelectedUserInfo = false;
                        SelectedModifyPW = false;
                        SelectedModifyPhone = true;

                        SelectedModifyPhone1 = Visibility.Visible;
                        SelectedModifyPhone2 = Visibility.Collapsed;
                        SelectedModifyPhone3 = Visibility.Collapsed;
                        break;
                    case ModifySelectModelEnum.SelectModifyPhone2:
                        SelectedUserInfo = false;
                        SelectedModifyPW = false;
                        SelectedModifyPhone = true;

                        SelectedModifyPhone1 = Visibility.Collapsed;
                        SelectedModifyPhone2 = Visibility.Visible;
                        SelectedModifyPhone3 = Visibility.Collapsed;
                        break;
                    case ModifySelectModelEnum.SelectModifyPhone3:
                        SelectedUserInfo = false;
                        SelectedModifyPW = false;
                        SelectedModifyPhone = true;

                        SelectedModifyPhone1 = Visibility.Collapsed;
                        SelectedModifyPhone2 = Visibility.Collapsed;
                        SelectedModifyPhone3 = Visibility.Visible;
                        break;
                }
                this.OnPropertyChanged(() => SelectMode);
            }
        }

        /// <summary>
        /// 用户信息显示
        /// </summary>
        
        private bool selectedUserInfo = true;

        /// <summary>
        /// Starts true, so the user-info panel is the one flagged before SelectMode is first set.
        /// </summary>
        public bool SelectedUserInfo
        {
            get { return selectedUserInfo; }
            set
            {
                selectedUserInfo = value;
                this.OnPropertyChanged(() => SelectedUserInfo);
            }
        }

        /// <summary>
        /// 密码修改
        /// </summary>
        
        private bool selectedModifyPW = false;

        public bool SelectedModifyPW
        {
            get { return selectedModifyPW; }
            set
            {
                selectedModifyPW = value;
                this.OnPropertyChanged(() => SelectedModifyPW);
            }
        }

        /// <summary>
        /// 手机修改
        /// </summary>
        
        private bool selectedModifyPhone = false;

        public bool SelectedModifyPhone
        {
            get { return selectedModifyPhone; }
            set
            {
                selectedModifyPhone = value;
                this.OnPropertyChanged(() => SelectedModifyPhone);
            }
        }

        /// <summary>
        /// 手机修改1
        /// </summary>
        
        private Visibility selectedModifyPhone1;

        /// <summary>
        /// The field has no initializer, so it starts as default(Visibility), which is Visible,
        /// while steps 2 and 3 start Collapsed.
        /// </summary>
        public Visibility SelectedModifyPhone1
        {
            get { return selectedModifyPhone1; }
            set
            {
                selectedModifyPhone1 = value;
                this.OnPropertyChanged(() => SelectedModifyPhone1);
            }
        }

        /// <summary>
        /// 手机修改2
        /// </summary>
        
        private Visibility selectedModifyPhone2 = Visibility.Collapsed;

        public Visibility SelectedModifyPhone2
        {
            get { return selectedModifyPhone2; }
            set
            {
                selectedModifyPhone2 = value;
                this.OnPropertyChanged(() => SelectedModifyPhone2);
            }
        }

        /// <summary>
        /// 手机修改3
        /// </summary>
        
        private Visibility selectedModifyPhone3 = Visibility.Collapsed;

        public Visibility SelectedModifyPhone3
        {
            get { return selectedModifyPhone3; }
            set
            {
                selectedModifyPhone3 = value;
                this.OnPropertyChanged(() => SelectedModifyPhone3);
            }
        }

        private string userId = string.Empty;

        /// <summary>
        /// 用户id
        /// </summary>
        public string UserId
        {
            // The getter always reloads CommonParamter.Instance.CurrentUserId, so a value given to
            // the setter raises the change but is replaced on the next read.
            get
            {
                userId = CommonParamter.Instance.CurrentUserId;
                return userId;
            }
            set
            {
                userId = value;
                this.OnPropertyChanged(() => UserId);
            }
        }

        private string passwordOld = string.Empty;

        /// <summary>
        /// 密码
        /// </summary>
        public string PasswordOld
        {
            get
            {
                return passwordOld;
            }
            set
            {
                passwordOld = value;
                this.OnPropertyChanged(() => PasswordOld);
            }
        }


        
        private string passwordOldTip = string.Empty;

        /// <summary>
        /// 旧密码错误
        /// </summary>
        public string PasswordOldTip
        {
            get { return passwordOldTip; }
            set
            {
                passwordOldTip = value;
                this.OnPropertyChanged(() => PasswordOldTip);
            }
        }



        
        public string ResetCode
        {
            get { return mResetCode; }
            set
            {
                mResetCode = value;
                // A non-empty code clears ResetCodeTip; clearing the box leaves the tip as it was.
                if (!string.IsNullOrEmpty(value))
                {
                    this.ResetCodeTip = "";
                }
                this.OnPropertyChanged(() => ResetCode);
            }
        }


        
        public string ResetCodeAgain
        {
            get { return mResetCodeAgain; }
            set
            {
                mResetCodeAgain = value;
                // Also clears ResetCodeTip, not ResetCodeSecondTip; no setter here clears the
                // second tip.
                if (!string.IsNullOrEmpty(value))
                {
                    this.ResetCodeTip = "";
                }
                this.OnPropertyChanged(() => ResetCodeAgain);
            }
        }


        
        public string ResetCodeTip
        {
            get { return mResetCodeTip; }
            set
            {
                mResetCodeTip = value;
                this.OnPropertyChanged(() => ResetCodeTip);
            }
        }


        
        public string ResetCodeSecondTip
        {
            get { return mResetCodeSecondTip; }
            set
            {
                mResetCodeSecondTip = value;
                this.OnPropertyChanged(() => ResetCodeSecondTip);
            }
        }



        /// <summary>
        /// 手机封装属性
        /// </summary>
        public string PhoneNumber
        {
            get
            {
                return phoneNum;
            }
            set
            {
                phoneNum = value;
                this.OnPropertyChanged(() => PhoneNumber);
            }
        }

        /// <summary>
        /// 手机封装属性
        /// </summary>
        public string PhoneNumberNew
        {
            get
            {
                return phoneNumberNew;
            }
            set
            {
                phoneNumberNew = value;
                this.OnPropertyChanged(() => PhoneNumberNew);
            }
        }

        /// <summary>
        /// 手机提示信息封装属性
        /// </summary>
        public string PhoneNumberNewTip
        {
            get
            {
                return phoneNumberNewTip;
            }
            set
            {
                phoneNumberNewTip = value;
                this.OnPropertyChanged(() => PhoneNumberNewTip);
            }
        }



        /// <summary>
        /// 验证码 封装属性
        /// </summary>
        public string SmsCode
        {
            get { return smsCode; }
            set
            {
                smsCode = value;
                this.OnPropertyChanged(() => SmsCode);
            }
        }
        /// <summary>
        /// 手机提示信息封装属性
        /// </summary>
        public string PhoneNumberTip
        {
            get
            {
                return phoneNumberTip;
            }
            set
            {
                phoneNumberTip = value;
                this.OnPropertyChanged(() => PhoneNumberTip);
            }
        }

        /// <summary>
        /// 验证码提示信息
        /// </summary>
        public string SmsCodeTip
        {
            // Backed by the smsCodeTop field.
            get { return smsCodeTop; }
            set
            {
                smsCodeTop = value;
                this.OnPropertyChanged(() => SmsCodeTip);
            }
        }

        /// <summary>
        /// 验证码2 封装属性
        /// </summary>
        public string SmsCode2
        {
            get { return smsCode2; }
            set
            {
                smsCode2 = value;
                this.OnPropertyChanged(() => SmsCode2);
            }
        }
        /// <summary>
        /// 验证码2提示信息
        /// </summary>
        public string SmsCodeTip2
        {
            get
            {
                return smsCodeTip2;
            }
            set
            {
                smsCodeTip2 = value;
                this.OnPropertyChanged(() => SmsCodeTip2);
            }
        }


        
        /// <summary>
        /// No initializer, so it starts as default(Visibility), which is Visible, while
        /// mJuniorStyle starts Collapsed.
        /// </summary>
        private Visibility mDefaultStyle;

        public Visibility DefaultStyle
        {
            get { return mDefaultStyle; }
            set
            {
                mDefaultStyle = value;
                // Making one style Visible collapses the other, but making it Collapsed does not
                // show the other, so both can end up Collapsed. The nested call passes Collapsed,
                // which stops the recursion.
                if (mDefaultStyle == Visibility.Visible)
                {
                    JuniorStyle = Visibility.Collapsed;
                }
                this.OnPropertyChanged(() => DefaultStyle);
            }
        }

        
        private Visibility mJuniorStyle = Visibility.Collapsed;

        public Visibility JuniorStyle
        {
            get { return mJuniorStyle; }
            set
            {
                mJuniorStyle = value;
                // Counterpart of the DefaultStyle rule; the nested call passes Collapsed and
                // triggers nothing further.
                if (mJuniorStyle == Visibility.Visible)
                {
                    DefaultStyle = Visibility.Collapsed;
                }
                this.OnPropertyChanged(() => JuniorStyle);
            }
        }

        public PersonalMenuModelList PersonalMenus
        {
            get { return personalMenus; }
            set
            {
                personalMenus = value;
                this.OnPropertyChanged(() => PersonalMenus);
            }
        }
        #endregion



        public PersonalInfoBaseViewModel() : base()
        {
            // Registers HandleSdkMessage on the default MessageBus so SdkMessage commands reach
            // this instance.
            SELMELIO.Utilities.MessageBus.Default.Register<lantevan.sdk.utility.SdkMessage>(this, HandleSdkMessage, false);
        }

        private void HandleSdkMessage(SdkMessage message)
        {
            // Only ClearUserData is handled; every other command is ignored.
            switch (message.Command)
            {
                case lantevan.sdk.utility.SdkCommand.ClearUserData:
                    PersonalMenuModelList models = new PersonalMenuModelList();
                    models.Add(new PersonalMenu { Icon = "\uE62C", Content = "个人信息", IsEditable = true });
                    // The "demonstrate" client gets only the 个人信息 entry; every other client also
                    // gets the password and phone entries, three items in all.
                    if (CommonParamter.Instance.ClientId != "demonstrate")
                    {
                        models.Add(new PersonalMenu { Icon = "\uE733", Content = "修改密码", IsEditable = true });
                        models.Add(new PersonalMenu { Icon = "\uE65C", Content = "修改手机号", IsEditable = true });
                    }
                    // The whole list is replaced, so the PersonalMenus change notification fires.
                    PersonalMenus = models;
                    break;
            }
        }
    }
}
