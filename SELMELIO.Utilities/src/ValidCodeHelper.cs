using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

namespace SELMELIO.Utilities
{
    /// <summary>
    /// 图片验证码: a random code of the given length and a noisy picture of it.
    /// </summary>
    public class ValidCodeHelper
    {
        public enum CodeType
        {
            /// <summary>
            /// Upper- and lower-case letters.
            /// </summary>
            Char,
            /// <summary>
            /// Digits and upper- and lower-case letters.
            /// </summary>
            Number_UpperCharEn_LowerChatEn,
            /// <summary>
            /// Every kind of character: the same as Number_UpperCharEn_LowerChatEn.
            /// </summary>
            All = Number_UpperCharEn_LowerChatEn
        }

        private const string LETTERS = "ABCDEFGHJKLMNPQRSTUVWXYZabcdefghjkmnpqrstuvwxyz";
        private const string DIGITS = "23456789";
        private static readonly Random mRandom = new Random();

        public ValidCodeHelper(int length, CodeType type)
        {
            string chars = type == CodeType.Char ? LETTERS : DIGITS + LETTERS;
            var sb = new StringBuilder();
            lock (mRandom)
            {
                for (int i = 0; i < length; i++)
                {
                    sb.Append(chars[mRandom.Next(chars.Length)]);
                }
            }
            CheckCode = sb.ToString();
        }

        /// <summary>
        /// The code the user must type.
        /// </summary>
        public string CheckCode { get; private set; }

        /// <summary>
        /// Draws <paramref name="code"/> (a code the server gave) in place of the random one: it
        /// becomes CheckCode.
        /// </summary>
        public Stream CreateCheckCodeImage(string code)
        {
            if (string.IsNullOrEmpty(code))
            {
                return null;
            }
            CheckCode = code;
            return CreateCheckCodeImage();
        }

        /// <summary>
        /// The code drawn with noise lines, as a PNG stream.
        /// </summary>
        public Stream CreateCheckCodeImage()
        {
            int width = CheckCode.Length * 18 + 12;
            using (var bitmap = new Bitmap(width, 32))
            using (var g = Graphics.FromImage(bitmap))
            using (var font = new Font("Arial", 16, FontStyle.Bold))
            {
                g.Clear(Color.White);
                lock (mRandom)
                {
                    for (int i = 0; i < 8; i++)
                    {
                        g.DrawLine(Pens.Silver, mRandom.Next(width), mRandom.Next(32), mRandom.Next(width), mRandom.Next(32));
                    }
                    for (int i = 0; i < CheckCode.Length; i++)
                    {
                        g.DrawString(CheckCode[i].ToString(), font, Brushes.DarkBlue, 6 + i * 18, mRandom.Next(0, 6));
                    }
                }
                var stream = new MemoryStream();
                bitmap.Save(stream, ImageFormat.Png);
                stream.Position = 0;
                return stream;
            }
        }
    }
}
