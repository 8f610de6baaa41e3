/*
 * Backs a WPF login screen with bindable state for four panels (login, bind, find and a second
 * find step), a channel list and two server calls. Setting SelectMode shows one panel per matched
 * mode by switching four Visibility properties, and most input setters clear their matching error
 * tip once they receive a non-empty value. GetUserInfoAsync posts credentials on a worker thread
 * and reports back through LoginEventHandler on the dispatcher thread. GetChannelList fetches
 * channels once and caches them in ChannelModels. Through RefreshConfig it copies the chosen
 * channel's flags into config keys and AppConstants, and those flags then set the visitor and
 * find-button visibilities. The remaining types are JSON shapes for the login reply and the
 * channel list.
 */
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Common;
using SELMELIO.SelvaRa.Model;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.SelvaRa.ViewModel;
using SELMELIO.Utilities;
using miviTo.Config;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Text;
using System.Threading.Tasks;
using System.Windows;

namespace miviTo.ViewModel
{
    /// <summary>
    /// Every property setter raises OnPropertyChanged from BaseModel, except the plain
    /// auto-properties and UserInfo, so bindings refresh only for the former.
    /// </summary>
    public class LoginViewModel : BaseModel
    {
        #region LoginViewModel

        /// <summary>
        /// Backing field for SelectMode; write it only through the property, since the property
        /// setter is what updates the four panel visibilities.
        /// </summary>
        private LoginSelectModelEnum mSelectMode;

        /// <summary>
        /// Starts as default(Visibility), which is Visible, so the login panel shows before
        /// SelectMode is ever set, while the bind and find panels start Collapsed.
        /// </summary>
        private Visibility loginVisibility;
        private Visibility bindVisibility = Visibility.Collapsed;
        private Visibility findVisibility = Visibility.Collapsed;

        /// <summary>
        /// 登录个人账号返回登录模型
        /// </summary>
        public EventHandler<LoginResultModelEvent> LoginEventHandler;

        private string mGetBackId;

        private string mGetBackIdTip;

        private string mTestCode;

        private string mTestCodeTip;


        /// <summary>
        /// Filled by GetChannelList or SetDefaultData, and every addition goes through the
        /// dispatcher.
        /// </summary>
        private ObservableCollection<ChannelModel> mChannelModels = new ObservableCollection<ChannelModel>();

        /// <summary>
        /// Starts as the static CHANNEL_NAME; static initializers run before instance field
        /// initializers, so the value is already set here.
        /// </summary>
        private string mSelectChannelName = CHANNEL_NAME;

        private UserModel mUserInfo;

        private bool mAutoLogin;

        private string mUserIdTips;

        private string mPassword;


        private string mPasswordTips;

        private string mUserName;

        private string mPhoneNumber;

        private string mPhoneNumberTipTip;

        private string mCode;

        private string mCodeTip;

        /// <summary>
        /// Backs FindButtonVisibility despite its name; RefreshConfig sets it from
        /// AppConstants.IsEditable.
        /// </summary>
        private Visibility findButtonVisibilitySecond;

        /// <summary>
        /// Starts Visible, the default, until RefreshConfig sets it from
        /// AppConstants.IsShowVisitor.
        /// </summary>
        private Visibility visitorVisibility;

        private string mSendMessageTip;

        private string mResetCode;

        private string mResetCodeAgain;

        private string mResetCodeTip;

        private string mResetCodeSecondTip;

        private string mVerificationCode;

        private string mVerificationCodeTip;

        private string mLocalImageCode;

        private string mLocalImageCodeTip;

        /// <summary>
        /// Set true only after a fetched list with at least one entry has been added; the failure
        /// paths leave it false, so the next GetChannelList call fetches again instead of using the
        /// cache.
        /// </summary>
        private bool isLoadChannelData;
        private Visibility findVisibilitySecond=Visibility.Collapsed;

        public ObservableCollection<ChannelModel> ChannelModels
        {
            get => mChannelModels;
            set
            {
                mChannelModels = value;
                OnPropertyChanged(() => ChannelModels);
            }
        }

