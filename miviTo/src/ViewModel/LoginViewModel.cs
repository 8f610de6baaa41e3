/*
 * Backs a WPF login screen. Bindable properties hold credentials, phone and verification-code
 * inputs and their error tips, and SelectMode switches which of four panels is visible. Two login
 * methods post form fields to the personal host and map the JSON reply into a DemoResultModel:
 * LoginByPhone returns it on the calling thread, and GetUserInfoAsync runs a worker task that
 * reports through LoginEventHandler on the UI dispatcher. GetChannelList loads the channel list,
 * picks the matching entry and copies its settings into ConfigHelper and AppConstants through
 * RefreshConfig. CommonParamter.Instance.ClientId is shared: phone login writes it, password login
 * sends it, and a repeat GetChannelList selects by it.
 */
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Common;
using SELMELIO.ZalreMex.Common;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.Utilities;
using Newtonsoft.Json;
using lantevan.sdk.utility;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Threading.Tasks;
using System.Windows;

namespace miviTo.ViewModel
{
    /// <summary>
    /// Inherits change notification from BaseModel, and most setters store the value first and then
    /// call OnPropertyChanged so bindings read the new value.
    /// </summary>
    public class LoginViewModel : BaseModel
    {
        /// <summary>
        /// Display name used as the initial SelectChannelName, and restored by SetDefaultData when
        /// no channel matches or the list cannot be loaded.
        /// </summary>
        internal static readonly string CHANNEL_NAME = "默认公共账号";
        private LoginSelectModelEnum mSelectMode;
        /// <summary>
        /// Left at default(Visibility), which is Visible, so the login panel shows before
        /// SelectMode is first set; the bind and find panels start Collapsed.
        /// </summary>
        private Visibility loginVisibility;
        private Visibility bindVisibility = Visibility.Collapsed;
        private Visibility findVisibility = Visibility.Collapsed;
        private ObservableCollection<ChannelModel> mChannelModels = new ObservableCollection<ChannelModel>();
        private string mSelectChannelName = CHANNEL_NAME;

        /// <summary>
        /// Public delegate field rather than an event, so subscribers can also overwrite it.
        /// GetUserInfoAsync invokes it on the UI thread with a null sender, and with null event
        /// args when the request throws, so handlers must check for null.
        /// </summary>
        public System.EventHandler<LoginResultModelEvent> LoginEventHandler;
        private string mGetBackId;
        private string mGetBackIdTip;
        private string mTestCode;
        private string mTestCodeTip;

        private string mCurValidCode;

        private UserModel mUserInfo;

        private bool mAutoLogin;

        private string mUserId = string.Empty;

        private string mUserIdTips;
        private string mPassword;
        private string mPasswordTips;

        private string mUserName;

        private string mPhoneNumber;
        private string mPhoneNumberTipTip;

        private string mCode;
        private string mCodeTip;
        /// <summary>
        /// Backs FindButtonVisibility; like visitorVisibility it starts as Visible until
        /// RefreshConfig applies the channel's IsEdit and IsShowVisitor flags.
        /// </summary>
        private Visibility findButtonVisibilitySecond;
        private Visibility visitorVisibility;

        /// <summary>
        /// Phone login inputs and tips start as empty strings rather than null.
        /// </summary>
        private string mLoginPhoneNum = string.Empty;
        private string mLoginPhoneNumTips = string.Empty;
        private string mPhoneCode = string.Empty;
        private bool mIsGetPhoneCodeEnable = true;
        private string mPhoneCodeTips = string.Empty;

        private string mSendMessageTip;
        private Visibility findVisibilitySecond = Visibility.Collapsed;

        private string mResetCode;
        private string mResetCodeAgain;
        private string mResetCodeTip;
        private string mResetCodeSecondTip;

        public string ResetPhone { get; set; }

        private string mVerificationCode;
        private string mVerificationCodeTip;

        private string mLocalImageCode;
        private string mLocalImageCodeTip;

        /// <summary>
        /// Set to true only after a channel list has been parsed and every entry added; every
        /// failure path leaves it false, so the next GetChannelList fetches again.
        /// </summary>
        private bool isLoadChannelData;

