using System;

namespace SELMELIO.ZaldeNix
{
    /// <summary>
    /// 应用程序常量: formats, folder names, resource kinds and the client's fixed texts.
    /// </summary>
    public static class ApplicationConsts
    {
        public const string SELMELIO_CLIENT_ID = "selmelio_zalremex";
        public const string SELMELIO_PRODUCT_NAME_RECITE = "SELMELIO_PRODUCT_NAME_RECITE_9760DF03-3792-4173-A1FC-CA7AB0914093";

        public const string DATE_TIME_FORMATE = "yyyy-MM-dd HH:mm:ss";
        /// <summary>
        /// 用于文件名的时间格式
        /// </summary>
        public const string DATE_TIME_FORMATE1 = "yyyyMMddHHmmss";
        public const string SELMELIO_BACKUP_SUFFIX = "jxpbk";
        public const string PDF_SUFFIX = ".pdf";
        public const string FDF_SUFFIX = ".fdf";
        public const string ZIP_SUFFIX = ".zip";
        public const string FileSeparator = ".";
        public const string FILE_NAME_SPLITE = "___";
        public const string Regular_Slash = "/";
        /// <summary>
        /// 用户资源的服务器路径: /{机构}/{用户}/{相对文件名}
        /// </summary>
        public const string LocalAbsolutePath = "/{0}/{1}/{2}";

        #region 目录
        public const string DIR_COMMON = "Common";
        public const string DIR_CommonRes = "CommonRes";
        public const string DIR_TEXT = "Text";
        public const string DIR_VOLUMES = "XAesEnc";
        public const string DIR_EMBEDDED = "BuiltRes";
        public const string DIR_EXTERNAL_BOOKS = "ExternalBooks";
        #endregion

        #region 资源类型
        public const string RJ_CLOUD_RES_TYPE = "VOICE";
        public const string RISE_CLOUD_RES_TYPE = "RISE";
        public const string CLOUD_RES_TYPE = "CLOUD";
        public const string CLOUD_RES = "_CLOUD";
        public const string SHARED_RES_TYPE = "SHARED";
        public const string CLASS_RES_TYPE = "CLASS";
        public const string CLASS_RES_TYPE_COLUMN = "ClassResType";
        public const string CLASSRES_TO_PREVIEW = "CLASSRES_TO_PREVIEW";
        public const string PVTBIZ_TYPE_LOCAL = "0";
        public const string POSTYPE_CF = "CF";
        public const string POSTYPE_CG = "CG";
        public const string SourceCreate = "create";
        public const string LOG_FROM_POS_CREATE_RES = "create_res";

        public const string VIDEO_RESOURCE_TYPE_ID = "1";
        public const string AUDIO_RESOURCE_TYPE_ID = "2";
        public const string ANIMATION_RESOURCE_TYPE_ID = "3";
        public const string IMAGE_RESOURCE_TYPE_ID = "4";
        public const string DOCUMENT_RESOURCE_TYPE_ID = "5";
        public const string WEBPAGE_RESOURCE_TYPE_ID = "6";
        public const string OFF_WEB_RESOURCE_TYPE_ID = "7";

        /// <summary>
        /// 内嵌资源（Ys）的类别: 阅读、笔记、绘制、文件、补充、题
        /// </summary>
        public const string YS_RES_YD = "YD";
        public const string YS_RES_BJ = "BJ";
        public const string YS_RES_HZ = "HZ";
        public const string YS_RES_WJ = "WJ";
        public const string YS_RES_BL = "BL";
        public const string YS_RES_T = "T";

        public const string FIELD_DATA_TBTYPE_YES = "1";
        public const string FIELD_DATA_TBTYPE_NO = "0";
        #endregion

        #region 应用
        public const string GGB_APPLY_ID = "2101008";
        public const string INTERACTIVE_APPLY_ID = "2101009";
        #endregion

        #region 接口
        public const string UpdateUserResources = "/api/User/UpdateUserResources";
        public const string UR_QUERY_BOOK_RES = "data/userresources/appgetuserresources";
        public const string SUCCESS = "success";
        public const string RESULT_OK = "true";
        #endregion

        #region 应用程序属性键
        public const string LOGIN_USER_ID = "LOGIN_USER_ID";
        public const string LOGIN_USER_NAME = "LOGIN_USER_NAME";
        #endregion

        #region 文本
        public const string OPEN_STR = "open";
        public const string CLOSE_STR = "close";
        public const string TEXT_CONFIRM = "确定";
        public const string MSG_RES_LOST = "资源文件不存在，请重新下载。";
        public const string EXIT_MESSAGE = "确定要退出吗？";
        #endregion

        /// <summary>
        /// 将DateTime转换为以秒为单位的Unix时间戳。
        /// </summary>
        public static long ConvertDateTimeToInt(DateTime time)
        {
            return (time.ToUniversalTime().Ticks - 621355968000000000L) / 10000000L;
        }
    }
}
