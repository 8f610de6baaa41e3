/*
 * Keeps process-wide registries of web-server addresses and storage-device models, sorted by
 * DeviceFlags category. Five categories have their own static lists, exposed live through
 * properties. Any other flag value gets a list in a dictionary, created the first time something
 * is appended for that flag. The Append methods choose the target list by flag and add an item
 * only if it is not already present. The Get methods copy the matching list into a new one,
 * optionally reversed, and leave the stored state unchanged. This class has no method that removes
 * entries; only a caller holding a live list from a property can change it any other way.
 */
using SELMELIO.Models;
using System.Collections.Generic;

namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// Keeps one web-server address list and one storage-device list per DeviceFlags category in
    /// static fields, shared process-wide.
    /// </summary>
    public class RequestUrls
    {
        #region 私有成员
        /// <summary>
        /// Each of these five address lists belongs to one named case in the switch statements
        /// below. They are created when the type loads, so the properties and both address methods
        /// never see a null field.
        /// </summary>
        private static List<string> mCentralMaterialSrvUrls = new List<string>();
        private static List<string> mCentralResourcesSrvUrls = new List<string>();
        private static List<string> mCentralUserResourceSrvUrls = new List<string>();
        private static List<string> mCentralImageSrvUrls = new List<string>();
        private static List<string> mResourceUploaderSrvUrls = new List<string>();

        /// <summary>
        /// The device lists match the address lists one-to-one by flag but are kept separately, so
        /// a category can have addresses without devices or devices without addresses.
        /// </summary>
        private static List<DeviceModel> mCentralMaterialDevices = new List<DeviceModel>();
        private static List<DeviceModel> mCentralResourcesDevices = new List<DeviceModel>();
        private static List<DeviceModel> mCentralUserResourceDevices = new List<DeviceModel>();
        private static List<DeviceModel> mCentralImageDevices = new List<DeviceModel>();
        private static List<DeviceModel> mResourceUploaderDevices = new List<DeviceModel>();

        // Addresses and devices of the other flags (a login reply's later lists, the upload device).
        private static Dictionary<DeviceFlags, List<string>> mOtherSrvUrls = new Dictionary<DeviceFlags, List<string>>();
        /// <summary>
        /// Keys are added only by the append methods. A flag that has never been appended has no
        /// key, and the Get methods treat a missing key as an empty list.
        /// </summary>
        private static Dictionary<DeviceFlags, List<DeviceModel>> mOtherDevices = new Dictionary<DeviceFlags, List<DeviceModel>>();
        #endregion

        #region 天翼云  获取web服务器集合
        /// <summary>
        /// 获取素材中心服务器列表
        /// </summary>
        public static List<string> CentralMaterialSrvUrls
        {
            // These getters return the live lists, so callers that change them change the shared
            // state; GetWebSrvUrls and GetWebDevices return copies instead.
            get { return RequestUrls.mCentralMaterialSrvUrls; }
        }
        /// <summary>
        /// 获取移动资源共享平台服务器列表
        /// </summary>
        public static List<string> CentralResourcesSrvUrls
        {
            get { return RequestUrls.mCentralResourcesSrvUrls; }
        }
        /// <summary>
        /// 获取用户资源生产服务器列表
        /// </summary>
        public static List<string> CentralUserResourceSrvUrls
        {
            get { return RequestUrls.mCentralUserResourceSrvUrls; }
        }
        /// <summary>
        /// 获取中心图片服务器列表
        /// </summary>
        public static List<string> CentralImageSrvUrls
        {
            get { return RequestUrls.mCentralImageSrvUrls; }
        }
        /// <summary>
        /// 获取上传服务器列表
        /// </summary>
        public static List<string> ResourceUploaderSrvUrls
        {
            get { return RequestUrls.mResourceUploaderSrvUrls; }
        }
        #endregion

        #region 存储服务器集合
        /// <summary>
        /// 获取素材中心服务器列表
        /// </summary>
        public static List<DeviceModel> CentralMaterialDevices
        {
            // These work like the address properties: adding straight to a returned list skips the
            // duplicate check in AppendWebDevice, and the same holds for the address lists and
            // AppendWebSrvUrl.
            get { return RequestUrls.mCentralMaterialDevices; }
        }
        /// <summary>
        /// 获取移动资源共享平台服务器列表
        /// </summary>
        public static List<DeviceModel> CentralResourcesDevices
        {
            get { return RequestUrls.mCentralResourcesDevices; }
        }
        /// <summary>
        /// 获取用户资源生产服务器列表
        /// </summary>
        public static List<DeviceModel> CentralUserResourceDevices
        {
            get { return RequestUrls.mCentralUserResourceDevices; }
        }
        /// <summary>
        /// 获取中心图片服务器列表
        /// </summary>
        public static List<DeviceModel> CentralImageDevices
        {
            get { return RequestUrls.mCentralImageDevices; }
        }
        /// <summary>
        /// 获取上传服务器列表
        /// </summary>
        public static List<DeviceModel> ResourceUploaderDevices
        {
            get { return RequestUrls.mResourceUploaderDevices; }
        }

        #endregion
        #region 天翼云  WebServicesUrl
        /// <summary>
        ///添加集合
        /// </summary>
        public static void AppendWebSrvUrl(DeviceFlags devFlag, string webSrvUrl)
        {
            // Starts as null, but every branch of the switch assigns it, including default, which
            // always ends with a list.
            List<string> websrvLst = null;
            // Only the five named flags map to fixed fields. Any other value, including an integer
            // cast to DeviceFlags that names no member, falls to default.
            switch (devFlag)
            {
                case DeviceFlags.CentralMaterial:
                    {
                        websrvLst = RequestUrls.mCentralMaterialSrvUrls;
                        break;
                    }
                case DeviceFlags.CentralResources:
                    {
                        websrvLst = RequestUrls.mCentralResourcesSrvUrls;
                        break;
                    }
                case DeviceFlags.CentralUserResource:
                    {
                        websrvLst = RequestUrls.mCentralUserResourceSrvUrls;
                        break;
                    }
                case DeviceFlags.CentralImage:
                    {
                        websrvLst = RequestUrls.mCentralImageSrvUrls;
                        break;
                    }
                case DeviceFlags.ResourceUploader:
                    {
                        websrvLst = RequestUrls.mResourceUploaderSrvUrls;
                        break;
                    }
                default:
                    {
                        // This lookup misses on the first append for a flag outside the five fixed
                        // categories.
                        if (!RequestUrls.mOtherSrvUrls.TryGetValue(devFlag, out websrvLst))
                        {
                            // The chained assignment stores the new list in the dictionary and in
                            // websrvLst in one step, so the first append both creates the entry
                            // and adds the address to it.
                            websrvLst = RequestUrls.mOtherSrvUrls[devFlag] = new List<string>();
                        }
                        break;
                    }
            }
            // Duplicate addresses are skipped, so each list keeps the order in which distinct
            // addresses were first appended.
            if (websrvLst != null &&
                !websrvLst.Contains(webSrvUrl))
            {
                // Contains uses ordinal string equality, so addresses that differ only in letter
                // case or by a trailing slash count as distinct. A null address can be stored
                // once.
                websrvLst.Add(webSrvUrl);
            }
        }
        /// <summary>
        /// 获取url集合
        /// </summary>
        /// <param name="devFlag"></param>
        /// <param name="isReverse"></param>
        /// <returns></returns>
        public static List<string> GetWebSrvUrls(DeviceFlags devFlag, bool isReverse)
        {
            // The copy is always non-null; a flag with no addresses yields an empty list.
            List<string> websrvLst = new List<string>();
            // Routes flags the same way as AppendWebSrvUrl, so an address appended under a flag is
            // read back under that flag, but here only the contents are copied.
            switch (devFlag)
            {
                case DeviceFlags.CentralMaterial:
                    {
                        websrvLst.AddRange(RequestUrls.mCentralMaterialSrvUrls);
                        break;
                    }
                case DeviceFlags.CentralResources:
                    {
                        websrvLst.AddRange(RequestUrls.mCentralResourcesSrvUrls);
                        break;
                    }
                case DeviceFlags.CentralUserResource:
                    {
                        websrvLst.AddRange(RequestUrls.mCentralUserResourceSrvUrls);
                        break;
                    }
                case DeviceFlags.CentralImage:
                    {
                        websrvLst.AddRange(RequestUrls.mCentralImageSrvUrls);
                        break;
                    }
                case DeviceFlags.ResourceUploader:
                    {
                        websrvLst.AddRange(RequestUrls.mResourceUploaderSrvUrls);
                        break;
                    }
                default:
                    {
                        List<string> others;
                        // TryGetValue does not throw on a missing key, and the dictionary is not
                        // written here, so asking for an unseen flag leaves no empty entry behind.
                        if (RequestUrls.mOtherSrvUrls.TryGetValue(devFlag, out others))
                        {
                            websrvLst.AddRange(others);
                        }
                        break;
                    }
            }
            // Reverse works on the copy only, so the stored order is unchanged; with entries A, B,
            // C appended in that order, isReverse=true returns C, B, A.
            if (websrvLst != null & isReverse)
            {
                websrvLst.Reverse();
            }
            // Changes to the returned list do not reach the stored list, and addresses appended
            // later do not show up in a list already returned.
            return websrvLst;
        }
        #endregion
        #region 天翼云  devices 存储服务器
        /// <summary>
        ///添加集合
        /// </summary>
        public static void AppendWebDevice(DeviceFlags devFlag, DeviceModel devMdl)
        {
            // Follows AppendWebSrvUrl step for step, using mOtherDevices in place of mOtherSrvUrls
            // for flags outside the five fixed categories.
            List<DeviceModel> deviceLst = null;
            // Uses the same five named cases as the address methods, so one flag selects matching
            // address and device lists.
            switch (devFlag)
            {
                case DeviceFlags.CentralMaterial:
                    {
                        deviceLst = RequestUrls.mCentralMaterialDevices;
                        break;
                    }
                case DeviceFlags.CentralResources:
                    {
                        deviceLst = RequestUrls.mCentralResourcesDevices;
                        break;
                    }
                case DeviceFlags.CentralUserResource:
                    {
                        deviceLst = RequestUrls.mCentralUserResourceDevices;
                        break;
                    }
                case DeviceFlags.CentralImage:
                    {
                        deviceLst = RequestUrls.mCentralImageDevices;
                        break;
                    }
                case DeviceFlags.ResourceUploader:
                    {
                        deviceLst = RequestUrls.mResourceUploaderDevices;
                        break;
                    }
                default:
                    {
                        if (!RequestUrls.mOtherDevices.TryGetValue(devFlag, out deviceLst))
                        {
                            // On the first append for a new flag, this both registers the list in
                            // the dictionary and hands it to the duplicate check below.
                            deviceLst = RequestUrls.mOtherDevices[devFlag] = new List<DeviceModel>();
                        }
                        break;
                    }
            }
            // Contains uses DeviceModel's equality, which is reference equality unless the model
            // overrides Equals, so two equal-looking instances may both be added.
            if (deviceLst != null &&
                !deviceLst.Contains(devMdl))
            {
                // A null devMdl is treated like any other value, so it is added at most once per
                // list.
                deviceLst.Add(devMdl);
            }
        }
        /// <summary>
        /// 获取存储服务器集合
        /// </summary>
        /// <param name="devFlag"></param>
        /// <param name="isReverse"></param>
        /// <returns></returns>
        public static List<DeviceModel> GetWebDevices(DeviceFlags devFlag, bool isReverse)
        {
            // As with the address lists, this returns a fresh copy, and a flag with no devices
            // gives an empty list.
            List<DeviceModel> deviceLst = new List<DeviceModel>();
            // Flag routing matches AppendWebDevice, so a device appended under a flag is read back
            // under that same flag.
            switch (devFlag)
            {
                case DeviceFlags.CentralMaterial:
                    {
                        deviceLst.AddRange(RequestUrls.mCentralMaterialDevices);
                        break;
                    }
                case DeviceFlags.CentralResources:
                    {
                        deviceLst.AddRange(RequestUrls.mCentralResourcesDevices);
                        break;
                    }
                case DeviceFlags.CentralUserResource:
                    {
                        deviceLst.AddRange(RequestUrls.mCentralUserResourceDevices);
                        break;
                    }
                case DeviceFlags.CentralImage:
                    {
                        deviceLst.AddRange(RequestUrls.mCentralImageDevices);
                        break;
                    }
                case DeviceFlags.ResourceUploader:
                    {
                        deviceLst.AddRange(RequestUrls.mResourceUploaderDevices);
                        break;
                    }
                default:
                    {
                        List<DeviceModel> others;
                        // A missing key leaves deviceLst empty and creates no dictionary entry,
                        // unlike the append path.
                        if (RequestUrls.mOtherDevices.TryGetValue(devFlag, out others))
                        {
                            deviceLst.AddRange(others);
                        }
                        break;
                    }
            }
            if (deviceLst != null & isReverse)
            {
                // For example, if D1 and then D2 are appended under CentralImage,
                // GetWebDevices(CentralImage, true) returns D2, D1, while the stored list stays
                // D1, D2.
                deviceLst.Reverse();
            }
            // A new list is built on every call, so callers may sort or trim it freely. It
            // reflects the stored devices only as they were at the time of this call.
            return deviceLst;
        }
        #endregion

    }

}
