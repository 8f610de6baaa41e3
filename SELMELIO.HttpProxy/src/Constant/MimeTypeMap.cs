/*
 * Maps file extensions to MIME types using a table parsed from the embedded resource text the
 * first time it is needed. Both lookups share the lazily built dictionary: GetMimeType reads it by
 * key, and GetExtension scans its values. A malformed or duplicate entry throws from whichever
 * lookup runs first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SELMELIO.HttpProxy.Properties;

namespace SELMELIO.HttpProxy.Constant
{
    /// <summary>
    /// MIME类型映射
    /// </summary>
    abstract class MimeTypeMap
    {
        /// <summary>
        ///缓存Mime类型集合 
        /// </summary>
        private static readonly Lazy<IDictionary<string, string>> _mappings = new Lazy<IDictionary<string, string>>(BuildMappings);

        /// <summary>
        /// 构造MIME类型的集合
        /// </summary>
        /// <returns></returns>
        private static IDictionary<string, string> BuildMappings()
        {
            var mimeData = Resource.mime;
            // Keys are compared without case, so "MP4" and "mp4" find the same entry and also
            // count as duplicates of each other.
            var mappings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            using (StringReader reader = new StringReader(mimeData))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // Each line is a type followed by its extensions, separated by whitespace;
                    // "video/mp4 mp4 m4v" adds two entries that both map to video/mp4.
                    string[] parts = line.Split();
                    string type = parts[0];

                    for (int i = 1; i < parts.Length; i++)
                    {
                        string extension = parts[i];

                        // An extension may belong to only one type, and a second registration
                        // aborts the whole build.
                        if (mappings.ContainsKey(extension))
                            throw new InvalidOperationException(string.Format(
                                                                    "{0} extension '{1}' already registered for '{2}'.",
                                                                    Resource.AppName, extension, mappings[extension]));

                        mappings.Add(extension, type);
                    }
                }
            }

            return mappings;
        }

        /// <summary>
        /// 取得MIME类型
        /// </summary>
        /// <param name="extension"></param>
        /// <returns></returns>
        public static string GetMimeType(string extension)
        {
            // An unknown extension throws KeyNotFoundException, and the key is matched exactly as
            // the resource spells it.
            return _mappings.Value[extension];
        }

        /// <summary>
        /// 取得文件扩展名
        /// </summary>
        /// <param name="mimeType"></param>
        /// <returns></returns>
        public static string GetExtension(string mimeType)
        {
            return GetExtension(mimeType, true);
        }

        /// <summary>
        /// 取得文件扩展名
        /// </summary>
        /// <param name="mimeType"></param>
        /// <param name="throwErrorIfNotFound"></param>
        /// <returns></returns>
        public static string GetExtension(string mimeType, bool throwErrorIfNotFound)
        {
            // This is a linear, case-sensitive scan of the values. When a type has several
            // extensions, which one is returned depends on the dictionary's enumeration order.
            foreach (var mapping in _mappings.Value)
            {
                if (mapping.Value == mimeType)
                {
                    return mapping.Key;
                }
            }

            if (throwErrorIfNotFound)
            {
                throw new KeyNotFoundException("can't find mime type");
            }
            else
            {
                return null;
            }
        }
    }
}
