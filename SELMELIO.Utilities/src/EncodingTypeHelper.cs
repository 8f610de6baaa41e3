/*
 * Guesses a file's text encoding from its bytes. The path overload opens the file for reading and
 * passes the stream to the stream overload, which reads from the stream's position to the end. It
 * picks UTF-8 when the bytes pass IsUTF8Bytes or begin with EF BB BF, big-endian UTF-16 for FE FF
 * 00, little-endian UTF-16 for FF FE, and Encoding.Default otherwise.
 */
using System;
using System.Text;
using System.IO;
using System.Runtime.CompilerServices;

namespace SELMELIO.Utilities
{
    public class EncodingTypeHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Encoding GetType(string fileName)
        {
            FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            Encoding r = GetType(fs);
            fs.Close();
            return r;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Encoding GetType(FileStream fs)
        {
            byte[] Unicode = new byte[] { 0xFF, 0xFE, 0x41 };
            byte[] UnicodeBIG = new byte[] { 0xFE, 0xFF, 0x00 };
            byte[] UTF8 = new byte[] { 0xEF, 0xBB, 0xBF }; //带BOM
            Encoding reVal = Encoding.Default;

            BinaryReader r = new BinaryReader(fs, System.Text.Encoding.Default);
            int i;
            // A length above int.MaxValue does not parse and leaves i at 0, so no bytes are read
            // and the empty array passes the UTF-8 check.
            int.TryParse(fs.Length.ToString(), out i);
            byte[] ss = r.ReadBytes(i);
            // Any all-ASCII file passes the UTF-8 check and is reported as UTF8. An empty or
            // shorter-than-3-byte file that fails that check is tested only for BOMs it can hold.
            if (IsUTF8Bytes(ss) || (ss.Length >= 3 && ss[0] == 0xEF && ss[1] == 0xBB && ss[2] == 0xBF))
            {
                reVal = Encoding.UTF8;
            }
            else if (ss.Length >= 3 && ss[0] == 0xFE && ss[1] == 0xFF && ss[2] == 0x00)
            {
                reVal = Encoding.BigEndianUnicode;
            }
            else if (ss.Length >= 2 && ss[0] == 0xFF && ss[1] == 0xFE)
            {
                reVal = Encoding.Unicode;
            }
            r.Close();
            return reVal;

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Boolean IsUTF8Bytes(byte[] data)
        {
            // A value of 1 means the next byte must start a character; a larger value is the
            // number of bytes the current character still needs, plus one.
            int charByteCounter = 1; //计算当前正分析的字符应还有的字节数
            byte curByte; //当前分析的字节.
            for (int i = 0; i < data.Length; i++)
            {
                curByte = data[i];
                if (charByteCounter == 1)
                {
                    if (curByte >= 0x80)
                    {
                        //判断当前
                        while (((curByte <<= 1) & 0x80) != 0)
                        {
                            charByteCounter++;
                        }
                        //标记位首位若为非0 则至少以2个1开始 如:110XXXXX...........1111110X　
                        if (charByteCounter == 1 || charByteCounter > 6)
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    //若是UTF-8 此时第一位必须为1
                    if ((curByte & 0xC0) != 0x80)
                    {
                        return false;
                    }
                    charByteCounter--;
                }
            }
            // A file cut off in the middle of a multibyte sequence is not valid UTF-8.
            if (charByteCounter > 1)
            {
                return false;
            }
            return true;
        }
    }
}
