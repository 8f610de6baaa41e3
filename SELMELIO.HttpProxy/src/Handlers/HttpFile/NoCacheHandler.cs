/*
 * Serves a request by fetching the range from the source URL and relaying it, without touching the
 * local cache. The range is normalized and stored back on the request data, headers are set from
 * the file metadata, and a HEAD request ends there. Otherwise a proxy request for that range goes
 * to proxyParas.Src, and its body is copied to the client chunk by chunk until the range length
 * has been written.
 */
using System;
using System.IO;
using System.Net;

using SELMELIO.LocalDB;
using SELMELIO.NetBasisLib.Net;
using SELMELIO.HttpProxy.Files;
using SELMELIO.HttpProxy.Context;
using SELMELIO.HttpProxy.Bootstrap;

using HttpListenerContext = SELMELIO.NetBasisLib.Net.HttpListenerContext;
using HttpListenerResponse = SELMELIO.NetBasisLib.Net.HttpListenerResponse;

namespace SELMELIO.HttpProxy.Handlers.HttpFile {
    class NoCacheHandler {
        public static void Handle(HttpListenerContext client, string id, HttpProxyParas proxyParas, FileMeta meta, RequestData desiredData) {
            // The normalized range replaces the requested one on desiredData before any offsets
            // are taken from it.
            desiredData.Range = desiredData.Range.Normalize(false);
            Range desiredRange = desiredData.Range;

            SetResponseHeader(client, id, meta);

            if (HttpMethod.HEAD.ToString().Equals(desiredData.Method))
                return;

           // The upstream request takes an inclusive end, hence End() - 1, matching an HTTP Range
           // header.
           using (HttpWebResponse httpResponse = RequestUtility.CreateProxyRequest(proxyParas.Src, new RequestData { RangeStart = desiredRange.Start, RangeEnd = desiredRange.End() - 1 })) { 
                Logs.Logger.Debug("End {0} ContentLen {1}!", desiredRange.End(), httpResponse.Headers["Content-Length"]);
                using (Stream httpStream = httpResponse.GetResponseStream()) {
                    byte[] chunks = MemoryChunks.GetMemoryChunks();
                    int readed;
                    using (Stream outputStream = client.Response.OutputStream) {
                        // needLen counts the bytes still owed to the client, so upstream data
                        // beyond the range is never forwarded; totalRead only tracks what upstream
                        // sent.
                        long needLen = desiredRange.Length, totalRead = 0;
                        while ((readed = httpStream.Read(chunks, 0, CommonConstant.Memory_Chunk_Size)) > 0) {
                            totalRead += readed;
                            // A chunk that overshoots is cut: with needLen 100 and 4096 bytes
                            // read, only the first 100 are written before the loop stops.
                            if (readed > needLen)
                            {
                                Logs.Logger.Debug("Read exceed {0} {1} {2}!", readed, needLen, httpResponse.Headers["Content-Length"]);
                                outputStream.Write(chunks, 0, (int)needLen);
                                break;
                            }
                            outputStream.Write(chunks, 0, readed);
                            needLen -= readed;
                            Logs.Logger.Debug("Read {0} readed {1} out of {2} remain {3}!", desiredRange.End(), readed, httpResponse.Headers["Content-Length"], needLen);
                            if (needLen == 0)
                                break;
                        }
                        outputStream.Flush();
                    }
                }
            }
        }

        private static void SetResponseHeader(HttpListenerContext client, string id, FileMeta meta)
        {
            HttpListenerResponse response = client.Response;
            response.StatusCode = CommonConstant.Http_Status_200;
            response.KeepAlive = CommonConstant.Http_Default_Keep_Alive;
            // The content length comes from meta.StreamLength rather than from the upstream
            // response headers.
            response.ContentLength64 = meta.StreamLength;
            WebHeaderCollection responseHeader = response.Headers;
            // Tell client we provide ability of range fetching, that's why we can pause and resume
            responseHeader.Add(CommonConstant.Http_Header_Accept_Ranges, CommonConstant.Http_Header_Accept_Ranges_Default_Value);
            
            // Server name
            responseHeader.Add(CommonConstant.Http_Header_Server, CommonConstant.Http_Header_Server_Default_Value);
            
            // Keep-alive
            responseHeader.Add(CommonConstant.Http_Header_Keep_Alive, string.Format(CommonConstant.Http_Header_Keep_Alive_Default_Value, CommonConstant.Http_Keep_Alive_TimeStamp));
        }

    }
}
