/*
 * Creates, deletes and checks Windows .lnk shortcut files, and each method builds the path from
 * the directory, the shortcut name and .lnk. Create writes the file through the WshShell COM
 * object, while Delete and IsExists only use file-system calls. All three report failure as false
 * rather than throwing, and Create and Delete log the exception message.
 */
using IWshRuntimeLibrary;
using SELMELIO.Logs;
using System;
using System.IO;

namespace SELMELIO.ZalreMex.Common
{
    public class ShortcutTool
    {
        /// <summary>
        /// 创建快捷方式
        /// </summary>
        /// <param name="directory">快捷方式目录路径</param>
        /// <param name="shortcutName">快捷方式名称</param>
        /// <param name="targetPath">快捷方式指向的程序目录</param>
        /// <param name="description">快捷方式描述</param>
        /// <param name="iconLocation">快捷方式的图标位置（exe）</param>
        public static bool Create(string directory, string shortcutName, string targetPath, string description = null, string iconLocation = null)
        {
            try
            {
                // The folder is created first so that Save has somewhere to write; an existing
                // folder is left as it is.
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }
                string shortcutPath = Path.Combine(directory, string.Format("{0}.lnk", shortcutName));//桌面快捷方式的路径
                // The shell object is activated late-bound from its class id and cast to the
                // WshShell interface.
                WshShell shell = (WshShell)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("72C24DD5-D70A-438B-8A42-98424B88AFB8")));//创建快捷方式对象
                // Nothing reaches disk until Save is called below.
                IWshShortcut shortcut = (IWshShortcut)shell.CreateShortcut(shortcutPath);//指定快捷方式目标的路径
                shortcut.TargetPath = targetPath;//目标文件夹
                // The working directory is the target's folder, so C:\App\run.exe starts in
                // C:\App.
                shortcut.WorkingDirectory = Path.GetDirectoryName(targetPath);//设置目标文件夹
                shortcut.WindowStyle = 1;//设置运行方式，默认为常规窗口
                shortcut.Description = description;//设置备注
                // A null or blank icon location falls back to the target itself, so the shortcut
                // shows the executable's own icon.
                shortcut.IconLocation = (string.IsNullOrWhiteSpace(iconLocation)) ? targetPath : iconLocation;//设置图标路径
                shortcut.Save();//保存快捷方式
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("删除快捷方式操作失败！" + ex.Message);
            }
            return false;
        }
        /// <summary>
        /// 删除快捷方式
        /// </summary>
        /// <param name="directory">快捷方式目录路径</param>
        /// <param name="shortcutName">快捷方式名称</param>
        public static bool Delete(string directory, string shortcutName)
        {
            try
            {
                string shortcutPath = Path.Combine(directory, string.Format("{0}.lnk", shortcutName));
                // A shortcut that is already absent still counts as a successful delete.
                if (System.IO.File.Exists(shortcutPath))
                {
                    System.IO.File.Delete(shortcutPath);
                }
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("删除快捷方式操作失败！" + ex.Message);
            }
            return false;
        }
        /// <summary>
        /// 是否存在目标快捷方式
        /// </summary>
        /// <param name="directory">快捷方式目录路径</param>
        /// <param name="shortcutName">快捷方式名称</param>
        /// <returns></returns>
        public static bool IsExists(string directory, string shortcutName)
        {
            try
            {
                string shortcutPath = Path.Combine(directory, string.Format("{0}.lnk", shortcutName));
                if (System.IO.File.Exists(shortcutPath))
                {
                    return true;
                }
            }
            catch { }
            // Reached when the file is missing or when any exception from building or checking the
            // path was swallowed.
            return false;
        }
    }
}
