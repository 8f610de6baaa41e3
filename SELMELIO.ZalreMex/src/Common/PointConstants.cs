namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 埋点: 同步与导入的事件ID和位置
    /// </summary>
    public static class PointConstants
    {
        /// <summary>
        /// Each value equals its field name. The download IDs use DWLOAD, not DOWNLOAD, so search
        /// for that spelling.
        /// </summary>
        public const string SC_EA_BTN_CLICK = "SC_EA_BTN_CLICK";
        public const string SUBSYSTEM_LOCATOR_TBREADING_WINDOW_CODE = "SUBSYSTEM_LOCATOR_TBREADING_WINDOW_CODE";
        /// <summary>
        /// Annotation upload and download each have a start ID and _SC variants. Upload also has a
        /// _CMPT variant.
        /// </summary>
        public const string SC_EA_ANNO_UPLOAD = "SC_EA_ANNO_UPLOAD";
        public const string SUBSYSTEM_CLASS_CODE = "SUBSYSTEM_CLASS_CODE";
        public const string SC_EA_ANNO_UPLOAD_SC = "SC_EA_ANNO_UPLOAD_SC";
        public const string SC_EA_ANNO_UPLOAD_CMPT = "SC_EA_ANNO_UPLOAD_CMPT";
        public const string SC_EA_ANNO_DWLOAD = "SC_EA_ANNO_DWLOAD";
        public const string SC_EA_ANNO_DWLOAD_SC = "SC_EA_ANNO_DWLOAD_SC";
        public const string SC_EA_LDF_UPLOAD = "SC_EA_LDF_UPLOAD";
        public const string SC_EA_LDF_DWLOAD = "SC_EA_LDF_DWLOAD";
        public const string SC_EA_FDF_UPLOAD_CMPT = "SC_EA_FDF_UPLOAD_CMPT";
        public const string SC_EA_LDF_DWLOAD_CMPT = "SC_EA_LDF_DWLOAD_CMPT";
        public const string SC_EA_CMARK_UPLOAD = "SC_EA_CMARK_UPLOAD";
        public const string SC_EA_PPE_IMPORT = "SC_EA_PPE_IMPORT";
    }
}
