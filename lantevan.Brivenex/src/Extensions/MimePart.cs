using System.Collections.Specialized;
using System.IO;
using System.Text;

namespace lantevan.Brivenex.Extensions
{
    /// <summary>
    /// One part of a multipart/form-data body: its headers and its data.
    /// </summary>
    public class MimePart
    {
        public NameValueCollection Headers { get; } = new NameValueCollection();

        /// <summary>
        /// The boundary line and headers, as GenerateHeaderFooterData made them.
        /// </summary>
        public byte[] Header { get; private set; }

        public Stream Data { get; set; }

        /// <summary>
        /// Builds Header for the boundary and answers the part's length (header, data, CRLF).
        /// </summary>
        public long GenerateHeaderFooterData(string boundary)
        {
            var sb = new StringBuilder();
            sb.Append("--").Append(boundary).Append("\r\n");
            foreach (string key in Headers.AllKeys)
            {
                sb.Append(key).Append(": ").Append(Headers[key]).Append("\r\n");
            }
            sb.Append("\r\n");
            Header = Encoding.UTF8.GetBytes(sb.ToString());
            return Header.Length + Data.Length + 2;
        }
    }
}
