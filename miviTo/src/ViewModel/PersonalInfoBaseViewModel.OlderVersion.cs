/*
 * Backs the personal-information screens: it holds the editable profile fields (name, sex, user
 * type, school, avatar, stage and subject choices) and the state of the change-password and
 * change-phone pages. It also provides static helpers that post forms to the personal-info server.
 * Stage and subject lists come from CommonHandle.GetConstData. Assigning SelectedXD rebuilds the
 * subject list through RefreshOnlyXKsByXD and marks the logged-in user's subjects as selected.
 * SelectMode shows one page by setting a group of boolean and Visibility flags. Most request
 * helpers RSA-encrypt their sensitive fields and send them through GetRequest, which turns the
 * server status code into the static ErrorMsg left behind after a false result.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Collections.Generic;
using System.IO;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.Utilities.Cryptography;
using SELMELIO.SelvaRa.Common;
using SELMELIO.SelvaRa.Model;
using SELMELIO.Controls.Controls;
using lantevan.sdk.sdkContext;


namespace miviTo.ViewModel
{
    /// <summary>
    /// View model holding per-instance profile and page state, plus static server helpers that
    /// share ResetPhone, ErrorMsg and one RSA encoder across all instances.
    /// </summary>
    public class PersonalInfoBaseViewModel : BaseModel
    {
        #region 静态变量
        /// <summary>
        /// 短信验证码
        /// </summary>
        private string smsCode = string.Empty;

        /// <summary>
        /// 手机号
        /// </summary>
        private string phoneNum = string.Empty;
        #endregion

        #region 静态属性
        /// <summary>
        /// 找回密码时返回的手机号
        /// </summary>
        public static string ResetPhone { get; set; }
        #endregion

        #region 公有属性
        /// <summary>
        /// 用户名/真实姓名(用户的姓名与用户名一致)
        /// </summary>
        private string userName = string.Empty;
        /// <summary>
        /// Raises change notification on every assignment, even when the value is unchanged; this
        /// holds for every notifying property in this class.
        /// </summary>
        public string UserName
        {
            get
            {
                return userName;
            }
            set
            {
                userName = value;
                OnPropertyChanged(() => UserName);
            }
        }




        private bool mSexMan = false;
        /// <summary>
        /// Setting true records SexId 2 and SexName "男". Setting false changes nothing else, and
        /// SexWoman is not cleared, so the two flags are kept exclusive only if the view sets both.
        /// </summary>
        public bool SexMan
        {
            get
            {
                return mSexMan;
            }
            set
            {
                mSexMan = value;
                if (mSexMan)
                {
                    SexId = 2;
                    SexName = "男";
                }
                OnPropertyChanged(() => SexMan);
            }
        }

        private bool mSexWoman = false;
        /// <summary>
        /// Setting true records SexId 1 and SexName "女". As with SexMan, setting false leaves SexId
        /// and SexName at their last values.
        /// </summary>
        public bool SexWoman
        {
            get
            {
                return mSexWoman;
            }
            set
            {
                mSexWoman = value;
                if (mSexWoman)
                {
                    SexId = 1;
                    SexName = "女";
                }
                OnPropertyChanged(() => SexWoman);
            }
        }

        private int mSexId = 0;
        /// <summary>
        /// Plain storage with no change notification, so bindings are not refreshed when SexMan or
        /// SexWoman changes it.
        /// </summary>
        public int SexId
        {
            get
            {
                return mSexId;
            }
            set
            {
                mSexId = value;
            }
        }

        private string mSexName = null;
        public string SexName
        {
            get
            {
                return mSexName;
            }
            set
            {
                mSexName = value;
                OnPropertyChanged(() => SexName);
            }
        }

        private bool mTeacher = false;
        /// <summary>
        /// Setting true records TypeId "A02" and then clears Student. This does not recurse back,
        /// because Student only touches Teacher when it is set true. Setting false does not turn
        /// Student back on.
        /// </summary>
        public bool Teacher
        {
            get
            {
                return mTeacher;
            }
            set
            {
                mTeacher = value;
                if (mTeacher)
                {
                    TypeId = "A02";
                    TypeName = "教师";

                    //同组内变量值设置
                    Student = false;
                }
                OnPropertyChanged(() => Teacher);
            }
        }

        private bool mStudent = true;
        /// <summary>
        /// Defaults to true, but the field initializer bypasses the setter, so TypeId and TypeName
        /// stay null until Student or Teacher is assigned. Setting true records "A01" and clears
        /// Teacher.
        /// </summary>
        public bool Student
        {
            get
            {
                return mStudent;
            }
            set
            {
                mStudent = value;
                if (mStudent)
                {
                    TypeId = "A01";
                    TypeName = "学生";

                    //同组内变量值设置
                    Teacher = false;
                }
                OnPropertyChanged(() => Student);
            }
        }
        
        /// <summary>
        /// 用户类型Id
        /// </summary>
        private string mTypeId = null;
        /// <summary>
        /// UpdateUserInfo maps this code to the server's user_type: "A01" becomes "1", "A02"
        /// becomes "2", anything else an empty string.
        /// </summary>
        public string TypeId
        {
            get
            {
                return mTypeId;
            }
            set
            {
                mTypeId = value;
            }
        }

        /// <summary>
        /// 用户类型名称
        /// </summary>
        private string mTypeName = null;
        public string TypeName
        {
            get
            {
                return mTypeName;
            }
            set
            {
                mTypeName = value;
                OnPropertyChanged(() => TypeName);
            }
        }

        private string mSchoolName = "";
        public string SchoolName
        {
            get
            {
                return mSchoolName;
            }
            set
            {
                mSchoolName = value;
                OnPropertyChanged(() => SchoolName);
            }
        }

        /// <summary>
        /// 头像本地地址
        /// </summary>
        private BitmapImage mUploadPhotoLocalUrl = null;
        /// <summary>
        /// Holds the decoded image for display. The server-side path is kept separately in
        /// UploadPhotoRelativeUrl.
        /// </summary>
        public BitmapImage UploadPhotoLocalUrl
        {
            get
            {
                return mUploadPhotoLocalUrl;
            }
            set
            {
                mUploadPhotoLocalUrl = value;
                OnPropertyChanged(() => UploadPhotoLocalUrl);
            }
        }

        /// <summary>
        /// 头像的服务器地址
        /// </summary>
        public string UploadPhotoRelativeUrl { get; set; }

        /// <summary>
        /// 学科列表
        /// </summary>
        private MetaList mXKLst = null;
        public MetaList XKList
        {
            get
            {
                return mXKLst;
            }
            set
            {
                mXKLst = value;
                OnPropertyChanged(() => XKList);
            }
        }

        /// <summary>
        /// 学段列表
        /// </summary>
        private MetaList mXDList = null;
        public MetaList XDList
        {
            get
            {
                return mXDList;
            }
            set
            {
                mXDList = value;
                OnPropertyChanged(() => XDList);
            }
        }

        /// <summary>
        /// The starting placeholder uses Id "-100". InitComboxData treats that Id as "no real stage
        /// chosen" and loads the full subject list instead of a filtered one.
        /// </summary>
        private MetaModel mSelectXD = new MetaModel() { Id = "-100", Type = 0 };
        /// <summary>
        /// Every assignment rebuilds XKList for the new stage. Assigning null passes a null id,
        /// which makes RefreshOnlyXKsByXD fall back to the full subject list.
        /// </summary>
        public MetaModel SelectedXD
        {
            get
            {
                return mSelectXD;
            }
            set
            {
                mSelectXD = value;
                // Runs before OnPropertyChanged, so XKList is already replaced when listeners hear
                // about the new stage.
                RefreshOnlyXKsByXD(mSelectXD?.Id.ToString());
                OnPropertyChanged(() => SelectedXD);
            }
        }

        private MetaModel mSelectXK = new MetaModel() { Id = "-100", Type = 1 };
        /// <summary>
        /// The initializer uses the same "-100" placeholder Id with Type 1, the type value
        /// InitComboxData gives to subject items.
        /// </summary>
        public MetaModel SelectedXK
        {
            get
            {
                return mSelectXK;
            }
            set
            {
                mSelectXK = value;
                OnPropertyChanged(() => SelectedXK);
            }
        }
        #endregion

        #region 用户信息
        /// <summary>
        /// Kept separate from UserName, which holds the real name.
        /// </summary>
        private string realUserName = string.Empty;   // 用户名/注册姓名(用户的注册姓名与用户名是不一致的)
        public string RealUserName
        {
            set
            {
                this.realUserName = value;
                this.OnPropertyChanged(() => RealUserName);
            }
            get
            {
                return this.realUserName;
            }
        }

        private bool mIsEditable = true;//默认可编辑
        /// <summary>
        /// Starts true and is only stored and announced here.
        /// </summary>
        public bool IsEditable
        {
            get
            {
                return mIsEditable;
            }
            set
            {
                mIsEditable = value;
                OnPropertyChanged(() => IsEditable);
            }
        }

        private bool mIsSectionEditable = true;//默认可编辑
        public bool IsSectionEditable
        {
            get
            {
                return mIsSectionEditable;
            }
            set
            {
                mIsSectionEditable = value;
                OnPropertyChanged(() => IsSectionEditable);
            }
        }

        #endregion

        #region 初始化学段、学科的comboxdata
        /// <summary>
        /// 查询常量数据，初始化combox数据
        /// </summary>
        /// <param name="strInitXD">学段</param>
        /// <param name="strInitXK">学科</param>
        internal void InitComboxData(string strInitXD = "", string strInitXK = "")
        {
            try
            {
                this.XDList = CommonHandle.GetConstData(1007, "学段");

                foreach (var item in this.XDList)
                {
                    // Type 0 tags stage items, and Type 1 below tags subject items, matching the
                    // Type values of the two placeholder selections.
                    item.Type = 0;
                }
                if (!string.IsNullOrEmpty(strInitXD) && this.XDList.Any(a => a.Id == strInitXD))
                {
                    // Assigning SelectedXD already runs RefreshOnlyXKsByXD through its setter.
                    this.SelectedXD = this.XDList.Where(a => a.Id == strInitXD).FirstOrDefault();
                }
                else
                {
                    this.SelectedXD = this.XDList.FirstOrDefault();
                }
                // When the chosen stage is real, the refresh runs a second time. When it is the
                // "-100" placeholder, the unfiltered subject list (const group 1009) replaces
                // whatever the setter built.
                if (this.SelectedXD.Id != "-100")
                {
                    this.RefreshOnlyXKsByXD(this.SelectedXD.Id);
                }
                else
                {
                    this.XKList = CommonHandle.GetConstData(1009, "学科");
                }
                // Only the list present at this point is tagged with Type 1. Lists rebuilt later
                // by the SelectedXD setter are fresh objects from GetConstData and are not
                // re-tagged here.
                foreach (var item in this.XKList)
                {
                    item.Type = 1;
                }
                if (!string.IsNullOrEmpty(strInitXK) && this.XKList.Any(a => a.Id == strInitXK))
                {
                    this.SelectedXK = this.XKList.Where(a => a.Id == strInitXK).FirstOrDefault();
                }
                else
                {
                    this.SelectedXK = this.XKList.FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("初始化常量失败，等待完成后刷新：" + ex.Message);
            }
        }
        #endregion

        #region 当学段变动时，动态修改学科列表
        /// <summary>
        /// Rebuilds XKList for a stage. For a stage Id known to ConstDatasHelper.GetXDs, the result
        /// keeps the "-100" placeholder entry first if present, then every subject the stage's
        /// cascade dictionary contains (in the order of the full list), then subject "91" if not
        /// yet added. Unknown, null or empty ids get the full list. For example, a cascade of
        /// {"03","05"} over a full list [-100, 01, 03, 05, 91] yields [-100, 03, 05, 91].
        /// </summary>
        internal void RefreshOnlyXKsByXD(string xdId)
        {
            MetaList result = CommonHandle.GetConstData(1009, "学科");
            MetaList resultNew = new MetaList();
            ConstDatasHelper constSDatasHelper = new ConstDatasHelper();
            Dictionary<string, string> xdDict = constSDatasHelper.GetXDs();
            if (!string.IsNullOrEmpty(xdId) && xdDict != null && xdDict.ContainsKey(xdId))
            {

                Dictionary<string, string> xkDict = constSDatasHelper.GetXDCascadeXK(xdId);
                IEnumerable<MetaModel> temps = result.Where(o => o.Id == "-100");
                if (temps != null && temps.Count() > 0)
                {
                    resultNew.Add(temps.First());
                }

                if (xkDict != null && xkDict.Count > 0)
                {
                    #region logic3
                    // The loop walks the full list, not the dictionary, so cascade keys with no
                    // matching subject are silently dropped and list order is preserved.
                    foreach (MetaModel model in result)
                    {
                        if (xkDict.ContainsKey(model.Id))
                        {
                            resultNew.Add(model);
                        }
                    }
                    #endregion
                }
                IEnumerable<MetaModel> temps2 = result.Where(o => o.Id == "91");
                // The extra null check keeps "91" from appearing twice when the cascade dictionary
                // already includes it.
                if (temps2 != null && temps2.Count() > 0 && resultNew.FirstOrDefault(m => m.Id == "91") == null)
                {
                    resultNew.Add(temps2.First());
                }
            }
            else
            {
                // The unfiltered list object itself is used rather than a copy.
                resultNew = result;
            }
            // XKList is replaced before the pre-selection below, so the Selected flags are set on
            // the list the view now shows.
            this.XKList = resultNew;
            // Pre-selection only applies when a stage id was given and a logged-in user has a
            // non-empty zxxkc attribute.
            if(!string.IsNullOrEmpty(xdId))
            {
                if (CommonParamter.Instance.IsLogin &&
                    CommonParamter.Instance.AccToken != null &&
                    CommonParamter.Instance.AccToken.userAttribute != null &&
                    !string.IsNullOrEmpty(CommonParamter.Instance.AccToken.userAttribute.zxxkc) )
                {
                    if (string.IsNullOrEmpty(CommonParamter.Instance.AccToken.userAttribute.rkxd))
                    {
                        return;
                    }
                    // rkxd is tested as a string, so this is a substring match: with rkxd "2|3",
                    // stage "2" passes and stage "4" returns early without marking anything.
                    if (!CommonParamter.Instance.AccToken.userAttribute.rkxd.Contains(xdId))
                    {
                        return;
                    }
                    // zxxkc is '|'-separated and empty pieces are dropped, so "03||05|" yields
                    // ["03","05"].
                    string[] xks = CommonParamter.Instance.AccToken.userAttribute.zxxkc.Split(new char[] {'|'},StringSplitOptions.RemoveEmptyEntries);
                    if (xks == null || xks.Length == 0)
                    {
                        return;
                    }
                    // Each listed subject marks at most one item, the first with a matching Id.
                    // Items are never cleared here, but the list was just rebuilt from
                    // GetConstData. SelectedXK is left unchanged.
                    foreach (string s in xks)
                    {
                        foreach (MetaModel model in this.XKList)
                        {
                            if (model.Id == s)
                            {
                                model.Selected = true;
                                break;
                            }
                        }
                    }
                }    
            }
            
        }
        #endregion

        #region 显示设置修改密码、修改手机
        private ModifySelectModelEnum mSelectMode = ModifySelectModelEnum.SelectModifyPW;

        /// <summary>
        /// First sets the style flags from SDKContext.Instance.IsJunior, then sets the page flags.
        /// SelectModifyPhone and SelectModifyPhone1 produce the same state. A value not listed in
        /// the switch leaves all page flags as they were.
        /// </summary>
        public ModifySelectModelEnum SelectMode
        {
            get { return mSelectMode; }
            set
            {
                mSelectMode = value;
                // Setting JuniorStyle to Visible already collapses DefaultStyle through its
                // setter, so the second assignment only repeats that value. The same holds the
                // other way round.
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
                OnPropertyChanged(() => SelectMode);
            }
        }

        /// <summary>
        /// Starts true while mSelectMode starts at SelectModifyPW, so the flags agree with
        /// SelectMode only after SelectMode has been assigned once.
        /// </summary>
        private bool selectedUserInfo = true;
        public bool SelectedUserInfo
        {
            get
            {
                return selectedUserInfo;
            }
            set
            {
                selectedUserInfo = value;
                OnPropertyChanged(() => SelectedUserInfo);
            }
        }

        private bool selectedModifyPW = false;
        public bool SelectedModifyPW
        {
            get
            {
                return selectedModifyPW;
            }
            set
            {
                selectedModifyPW = value;
                OnPropertyChanged(() => SelectedModifyPW);
            }
        }

        private bool selectedModifyPhone = false; //是否隐藏修改手机号模块
        /// <summary>
        /// 是否可以修改手机号
        /// <para></para>
        /// 默认可以修改手机号:true
        /// <para></para>
        /// 如不可修改则改为:false
        /// </summary>
        public bool SelectedModifyPhone
        {
            get
            {
                return selectedModifyPhone;
            }
            set
            {
                selectedModifyPhone = value;
                OnPropertyChanged(() => SelectedModifyPhone);
            }
        }

        private Visibility selectedModifyPhone1 = Visibility.Collapsed;
        public Visibility SelectedModifyPhone1
        {
            get
            {
                return selectedModifyPhone1;
            }
            set
            {
                selectedModifyPhone1 = value;
                OnPropertyChanged(() => SelectedModifyPhone1);
            }
        }

        private Visibility selectedModifyPhone2 = Visibility.Collapsed;
        public Visibility SelectedModifyPhone2
        {
            get
            {
                return selectedModifyPhone2;
            }
            set
            {
                selectedModifyPhone2 = value;
                OnPropertyChanged(() => SelectedModifyPhone2);
            }
        }

        private Visibility selectedModifyPhone3 = Visibility.Collapsed;
        public Visibility SelectedModifyPhone3
        {
            get
            {
                return selectedModifyPhone3;
            }
            set
            {
                selectedModifyPhone3 = value;
                OnPropertyChanged(() => SelectedModifyPhone3);
            }
        }

        /// <summary>
        /// 当前用户Id
        /// </summary>
        private string userId = string.Empty;
        /// <summary>
        /// The getter overwrites the field with CommonParamter.Instance.CurrentUserId on every
        /// read, so a value assigned through the setter is announced but lost on the next read.
        /// </summary>
        public string UserId
        {
            get
            {
                userId = CommonParamter.Instance.CurrentUserId;
                return userId;
            }
            set
            {
                userId = value;
                OnPropertyChanged(() => UserId);
            }
        }
        #endregion

        #region 修改密码
        /// <summary>
        /// 用于加密的RSA公钥
        /// </summary>
        internal static readonly string PUBLICKEY = "-----BEGIN PUBLIC KEY-----\nMIGfMA0GCSqGSIb3DQEBAQUAA4GNADCBiQKBgQDlKNohrEhgCHoEQIqGnN7LQynkB5TyjE4dp+72AhN0zHaSrfSjzkdXFh56LqopMAbHnK9uS6mPXongawAFmgfGzyvRwkm5Da1jagtNhf8BU2516GC7lncu74xUPAHmwFDVh/XNQaTU0hZpl9e4sh/Ux24o3i3ueD4JEszRowqYbQIDAQAB\n-----END PUBLIC KEY-----";

        /// <summary>
        /// RSA加密
        /// </summary>
        internal static RSA rSA = new RSA(PUBLICKEY, true);

        /// <summary>
        /// 原密码
        /// </summary>
        private string passwordOld = string.Empty;
        public string PasswordOld
        {
            get
            {
                return passwordOld;
            }
            set
            {
                passwordOld = value;
                OnPropertyChanged(() => PasswordOld);
            }
        }

        private string passwordOldTip = string.Empty;
        public string PasswordOldTip
        {
            get
            {
                return passwordOldTip;
            }
            set
            {
                passwordOldTip = value;
                OnPropertyChanged(() => PasswordOldTip);
            }
        }
        #endregion

        #region 修改手机
        /// <summary>
        /// 错误提示信息
        /// </summary>
        public static string ErrorMsg { get; set; } = string.Empty;

        /// <summary>
        /// 验证码
        /// </summary>
        private string mResetCode = null;
        /// <summary>
        /// A non-empty value clears ResetCodeTip, so the tip disappears as soon as input arrives.
        /// Clearing the code does not restore the tip.
        /// </summary>
        public string ResetCode
        {
            get
            {
                return mResetCode;
            }
            set
            {
                mResetCode = value;
                if (!string.IsNullOrEmpty(value))
                {
                    ResetCodeTip = "";
                }
                OnPropertyChanged(() => ResetCode);
            }
        }

        private string mResetCodeAgain = null;
        /// <summary>
        /// Clears the same ResetCodeTip as ResetCode, so the two inputs share one tip.
        /// </summary>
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
                OnPropertyChanged(() => ResetCodeAgain);
            }
        }

        private string mResetCodeTip = null;
        public string ResetCodeTip
        {
            get
            {
                return mResetCodeTip;
            }
            set
            {
                mResetCodeTip = value;
                OnPropertyChanged(() => ResetCodeTip);
            }
        }

        private string mResetCodeSecondTip = null;
        public string ResetCodeSecondTip
        {
            get
            {
                return mResetCodeSecondTip;
            }
            set
            {
                mResetCodeSecondTip = value;
                OnPropertyChanged(() => ResetCodeSecondTip);
            }
        }

        /// <summary>
        /// 手机号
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
                OnPropertyChanged(() => PhoneNumber);
            }
        }

        private string phoneNumberNew = string.Empty;
        public string PhoneNumberNew
        {
            get
            {
                return phoneNumberNew;
            }
            set
            {
                phoneNumberNew = value;
                OnPropertyChanged(() => PhoneNumberNew);
            }
        }

        private string phoneNumberNewTip = string.Empty;
        public string PhoneNumberNewTip
        {
            get
            {
                return phoneNumberNewTip;
            }
            set
            {
                phoneNumberNewTip = value;
                OnPropertyChanged(() => PhoneNumberNewTip);
            }
        }

        /// <summary>
        /// 验证码
        /// </summary>
        public string SmsCode
        {
            get
            {
                return smsCode;
            }
            set
            {
                smsCode = value;
                OnPropertyChanged(() => SmsCode);
            }
        }

        private string phoneNumberTip = string.Empty;
        public string PhoneNumberTip
        {
            get
            {
                return phoneNumberTip;
            }
            set
            {
                phoneNumberTip = value;
                OnPropertyChanged(() => PhoneNumberTip);
            }
        }

        private string smsCodeTop = string.Empty;
        /// <summary>
        /// 当页面2提示短信验证码错误的时候，用此提示回显
        /// </summary>
        public string SmsCodeTip
        {
            get
            {
                return smsCodeTop;
            }
            set
            {
                smsCodeTop = value;
                OnPropertyChanged(() => SmsCodeTip);
            }
        }

        private string smsCode2 = string.Empty;
        public string SmsCode2
        {
            get
            {
                return smsCode2;
            }
            set
            {
                smsCode2 = value;
                OnPropertyChanged(() => SmsCode2);
            }
        }

        private string smsCodeTip2 = string.Empty;
        /// <summary>
        /// 页面3中短信验证码的错误提示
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
                OnPropertyChanged(() => SmsCodeTip2);
            }
        }
        #endregion

        #region  通用模式
        private Visibility mDefaultStyle = Visibility.Visible;
        public Visibility DefaultStyle
        {
            get { return mDefaultStyle; }
            set
            {
                mDefaultStyle = value;
                if (mDefaultStyle == Visibility.Visible)
                {
                    JuniorStyle = Visibility.Collapsed;
                }
                OnPropertyChanged(() => DefaultStyle);
            }
        }

        private Visibility mJuniorStyle = Visibility.Collapsed;
        public Visibility JuniorStyle
        {
            get { return mJuniorStyle; }
            set
            {
                mJuniorStyle = value;
                if (mJuniorStyle == Visibility.Visible)
                {
                    DefaultStyle = Visibility.Collapsed;
                }
                OnPropertyChanged(() => JuniorStyle);
            }
        }
        #endregion
        #region 公用方法
        // 图形验证码地址
        private static string VERIFYCODE_URL = "app/saas/user/getVerifyCode.json";
        /// <summary>
        /// 获取图形验证码
        /// </summary>
        /// <param name="vid">客户端的一个编码,此项采用当前系统的时间</param>
        /// <returns></returns>
        internal static VerifyCodeRoot GetVerifyCode(string vid)
        {
            // Posts "v" and a fresh tick count "s" and deserialises the reply into VerifyCodeRoot.
            // An empty reply, or any exception (which is also logged), returns null, so callers
            // must handle null.
            try
            {
                Dictionary<string, string> parameters =
                    new Dictionary<string, string> { { "v", vid } };
                parameters["s"] = DateTime.Now.Ticks.ToString();
                string jsonObj = HttpHelper.HttpPost(Path.Combine(AppConstants.SERVER_PERSONAL_HOST, VERIFYCODE_URL),
                    parameters, 300000);
                if (string.IsNullOrEmpty(jsonObj))
                {
                    return null;
                }
                return JsonHelper.Instance.JsonsDeserialize<VerifyCodeRoot>(jsonObj);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("获取图形验证码失败：" + ex.Message);
                return null;
            }
        }

        // 获取渠道列表接口
        private static readonly string ChannelListUrl = "app/saas/user/getClient.json";
        /// <summary>
        /// 获取渠道列表信息
        /// </summary>
        /// <returns>Json字符串</returns>
        internal static string GetChannelListString()
        {
            // Posts an empty form and returns the raw reply unparsed. On exception it logs and
            // returns an empty string instead of null.
            try
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                string strJson = HttpHelper.HttpPost(
                    Path.Combine(AppConstants.SERVER_PERSONAL_HOST, ChannelListUrl),
                    parameters, 300000);
                return strJson;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("获取渠道列表信息失败：" + ex.Message);
                return "";
            }
        }

        // 请求成功返回状态码
        private static readonly string SuccessCode = "500110";

        // 修改用户信息地址
        private static readonly string UpdateUserInfoUrl = "app/saas/user/updateUserInfo.json";

        // 修改密码地址
        private static readonly string UpdatePwdUrl = "app/saas/user/updatePwd.json";

        // 找回密码地址
        private static readonly string FindPwdUrl = "app/saas/user/findPwd.json";

        // 绑定手机号地址
        private static readonly string BindPhoneUrl = "app/saas/user/bindPhone.json";

        // 解绑手机号地址
        private static readonly string UnBindPhoneUrl = "app/saas/user/unbindPhone.json";

        // 检查是否绑定过手机接口
        private static readonly string CheckBindPhoneUrl = "app/saas/user/queryUserInfo.json";

        /// <summary>
        /// 更新密码
        /// </summary>
        /// <param name="old_pwd">原始密码</param>
        /// <param name="new_pwd">新密码</param>
        /// <returns></returns>
        internal static bool UpdatePwd(string old_pwd, string new_pwd)
        {
            // Each password is Base64-encoded twice and then RSA-encrypted. For example, "abc"
            // becomes "YWJj", then "WVdKag==", and that text is encrypted. On exception the
            // failure is logged and false is returned without setting ErrorMsg.
            try
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                string pwd = PasswordBase64Encode(PasswordBase64Encode(new_pwd));
                pwd = rSA.Encode(pwd);
                parameters.Add("new_pwd", pwd);

                old_pwd = PasswordBase64Encode(PasswordBase64Encode(old_pwd));
                old_pwd = rSA.Encode(old_pwd);
                parameters.Add("old_pwd", old_pwd);
                // Each request adds "s" as DateTime.Now.Ticks, so consecutive calls send different
                // values.
                parameters["s"] = DateTime.Now.Ticks.ToString();
                return GetRequest(
                    Path.Combine(AppConstants.SERVER_PERSONAL_HOST, UpdatePwdUrl),
                    parameters);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("修改密码失败：" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 重置密码
        /// </summary>
        /// <param name="phone">手机号</param>
        /// <param name="smsCode">短信验证码</param>
        /// <param name="pwd">新密码</param>
        /// <returns></returns>
        internal static bool FindPwd(string phone, string smsCode, string type, string pwd)
        {
            // Unlike UpdatePwd, the new password is RSA-encrypted without the double Base64 step.
            // The type value is sent in plain text.
            try
            {
                // Cleared first so that a failed call cannot leave the previous call's phone in
                // ResetPhone. GetRequest fills it again only on success.
                ResetPhone = "";
                Dictionary<string, string> parameters =
                    new Dictionary<string, string>();
                parameters.Add("phone", rSA.Encode(phone));
                parameters.Add("smsCode", rSA.Encode(smsCode));
                parameters.Add("pwd", rSA.Encode(pwd));
                parameters["s"] = DateTime.Now.Ticks.ToString();
                parameters.Add("type", type);
                return GetRequest(
                    Path.Combine(AppConstants.SERVER_PERSONAL_HOST, FindPwdUrl),
                    parameters);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("找回密码失败：" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 绑定手机
        /// </summary>
        /// <param name="phone">手机号</param>
        /// <param name="smsCode">短信验证码</param>
        /// <returns></returns>
        internal static bool BindPhone(string phone, string smsCode, string type)
        {
            // Phone and SMS code are each encrypted separately. The result and ErrorMsg come from
            // GetRequest.
            try
            {
                Dictionary<string, string> parameters =
                    new Dictionary<string, string>();
                parameters.Add("phone", rSA.Encode(phone));
                parameters.Add("smsCode", rSA.Encode(smsCode));
                parameters["s"] = DateTime.Now.Ticks.ToString();
                parameters.Add("type", type);
                return GetRequest(
                    Path.Combine(AppConstants.SERVER_PERSONAL_HOST, BindPhoneUrl),
                    parameters);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("绑定手机失败：" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 检测是否绑定手机号
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        internal static bool CheckBindPhone(string id)
        {
            // Does not go through GetRequest, because it has its own status codes: "500211" means
            // a phone is bound and returns true, "500210" returns false with a message in
            // ErrorMsg. Any other reply, or an empty one, returns false and leaves ErrorMsg
            // unchanged. An exception sets a retry message in ErrorMsg.
            try
            {
                Dictionary<string, string> parameters =
                    new Dictionary<string, string>();
                parameters.Add("user_id", rSA.Encode(id));
                parameters["s"] = DateTime.Now.Ticks.ToString();
                string jsonObj = HttpHelper.HttpPost(Path.Combine(AppConstants.SERVER_PERSONAL_HOST, CheckBindPhoneUrl), parameters, 300000);
                if (string.IsNullOrEmpty(jsonObj))
                {
                    return false;
                }
                PersonalObject po = JsonHelper.Instance.JsonsDeserialize<PersonalObject>(jsonObj);
                if (po != null && po.statusCode == "500211")
                {
                    //已经绑定过手机号
                    return true;
                }
                else if (po != null && po.statusCode == "500210")
                {
                    ErrorMsg = "该账号尚未绑定手机号，如想找回密码请联系客服。";
                    //未绑定手机号
                    return false;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                ErrorMsg = "检查是否绑定过手机失败，请稍候再试。";
                LogHelper.Instance.Error("检查绑定手机失败：" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 解除绑定
        /// </summary>
        /// <param name="phone"></param>
        /// <param name="smsCode"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        internal static bool UnBindPhone(string phone, string smsCode, string type)
        {
            // Sends the same fields as BindPhone to the unbind endpoint.
            try
            {
                Dictionary<string, string> parameters =
                    new Dictionary<string, string>();
                parameters.Add("phone", rSA.Encode(phone));
                parameters.Add("smsCode", rSA.Encode(smsCode));
                parameters["s"] = DateTime.Now.Ticks.ToString();
                parameters.Add("type", type);
                return GetRequest(
                    Path.Combine(AppConstants.SERVER_PERSONAL_HOST, UnBindPhoneUrl),
                    parameters);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("解绑手机失败：" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Sends the profile fields unencrypted. "photo" is added only when non-empty, so an empty
        /// value leaves the avatar out of the request.
        /// </summary>
        internal static bool UpdateUserInfo(string name,string rkxd, string school, string sex, 
            string userId, string usertype,string zxxkc, string photo)
        {
            try
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("rkxd", rkxd);
                parameters.Add("zxxkc", zxxkc);
                parameters.Add("name", name);
                parameters.Add("school", school);
                parameters.Add("sex", sex);
                parameters.Add("user_id", userId);
                parameters["s"] = DateTime.Now.Ticks.ToString();
                parameters.Add("user_type", usertype == "A01" ? "1" : (usertype == "A02" ? "2" : ""));
                if (!string.IsNullOrEmpty(photo))
                {
                    parameters.Add("photo", photo);
                }
                return GetRequest(
                    Path.Combine(AppConstants.SERVER_PERSONAL_HOST, UpdateUserInfoUrl),
                    parameters);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("修改用户信息失败：" + ex.Message);
                return false;
            }
        }
        //提交请求并校验返回的状态码
        private static bool GetRequest(string requestUrl, Dictionary<string, string> parameters)
        {
            try
            {
                // Reset first so that a failure with an unknown status code leaves ErrorMsg empty
                // instead of holding a stale message.
                ErrorMsg = string.Empty;
                string jsonObj = HttpHelper.HttpPost(requestUrl, parameters, 300000);
                if (string.IsNullOrEmpty(jsonObj))
                {
                    return false;
                }
                PersonalObject po = JsonHelper.Instance.JsonsDeserialize<PersonalObject>(jsonObj);
                if (po != null && po.statusCode == PersonalInfoBaseViewModel.SuccessCode)
                {
                    // Only the find-password endpoint, recognised by URL suffix, fills ResetPhone
                    // from the response data.
                    if (po.data != null && requestUrl.EndsWith(PersonalInfoBaseViewModel.FindPwdUrl))
                    {
                        ResetPhone = po.data.ToString();
                        // Masks the phone by keeping characters 0–2 and 7–10. For example,
                        // "12345678901" shows as "123****8901". If this throws, the catch below
                        // sets ErrorMsg and the call returns false even though the server reported
                        // success.
                        ErrorMsg = string.Format("验证码已发送至:{0}****{1},请查收", ResetPhone.Substring(0, 3), ResetPhone.Substring(7, 4));
                    }
                    return true;
                }
                else
                {
                    switch (po.statusCode)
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
            }
            catch (Exception ex)
            {
                ErrorMsg = "提交信息发生错误：" + ex.Message;
                LogHelper.Instance.Error("修改用户信息时发生错误：" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 返回密码的BASE64加密密文
        /// </summary>
        /// <param name="password">待进行BASE64加密的密码</param>
        /// <returns></returns>
        internal static string PasswordBase64Encode(string password)
        {
            // Encodes the UTF-8 bytes as Base64. For example, "abc" becomes "YWJj". If the
            // conversion throws, the catch returns the input unchanged. The GetBytes call sits
            // outside the try, so exceptions from it propagate to the caller.
            string encodedPassword = string.Empty;
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(password);
            try
            {
                encodedPassword = Convert.ToBase64String(bytes);
            }
            catch
            {
                encodedPassword = password;
            }

            return encodedPassword;
        }

        #endregion

    }
}
