using SELMELIO.Enums;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Model;
using System;
using System.Collections.Generic;
using System.Windows;

namespace lantevan.sdk.utility.Paramter
{
    /// <summary>
    /// 打开资源参数实体
    /// </summary>
    public class OpenResParamter
    {
        #region Paramter
        /// <summary>
        /// 参数是否OK（无效则拒绝处理）
        /// </summary>
        public bool ParamterIsOk { get; set; } = true;
        /// <summary>
        /// 是否取消
        /// </summary>
        public bool IsCancel { get; set; }
        /// <summary>
        /// 返回信息
        /// </summary>
        public string ErrorMsg { get; set; }

        /// <summary>
        /// 资源json数据
        /// </summary>
        public string ResId { get; set; }
        /// <summary>
        /// 播放器地址
        /// </summary>
        public string PlayerUrl { get; set; }
        /// <summary>
        /// oss资源地址
        /// </summary>
        public string OssFileUrl { get; set; }
        /// <summary>
        /// 播放入口文件
        /// </summary>
        public string IndexUrl { get; set; }
        /// <summary>
        /// 资源文件位置
        /// </summary>
        public string FilePath { get; set; }
        /// <summary>
        /// 图片查看器(图片资源时使用)专用，需要指定位置
        /// </summary>
        public int PageNum { get; set; }
        /// <summary>
        /// 播放器类型
        /// </summary>
        public PlayerEunmType PlayerType { get; set; }
        /// <summary>
        /// 图集播放时的图片路径(包含fileid)
        /// </summary>
        public List<string> LstImagePath;

        /// <summary>
        /// 是否是在线资源，true的话，则查找本地数据库是否存在该资源
        /// &lt;para /&gt;默认打开是在线资源
        /// </summary>
        public bool IsOnline { get; set; } = true;
        /// <summary>
        /// 是否强制本地播放，默认是flash播放器
        /// </summary>
        public bool UseLocalResPlay { get; set; } = false;
        /// <summary>
        /// Backing field for EncryptorFlg. It starts as false, so a resource counts as not encoded
        /// unless a caller sets the flag.
        /// </summary>
        private bool encryptorFlg;
        /// <summary>
        /// 是否编码资源
        /// </summary>
        public bool EncryptorFlg
        {
            // The getter returns the field exactly as stored. Nothing here works out the value
            // from the file or from PlayerType.
            get { return encryptorFlg; }
            // The setter stores any value with no check and no side effect. Changing the flag
            // after the player has opened only changes this object.
            set { encryptorFlg = value; }
        }
        /// <summary>
        /// 获取播放器所需要的参数
        /// </summary>
        public PlayerPara PlayerParanter { get; set; }
        /// <summary>
        /// 是不是nq协议的资源（这个字段没用了，可以不用管它）
        /// </summary>
        public bool IsNqRes { get; set; } = false;
        /// <summary>
        /// 是否是语数英那边播过来的资源
        /// </summary>
        public bool IsChineseCardRes { get; set; } = false;

        /// <summary>
        /// 资源id（只有中文分卡的有）
        /// </summary>
        public string SourceId { get; set; }
        /// <summary>
        /// Backing field for FtRes. It starts as false, so a resource is not treated as coming from
        /// question import unless a caller sets it.
        /// </summary>
        private bool ftRes;
        /// <summary> 
        /// 是否是灌题来的资源
        /// </summary>
        public bool FtRes
        {
            // The getter returns the stored field without working anything out, so it reflects
            // only what the caller set.
            get { return ftRes; }
            // The setter stores the value with no check. FtRes does not depend on IsOnline,
            // SourceType or the other flags, so callers must keep them consistent themselves.
            set { ftRes = value; }
        }
        /// <summary>
        /// 获取资源所需要的参数
        /// </summary>
        public string UserId { get; set; }
        /// <summary>
        /// 是否显示下载资源提示询问，小于3M的视频音频真实或者设定的最大值就不弹提示了
        /// </summary>
        public bool ShowQuestionDownloadRes { get; set; } = true;

        /// <summary>
        /// 是否显示资源信息
        /// </summary>
        public bool ShowInfoMsg { get; set; } = true;

