using System;
using SELMELIO.Security;

namespace SELMELIO.SelvaRa.Common
{
    public static class DataEncryption
    {
        /// <summary>
        /// The text XXTEA-encrypted with the skey, Base64, escaped for a URL.
        /// </summary>
        public static string Encrypt(string text)
        {
            return Uri.EscapeDataString(XxteaHelper.XxTeaEncryptBase64StringToString(text ?? "", BaseDataHelper.SKEY));
        }
    }
}
