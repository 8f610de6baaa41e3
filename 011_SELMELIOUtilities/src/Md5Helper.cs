using System.Security.Cryptography;
using System.Text;

namespace SELMELIO.Utilities
{
    public class Md5Helper
    {
        /// <summary>
        /// The MD5 of the string's UTF-8 bytes as 32 lower-case hex digits; empty for null.
        /// </summary>
        public string GetStringMd5Value(string value)
        {
            if (value == null)
                return string.Empty;
            using (var md5 = MD5.Create())
            {
                var sb = new StringBuilder();
                foreach (var b in md5.ComputeHash(Encoding.UTF8.GetBytes(value)))
                    sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }
    }
}
