using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using SELMELIO.Utilities;
using Xunit;

namespace SELMELIO.Utilities.Tests
{
    public class ImageHelperTests
    {
        private static string SaveImage(int width, int height, Color color, ImageFormat format)
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".img");
            using (var bitmap = new Bitmap(width, height))
            {
                using (var graphics = Graphics.FromImage(bitmap))
                    graphics.Clear(color);
                bitmap.Save(path, format);
            }
            return path;
        }

        [Fact]
        public void ReadsACoverSizeFromItsFileOrStream()
        {
            // A saved mask without the cover's pixel size gets it from the file (or, encrypted,
            // through a stream).
            string path = SaveImage(320, 200, Color.Red, ImageFormat.Png);
            Assert.Equal(new Size(320, 200), ImageHelper.GetDimensions(path));
            using (var stream = File.OpenRead(path))
            {
                var info = ImageHelper.GetBitmapInfo(stream);
                Assert.Equal(320, info.PixelWidth);
                Assert.Equal(200, info.PixelHeight);
                Assert.Equal(new FileInfo(path).Length, info.FileSize);
            }
        }

        [Fact]
        public void MergesLongScreenshotSlicesTopToBottom()
        {
            string top = SaveImage(100, 40, Color.Red, ImageFormat.Jpeg);
            string bottom = SaveImage(80, 60, Color.Blue, ImageFormat.Jpeg);
            string merged = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".jpg");

            ImageHelper.VerticalMergeImages(new List<string> { top, bottom }, merged);

            using (var image = new Bitmap(merged))
            {
                Assert.Equal(100, image.Width);
                Assert.Equal(100, image.Height);
                Assert.True(image.GetPixel(50, 20).R > 200);
                Assert.True(image.GetPixel(40, 70).B > 200);
                // Right of the narrower slice stays white.
                Assert.True(image.GetPixel(95, 90).G > 200);
            }
        }

        [Fact]
        public void PacksAMaskDocumentForTheRendererAndBack()
        {
            string json = "{\"CoverImage\":\"\\\\21\\\\a.jpg\",\"DataList\":[{\"Text\":\"遮罩1\"}]}";
            byte[] packed = JsonApi.JsonStringCompress(json);
            Assert.Equal(0x1F, packed[0]);
            using (var stream = new MemoryStream(packed))
                Assert.Equal(json, JsonApi.JsonStringDecompress(stream));
        }
    }
}
