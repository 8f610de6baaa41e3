namespace SELMELIO.SelvaRa.Model
{
    /// <summary>
    /// 学习数据回传服务器
    /// </summary>
    public class UploadUrlResultModel
    {
        /// <summary>
        /// 接口获得状态
        /// </summary>
        public string _APP_RESULT_OPT_CODE { get; set; }
        /// <summary>
        /// 上传地址
        /// </summary>
        public string RESULT_URL { get; set; }
    }
}