        /// <summary>
        /// 当前选择渠道
        /// </summary>
        public string SelectChannelName
        {
            get { return mSelectChannelName; }
            set
            {
                mSelectChannelName = value;
                OnPropertyChanged(() => SelectChannelName);
                
            }
        }

        public string GetBackId
        {
            get { return mGetBackId; }
            set
            {
                mGetBackId = value;
                if (!string.IsNullOrEmpty(value))
                {
                    // Clears the tip only on a non-empty value; assigning null or "" keeps any
                    // shown error, which is why ResetData clears tips separately.
                    GetBackIdTip = "";
                }
                OnPropertyChanged(() => GetBackId);
            }
        }

        public string GetBackIdTip
        {
            get { return mGetBackIdTip; }
            set
            {
                mGetBackIdTip = value;
                OnPropertyChanged(() => GetBackIdTip);
            }
        }

        public string TestCode
        {
            get { return mTestCode; }
            set
            {
                mTestCode = value;
                OnPropertyChanged(() => TestCode);
                // Unlike the other inputs, any assignment here, even null, clears TestCodeTip, and
                // it does so after the TestCode notification.
                TestCodeTip = string.Empty;
            }
        }

        public string TestCodeTip
        {
            get { return mTestCodeTip; }
            set
            {
                mTestCodeTip = value;
                OnPropertyChanged(() => TestCodeTip);
            }
        }
        /// <summary>
        /// Plain auto-property with no change notification; bindings do not see later writes.
        /// </summary>
        public string CurValidCode { get; set; }

        /// <summary>
        /// No OnPropertyChanged call, so UI bound to UserInfo is not told when it is replaced.
        /// </summary>
        public UserModel UserInfo { get => mUserInfo; set => mUserInfo = value; }

        public string ResetPhone { get; set; }


        /// <summary>
        /// 自动登录
        /// </summary>
        public bool AutoLogin
        {
            get => mAutoLogin;
            set
            {
                mAutoLogin = value;
                OnPropertyChanged(() => AutoLogin);
            }
        }

        #region 登录界面
        private string mUserId = string.Empty;
        /// <summary>
        /// 用户编号
        /// </summary>
        public string UserId
        {
            get { return mUserId; }
            set
            {
                mUserId = value;
                if (!string.IsNullOrEmpty(value))
                {
                    UserIdTips = "";
                }
                OnPropertyChanged(() => UserId);
            }
        }

        /// <summary>
        /// 用户编号错误提示
        /// </summary>
        public string UserIdTips
        {
            get { return mUserIdTips; }
            set
            {
                mUserIdTips = value;
                OnPropertyChanged(() => UserIdTips);
            }
        }

        /// <summary>
        /// 密码
        /// </summary>
        public string Password
        {
            get { return mPassword; }
            set
            {
                mPassword = value;
                if (!string.IsNullOrEmpty(value))
                {
                    PasswordTips = "";
                }
                OnPropertyChanged(() => Password);
            }
        }

        /// <summary>
        /// 密码错误提示
        /// </summary>
        public string PasswordTips
        {
            get { return mPasswordTips; }
            set
            {
                mPasswordTips = value;
                OnPropertyChanged(() => PasswordTips);
            }
        }
        #endregion

        #region 绑定界面
        /// <summary>
        /// 绑定手机号-用户名
        /// </summary>
        public string UserName
        {
            set
            {
                mUserName = value;
                OnPropertyChanged(() => UserName);
            }
            get { return mUserName; }
        }

        /// <summary>
        /// 绑定手机号-手机
        /// </summary>
        public string PhoneNumber
        {
            set
            {
                mPhoneNumber = value;
                if (!string.IsNullOrEmpty(value))
                {
                    PhoneNumberTip = "";
                }
                OnPropertyChanged(() => PhoneNumber);
            }
            get { return mPhoneNumber; }
        }

