using QRCoder;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Student.Util
{
    public static class QRCodeHelper
    {
        /// <summary>
        /// The text as a QR code: PNG bytes, 10 pixels a module.
        /// </summary>
        public static byte[] GenerateQRCode(string data)
        {
            // Error correction Q recovers about a quarter of damaged codewords. At 10 pixels a
            // module a 21-module code is 210 pixels across before any quiet zone.
            using (QRCodeGenerator generator = new QRCodeGenerator())
            using (QRCodeData code = generator.CreateQrCode(data, QRCodeGenerator.ECCLevel.Q))
            using (QRCode qrCode = new QRCode(code))
            using (Bitmap bitmap = qrCode.GetGraphic(10))
            using (MemoryStream stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }
    }
}
