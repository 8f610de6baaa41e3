using NLog;
using Student.Util.Download.Entity;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace Student.Util.Download
{
    /// <summary>
    /// Uploads its objects one after the other on a worker thread, each file put at
    /// {ObsServerUrl}/{bucket}/{key}, then raises DownloadUploadCompleted once.
    /// </summary>
    public class BookObjectWork
    {
        private static Logger logger = LogManager.GetLogger(typeof(BookObjectWork).FullName);

        public string Name { get; private set; }

        public List<BookObject> Objects { get; private set; }

        public event EventHandler<DownloadUploadCompletedEventArgs> DownloadUploadCompleted;

        public BookObjectWork(string name, List<BookObject> objects)
        {
            Name = name;
            Objects = objects;
        }

        public void Start()
        {
            // Start returns at once. The uploads and the completion event run on a thread-pool
            // thread, so UI handlers must marshal back themselves.
            Task.Run(() =>
            {
                var args = new DownloadUploadCompletedEventArgs { State = DownloadUploadCompleteState.Success };
                try
                {
                    // The first failing object stops the rest; the ones already uploaded stay
                    // uploaded. A null Objects also ends here as Failed.
                    foreach (BookObject bookObject in Objects)
                    {
                        Upload(bookObject.ObsInfo);
                    }
                }
                catch (Exception e)
                {
                    logger.Error(Name + " upload failed: " + e.Message);
                    args.State = DownloadUploadCompleteState.Failed;
                    args.Error = e.Message;
                }
                // Raised exactly once, success or failure; an exception thrown by a handler is not
                // caught.
                DownloadUploadCompleted?.Invoke(this, args);
            });
        }

        private static void Upload(ObsInfo info)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(ObsConstant.ObsServerUrl + "/" + info.BucketName + "/" + info.ObjectKey);
            request.Method = "PUT";
            request.ContentType = "application/octet-stream";
            using (FileStream file = File.OpenRead(info.DownloadUploadFile))
            {
                // The length has to be set before GetRequestStream opens the body.
                request.ContentLength = file.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    file.CopyTo(stream);
                }
            }
            // GetResponse throws on an error status, so a rejected put fails the whole run.
            // Closing frees the connection.
            request.GetResponse().Close();
        }
    }
}