        /// <summary>
        /// 绑定手机号-手机错误提示
        /// </summary>
        public string PhoneNumberTip
        {
            set
            {
                // The PhoneNumberTip value is stored in mPhoneNumberTipTip; both names refer to
                // the same tip.
                mPhoneNumberTipTip = value;
                OnPropertyChanged(() => PhoneNumberTip);
            }
            get { return mPhoneNumberTipTip; }
        }

        /// <summary>
        /// 绑定手机号-验证码
        /// </summary>
        public string Code
        {
            set
            {
                mCode = value;
                if (!string.IsNullOrEmpty(value))
                {
                    CodeTip = "";
                }
                OnPropertyChanged(() => Code);
            }
            get { return mCode; }
        }

        /// <summary>
        /// 绑定手机号-验证码错误提示
        /// </summary>
        public string CodeTip
        {
            set
            {
                mCodeTip = value;
                OnPropertyChanged(() => CodeTip);
            }
            get { return mCodeTip; }
        }
        #endregion

        /// <summary>
        /// 登录操作模式
        /// </summary>
        public LoginSelectModelEnum SelectMode
        {
            set
            {
                mSelectMode = value;
                // Each matched mode shows one panel and collapses the other three; a value no case
                // matches leaves the visibilities as they were but still raises the SelectMode
                // notification.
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
                        FindSecondVisibility= Visibility.Collapsed;
                        break;
                    case LoginSelectModelEnum.SelectFindPassword:
                        LoginVisibility = Visibility.Collapsed;
                        FindVisibility = Visibility.Visible;
                        BindVisibility = Visibility.Collapsed;
                        FindSecondVisibility= Visibility.Collapsed;
                        break;
                    case LoginSelectModelEnum.SelectFindPasswordSecond:
                        LoginVisibility = Visibility.Collapsed;
                        FindVisibility = Visibility.Collapsed;
                        BindVisibility = Visibility.Collapsed;
                        FindSecondVisibility= Visibility.Visible;
                        break;
                }
                OnPropertyChanged(() => SelectMode);
            }
            get => mSelectMode;
        }

        public Visibility LoginVisibility
        {
            get => loginVisibility;
            set
            {
                loginVisibility = value;
                OnPropertyChanged(() => LoginVisibility);
            }
        }

        public Visibility BindVisibility
        {
            get => bindVisibility;
            set
            {
                bindVisibility = value;
                OnPropertyChanged(() => BindVisibility);
            }
        }

        public Visibility FindVisibility
        {
            get => findVisibility;

            set
            {
                findVisibility = value;
                OnPropertyChanged(() => FindVisibility);
            }
        }

        public Visibility FindSecondVisibility
        {
            get => findVisibilitySecond;
            set
            {
                findVisibilitySecond = value;
                OnPropertyChanged(() => FindSecondVisibility);
            }
        }

        /// <summary>
        /// 按钮隐藏控制
        /// </summary>
        public Visibility FindButtonVisibility
        {
            get => findButtonVisibilitySecond;
            set
            {
                findButtonVisibilitySecond = value;
                OnPropertyChanged(() => FindButtonVisibility);
            }
        }

        /// <summary>
        /// 体验账号控制显示
        /// </summary>
        public Visibility VisitorVisibility
        {
            get => visitorVisibility;
            set
            {
                visitorVisibility = value;
                OnPropertyChanged(() => VisitorVisibility);
            }
        }


        public string SendMessageTip
        {
            set
            {
                mSendMessageTip = value;
                OnPropertyChanged(() => SendMessageTip);
            }
            get { return mSendMessageTip; }
        }

        public string ResetCode
        {
            set
            {
                mResetCode = value;
                if (!string.IsNullOrEmpty(value))
                {
                    // ResetCode and ResetCodeAgain share ResetCodeTip, so typing into either
                    // clears it; ResetCodeSecondTip is not touched by either setter.
                    ResetCodeTip = "";
                }
                OnPropertyChanged(() => ResetCode);
            }
            get { return mResetCode; }
        }

