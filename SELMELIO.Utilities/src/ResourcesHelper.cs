/*
 * Maps image file extensions to string values read from a CiphertextLogo instance, and looks up
 * entries in the executing assembly's "<assembly name>.g.resources" manifest resource.
 * GetResourceStream and GetResourceString each open that resource with a ResourceReader and scan
 * its entries in order until a key matches exactly. WriteResourceToFile builds on
 * GetResourceStream to copy a matched entry to disk. No state is kept between calls: each call
 * creates its own CiphertextLogo or reader.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using SELMELIO.WinAPI;
using SELMELIO.Logs;
using SELMELIO.Extensions;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Forms;
using SELMELIO.Utilities.DataContract;
using System.Resources;
using System.Collections;
using SELMELIO.Attributes;

namespace SELMELIO.Utilities
{
    /// <summary>
    /// 应用程序资源辅助类
    /// </summary>
    public class ResourcesHelper
    {
        #region GetResIconByExtension
        /// <summary>
        /// 获取全部资源通过拓展名
        /// </summary>
        /// <param name="fileFormat"></param>
        /// <param name="resLy"></param>
        /// <returns></returns>
        public static string GetResIconByExtension(string fileFormat , string resLy = "")
        {
            // A fresh instance is created and disposed on every call; the chosen string is
            // returned before disposal runs.
            using (CiphertextLogo icon = new CiphertextLogo())
            {
                if (fileFormat.IsNullOrEmpty())
                {
                    return icon.Ico_m;
                }
                // The extension must include the leading dot and is lowercased first, so ".PNG"
                // becomes ".png" and gives Ico_png, while "png" matches no case.
                switch (fileFormat.ToLower())
                {
                    case ".jpeg":
                        return icon.Ico_jpeg;

                    case ".jpe":
                        return icon.Ico_jpe;

                    case ".jpg":
                        return icon.Ico_jpg;

                    case ".png":
                        return icon.Ico_png;

                }
            }
            // Any extension outside the four cases gives null, not Ico_m; only null or empty input
            // gets the Ico_m fallback.
            return default(string);
        }
        #endregion
        #region GetResThumbByExtension
        /// <summary>
        /// 获取全部资源通过拓展名
        /// </summary>
        /// <param name="fileFormat"></param>
        /// <returns></returns>
        public static string GetResThumbByExtension(string fileFormat)
        {
            using (CiphertextLogo icon = new CiphertextLogo())
            {
                // Empty input returns the same Ico_m value as the icon lookup rather than a Thumb_
                // value.
                if (fileFormat.IsNullOrEmpty())
                {
                    return icon.Ico_m;
                }
                switch (fileFormat.ToLower())
                {
                    case ".jpeg":
                        return icon.Thumb_jpeg;

                    case ".jpe":
                        return icon.Thumb_jpe;

                    case ".jpg":
                        return icon.Thumb_jpg;

                    case ".png":
                        return icon.Thumb_png;

                }
            }
            // As with the icon lookup, an unlisted extension gives null.
            return default(string);
        }
        #endregion
        #region WriteResourceToFile

        /// <summary>
        /// 将资源写入指定的文件
        /// </summary>
        /// <param name="resourceName"></param>
        /// <param name="fileName"></param>
        public static void WriteResourceToFile(string resourceName, string fileName)
        {

            // The name must match an entry; a null stream would only fail at CopyTo, after
            // File.Create has already created or emptied the target file.
            using (var resource = GetResourceStream(resourceName))
            {
                // by default we overwrite the file
                using (FileStream fileStream = File.Create(fileName))
                {
                    resource.CopyTo(fileStream);
                }
            }
        }


        #endregion
        #region GetResourceStream
        /// <summary>
        /// 获取资源流
        /// </summary>
        /// <param name="resourceName"></param>
        /// <returns></returns>
        public static System.IO.Stream GetResourceStream(string resourceName)
        {
            var assem = Assembly.GetExecutingAssembly();
            // The lookup is fixed to the executing assembly, so only resources compiled into this
            // assembly can be found.
            var resource = assem.GetName().Name + ".g.resources";
            var stream = assem.GetManifestResourceStream(resource);

            var resourceReader = new ResourceReader(stream);

            foreach (DictionaryEntry res in resourceReader)
            {
                // Keys are compared with ordinal, case-sensitive string equality, so the requested
                // name must match the stored key exactly.
                if (res.Key.ToString() == resourceName)
                {
                    // The first matching key wins; an entry whose value is not a Stream also
                    // yields null here.
                    return res.Value as Stream;
                }
            }
            // Reached when no key matches, so callers must handle a null result.
            return default(Stream);

        }
        #endregion
        #region GetResourceString
        /// <summary>
        /// 获取资源字符串
        /// </summary>
        /// <param name="resourceName"></param>
        /// <returns></returns>
        public static string GetResourceString(string resourceName)
        {
            var assem = Assembly.GetExecutingAssembly();
            var resource = assem.GetName().Name + ".g.resources";
            var stream = assem.GetManifestResourceStream(resource);

            var resourceReader = new ResourceReader(stream);

         
            foreach (DictionaryEntry res in resourceReader)
            {
                if (res.Key.ToString() == resourceName)
                {
                    // A matching stream entry is read as text. A matching entry whose value is
                    // neither a stream nor a string gives null, while no match at all gives
                    // string.Empty.
                    var resStream = res.Value as Stream;
                    if (resStream != null)
                    {
                        using (var reader = new StreamReader(resStream))
                        {
                            return reader.ReadToEnd();
                        }
                    }
                    return res.Value as String;
                }
            }
            return string.Empty;

        }
        #endregion
    }
}