        private string mLocalImageValidCode = string.Empty;

        public LoginViewModel()
        {
        }

        /// <summary>
        /// Bound list of channels. GetChannelList fills it through the UI dispatcher, and replacing
        /// the whole collection raises a change notification.
        /// </summary>
        public ObservableCollection<ChannelModel> ChannelModels
        {
            get
            {
                return mChannelModels;
            }
            set
            {
                mChannelModels = value;
                OnPropertyChanged(() => ChannelModels);
            }
        }

        /// <summary>
        /// Name shown for the chosen channel. GetChannelList may set it from a worker thread on
        /// first load, and SetDefaultData resets it to CHANNEL_NAME.
        /// </summary>
        public string SelectChannelName
        {
            get
            {
                return mSelectChannelName;
            }
            set
            {
                mSelectChannelName = value;
                OnPropertyChanged(() => this.SelectChannelName);
            }
        }

        public string GetBackId
        {
            get
            {
                return mGetBackId;
            }
            set
            {
                mGetBackId = value;
                // A non-empty id clears the validation tip; null or empty leaves any existing tip
                // in place.
                if (!string.IsNullOrEmpty(value))
                {
                    GetBackIdTip = "";
                }
                OnPropertyChanged(() => this.GetBackId);
            }
        }

        public string GetBackIdTip
        {
            get
            {
                return mGetBackIdTip;
            }
            set
            {
                mGetBackIdTip = value;
                OnPropertyChanged(() => this.GetBackIdTip);
            }
        }

        public string TestCode
        {
            get
            {
                return mTestCode;
            }
            set
            {
                mTestCode = value;
                OnPropertyChanged(() => this.TestCode);
                // Unlike the other inputs, any assignment, even an empty one, clears TestCodeTip,
                // and it does so after the TestCode notification has been raised.
                TestCodeTip = string.Empty;
            }
        }

        public string TestCodeTip
        {
            get
            {
                return mTestCodeTip;
            }
            set
            {
                mTestCodeTip = value;
                OnPropertyChanged(() => this.TestCodeTip);
            }
        }

        public string CurValidCode
        {
            get
            {
                return mCurValidCode;
            }
            set
            {
                mCurValidCode = value;
                OnPropertyChanged("CurValidCode");
            }
        }

        public UserModel UserInfo
        {
            get
            {
                return mUserInfo;
            }
            set
            {
                mUserInfo = value;
            }
        }

        public bool AutoLogin
        {
            get
            {
                return mAutoLogin;
            }
            set
            {
                mAutoLogin = value;
                OnPropertyChanged(() => this.AutoLogin);
            }
        }

        public string UserId
        {
            get
            {
                return mUserId;
            }
            set
            {
                mUserId = value;
                // Only a non-empty value clears UserIdTips; assigning null or empty keeps the old
                // error message, which is why ResetData clears the tips itself.
                if (!string.IsNullOrEmpty(value))
                {
                    UserIdTips = "";
                }
                OnPropertyChanged(() => this.UserId);
            }
        }

        public string LoginPhoneNum
        {
            get
            {
                return mLoginPhoneNum;
            }
            set
            {
                mLoginPhoneNum = value;
            }
        }

        public string UserIdTips
        {
            get
            {
                return mUserIdTips;
            }
            set
            {
                mUserIdTips = value;
                OnPropertyChanged(() => this.UserIdTips);
            }
        }

        public string LoginPhoneNumTips
        {
            get
            {
                return mLoginPhoneNumTips;
            }
            set
            {
                mLoginPhoneNumTips = value;
                OnPropertyChanged("LoginPhoneNumTips");
            }
        }

        public string PhoneCode
        {
            get
            {
                return mPhoneCode;
            }
            set
            {
                mPhoneCode = value;
                OnPropertyChanged("PhoneCode");
            }
        }

        public bool IsGetPhoneCodeEnable
        {
            get
            {
                return mIsGetPhoneCodeEnable;
            }
            set
            {
                mIsGetPhoneCodeEnable = value;
                OnPropertyChanged("IsGetPhoneCodeEnable");
            }
        }