        public string ResetCodeAgain
        {
            set
            {
                mResetCodeAgain = value;
                if (!string.IsNullOrEmpty(value))
                {
                    ResetCodeTip = "";
                }
                OnPropertyChanged(() => ResetCodeAgain);
            }
            get { return mResetCodeAgain; }
        }

        /// <summary>
        /// 重置密码-密码错误提示
        /// </summary>
        public string ResetCodeTip
        {
            set
            {
                mResetCodeTip = value;
                OnPropertyChanged(() => ResetCodeTip);
            }
            get { return mResetCodeTip; }
        }

        public string ResetCodeSecondTip
        {
            set
            {
                mResetCodeSecondTip = value;
                OnPropertyChanged(() => ResetCodeSecondTip);
            }
            get { return mResetCodeSecondTip; }
        }

        public string VerificationCode
        {
            set
            {
                mVerificationCode = value;
                if (!string.IsNullOrEmpty(value))
                {
                    VerificationCodeTip = "";
                }
                OnPropertyChanged(() => VerificationCode);
            }
            get { return mVerificationCode; }
        }

        public string VerificationCodeTip
        {
            set
            {
                mVerificationCodeTip = value;
                OnPropertyChanged(() => VerificationCodeTip);
            }
            get { return mVerificationCodeTip; }
        }

        /// <summary>
        /// Unlike the other inputs, this setter leaves LocalImageCodeTip as it is; the tip has to
        /// be cleared by whoever sets it.
        /// </summary>
        public string LocalImageCode
        {
            set
            {
                mLocalImageCode = value;
                OnPropertyChanged(() => LocalImageCode);
            }
            get { return mLocalImageCode; }
        }

