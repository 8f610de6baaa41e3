using System;
using System.Text;

namespace SELMELIO.Security
{
    /// <summary>
    /// XXTEA (corrected block TEA) over bytes, with the data length kept in the last word so the
    /// padding comes off on decryption; keys are UTF-8, cut or zero-filled to 16 bytes. The
    /// Base64 forms carry the cipher text as text.
    /// </summary>
    public static class XxteaHelper
    {
        private const uint Delta = 0x9E3779B9;

        /// <summary>
        /// Yesterday's and tomorrow's day of the month: the keys a reply signed just before or
        /// after midnight carries.
        /// </summary>
        public static string YesterDayDate
        {
            get { return DateTime.Now.AddDays(-1).Day.ToString(); }
        }

        public static string TomorrowDate
        {
            get { return DateTime.Now.AddDays(1).Day.ToString(); }
        }

        public static byte[] Encrypt(byte[] data, string key)
        {
            return Encrypt(data, Encoding.UTF8.GetBytes(key ?? ""));
        }

        public static byte[] Decrypt(byte[] data, string key)
        {
            return Decrypt(data, Encoding.UTF8.GetBytes(key ?? ""));
        }

        public static byte[] Encrypt(byte[] data, byte[] key)
        {
            if (data == null || data.Length == 0)
                return data;
            return ToBytes(Encrypt(ToUInts(data, true), ToUInts(FixKey(key), false)), false);
        }

        /// <summary>
        /// Null when the data was not made with this key (the stored length does not fit).
        /// </summary>
        public static byte[] Decrypt(byte[] data, byte[] key)
        {
            if (data == null || data.Length == 0 || data.Length % 4 != 0)
                return null;
            return ToBytes(Decrypt(ToUInts(data, false), ToUInts(FixKey(key), false)), true);
        }

        public static string XxTeaEncryptBase64StringToString(string plain, string key)
        {
            return Convert.ToBase64String(Encrypt(Encoding.UTF8.GetBytes(plain ?? ""), key));
        }

        public static byte[] XxTeaEncryptBase64StringToByte(string plain, string key)
        {
            return Encrypt(Encoding.UTF8.GetBytes(plain ?? ""), key);
        }

        /// <summary>
        /// The plain text, or "" when the text is not Base64 or not made with this key.
        /// </summary>
        public static string XxTeaDecryptBase64StringToString(string data, string key)
        {
            try
            {
                byte[] plain = Decrypt(Convert.FromBase64String(data ?? ""), key);
                return plain == null ? "" : Encoding.UTF8.GetString(plain);
            }
            catch (FormatException)
            {
                return "";
            }
        }

        private static byte[] FixKey(byte[] key)
        {
            byte[] fixedKey = new byte[16];
            Array.Copy(key, fixedKey, Math.Min(key.Length, 16));
            return fixedKey;
        }

        private static uint[] Encrypt(uint[] v, uint[] k)
        {
            int n = v.Length - 1;
            if (n < 1)
                return v;
            uint z = v[n], y, sum = 0, e;
            int p, q = 6 + 52 / (n + 1);
            while (q-- > 0)
            {
                sum = unchecked(sum + Delta);
                e = sum >> 2 & 3;
                for (p = 0; p < n; p++)
                {
                    y = v[p + 1];
                    z = unchecked(v[p] += Mx(sum, y, z, p, e, k));
                }
                y = v[0];
                z = unchecked(v[n] += Mx(sum, y, z, p, e, k));
            }
            return v;
        }

        private static uint[] Decrypt(uint[] v, uint[] k)
        {
            int n = v.Length - 1;
            if (n < 1)
                return v;
            uint z, y = v[0], sum, e;
            int p, q = 6 + 52 / (n + 1);
            sum = unchecked((uint)(q * Delta));
            while (sum != 0)
            {
                e = sum >> 2 & 3;
                for (p = n; p > 0; p--)
                {
                    z = v[p - 1];
                    y = unchecked(v[p] -= Mx(sum, y, z, p, e, k));
                }
                z = v[n];
                y = unchecked(v[0] -= Mx(sum, y, z, p, e, k));
                sum = unchecked(sum - Delta);
            }
            return v;
        }

        private static uint Mx(uint sum, uint y, uint z, int p, uint e, uint[] k)
        {
            return unchecked((z >> 5 ^ y << 2) + (y >> 3 ^ z << 4) ^ (sum ^ y) + (k[p & 3 ^ e] ^ z));
        }

        private static uint[] ToUInts(byte[] data, bool includeLength)
        {
            int n = (data.Length + 3) / 4;
            uint[] result = new uint[includeLength ? n + 1 : n];
            for (int i = 0; i < data.Length; i++)
                result[i >> 2] |= (uint)data[i] << ((i & 3) << 3);
            if (includeLength)
                result[n] = (uint)data.Length;
            return result;
        }

        private static byte[] ToBytes(uint[] data, bool includeLength)
        {
            int n = data.Length << 2;
            if (includeLength)
            {
                int m = (int)data[data.Length - 1];
                n -= 4;
                if (m < n - 3 || m > n)
                    return null;
                n = m;
            }
            byte[] result = new byte[n];
            for (int i = 0; i < n; i++)
                result[i] = (byte)(data[i >> 2] >> ((i & 3) << 3));
            return result;
        }
    }
}