        public string PhoneCodeTips
        {
            get
            {
                return mPhoneCodeTips;
            }
            set
            {
                mPhoneCodeTips = value;
                OnPropertyChanged("PhoneCodeTips");
            }
        }

        public string Password
        {
            get
            {
                return mPassword;
            }
            set
            {
                mPassword = value;
                // Same rule as UserId: only a non-empty password clears PasswordTips.
                if (!string.IsNullOrEmpty(value))
                {
                    PasswordTips = "";
                }
                OnPropertyChanged(() => this.Password);
            }
        }

        public string PasswordTips
        {
            get
            {
                return mPasswordTips;
            }
            set
            {
                mPasswordTips = value;
                OnPropertyChanged(() => this.PasswordTips);
            }
        }

        public string UserName
        {
            get
            {
                return mUserName;
            }
            set
            {
                mUserName = value;
                OnPropertyChanged(() => this.UserName);
            }
        }

        /// <summary>
        /// A non-empty number clears PhoneNumberTip, which is stored in mPhoneNumberTipTip.
        /// </summary>
        public string PhoneNumber
        {
            get
            {
                return mPhoneNumber;
            }
            set
            {
                mPhoneNumber = value;
                if (!string.IsNullOrEmpty(value))
                {
                    PhoneNumberTip = "";
                }
                OnPropertyChanged(() => this.PhoneNumber);
            }
        }

        public string PhoneNumberTip
        {
            get
            {
                return mPhoneNumberTipTip;
            }
            set
            {
                mPhoneNumberTipTip = value;
                OnPropertyChanged(() => this.PhoneNumberTip);
            }
        }

        public string Code
        {
            get
            {
                return mCode;
            }
            set
            {
                mCode = value;
                if (!string.IsNullOrEmpty(value))
                {
                    CodeTip = "";
                }
                OnPropertyChanged(() => this.Code);
            }
        }

        public string CodeTip
        {
            get
            {
                return mCodeTip;
            }
            set
            {
                mCodeTip = value;
                OnPropertyChanged(() => this.CodeTip);
            }
        }

        public LoginSelectModelEnum SelectMode
        {
            get
            {
                return mSelectMode;
            }
            set
            {
                mSelectMode = value;
                // Makes exactly one of the four panels Visible and collapses the rest; for
                // example, SelectFindPasswordSecond shows only FindSecondVisibility. A value
                // outside these four cases leaves all visibilities unchanged, but the mode is
                // still stored and notified.
                switch (mSelectMode)
                {
                    case LoginSelectModelEnum.SelectLogin:
                        LoginVisibility = Visibility.Visible;
                        FindVisibility = Visibility.Collapsed;
                        BindVisibility = Visibility.Collapsed;
                        FindSecondVisibility = Visibility.Collapsed;
                        break;
                    case LoginSelectModelEnum.SelectBindPhone:
                        LoginVisibility = Visibility.Collapsed;
                        FindVisibility = Visibility.Collapsed;
                        BindVisibility = Visibility.Visible;
                        FindSecondVisibility = Visibility.Collapsed;
                        break;
                    case LoginSelectModelEnum.SelectFindPassword:
                        LoginVisibility = Visibility.Collapsed;
                        FindVisibility = Visibility.Visible;
                        BindVisibility = Visibility.Collapsed;
                        FindSecondVisibility = Visibility.Collapsed;
                        break;
                    case LoginSelectModelEnum.SelectFindPasswordSecond:
                        LoginVisibility = Visibility.Collapsed;
                        FindVisibility = Visibility.Collapsed;
                        BindVisibility = Visibility.Collapsed;
                        FindSecondVisibility = Visibility.Visible;
                        break;
                }
                OnPropertyChanged(() => this.SelectMode);
            }
        }

        public Visibility LoginVisibility
        {
            get
            {
                return loginVisibility;
            }
            set
            {
                loginVisibility = value;
                OnPropertyChanged(() => this.LoginVisibility);
            }
        }