        public string LocalImageCodeTip
        {
            set
            {
                mLocalImageCodeTip = value;
                OnPropertyChanged(() => LocalImageCodeTip);
            }
            get { return mLocalImageCodeTip; }
        }
        /// <summary>
        /// 验证码正确值
        /// </summary>
        public string LocalImageValidCode { get; set; }
        #endregion
        #region LoginViewModel方法
        /// <summary>
        /// 获取获取个人信息
        /// </summary>
        internal void GetUserInfoAsync(string userid, string pw, string vcode, string codeid)
        {
            // Returns at once; the request runs on a thread-pool task, and its outcome arrives
            // only through LoginEventHandler, raised with a null sender on the dispatcher thread.
            // A caller that needs the result must subscribe before calling.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    #region V2020
                    // userid and vcode go through rSA.Encode as given, while pw is Base64-encoded
                    // twice first; for pw "abc" the inner value is "YWJj" and the outer
                    // "WVdKag==". "s" is the local clock's tick count at call time, and "v"
                    // carries codeid unchanged.
                    var dic = new Dictionary<string, string>()
                    {
                        {"client_id", AppConstants.CLIENT_ID },
                        {"username", PersonalInfoBaseViewModel.rSA.Encode(userid)},
                        {"password", PersonalInfoBaseViewModel.rSA.Encode(PasswordBase64Encode(PasswordBase64Encode(pw)))},
                        {"verifyCode", PersonalInfoBaseViewModel.rSA.Encode(vcode)},
                        {"v", codeid},
                        {"s", DateTime.Now.Ticks.ToString()}
                    };
                    // The call blocks this worker thread, not the UI; the 10000 argument is passed
                    // through to HttpHelper.HttpPost.
                    var retStr = HttpHelper.HttpPost(AppConstants.SERVER_PERSONAL_HOST + "app/saas/user/login.json", dic, 10000);
                    // A null reply makes DeserializeObject throw, and an empty reply deserializes
                    // to null so the next line throws; both end in the catch block.
                    var retdata = JsonConvert.DeserializeObject<GetCodeResultV2020>(retStr);
                    // Result is marked JsonIgnore, so it is always built here by hand: msg becomes
                    // Message and statusCode becomes State, whether or not the login succeeded.
                    retdata.Result = new DemoResultModel();
                    retdata.Result.LoginData = new DemoLoginModel();
                    retdata.Result.Message = retdata.msg;
                    retdata.Result.State = retdata.statusCode;

                    // Without dataMap the handler still gets a LoginData object, but with null
                    // Code, Ticket and UserId and no password, so subscribers must check State.
                    // Ticket takes s_create_time, and Password keeps the plain pw argument, not
                    // the encoded form.
                    if (retdata.dataMap != null)
                    {
                        retdata.Result.LoginData.Code = retdata.dataMap.authorize_code;
                        retdata.Result.LoginData.Password = pw;
                        retdata.Result.LoginData.Ticket = retdata.dataMap.s_create_time;
                        retdata.Result.LoginData.UserId = retdata.dataMap.user_id;
                    }
                    #endregion
                    // BeginInvoke queues the raise on the UI thread without waiting, so the task
                    // can end before subscribers run.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        LoginEventHandler?.Invoke(null, new LoginResultModelEvent(retdata.Result));
                    }));
                }
                catch (Exception ex)
                {
                    LogHelper.Instance.Error($"登录失败：{ex.ToString()}");
                    // After an exception the handler receives null event args instead of a result,
                    // so every subscriber has to accept null; like a result, on the UI thread.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        LoginEventHandler?.Invoke(null, null);
                    }));
                }
            });
        }

        /// <summary>
        /// 获取渠道列表
        /// </summary>
        internal void GetChannelList()
        {

            // Once loaded, no request is made. The cached list is searched on the UI thread for
            // the first item whose ClientId equals CommonParamter.Instance.ClientId, and that item
            // is selected and applied through RefreshConfig. If none matches, nothing changes.
            // Dispatcher.Invoke blocks the caller until this finishes.
            if (isLoadChannelData)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    foreach (var item in ChannelModels)
                    {
                        if (item.ClientId == CommonParamter.Instance.ClientId)
                        {
                            SelectChannelName = item.ChannelName;
                            item.Selected = true;
                            RefreshConfig(item);
                            break;
                        }
                    }
                }));
                return;
            }
            // The list is emptied on the calling thread before the task starts, so it stays empty
            // while the request runs; every later add is marshalled to the dispatcher.
            ChannelModels.Clear();
            Task.Factory.StartNew(() =>
            {
                var retmsg = string.Empty;
                try
                {
                    // A null or empty reply falls back to SetDefaultData and leaves
                    // isLoadChannelData false, so the next call tries again.
                    retmsg = PersonalInfoBaseViewModel.GetChannelListString();
                    if (string.IsNullOrEmpty(retmsg))
                    {
                        LogHelper.Instance.Error($"请求渠道列表失败，请稍候重试。");
                        SetDefaultData();
                        return;
                    }
                    RootChannel root = JsonHelper.Instance.JsonsDeserialize<RootChannel>(retmsg);
                    // A reply that parses but has no "data" entries is handled the same way as no
                    // reply.
                    if (root == null || root.ChannelList == null || root.ChannelList.Count == 0)
                    {
                        SetDefaultData();
                        return;
                    }
                    bool hasSelect = false;
                    foreach (var item in root.ChannelList)
                    {
                        // Matches against AppConstants.CLIENT_ID, not
                        // CommonParamter.Instance.ClientId as the cached path does. There is no
                        // break, so every matching item gets Selected and RefreshConfig, and the
                        // last match decides the config and AppConstants values. SelectChannelName
                        // is assigned from this worker thread.
                        if (item.ClientId == AppConstants.CLIENT_ID)
                        {
                            SelectChannelName = item.ChannelName;
                            item.Selected = true;
                            hasSelect = true;
                            //更新默认渠道
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                RefreshConfig(item);
                            }));

                        }
                        // Each item is added in its own blocking dispatcher call, so the list
                        // grows one entry at a time in server order, matching items included.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            ChannelModels.Add(item);
                        }));
                    }
                    // Set before the hasSelect check, so a list with no matching client id still
                    // counts as loaded. SetDefaultData then appends a default entry after the
                    // fetched ones, and later calls reuse this combined list.
                    isLoadChannelData = true;
                    if (!hasSelect)
                    {
                        SetDefaultData();
                    }
                }
                catch (Exception ex)
                {
                    // An exception part way through the loop keeps the items added so far and
                    // appends the default entry after them; isLoadChannelData stays false if the
                    // throw came before the loop ended.
                    LogHelper.Instance.Error($"请求渠道列表失败，请稍候重试。{ex.ToString()}");
                    SetDefaultData();
                }
            });
        }
        /// <summary>
        /// 渠道切换更新配置
        /// </summary>
        /// <param name="channelModel"></param>
        private void RefreshConfig(ChannelModel channelModel)
        {
            // Config writes are attempted first and any exception from them is swallowed, so
            // AppConstants and the two visibilities below are still updated even when persisting
            // fails. A flag counts as on only when it is "1"; any other value, including null or
            // the "0" default, is stored as "false". Example: IsEdit "1" and IsShowVisitor "0"
            // store "true" and "false".
            try
            {
                ConfigHelper.UpdateKeyValue("AuthoriseType", channelModel.AuthoriseType, false);
                ConfigHelper.UpdateKeyValue("AppKey", channelModel.ClientId, false);
                ConfigHelper.UpdateKeyValue("ChannelName", channelModel.ChannelName, false);
                ConfigHelper.UpdateKeyValue("IsEditable", channelModel.IsEdit == "1" ? "true" : "false", false);
                ConfigHelper.UpdateKeyValue("IsShowVisitor", channelModel.IsShowVisitor == "1" ? "true" : "false", false);
            }
            catch { }
            // AppConstants.CLIENT_ID changes here, and it is the value the next fresh fetch
            // compares against and the value SetDefaultData copies. Example: AuthoriseType "1"
            // makes IsSectionAuthorise true, while "2" or "" makes it false; AuthoriseType itself
            // keeps the raw string.
            AppConstants.CLIENT_ID = channelModel.ClientId;
            AppConstants.IsEditable = channelModel.IsEdit == "1" ? true : false;
            AppConstants.IsShowVisitor = channelModel.IsShowVisitor == "1" ? true : false;
            AppConstants.IsSectionAuthorise = channelModel.AuthoriseType == "1" ? true : false;
            AppConstants.AuthoriseType = channelModel.AuthoriseType;

            // Both callers run this method inside Dispatcher.Invoke, so these notifying setters
            // fire on the UI thread. Example: IsShowVisitor true and IsEditable false show the
            // visitor entry and collapse the find button.
            VisitorVisibility = AppConstants.IsShowVisitor ? Visibility.Visible : Visibility.Collapsed;
            FindButtonVisibility = AppConstants.IsEditable ? Visibility.Visible : Visibility.Collapsed;
        }
        /// <summary>
        /// 设定默认数据
        /// </summary>
        private void SetDefaultData()
        {
            // The default entry is rebuilt from the current AppConstants values, turning the bools
            // back into "1"/"0" so it has the same shape RefreshConfig reads. RefreshConfig is not
            // called, so the config and the visibilities stay unchanged. Each call appends another
            // entry rather than replacing one.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                ChannelModels.Add(new ChannelModel()
                {
                    ChannelName = AppConstants.ChannelName,
                    IsEdit = AppConstants.IsEditable ? "1" : "0",
                    IsShowVisitor = AppConstants.IsShowVisitor ? "1" : "0",
                    ClientId = AppConstants.CLIENT_ID,
                    Selected = true,
                    AuthoriseType = AppConstants.AuthoriseType
                });
            }));
            // Uses the CHANNEL_NAME constant, which need not equal the AppConstants.ChannelName
            // given to the entry just added.
            SelectChannelName = CHANNEL_NAME;
        }

        /// <summary>
        /// 获取请求参数
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, string> GetPostParameter()
        {
            // Reads the bound UserId and Password. The password is Base64-encoded twice as in
            // GetUserInfoAsync but not passed through rSA.Encode, and the client id comes from
            // CommonParamter rather than AppConstants. A null Password makes PasswordBase64Encode
            // throw.
            var dic = new Dictionary<string, string>()
            {
                { "username", UserId},
                { "password", PasswordBase64Encode(PasswordBase64Encode(Password)) },
                { "clientid", CommonParamter.Instance.ClientId}
            };
            return dic;
        }


        /// <summary>
        /// 清空数据
        /// </summary>
        public void ResetData()
        {
            // The tips are cleared explicitly because the UserId and Password setters clear them
            // only for non-empty values.
            UserId = null;
            Password = null;
            UserIdTips = null;
            PasswordTips = null;
        }

        /// <summary>
        /// 从字符串解析出主机
        /// </summary>
        /// <param name="strings">地址字符串</param>
        /// <returns></returns>
        private string GetIpFromString(string strings)
        {

            Uri url = new Uri(strings);
            return url.Host;

        }

        #endregion
        /// <summary>
        /// 默认渠道名称
        /// </summary>
        internal static readonly string CHANNEL_NAME = "示例公共账号";

        /// <summary>
        /// base64编码
        /// </summary>
        /// <param name="password"></param>
        /// <returns></returns>
        internal string PasswordBase64Encode(string password)
        {
            // Encoding.GetBytes is outside the try, so a null password throws
            // ArgumentNullException to the caller instead of reaching the fallback; in
            // GetUserInfoAsync that ends in the catch and a null event. Example: "abc" becomes
            // "YWJj".
            string base64 = string.Empty;

            byte[] bytes = Encoding.UTF8.GetBytes(password);
            try
            {
                base64 = Convert.ToBase64String(bytes);
            }
            catch
            {
                base64 = password;
            }
            return base64;
        }
    }

    /// <summary>
    /// 登录返回结果
    /// </summary>
    public class LoginResultModelEvent : EventArgs
    {
        /// <summary>
        /// 登录返回模型
        /// </summary>
        public DemoResultModel ResultModel { get; set; }

        /// <summary>
        /// The result is stored as given; GetUserInfoAsync always passes a non-null one, while its
        /// failure path sends no LoginResultModelEvent at all.
        /// </summary>
        public LoginResultModelEvent(DemoResultModel result)
        {
            this.ResultModel = result;
        }
    }

    /// <summary>
    /// The JsonProperty names apply when Json.NET reads or writes this type; GetUserInfoAsync fills
    /// it by hand instead.
    /// </summary>
    public class DemoResultModel
    {
        [JsonProperty("msg")]
        public string Message { get; set; }
        [JsonProperty("state")]
        public string State { get; set; }
        [JsonProperty("result")]
        public DemoLoginModel LoginData { get; set; }
    }

    /// <summary>
    /// GetUserInfoAsync fills Code, Ticket, UserId and Password only, so IsCompolete stays 0 and
    /// User stays null on that path.
    /// </summary>
    public class DemoLoginModel
    {
        /// <summary>
        /// 授权码
        /// </summary>
        [JsonProperty("code")]
        public string Code { get; set; }
        /// <summary>
        /// Ticket
        /// </summary>
        [JsonProperty("ticket")]
        public string Ticket { get; set; }
        /// <summary>
        /// 用户ID
        /// </summary>
        [JsonProperty("userid")]
        public string UserId { get; set; }
        /// <summary>
        /// 资料是否完整 1-不完整 2-完整
        /// </summary>
        [JsonProperty("isCompolete")]
        public int IsCompolete { get; set; }
        /// <summary>
        /// 个人信息
        /// </summary>
        [JsonProperty("user_bean")]
        public UserModel User { get; set; }
        /// <summary>
        /// JsonIgnore keeps the plain password out of any Json.NET output and stops it from being
        /// read from JSON.
        /// </summary>
        [JsonIgnore]
        public string Password { get; set; }

        /// <summary>
        /// Also JsonIgnore; GetUserInfoAsync leaves it false.
        /// </summary>
        [JsonIgnore]
        public bool AutoLogin { get; set; }
    }

    /// <summary>
    /// Flat shape of the login.json reply; the property names match the JSON keys directly, so no
    /// JsonProperty attributes are needed.
    /// </summary>
    public class GetCodeResultV2020
    {
        public Datamap dataMap { get; set; }
        public string msg { get; set; }
        public string statusCode { get; set; }
        /// <summary>
        /// Never read from JSON; GetUserInfoAsync assigns it right after deserialization.
        /// </summary>
        [JsonIgnore]
        public DemoResultModel Result { get; set; }
    }

    /// <summary>
    /// GetUserInfoAsync copies only authorize_code, s_create_time and user_id out of this object.
    /// </summary>
    public class Datamap
    {
        public string authorize_code { get; set; }
        public string client_id { get; set; }
        public int expires_in { get; set; }
        public int expires_time { get; set; }
        public string last_request_time { get; set; }
        public string s_create_time { get; set; }
        public string user_id { get; set; }
    }

    /// <summary>
    /// The channels sit under the "data" key; a missing key leaves ChannelList null, which
    /// GetChannelList treats like an empty list.
    /// </summary>
    public class RootChannel
    {
        [JsonProperty("data")]
        public List<ChannelModel> ChannelList { get; set; }
    }

    /// <summary>
    /// 渠道列表
    /// </summary>
    public class ChannelModel : BaseModel
    {
        /// <summary>
        /// Filled from the JSON "code" key and compared with AppConstants.CLIENT_ID or
        /// CommonParamter.Instance.ClientId to pick the current channel.
        /// </summary>
        private string clientId = string.Empty;
        /// <summary>
        /// 授权码
        /// </summary>
        [JsonProperty("code")]
        public string ClientId
        {
            get
            {
                return clientId;
            }
            set
            {
                clientId = value;
                OnPropertyChanged(() => ClientId);
            }
        }
        /// <summary>
        /// Defaults to "0", so a reply without edit_user reads as not editable in RefreshConfig.
        /// </summary>
        private string edit = "0";
        /// <summary>
        /// 是否允许注册个人账号
        /// </summary>
        [JsonProperty("edit_user")]
        public string IsEdit
        {
            get { return edit; }
            set
            {
                edit = value;
                OnPropertyChanged(() => IsEdit);
            }
        }
        private string channelName = string.Empty;
        /// <summary>
        /// 渠道名称
        /// </summary>
        [JsonProperty("value")]
        public string ChannelName
        {
            get { return channelName; }
            set
            {
                channelName = value;
                OnPropertyChanged(() => ChannelName);
            }
        }
        /// <summary>
        /// Defaults to "0", so a reply without show_visitor collapses the visitor entry.
        /// </summary>
        private string isShowVisitor = "0";
        /// <summary>
        /// 是否显示体验账号
        /// </summary>
        [JsonProperty("show_visitor")]
        public string IsShowVisitor
        {
            get
            {
                return isShowVisitor;
            }
            set
            {
                isShowVisitor = value;
                OnPropertyChanged(() => IsShowVisitor);
            }
        }
        private bool mSelected;
        /// <summary>
        /// Has no JsonProperty; GetChannelList and SetDefaultData only ever set it to true, for the
        /// matched or default channel.
        /// </summary>
        public bool Selected
        {
            get => mSelected;
            set
            {
                mSelected = value;
                OnPropertyChanged(() => Selected);
            }
        }
        /// <summary>
        /// Defaults to empty, which RefreshConfig treats as not "1", so IsSectionAuthorise becomes
        /// false.
        /// </summary>
        private string authoriseType = string.Empty;
        /// <summary>
        /// 授权方式
        /// </summary>
        [JsonProperty("type")]
        public string AuthoriseType
        {
            get
            {
                return authoriseType;
            }
            set
            {
                authoriseType = value;
                OnPropertyChanged(() => AuthoriseType);
            }
        }
    }
}
