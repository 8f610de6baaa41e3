namespace SELMELIO.Security
{
    /// <summary>
    /// Signed values between client and server: the server sends its time and the reply mark
    /// XXTEA-encrypted and Base64-encoded.
    /// </summary>
    public static class SignHelper
    {
        /// <summary>
        /// The plain text a valid signed reply decrypts to. The source holds no value for it:
        /// this placeholder stands in until the server's value is set here.
        /// </summary>
        public const string VALID_STATUS = "VALID_STATUS_PLACEHOLDER";

        /// <summary>
        /// Decrypts a Base64 XXTEA text with the key; "" when it does not decrypt.
        /// </summary>
        public static string Dencrypt(string data, string key)
        {
            if (string.IsNullOrWhiteSpace(data))
                return "";
            return XxteaHelper.XxTeaDecryptBase64StringToString(data.Trim(), key);
        }
    }
}
