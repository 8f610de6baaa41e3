using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace SELMELIO.Utilities.Cryptography
{
    /// <summary>
    /// An RSA key read from PEM text: a public key (SubjectPublicKeyInfo, "BEGIN PUBLIC KEY"), to
    /// encrypt with.
    /// </summary>
    public class RSA
    {
        private readonly RSACryptoServiceProvider mProvider = new RSACryptoServiceProvider();

        public RSA(string pem, bool isPublicKey)
        {
            if (!isPublicKey)
            {
                throw new NotSupportedException("Only public keys are read.");
            }
            var body = new StringBuilder();
            foreach (var line in pem.Split('\n'))
            {
                var l = line.Trim();
                if (l.Length > 0 && !l.StartsWith("-----"))
                {
                    body.Append(l);
                }
            }
            mProvider.ImportParameters(ReadSubjectPublicKeyInfo(Convert.FromBase64String(body.ToString())));
        }

        /// <summary>Encrypts UTF-8 text with PKCS#1 v1.5 padding, as Base64.</summary>
        public string Encrypt(string text)
        {
            return Convert.ToBase64String(mProvider.Encrypt(Encoding.UTF8.GetBytes(text), false));
        }

        /// <summary>The name the account calls (miviTo) use for Encrypt.</summary>
        public string Encode(string text)
        {
            return Encrypt(text);
        }

        private static RSAParameters ReadSubjectPublicKeyInfo(byte[] der)
        {
            using (var reader = new BinaryReader(new MemoryStream(der)))
            {
                Expect(reader, 0x30);
                ReadLength(reader);
                Expect(reader, 0x30);
                reader.ReadBytes(ReadLength(reader));
                Expect(reader, 0x03);
                ReadLength(reader);
                reader.ReadByte();
                Expect(reader, 0x30);
                ReadLength(reader);
                return new RSAParameters { Modulus = ReadInteger(reader), Exponent = ReadInteger(reader) };
            }
        }

        private static byte[] ReadInteger(BinaryReader reader)
        {
            Expect(reader, 0x02);
            var bytes = reader.ReadBytes(ReadLength(reader));
            int skip = 0;
            while (skip < bytes.Length - 1 && bytes[skip] == 0)
            {
                skip++;
            }
            var result = new byte[bytes.Length - skip];
            Array.Copy(bytes, skip, result, 0, result.Length);
            return result;
        }

        private static void Expect(BinaryReader reader, byte tag)
        {
            if (reader.ReadByte() != tag)
            {
                throw new CryptographicException("Not an RSA public key.");
            }
        }

        private static int ReadLength(BinaryReader reader)
        {
            int first = reader.ReadByte();
            if (first < 0x80)
            {
                return first;
            }
            int length = 0;
            for (int i = 0; i < (first & 0x7f); i++)
            {
                length = (length << 8) | reader.ReadByte();
            }
            return length;
        }
    }
}
