using log4net.Appender;

namespace SELMELIO.Logs
{
    /// <summary>
    /// Rolling file appender that also carries how many days a rolled log file is kept;
    /// LogHelper.DeleteExpiredLogFiles deletes older ones.
    /// </summary>
    public class ExpireRollingFileAppender : RollingFileAppender
    {
        public int ExpireDuration { get; set; }
    }
}
