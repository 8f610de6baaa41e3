namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 埋点: 导出教材
    /// </summary>
    public static class DataAnalysisBaseConstants
    {
        /// <summary>
        /// Every value equals its field name. Export, export result and cancel each have their own
        /// _FromPos string.
        /// </summary>
        public const string ExportTextbooks_Export = "ExportTextbooks_Export";
        public const string ExportTextbooks_FromPos = "ExportTextbooks_FromPos";
        public const string ExportTextbooks_ExportResult = "ExportTextbooks_ExportResult";
        public const string ExportTextbooks_ExportResult_FromPos = "ExportTextbooks_ExportResult_FromPos";
        /// <summary>
        /// Cancel has an active and a _Passive variant with distinct values.
        /// </summary>
        public const string CloseExportTextbooks_Cancel = "CloseExportTextbooks_Cancel";
        public const string CloseExportTextbooks_Cancel_Passive = "CloseExportTextbooks_Cancel_Passive";
        public const string CloseExportTextbooks_Cancel_FromPos = "CloseExportTextbooks_Cancel_FromPos";
    }
}
