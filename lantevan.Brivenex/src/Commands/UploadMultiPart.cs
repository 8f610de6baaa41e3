/*
 * Builds a complete multipart/form-data request body in memory from form fields and files,
 * returning it as bytes and leaving the matching Content-Type header with its boundary in Header
 * for the caller to send.
 */
using lantevan.Brivenex.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace lantevan.Brivenex.Commands
{
    public class UploadMultiPart
    {
        public KeyValuePair<HttpRequestHeader, string> Header { get; set; }

        /// <summary>
        /// Fields come first, then files, each written as its header, its data and a CRLF, with the
        /// closing delimiter last; on any exception every part's stream is closed and null is
        /// returned.
        /// </summary>
        public byte[] MultiPart(string url, NameValueCollection requestParameters, Dictionary<string, string> files)
        {
            var parts = new List<MimePart>();
            try
            {
                parts.AddRange(RequestParameters(requestParameters));
                parts.AddRange(PostFilesParameters(files));
                // The boundary is a run of dashes plus the current tick count in hex, so two calls
                // rarely share one.
                var boundary = "----------" + DateTime.Now.Ticks.ToString("x");
                Header = new KeyValuePair<HttpRequestHeader, string>(HttpRequestHeader.ContentType, "multipart/form-data; boundary=" + boundary);
                byte[] trailer = Encoding.UTF8.GetBytes("--" + boundary + "--\r\n");
                // Runs GenerateHeaderFooterData once per part with the boundary before any Header
                // is written; the summed value is not kept.
                parts.Sum(p => p.GenerateHeaderFooterData(boundary));
                var buffer = new byte[8192];
                var reparations = Encoding.UTF8.GetBytes("\r\n");
                using (var memoryStream = new MemoryStream())
                {
                    foreach (var p in parts)
                    {
                        memoryStream.Write(p.Header, 0, p.Header.Length);

                        int bytesRead;
                        while ((bytesRead = p.Data.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            memoryStream.Write(buffer, 0, bytesRead);
                        }
                        p.Data.Dispose();

                        memoryStream.Write(reparations, 0, reparations.Length);
                    }

                    memoryStream.Write(trailer, 0, trailer.Length);
                    return memoryStream.ToArray();
                }
            }
            catch (Exception)
            {
                parts.ForEach(p => p.Data?.Close());
                return null;
            }
        }

        private IEnumerable<MimePart> RequestParameters(NameValueCollection requestParameters)
        {
            // One part per form key, its value encoded as UTF-8; the selection is deferred and
            // runs when AddRange enumerates it.
            return requestParameters.AllKeys.Select(p => new MimePart
            {
                Headers =
                {
                    ["Content-Disposition"] = "form-data; name=\"" + p + "\""
                },
                Data = new MemoryStream(Encoding.UTF8.GetBytes(requestParameters[p]))
            });
        }

        private IEnumerable<MimePart> PostFilesParameters(Dictionary<string, string> files)
        {
            // Each entry maps a form field name to a file path; the path is also sent as the
            // filename, and the file is read whole into memory.
            return files.Select((p, i) =>
            {
                var part = new MimePart();
                part.Headers["Content-Disposition"] = "form-data; name=\"" + p.Key + "\"; filename=\"" + p.Value + "\"";
                part.Headers["Content-Type"] = "application/octet-stream";
                part.Data = new MemoryStream(File.ReadAllBytes(p.Value));
                return part;
            });
        }
    }
}
