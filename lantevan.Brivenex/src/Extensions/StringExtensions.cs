using System;
using System.IO;
using System.Text;

namespace lantevan.Brivenex.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// The enum member of that name (any case) or number.
        /// </summary>
        public static T Parse<T>(this string value) where T : struct
        {
            return (T)Enum.Parse(typeof(T), value.Trim(), true);
        }

        /// <summary>
        /// The text's UTF-8 bytes as Base64.
        /// </summary>
        public static string ToBase64(this string value)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(value ?? string.Empty));
        }

        /// <summary>
        /// Base64 of UTF-8 text back to the text.
        /// </summary>
        public static string ToPlain(this string base64)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64 ?? string.Empty));
        }

        /// <summary>
        /// The file name of a path or address (an address's query left out).
        /// </summary>
        public static string GetFileName(this string url)
        {
            var path = Uri.TryCreate(url, UriKind.Absolute, out var uri) && !uri.IsFile ? uri.AbsolutePath : url;
            return Path.GetFileName(Uri.UnescapeDataString(path));
        }

        /// <summary>
        /// 学段 of a textbook: the second character of its id.
        /// </summary>
        public static int GetXD(this string bookId)
        {
            return string.IsNullOrEmpty(bookId) || bookId.Length < 2 ? 0 : bookId.Substring(1, 1).ToInt();
        }

        /// <summary>
        /// 学科 of a textbook: the third and fourth characters of its id.
        /// </summary>
        public static int GetXK(this string bookId)
        {
            return string.IsNullOrEmpty(bookId) || bookId.Length < 4 ? 0 : bookId.Substring(2, 2).ToInt();
        }
    
        /// <summary>
        /// The address without query or fragment, its path's doubled slashes made single.
        /// </summary>
        public static string ToCleanUrl(this Uri uri)
        {
            var path = uri.AbsolutePath;
            while (path.Contains("//"))
            {
                path = path.Replace("//", "/");
            }
            return uri.GetLeftPart(UriPartial.Authority) + path;
        }
    }
}
