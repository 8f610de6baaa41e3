using System.IO;
using System.IO.Compression;
using System.Text;

namespace SELMELIO.Utilities
{
    /// <summary>
    /// JSON text packed with GZip (UTF-8), and back.
    /// </summary>
    public static class JsonApi
    {
        public static byte[] JsonStringCompress(string json)
        {
            using (var output = new MemoryStream())
            {
                using (var gzip = new GZipStream(output, CompressionMode.Compress))
                {
                    var bytes = Encoding.UTF8.GetBytes(json);
                    gzip.Write(bytes, 0, bytes.Length);
                }
                return output.ToArray();
            }
        }

        /// <summary>
        /// The JSON text packed in the stream by JsonStringCompress.
        /// </summary>
        public static string JsonStringDecompress(Stream compressed)
        {
            using (var gzip = new GZipStream(compressed, CompressionMode.Decompress, true))
            using (var reader = new StreamReader(gzip, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
