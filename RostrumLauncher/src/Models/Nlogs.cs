/*
 * Builds a global NLog configuration and installs it each time an instance is constructed. Every
 * logger at Debug and above writes to a daily file under the parent of the startup folder, and the
 * public logger field writes through that configuration.
 */
using NLog;
using NLog.Config;
using NLog.Targets;
using System.IO;
using System.Windows.Forms;

namespace RostrumLauncher.Models
{
    public class Nlogs
    {
        public Logger logger = LogManager.GetLogger("Nlogs");
        public Nlogs()
        {
            var config = new LoggingConfiguration();//NLog配置实例
            var logtarget = new ColoredConsoleTarget();
            var filetarget = new FileTarget();
            var rule = new LoggingRule("*", LogLevel.Debug, filetarget);//输出规则
            config.AddTarget("console", logtarget);               //配置目标： 控制台  文件
            config.AddTarget("file", filetarget);
            logtarget.Layout = "${longdate} ${uppercase:${level}} ${message}";//控制台格式化输出
            DirectoryInfo directory = new DirectoryInfo(Application.StartupPath);
            string dName = directory.Parent.FullName;
            config.Variables.Add("cuspath", dName);//文件路径
            // ${shortdate} renders as yyyy-MM-dd, so one file is written per day, for example
            // <parent>\Log\gepLog\<yyyy-MM-dd>.log.
            filetarget.FileName = "${var:cuspath}/Log/gepLog/${shortdate}.log";
            filetarget.Layout = "${longdate} ${uppercase:${level}} ${message}";//文件格式化输出
            config.LoggingRules.Add(rule);
            // Assigning Configuration replaces the configuration that was active, so the most
            // recently constructed instance decides where logs go.
            LogManager.Configuration = config;
        }
    }
}
