/*
 * Keeps a user's login between runs and applies a server login response to the running
 * application. To save credentials, they are escaped, joined with '&', written as plain text to
 * LoginRec.txt and encrypted into LoginRacRec.txt, after which the plain file is removed. Reading
 * reverses this through a temporary plain file that is deleted after it is read. The two
 * SaveLoginResultInfo overloads run the same steps on a parsed user: they set tracker and
 * CommonParamter values, replace the stored user and device rows, and register each device and its
 * service URL in RequestUrls by flag. They then start the photo download, whose callback
 * SetMainTitleUser updates the title bar on the UI thread.
 */
using SELMELIO.Data;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.ZalreMex.Enums;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.ZaldeNix;
using SELMELIO.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace SELMELIO.ZalreMex.Common
{
    public class LoginHelper
    {
        // 保存Json对象到文件
        private JsonHelper mJsonOperate;
        // 设备信息
        private DevicesDataAccess mDevDbOper;

        private ConstDatasHelper mConstDataOper;

        /// <summary>
        /// Holds the stored user rows; SaveLoginResultInfo clears all users before inserting the
        /// newly logged-in one.
        /// </summary>
        private UserDataAccess mUserDataOper;

        /// <summary>
        /// Downloads the user photo; its callback is set again on every SaveLoginResultInfo call,
        /// just before the download starts.
        /// </summary>
        private DownloadUuserPhotoHelper mDownloadUuserPhoto;

        public LoginHelper()
        {
            mJsonOperate = new JsonHelper();
            mDevDbOper = new DevicesDataAccess();
            mConstDataOper = new ConstDatasHelper();
            mUserDataOper = new UserDataAccess();
            mDownloadUuserPhoto = new DownloadUuserPhotoHelper();
        }

        /// <summary>
        /// 功能描述 ：把内容加密后保存到指定文件
        /// 参数    ：content-加密的文本;
        ///                srcFile- 加密数据保存到文件的地址
        ///                destFile-加密后的数据通过此文件保存
        /// 返回值 ：无
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SaveEncryptFile(string srcFile, string destFile, string content)
        {
            try
            {
                // The plain text goes to srcFile first because CryptorHelper.FileEncrypt works
                // from one file path to another.
                FileInfo fileInfo = new FileInfo(srcFile);
                if (fileInfo.Exists)
                {
                    fileInfo.Delete();
                }
                DirectoryInfo dirInfo = fileInfo.Directory;
                // Creating the folder lets the first save succeed when the encryption folder does
                // not exist yet.
                if (!dirInfo.Exists) dirInfo.Create();
                StreamWriter writer = fileInfo.CreateText();
                writer.Write(content);
                writer.Flush();
                // The writer is closed before encrypting, so the content is fully written and the
                // file is released when FileEncrypt reads it.
                writer.Close();

                FileInfo fileInfo2 = new FileInfo(destFile);
                // Any earlier encrypted file is removed before the new one is produced from
                // srcFile.
                if (fileInfo2.Exists)
                {
                    fileInfo2.Delete();
                }
                /*加密文件*/
                try
                {
                    CryptorHelper.FileEncrypt(srcFile, destFile);
                }
                finally
                {
                    // Runs whether or not the encryption throws. Any failure is logged
                    // and swallowed, so callers never learn that saving failed.
                    fileInfo.Delete();
                }
            }
            catch (Exception e)
            {
                LogHelper.Instance.Error("SaveEncryptFile:" + e.Message);
            }
        }

        /// <summary>
        /// 获取关联的资源上传服务器的设备列表
        /// </summary>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<DeviceModel> GetResUploadDevice()
        {
            // Returns the devices registered under DeviceFlags.WebResUpload, which
            // SaveLoginResultInfo fills from the login response's DeviceBean, so a login result
            // must be saved first for this list to include that server.
            return RequestUrls.GetWebDevices(DeviceFlags.WebResUpload, true);
        }

        /// <summary>
        /// 把用户登录信息保存到文件
        /// </summary>
        /// <param name="username">登录账户</param>
        /// <param name="pwd">登录密码</param>
        /// <param name="isAutoLogin">是否自动登录</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SaveLoginInfo(string username, string pwd, bool isAutoLogin)
        {
            // Fields are joined with '&', each escaped first, so a user name or password that
            // itself contains '&' keeps its field when read back (GetLoginInfoFromLocal unescapes).
            string content = Uri.EscapeDataString(username ?? string.Empty) + "&" + Uri.EscapeDataString(pwd ?? string.Empty) + "&" + isAutoLogin.ToString();
            string aesEncDir = UtilityHelper.GetAesEncDir();
            // Both file names are shared with GetLoginInfoFromLocal and DeleteLoginFile, so a
            // change here must be made there too; LoginRec.txt only holds plain text while a save
            // or read is running.
            string srcFile = Path.Combine(aesEncDir, "LoginRec.txt");
            string destFile = Path.Combine(aesEncDir, "LoginRacRec.txt");

            // Example: user name a&b, password x and auto-login on give a%26b&x&True, which
            // GetLoginInfoFromLocal reads back as the entries a&b, x and True.
            this.SaveEncryptFile(srcFile, destFile,content);
        }

        /// <summary>
        /// 删除登录文件
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DeleteLoginFile()
        {
            string aesEncDir = UtilityHelper.GetAesEncDir();
            // Only the encrypted file is removed; the plain LoginRec.txt is deleted at the end of
            // each save and each successful read, and once this file is gone GetLoginInfoFromLocal
            // returns null.
            string destFile = Path.Combine(aesEncDir, "LoginRacRec.txt");

            this.DeleteFile(destFile);
        }

        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="fileFullName"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DeleteFile(string fileFullName)
        {
            try
            {
                // A missing file is not an error, and any exception from Delete is logged rather
                // than rethrown.
                FileInfo fileInfo = new FileInfo(fileFullName);
                if (fileInfo.Exists)
                {
                    fileInfo.Delete();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("DeleteFile 删除文件错误:" + ex.Message);
            }
        }

        /// <summary>
        /// 保存用户登录返回结果
        /// </summary>
        /// <param name="resultJson"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SaveLoginResultInfo(string resultJson)
        {
            try
            {
                // This is a plain text replace over the whole JSON, so the AliyunPlayAuth key maps
                // onto PlayAuth in UserModel, and the same text inside any value is changed as
                // well.
                resultJson = resultJson.Replace("AliyunPlayAuth", "PlayAuth");
                List<UserModel> list = mJsonOperate.JSONStringToList<UserModel>(resultJson);
                // Only the first user in the list is used; a null or empty list, or a null first
                // entry, leaves all state untouched.
                if (list != null && list.Count > 0)
                {
                    var user = list[0];
                    if (user == null)
                    {
                        return;
                    }

                    // Tracker and CommonParamter values are set before the database writes, so
                    // they keep the new values even if a later step throws into the catch.
                    TrackerManager.Tracker.ProductInfoProvider.ActiveUser = user.UserId;
                    TrackerManager.Tracker.ProductInfoProvider.Organization = user.OrgId;

                    CommonParamter.Instance.PhoneNumber = user.Phone;
                    CommonParamter.Instance.LoginStatus = user.Status;
                    if (!string.IsNullOrEmpty(user.OrgIDs))
                    {
                        // Example: an OrgIDs value of \12\34 becomes /12/34 and then 12/34; only
                        // one leading slash is removed.
                        string tct = user.OrgIDs.Replace("\\", "/");
                        if (tct.StartsWith("/"))
                        {
                            tct = tct.Substring(1);
                        }

                        CommonParamter.Instance.OrgsPath = tct;
                    }

                    // OrgID is only overwritten when the response carries one, so an empty value
                    // keeps the previous OrgID, while PhoneNumber and LoginStatus above are always
                    // overwritten, even with null.
                    if (!string.IsNullOrEmpty(user.OrgId))
                    {
                        CommonParamter.Instance.OrgID = user.OrgId;
                    }

                    // Only the exact string "2" marks a teacher; any other value, including null,
                    // sets false.
                    CommonParamter.Instance.IsTeacher = user.UserType == "2";

                    // Deleting first leaves the user table holding only this user.
                    mUserDataOper.DelAllUsers();
                    mUserDataOper.InsertUser(user);

                    // If ListDevArr is null, the foreach throws; the catch logs it after the user
                    // row has already been replaced and the device table emptied, and the photo
                    // download is never started.
                    List<List<DeviceModel>> arr = user.ListDevArr;
                    // Each inner list's position in ListDevArr is its flag: the first list's
                    // devices get (DeviceFlags)0 and the third list's get (DeviceFlags)2, so the
                    // order of the lists decides every device's flag.
                    int flagIndex = 0;
                    // The device table is cleared once, before all lists; nothing in this method
                    // clears RequestUrls before appending to it.
                    mDevDbOper.DelAllDevices();
                    string url = string.Empty;
                    // 服务器设备列表
                    foreach (List<DeviceModel> flagDevices in arr)
                    {// 设置设备和对应的设备标志
                        DeviceFlags mDevFlags = (DeviceFlags)flagIndex;
                        foreach (DeviceModel device in flagDevices)
                        {
                            device.DevFlag = mDevFlags;

                            // 如果用户是云平台用户则创建云平台请求地址
                            if (device.ServiceType != (int)EnumServiceType.Aliyun)
                            {
                                // Only non-Aliyun devices are stored in the database; Aliyun
                                // devices are registered in memory through RequestUrls only.
                                mDevDbOper.InsertDevice(device);
                                url = ExplorerHelper.CreateWebSrvUrlByDev(device);
                                RequestUrls.AppendWebSrvUrl(device.DevFlag, url);
                            }
                            else
                            {   // 如果用户是阿里云用户则通过阿里云地址创建请求地址
                                url = ExplorerHelper.CreateAliyunWebSrvUrl(device);
                                RequestUrls.AppendWebSrvUrl(device.DevFlag, url);
                            }

                            // 把设备列表保存到静态变量中
                            RequestUrls.AppendWebDevice(device.DevFlag, device);
                        }

                        flagIndex++;
                    }

                    if (user.DeviceBean != null)
                    {
                        DeviceModel devModel = user.DeviceBean;
                        // The single DeviceBean always gets the WebResUpload flag, whatever the
                        // list order, and that flag is what GetResUploadDevice reads back.
                        devModel.DevFlag = DeviceFlags.WebResUpload;
                        // 如果用户是云平台用户则创建云平台请求地址
                        if (devModel.ServiceType != (int)EnumServiceType.Aliyun)
                        {
                            mDevDbOper.InsertDevice(devModel);
                            url = ExplorerHelper.CreateWebSrvUrlByDev(devModel);
                            RequestUrls.AppendWebSrvUrl(devModel.DevFlag, url);
                        }
                        else
                        {   // 如果用户是阿里云用户则通过阿里云地址创建请求地址
                            url = ExplorerHelper.CreateAliyunWebSrvUrl(devModel);
                            RequestUrls.AppendWebSrvUrl(devModel.DevFlag, url);
                        }

                        // 把设备列表保存到静态变量中
                        RequestUrls.AppendWebDevice(devModel.DevFlag, devModel);
                    }

                    CommonParamter.Instance.UserShowName = user.Name;
                    // The callback is assigned before the download starts, so it is in place
                    // whenever the download helper invokes it.
                    mDownloadUuserPhoto.SetUserPhotoCallBack = SetMainTitleUser;
                    mDownloadUuserPhoto.DownloadUuserPhotoAsync(user.UserPhoto);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("保存用户登录时返回登录信息失败:" + ex.Message);
            }
        }

        /// <summary>
        /// Runs the same steps as the JSON overload on an already parsed user, without the
        /// AliyunPlayAuth rename; a change to one overload needs the matching change in the other.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SaveLoginResultInfo(UserModel usermodel)
        {
            try
            {
                // A null user is ignored without logging.
                if (usermodel == null)
                {
                    return;
                }

                TrackerManager.Tracker.ProductInfoProvider.ActiveUser = usermodel.UserId;
                TrackerManager.Tracker.ProductInfoProvider.Organization = usermodel.OrgId;

                CommonParamter.Instance.PhoneNumber = usermodel.Phone;
                CommonParamter.Instance.LoginStatus = usermodel.Status;
                if (!string.IsNullOrEmpty(usermodel.OrgIDs))
                {
                    string tct = usermodel.OrgIDs.Replace("\\", "/");
                    if (tct.StartsWith("/"))
                    {
                        tct = tct.Substring(1);
                    }

                    CommonParamter.Instance.OrgsPath = tct;
                }

                if (!string.IsNullOrEmpty(usermodel.OrgId))
                {
                    CommonParamter.Instance.OrgID = usermodel.OrgId;
                }

                CommonParamter.Instance.IsTeacher = usermodel.UserType == "2";

                mUserDataOper.DelAllUsers();
                mUserDataOper.InsertUser(usermodel);

                // As in the other overload, a null ListDevArr throws into the catch after the
                // users have been replaced and the devices deleted.
                List<List<DeviceModel>> arr = usermodel.ListDevArr;
                int flagIndex = 0;
                mDevDbOper.DelAllDevices();
                string url = string.Empty;
                // 服务器设备列表
                foreach (List<DeviceModel> flagDevices in arr)
                {// 设置设备和对应的设备标志
                    // The list index becomes the flag; for example, the second list's devices get
                    // (DeviceFlags)1.
                    DeviceFlags mDevFlags = (DeviceFlags)flagIndex;
                    foreach (DeviceModel device in flagDevices)
                    {
                        device.DevFlag = mDevFlags;

                        // 如果用户是云平台用户则创建云平台请求地址
                        if (device.ServiceType != (int)EnumServiceType.Aliyun)
                        {
                            mDevDbOper.InsertDevice(device);
                            url = ExplorerHelper.CreateWebSrvUrlByDev(device);
                            RequestUrls.AppendWebSrvUrl(device.DevFlag, url);
                        }
                        else
                        {   // 如果用户是阿里云用户则通过阿里云地址创建请求地址
                            url = ExplorerHelper.CreateAliyunWebSrvUrl(device);
                            RequestUrls.AppendWebSrvUrl(device.DevFlag, url);
                        }

                        // 把设备列表保存到静态变量中
                        RequestUrls.AppendWebDevice(device.DevFlag, device);
                    }

                    flagIndex++;
                }

                if (usermodel.DeviceBean != null)
                {
                    DeviceModel devModel = usermodel.DeviceBean;
                    // The DeviceBean is flagged WebResUpload, whatever ServiceType it has.
                    devModel.DevFlag = DeviceFlags.WebResUpload;
                    // 如果用户是云平台用户则创建云平台请求地址
                    if (devModel.ServiceType != (int)EnumServiceType.Aliyun)
                    {
                        mDevDbOper.InsertDevice(devModel);
                        url = ExplorerHelper.CreateWebSrvUrlByDev(devModel);
                        RequestUrls.AppendWebSrvUrl(devModel.DevFlag, url);
                    }
                    else
                    {   // 如果用户是阿里云用户则通过阿里云地址创建请求地址
                        url = ExplorerHelper.CreateAliyunWebSrvUrl(devModel);
                        RequestUrls.AppendWebSrvUrl(devModel.DevFlag, url);
                    }

                    // 把设备列表保存到静态变量中
                    RequestUrls.AppendWebDevice(devModel.DevFlag, devModel);
                }

                CommonParamter.Instance.UserShowName = usermodel.Name;
                mDownloadUuserPhoto.SetUserPhotoCallBack = SetMainTitleUser;
                mDownloadUuserPhoto.DownloadUuserPhotoAsync(usermodel.UserPhoto);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("保存用户登录时返回登录信息失败:" + ex.Message);
            }
        }

        /// <summary>
        /// 从文件中获取用户登录信息
        /// </summary>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<string> GetLoginInfoFromLocal()
        {
            List<string> list = new List<string>();
            try
            {
                string aesEncDir = UtilityHelper.GetAesEncDir();
                string srcFile = Path.Combine(aesEncDir, "LoginRec.txt");
                string destFile = Path.Combine(aesEncDir, "LoginRacRec.txt");
                // The encrypted LoginRacRec.txt is passed as GetDecryptFileContent's source, and
                // LoginRec.txt as its temporary plain output.
                string content = GetDecryptFileContent(destFile, srcFile);
                if (string.IsNullOrEmpty(content))
                {
                    // Null means there is no saved login or decryption failed; an exception
                    // further down returns the list as far as it was filled instead.
                    return null;
                }

                // RemoveEmptyEntries drops empty fields, so an empty user name or password gives
                // fewer than three entries and shifts the rest forward; otherwise the order is
                // user name, password, then True or False for auto-login.
                foreach (string str in content.Split(new string[] { "&" }, StringSplitOptions.RemoveEmptyEntries))
                {
                    list.Add(Uri.UnescapeDataString(str));
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("获取存储在本地中的登录信息:" + ex.Message);
            }

            return list;
        }

        /// <summary>
        /// 从指定文件中获取加密后的内容并解密
        /// </summary>
        /// <param name="destFile"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetDecryptFileContent(string srcFile, string destFile)
        {
            string str = string.Empty;
            try
            {
                // srcFile here is the encrypted file; when it is missing there is nothing saved,
                // and null is returned.
                FileInfo fileInfo = new FileInfo(srcFile);
                if (!fileInfo.Exists)
                {
                    return null;
                }

                /*解密文件*/
                if (File.Exists(destFile))
                {
                    // An old plain copy is removed first, so the read below sees only what
                    // DecryptFile writes.
                    File.Delete(destFile);
                }
                CryptorHelper.DecryptFile(srcFile, destFile);
                FileInfo fileInfo2 = new FileInfo(destFile);
                StreamReader reader = fileInfo2.OpenText();
                str = reader.ReadToEnd();
                reader.Close();
                // The plain copy is deleted right after reading, so after a successful read the
                // decrypted text is not left on disk.
                fileInfo2.Delete();
            }
            catch (Exception ex)
            {
                // A failure returns null just like a missing file; the cause appears only in the
                // log.
                str = null;
                LogHelper.Instance.Error("从指定文件中获取加密后的内容并解密:" + ex.Message);
            }

            return str;
        }

        /// <summary>
        /// 回调方法，设置用户公共参数
        /// </summary>
        /// <param name="userPhoto">用户头像地址</param>
        /// <param name="userName">用户名称</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetMainTitleUser(string userPhoto, string userName)
        {
            try
            {
                // BeginInvoke queues the update on the UI thread and returns at once, so this can
                // be called from any thread; the catch covers only the queuing, not exceptions
                // inside the delegate, such as an invalid photo URI.
                Application.Current.Dispatcher.BeginInvoke(
                (Action)delegate ()
                {
                    // Nothing is updated when the application's main window is not a MainWindow,
                    // including when it is null.
                    MainWindow mWin = Application.Current.MainWindow as MainWindow;
                    if (mWin != null)
                    {
                        TextBlock txtName = mWin.ucTeacherTitle.txtName;
                        if (txtName != null)
                        {
                            // 把名称更新到界面
                            if (!string.IsNullOrEmpty(userName))
                            {
                                txtName.Text = userName;
                            }
                            else
                            {
                                // An empty name shows fixed placeholder text rather than leaving
                                // the previous name.
                                txtName.Text = "未知";
                            }
                        }

                        if (!string.IsNullOrEmpty(userPhoto))
                        {
                            // The photo string has to be an absolute URI or full path that Uri
                            // accepts; BitmapImage loads the image from it.
                            mWin.ucTeacherTitle.imgBtnUserPhoto.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(userPhoto));
                        }
                        else
                        {
                            // With no photo and no default image, the image already shown stays.
                            if (CommonParamter.Instance.UserDefaultPhoto != null)
                            {
                                mWin.ucTeacherTitle.imgBtnUserPhoto.ImageSource = CommonParamter.Instance.UserDefaultPhoto;
                            }
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("设置界面显示的图片和名称失败:" + ex.Message);
            }
        }
    }
}
