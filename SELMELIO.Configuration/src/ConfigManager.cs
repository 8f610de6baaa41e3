/*
 * Keeps one process-wide IConfiguration. Init stores it and AppSettings returns it, so AppSettings
 * is null until Init runs, and a later Init replaces the earlier instance.
 */
namespace SELMELIO.Configuration
{
    public abstract class ConfigManager
    {
        private static IConfiguration mConfiguration = null;

        /// <summary>
        /// 应用程序设置信息
        /// </summary>
        public static IConfiguration AppSettings { get { return mConfiguration; } }

        /// <summary>
        /// 初始化配置实现程序
        /// </summary>
        /// <param name="configuration"></param>
        public static void Init(IConfiguration configuration)
        {
            mConfiguration = configuration;
        }
    }
}
