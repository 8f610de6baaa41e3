/*
 * Starts, inspects and kills processes through System.Diagnostics.Process. The start and kill
 * helpers log exceptions through LogHelper instead of throwing them. StartWithoutWindow and Start
 * each build a fresh StartInfo from the given path, arguments, verb and working directory, and
 * return the started Process or null. The GetParentProcess overloads read the parent id with
 * NtQueryInformationProcess and look that process up. DeleteProcessByName kills every running
 * process with a given name.
 */
using System;
using System.Diagnostics;
using System.Security.Principal;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using SELMELIO.Attributes;
using SELMELIO.Logs;

namespace SELMELIO.Utilities
{
    /// <summary>
    /// 进程管理类
    /// </summary>
    public class ProcessHelper
    {
        /// <summary>
        /// 运行exe文件或者文档文件
        /// </summary>
        /// <param name="exePath">exe文件或者文档文件路径</param>
        /// <param name="arg">exe路径或者文档文件路径所带的参数</param>
        /// <param name="verb">操作（exe文件类型可以默认,文档文件可设置为：open，否则打开失败。）</param>
        /// <param name="workdir">exe和doc文件所在目录</param>
        /// <returns>进程对象</returns>
        public static Process StartWithoutWindow(string exePath,
            string arg = "",
            string verb = "",
            string workdir = "")
        {
            // Any failure, such as a missing file or a null verb, is logged and becomes a null
            // return.
            try
            {
                Process process = new Process();
                process.StartInfo.FileName = exePath;
                process.StartInfo.Arguments = arg;
                if (verb.Length > 0)
                {
                    process.StartInfo.Verb = verb;
                }
                process.StartInfo.CreateNoWindow = true;
                // The file is started directly unless a verb is given, which needs the shell.
                // CreateNoWindow keeps a console program from opening a window.
                process.StartInfo.UseShellExecute = verb.Length > 0;
                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                // No stream is redirected, so the child uses its own handles and nothing has to be
                // drained here.
                process.StartInfo.RedirectStandardError = false;
                process.StartInfo.RedirectStandardOutput = false;
                process.StartInfo.RedirectStandardInput = false;
                if (!string.IsNullOrWhiteSpace(workdir))
                {
                    process.StartInfo.WorkingDirectory = workdir;
                }
                // The process is returned without waiting, and the caller decides whether to wait
                // on or dispose it.
                process.Start();

                return process;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
            }
            return null;
        }
        /// <summary>
        /// 启动一个EXE程序
        /// </summary>
        /// <param name="exePath"></param>
        /// <param name="arg"></param>
        /// <param name="verb"></param>
        /// <returns>返回程序或服务的句柄</returns>
        public static Process Start(string exePath,
            string arg = "",
            string verb = "",
            string workDir = "")
        {
            try
            {
                Process process = new Process();
                process.StartInfo.FileName = exePath;
                // Arguments and verb are only set when non-empty, and a null arg or verb throws
                // here and ends in a logged null return.
                if (arg.Length > 0)
                {
                    process.StartInfo.Arguments = arg;
                }
                if (verb.Length > 0)
                {
                    process.StartInfo.Verb = verb;
                }
                process.StartInfo.ErrorDialog = false;
                process.StartInfo.WindowStyle = ProcessWindowStyle.Maximized;
                // The file is started directly rather than through the shell, so exePath has to
                // name an executable rather than a document.
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.CreateNoWindow = false;
                if (!string.IsNullOrWhiteSpace(workDir))
                {
                    process.StartInfo.WorkingDirectory = workDir;
                }

                process.Start();
                return process;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
            }
            return null;
        }
        /// <summary>
        /// Native call used by the parent lookups. Information class 0 requests the basic process
        /// information, whose InheritedFromUniqueProcessId gives the parent id.
        /// </summary>
        [DllImport("ntdll.dll")]
        private static extern int NtQueryInformationProcess(IntPtr processHandle, int processInformationClass, ref ParentProcessInfo processInformation, int processInformationLength, out int returnLength);
        /// <summary>
        /// 获取父进程
        /// </summary>
        /// <returns>父进程，失败返回null</returns>
        public static Process GetParentProcess()
        {
            // Versions before major 5 throw PlatformNotSupportedException instead of returning
            // null.
            if (Environment.OSVersion.Version.Major < 5)
            {
                throw new System.PlatformNotSupportedException();
            }

            IntPtr handle = Process.GetCurrentProcess().Handle;
            ParentProcessInfo pbi = new ParentProcessInfo();
            int returnLength;
            // A non-zero status means the query failed, and null is returned.
            int status = NtQueryInformationProcess(handle, 0, ref pbi, Marshal.SizeOf(pbi), out returnLength);
            if (status != 0)
                return null;

            try
            {
                // If no process with the parent id can be found or opened, the exception is
                // swallowed and null is returned.
                return Process.GetProcessById(pbi.InheritedFromUniqueProcessId.ToInt32());
            }
            catch (Exception)
            {
                // not found
                return null;
            }
        }
        /// <summary>
        /// 获取父进程
        /// </summary>
        /// <param name="id">进程id</param>
        /// <returns>父进程，失败或没找到返回null</returns>
        public static Process GetParentProcess(int id)
        {
            // An id with no running process makes GetProcessById throw, and reading Handle can
            // throw too, and neither is caught here.
            Process process = Process.GetProcessById(id);
            return GetParentProcess(process.Handle);
        }
        /// <summary>
        /// 获取父进程
        /// </summary>
        /// <param name="handle">进程句柄</param>
        /// <returns>父进程，失败或没找到返回null</returns>
        public static Process GetParentProcess(IntPtr handle)
        {
            // Runs the same query on the given handle, without the version check. Only an
            // ArgumentException from the id lookup becomes null.
            ParentProcessInfo pbi = new ParentProcessInfo();
            int returnLength;
            int status = ProcessHelper.NtQueryInformationProcess(handle, 0, ref pbi, Marshal.SizeOf(pbi), out returnLength);
            if (status != 0)
                return null;

            try
            {
                return Process.GetProcessById(pbi.InheritedFromUniqueProcessId.ToInt32());
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        /// <summary>
        /// 根据进程名关闭服务
        /// </summary>
        /// <param name="procName"></param>
        /// <returns></returns>
        public static bool DeleteProcessByName(string procName)
        {
            string prcname = string.Empty;
            try
            {
                // A null name throws here and the outer handler returns false. GetProcessesByName
                // expects the name without the .exe extension.
                prcname = procName.ToLower();//变小写
                //选给定名的进程点，如果有多个用户调试不同的在线程 
                Process[] processes = Process.GetProcessesByName(prcname);
                try
                {
                    Process calc = null;
                    // Each match that has not exited is killed, and an empty array still returns
                    // true. The first Kill that throws, for example when access is denied or the
                    // process exits between the check and the kill, stops the loop and returns
                    // false, leaving later matches running.
                    for (int i = 0; i < processes.Length; i++)
                    {
                        calc = processes[i];
                        if (!calc.HasExited)
                        {
                            calc.Kill();
                        }
                    }
                    return true;
                }
                catch (Exception ex)//发生错误
                {
                    LogHelper.Instance.Error(ex);
                    return false;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
                return false;
            }
        }

    }
}
