using System.Security.Cryptography;
using System.Text;

namespace Student.Util
{
    public static class Encryption
    {
        /// <summary>
        /// MD5 of the UTF-8 text as 32 hex digits, upper case when upper is set.
        /// </summary>
        public static string MD5Encode(string text, bool upper)
        {
            using (MD5 md5 = MD5.Create())
            {
                StringBuilder sb = new StringBuilder();
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty)))
                {
                    sb.Append(b.ToString(upper ? "X2" : "x2"));
                }
                return sb.ToString();
            }
        }
    }
}