        public Visibility BindVisibility
        {
            get
            {
                return bindVisibility;
            }
            set
            {
                bindVisibility = value;
                OnPropertyChanged(() => this.BindVisibility);
            }
        }

        public Visibility FindVisibility
        {
            get
            {
                return findVisibility;
            }
            set
            {
                findVisibility = value;
                OnPropertyChanged(() => this.FindVisibility);
            }
        }

        public Visibility FindSecondVisibility
        {
            get
            {
                return findVisibilitySecond;
            }
            set
            {
                findVisibilitySecond = value;
                OnPropertyChanged(() => this.FindSecondVisibility);
            }
        }


        /// <summary>
        /// Visible only when the selected channel allows editing; RefreshConfig sets it from
        /// IsEdit.
        /// </summary>
        public Visibility FindButtonVisibility
        {
            get
            {
                return findButtonVisibilitySecond;
            }
            set
            {
                findButtonVisibilitySecond = value;
                OnPropertyChanged(() => this.FindButtonVisibility);
            }
        }

        /// <summary>
        /// Visible only when the selected channel's IsShowVisitor flag is "1"; RefreshConfig sets
        /// it.
        /// </summary>
        public Visibility VisitorVisibility
        {
            get
            {
                return visitorVisibility;
            }
            set
            {
                visitorVisibility = value;
                OnPropertyChanged(() => this.VisitorVisibility);
            }
        }

        public string SendMessageTip
        {
            get
            {
                return mSendMessageTip;
            }
            set
            {
                mSendMessageTip = value;
                OnPropertyChanged(() => this.SendMessageTip);
            }
        }

        public string ResetCode
        {
            get
            {
                return mResetCode;
            }
            set
            {
                mResetCode = value;
                // ResetCode and ResetCodeAgain both clear the shared ResetCodeTip when given a
                // non-empty value; neither setter touches ResetCodeSecondTip.
                if (!string.IsNullOrEmpty(value))
                {
                    ResetCodeTip = "";
                }
                OnPropertyChanged(() => this.ResetCode);
            }
        }

        public string ResetCodeAgain
        {
            get
            {
                return mResetCodeAgain;
            }
            set
            {
                mResetCodeAgain = value;
                if (!string.IsNullOrEmpty(value))
                {
                    ResetCodeTip = "";
                }
                OnPropertyChanged(() => this.ResetCodeAgain);
            }
        }

        public string ResetCodeTip
        {
            get
            {
                return mResetCodeTip;
            }
            set
            {
                mResetCodeTip = value;
                OnPropertyChanged(() => this.ResetCodeTip);
            }
        }

        public string ResetCodeSecondTip
        {
            get
            {
                return mResetCodeSecondTip;
            }
            set
            {
                mResetCodeSecondTip = value;
                OnPropertyChanged(() => this.ResetCodeSecondTip);
            }
        }
        public string VerificationCode
        {
            get
            {
                return mVerificationCode;
            }
            set
            {
                mVerificationCode = value;
                // Same pattern: a non-empty code clears VerificationCodeTip, and null or empty
                // keeps it.
                if (!string.IsNullOrEmpty(value))
                {
                    VerificationCodeTip = "";
                }
                OnPropertyChanged(() => this.VerificationCode);
            }
        }

        public string VerificationCodeTip
        {
            get
            {
                return mVerificationCodeTip;
            }
            set
            {
                mVerificationCodeTip = value;
                OnPropertyChanged(() => this.VerificationCodeTip);
            }
        }

        public string LocalImageCode
        {
            get
            {
                return mLocalImageCode;
            }
            set
            {
                mLocalImageCode = value;
                OnPropertyChanged(() => this.LocalImageCode);
            }
        }

        public string LocalImageCodeTip
        {
            get
            {
                return mLocalImageCodeTip;
            }
            set
            {
                mLocalImageCodeTip = value;
                OnPropertyChanged(() => this.LocalImageCodeTip);
            }
        }

        public string LocalImageValidCode
        {
            get
            {
                return mLocalImageValidCode;
            }
            set
            {
                mLocalImageValidCode = value;
                OnPropertyChanged(() => this.LocalImageValidCode);
            }
        }

