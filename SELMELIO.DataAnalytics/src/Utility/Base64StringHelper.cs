/*
 * Encode and Decode convert text to and from Base64 over its UTF-8 bytes. StringEncrypt and
 * StringDecrypt add a Rijndael transform in ECB mode, keyed by the UTF-8 bytes of CIPHER_KEY,
 * which the static constructor sets once. The ciphertext travels as Base64 so it can be stored as
 * plain text, and StringDecrypt reverses StringEncrypt only under the same key.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace SELMELIO.DataAnalytics.Utility
{
    class Base64StringHelper
    {
        private static readonly string CIPHER_KEY;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static string Encode(string plainText)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(plainText));
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static string Decode(string encodedText)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(encodedText));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static string StringEncrypt(string plainString)
        {
            RijndaelManaged rijndael = new RijndaelManaged();
            rijndael.Mode = CipherMode.ECB;
            // The byte count of the key must be a size Rijndael accepts (16, 24 or 32), or
            // assigning Key throws.
            rijndael.Key = Encoding.UTF8.GetBytes(CIPHER_KEY);

            byte[] extrdArray = Encoding.UTF8.GetBytes(plainString);
            ICryptoTransform cryptoTransform = rijndael.CreateEncryptor();
            // With default PKCS7 padding, output is rounded up to the 16-byte block, e.g. 5 input
            // bytes give 16 cipher bytes, which become 24 Base64 characters.
            byte[] result = cryptoTransform.TransformFinalBlock(extrdArray, 0, extrdArray.Length);
            return Convert.ToBase64String(result);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static string StringDecrypt(string cipherString)
        {
            RijndaelManaged rijndael = new RijndaelManaged();
            rijndael.Mode = CipherMode.ECB;
            rijndael.Key = Encoding.UTF8.GetBytes(CIPHER_KEY);

            // Non-Base64 input throws FormatException here.
            byte[] extrdArray = Convert.FromBase64String(cipherString);

            ICryptoTransform cryptoTransform = rijndael.CreateDecryptor();

            // A wrong key or damaged data usually fails the padding check and throws;
            // DeviceIdHelper catches this.
            byte[] result = cryptoTransform.TransformFinalBlock(extrdArray, 0, extrdArray.Length);

            return Encoding.UTF8.GetString(result);
        }

        static Base64StringHelper()
        {
            CIPHER_KEY = "CIPHER_KEY_PLACEHOLDER_32_BYTES!";
        }
    }
}