        /// <summary>
        /// 是否创建新的窗口，默认不创建
        /// </summary>
        public bool CreateNewWindow { get; set; } = false;
        /// <summary>
        /// 用户资源保存时的参数，由FileProcess把数据带过来
        /// 个人空间保存的时候，会通过该参数把Model传入PlayerManger
        /// </summary>
        public SELMELIO.Models.UserResourceModel UserRes { get; set; }
        /// <summary>
        /// 新速课的在线资源实体
        /// </summary>
        public SELMELIO.Models.OnlineResModel NqRes { get; set; }
        /// <summary>
        /// 请求来自的网站
        /// </summary>
        public ResSourceType SourceType { get; set; }

        /// <summary>
        /// A free-form string with no default, so it is null until a caller sets it. It sits
        /// alongside the PlayerType enum and is not checked against it here, so a mismatch between
        /// the two is not caught by this class.
        /// </summary>
        public string ResType { get; set; }

        /// <summary>
        /// 查看资源信息
        /// </summary>
        public bool ShowResInfo { get; set; }

        /// <summary>
        /// 当前win，如果是ggb播放器，需要这个参数来判断是哪个页面做进一步操作
        /// </summary>
        public Window OwnerWin { get; set; }

        /// <summary>
        /// office类型的文件是本地的还是在线的
        /// </summary>
        public bool OfficeFileLocal { get; set; }
        /// <summary>
        /// 是否展示播放器，true，展示播放器
        ///                  false，不展示播放器，使用第三方播放器播放
        /// </summary>
        public bool IsShowPlayer { get; set; } = true;

        /// <summary>
        /// 播放器加载完成后，是否立即执行播放动作
        /// </summary>
        public bool PlayWhenLoaded { get; set; } = true;

        /// <summary>
        /// 播放完成后是否关闭
        ///   true，自动关闭播放器，并清除播放界面相关
        /// </summary>
        public bool CloseWhenPlayCompleted { get; set; } = true;

        /// <summary>
        /// 是否可编辑
        /// </summary>
        public bool IsEditeMode { get; set; } = false;
        /// <summary>
        /// 控制编辑模式下是否显示保存按钮
        /// </summary>
        public bool IsShowSaveBtn { get; set; } = true;
        /// <summary>
        /// 是否在保存后自动关闭窗口,如果为False时，将不自动关闭
        /// </summary>
        public bool IsCloseWhenSave { get; set; } = true;

        /// <summary>
        /// 是否删除临时文件夹.如果为false时，将不删除
        /// </summary>
        public bool DelTempDir { get; set; } = true;

        #region CallBack
        /// <summary>
        /// 数据保存回调函数
        /// </summary>
        public Action<string, Window> AppToolDataSaveCallback { get; set; }

        /// <summary>
        /// 保存主动指定翻页的记录
        /// </summary>
        public SortedDictionary<int, int> DicTurnPage { get; set; }
        /// <summary>
        /// EZPLAYER要求页面外部提供翻页功能时，回调页面翻页接口来处理
        /// </summary>
        public Action<int> TurnPageCallBack { get; set; }

        /// <summary>
        /// 班级活动的信息
        /// </summary>
        public SELMELIO.Models.ClassActivityInfoModel ClassActivityInfo { get; set; }

        /// <summary>
        /// 班级活动保存回调
        /// </summary>
        public Action<ClassActivityInfoModel, UserResourceModel, Window> ClassActivityDataSaveCallBack { get; set; }

        /// <summary>
        /// 另存为新的回调
        /// </summary>
        public Action<string, string, UserResourceModel, Window> GgbDataSaveCallBack { get; set; }

        /// <summary>
        /// 下载资源回调
        /// </summary>
        public Action<UserResourceModel, Window> DownloadUserResCallBack { get; set; }

        /// <summary>
        /// 分享资源回调
        /// </summary>
        public Action<UserResourceModel, Window> ShareUserResCallBack { get; set; }

        /// <summary>
        /// 加入课程回调
        /// </summary>
        public Action<UserResourceModel, Window> UserResAddCourseCallBack { get; set; }

        /// <summary>
        /// 下载共享同步资源回调
        /// </summary>
        public Action<SharedResDataModel, Window> DownloadShareSyncResCallBack { get; set; }
        /// <summary>
        /// 收藏共享同步资源回调
        /// </summary>
        public Action<SharedResDataModel, Window> CollectShareSyncResCallBack { get; set; }
        /// <summary>
        /// 加入班级回调
        /// </summary>
        public Action<SharedResDataModel, Window> AddCourseShareSyncResCallBack { get; set; }

        /// <summary>
        /// 加入班级回调
        /// </summary>
        public Action<CourseResModel, bool> AddCourseResCallBack { get; set; }
        #endregion

        #endregion
    }
}