        /// <summary>
        /// Posts a phone number and SMS code to loginOrRegister.json on the calling thread, with no
        /// task or dispatcher. It returns the mapped result, or null if anything throws. A non-null
        /// result can still carry a failing State with default LoginData when dataMap is absent.
        /// </summary>
        internal DemoResultModel LoginByPhone(string phoneNum, string smsCode, string vcode, string codeid)
        {
            try
            {
                Dictionary<string, string> dicData = new Dictionary<string, string>();
                // phone, smsCode and verifyCode go through rSA.Encode; v carries codeid unchanged,
                // and s carries DateTime.Now.Ticks as a decimal string.
                dicData["phone"] = PersonalInfoBaseViewModel.rSA.Encode(phoneNum);
                dicData["smsCode"] = PersonalInfoBaseViewModel.rSA.Encode(smsCode);
                dicData["verifyCode"] = PersonalInfoBaseViewModel.rSA.Encode(vcode);
                dicData["v"] = codeid;
                dicData["s"] = DateTime.Now.Ticks.ToString();

                string html = SELMELIO.SelvaRa.Common.HttpHelper.HttpPost(AppConstants.SERVER_PERSONAL_HOST + "app/saas/user/loginOrRegister.json", dicData, 10000, lantevan.sdk.utility.Paramter.SecurityConst.SecurityKey, true);

                // A body that deserializes to null makes the next line throw a
                // NullReferenceException, which the catch turns into a null return.
                GetCodeResultV2020 result = JsonConvert.DeserializeObject<GetCodeResultV2020>(html);
                // Result is rebuilt from the reply's msg and statusCode, so both login paths hand
                // callers the same DemoResultModel shape.
                result.Result = new DemoResultModel();
                result.Result.LoginData = new DemoLoginModel();
                result.Result.Message = result.msg;
                result.Result.State = result.statusCode;

                if (result.dataMap != null)
                {
                    // Maps dataMap onto LoginData: authorize_code to Code, s_create_time to
                    // Ticket, and user_id and user_bean to UserId and User.
                    result.Result.LoginData.Code = result.dataMap.authorize_code;
                    result.Result.LoginData.Ticket = result.dataMap.s_create_time;
                    result.Result.LoginData.UserId = result.dataMap.user_id;
                    result.Result.LoginData.User = result.dataMap.user_bean;

                    // Storing the returned client_id lets a later GetUserInfoAsync send it and a
                    // repeat GetChannelList select the matching channel.
                    CommonParamter.Instance.ClientId = result.dataMap.client_id;
                }

              
                return result.Result;
            }
            catch(Exception ex)
            {
                // Any failure, whether network, parse or mapping, is logged with the full
                // exception text and ends in the null return below.
                LogHelper.Instance.Error("登录失败：" + ex.ToString());
            }
            return null;
        }
        /// <summary>
        /// Password login. It returns at once and reports through LoginEventHandler when the worker
        /// task finishes. CommonParamter.Instance.ClientId is read when the task runs, so it must
        /// already be set by then.
        /// </summary>
        internal void GetUserInfoAsync(string userid, string pw,string vcode,string codeid)
        {
            Task.Factory.StartNew(() =>
            {
                try
                {
                    Dictionary<string, string> dicData = new Dictionary<string, string>();
                    dicData["client_id"] = CommonParamter.Instance.ClientId;
                    dicData["username"] = PersonalInfoBaseViewModel.rSA.Encode(userid);
                    // The password is Base64-encoded twice before rSA.Encode; for example, "ab"
                    // becomes "YWI=" and then "WVdJPQ==".
                    dicData["password"] = PersonalInfoBaseViewModel.rSA.Encode(PasswordBase64Encode(PasswordBase64Encode(pw)));
                    dicData["verifyCode"] = PersonalInfoBaseViewModel.rSA.Encode(vcode);
                    dicData["v"] = codeid;
                    dicData["s"] = DateTime.Now.Ticks.ToString();

                    string html = SELMELIO.SelvaRa.Common.HttpHelper.HttpPost(AppConstants.SERVER_PERSONAL_HOST + "app/saas/user/login.json", dicData, 10000, lantevan.sdk.utility.Paramter.SecurityConst.SecurityKey, true);

                    GetCodeResultV2020 result = JsonConvert.DeserializeObject<GetCodeResultV2020>(html);
                    result.Result = new DemoResultModel();
                    result.Result.LoginData = new DemoLoginModel();
                    result.Result.Message = result.msg;
                    result.Result.State = result.statusCode;

                    if (result.dataMap != null)
                    {
                        result.Result.LoginData.Code = result.dataMap.authorize_code;
                        // LoginData keeps the plain pw, not the encoded form, and only when
                        // dataMap is present.
                        result.Result.LoginData.Password = pw;
                        result.Result.LoginData.Ticket = result.dataMap.s_create_time;
                        result.Result.LoginData.UserId = result.dataMap.user_id;
                        result.Result.LoginData.User = result.dataMap.user_bean;
                    }
                    // BeginInvoke queues the callback on the UI thread without blocking the
                    // worker, so handlers can update bound state directly.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        LoginEventHandler?.Invoke(null, new LoginResultModelEvent(result.Result));
                    }));
                }
                catch (Exception ex)
                {
                    LogHelper.Instance.Error("登录失败：" + ex.ToString());
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Failure is signalled only by null args; the exception detail goes to the
                        // log, not to the handler.
                        LoginEventHandler?.Invoke(null, null);
                    }));
                }
            });

        }

        /// <summary>
        /// Works in two modes. After a successful load, it only reselects the channel whose
        /// ClientId equals CommonParamter.Instance.ClientId, synchronously on the UI thread.
        /// Otherwise it clears the list and fetches it on a worker task, where the first load
        /// matches on AppConstants.CLIENT_ID instead.
        /// </summary>
        internal void GetChannelList()
        {
            if (isLoadChannelData)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // The break stops at the first channel with a matching client id; if none
                    // matches, nothing changes.
                    foreach (ChannelModel channel in ChannelModels)
                    {
                        if (channel.ClientId == CommonParamter.Instance.ClientId)
                        {
                            SelectChannelName = channel.ChannelName;
                            channel.Selected = true;
                            RefreshConfig(channel);
                            break;
                        }
                    }
                }));
                return;
            }
            // Clear runs on the calling thread, whereas every later addition is marshalled through
            // Dispatcher.Invoke. Because isLoadChannelData is still false after a failed load,
            // this also removes the default entry that SetDefaultData added.
            ChannelModels.Clear();
            Task.Factory.StartNew(() =>
            {
                string content = string.Empty;
                try
                {
                    content = PersonalInfoBaseViewModel.GetChannelListString();
                    // An empty response, a null root or an empty ChannelList all fall back to
                    // SetDefaultData and leave isLoadChannelData false.
                    if (string.IsNullOrEmpty(content))
                    {
                        LogHelper.Instance.Error("请求渠道列表失败，请稍候重试。");
                        SetDefaultData();
                        return;
                    }
                    var root = JsonHelper.Instance.JsonsDeserialize<RootChannel>(content);
                    if (root == null || root.ChannelList == null || root.ChannelList.Count == 0)
                    {
                        SetDefaultData();
                        return;
                    }

                    bool isExist = false;
                    foreach (var c in root.ChannelList)
                    {
                        // Each entry matching AppConstants.CLIENT_ID is marked selected and
                        // applied through RefreshConfig; if several match, the last one's settings
                        // win. Invoke blocks until the UI thread has run RefreshConfig, so the
                        // settings are applied before that entry is added.
                        if (c.ClientId == AppConstants.CLIENT_ID)
                        {
                            SelectChannelName = c.ChannelName;
                            c.Selected = true;
                            isExist = true;

                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                RefreshConfig(c);
                            }));

                        }
                        // Every entry is added, whether or not it matches, with one blocking
                        // Invoke per channel.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            ChannelModels.Add(c);
                        }));
                    }
                    isLoadChannelData = true;
                    // When no entry matches, SetDefaultData appends a channel built from the
                    // current AppConstants values to the list just loaded.
                    if (!isExist)
                    {
                        SetDefaultData();
                    }
                }
                catch (Exception ex)
                {
                    // An exception partway through the loop leaves the entries already added in
                    // place; SetDefaultData then appends the default one.
                    LogHelper.Instance.Error("请求渠道列表失败，请稍候重试。" + ex.ToString());
                    SetDefaultData();
                }
            });
        }

        /// <summary>
        /// Copies a channel's settings into ConfigHelper keys and the static AppConstants, then
        /// shows or hides the visitor and find buttons. A flag counts as true only for the exact
        /// string "1"; null, "0" or any other value gives false. For example, IsShowVisitor "1"
        /// makes VisitorVisibility Visible, and "0" collapses it.
        /// </summary>
        private void RefreshConfig(ChannelModel c)
        {
            try
            {
                ConfigHelper.UpdateKeyValue("AuthoriseType", c.AuthoriseType, false);
                ConfigHelper.UpdateKeyValue("AppKey", c.ClientId, false);
                ConfigHelper.UpdateKeyValue("ChannelName", c.ChannelName, false);
                ConfigHelper.UpdateKeyValue("IsEditable", c.IsEdit == "1" ? "true" : "false", false);
                ConfigHelper.UpdateKeyValue("IsShowVisitor", c.IsShowVisitor == "1" ? "true" : "false", false);
            }
            catch { }
            AppConstants.CLIENT_ID = c.ClientId;
            AppConstants.ChannelName = c.ChannelName;
            AppConstants.IsEditable = c.IsEdit == "1";
            AppConstants.IsShowVisitor = c.IsShowVisitor == "1";
            // IsSectionAuthorise is derived from AuthoriseType being "1", and the raw
            // AuthoriseType string is kept alongside it.
            AppConstants.IsSectionAuthorise = c.AuthoriseType == "1";
            AppConstants.AuthoriseType = c.AuthoriseType;
            VisitorVisibility = AppConstants.IsShowVisitor ? Visibility.Visible : Visibility.Collapsed;
            FindButtonVisibility = AppConstants.IsEditable ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Adds a selected channel rebuilt from the current AppConstants values, converting
        /// booleans back to "1" or "0", so a failed or unmatched load still leaves an entry. The
        /// displayed name is set to CHANNEL_NAME, not to AppConstants.ChannelName.
        /// </summary>
        private void SetDefaultData()
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                ChannelModels.Add(new ChannelModel
                {
                    ChannelName = AppConstants.ChannelName,
                    IsEdit = AppConstants.IsEditable ? "1" : "0",
                    IsShowVisitor = AppConstants.IsShowVisitor ? "1" : "0",
                    ClientId = AppConstants.CLIENT_ID,
                    Selected = true,
                    AuthoriseType = AppConstants.AuthoriseType
                });
            }));

            SelectChannelName = CHANNEL_NAME;
        }

        /// <summary>
        /// Values are cleared before tips because the UserId and Password setters only clear tips
        /// for non-empty input; nulling the values alone would leave old tips showing.
        /// </summary>
        public void ResetData()
        {
            UserId = null;
            Password = null;
            UserIdTips = null;
            PasswordTips = null;
        }
        /// <summary>
        /// Returns only the host part of an absolute URI string, dropping scheme, port and path. A
        /// relative or malformed string throws UriFormatException.
        /// </summary>
        private string GetIpFromString(string strings)
        {
            return new Uri(strings).Host;
        }
        /// <summary>
        /// Converts the UTF-8 bytes of the password to Base64; for example, "ab" (bytes 0x61 0x62)
        /// gives "YWI=". If the conversion throws, the input is returned unchanged.
        /// </summary>
        internal string PasswordBase64Encode(string password)
        {
            string pw = string.Empty;
            byte[] bpwd = Encoding.UTF8.GetBytes(password);
            try
            {
                pw = Convert.ToBase64String(bpwd);
            }
            catch {
                pw = password;
            }
            return pw;
        }
    }
}
