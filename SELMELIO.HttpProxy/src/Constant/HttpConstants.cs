namespace SELMELIO.HttpProxy.Constant
{
    /// <summary>
    /// Http请求常量
    /// </summary>
    class HttpConstants
    {
        /// <summary>
        /// 1K数据
        /// </summary>
        public static readonly int DATA_1K = 1024;

        /// <summary>
        /// 监听的开始端口
        /// </summary>
        public static readonly int START_PORT = 30510;

        /// <summary>
        /// 最大端口服务连接数
        /// </summary>
        public static readonly int MAX_CONNECTIONS = 2048;

        /// <summary>
        /// 最大支持的播放内存大小
        /// </summary>
        public const int MAX_FILE_SIZE = 200 * 1024 * 1024;

        /// <summary>
        /// 服务器线程最大并发数
        /// </summary>
        public static readonly int SERVER_MAX_CONCURRENT_COUNT = 50;

        /// <summary>
        /// 服务器线程最大并发队列数
        /// </summary>
        public static readonly int SERVER_MAX_QUEUE_COUNT = 80;

        /// <summary>
        /// 文件Meta信息最大并发队列数
        /// </summary>
        public static readonly int META_MAX_QUEUE_COUNT = 5000; 

        /// <summary>
        /// 缓存线程最大并发数
        /// </summary>
        public static readonly int CACHE_MAX_TASK_COUNT = 10;

        /// <summary>
        /// 缓存线程秘钥
        /// </summary>
        public static readonly string CACHE_SECRETKEY = "qazwsx";

        /// <summary>
        /// url过期时间(分钟)
        /// </summary>
        public static readonly int URL_EXPIRES = 30;

        /// <summary>
        /// 参数data
        /// </summary>
        public static readonly string PARA_DATA = "data";

        /// <summary>
        /// 时间格式
        /// </summary>
        public static readonly string DATE_FORMAT = "yyyyMMddHHmmssfff";

        /// <summary>
        /// 数据库名称
        /// </summary>
        public static readonly string DB_Name = "Ro53Pl7vJa5WH";

        /// <summary>
        /// 数据库连接密钥
        /// </summary>
        public static readonly string DB_Pwd = "J16UNcM801D1k56wNrM";

        /// <summary>
        /// 允许播放器示例
        /// </summary>
        public static string[] ALLOW_AGENT_LIST = new string[] { "JXPiOSPlayer" };
    }
}
