using Student.Util.Download.Entity;
using System.Collections.Generic;

namespace Student.Util.Download
{
    /// <summary>
    /// Moves book objects between this machine and the object store.
    /// </summary>
    public static class BookDownloadEngine
    {
        /// <summary>
        /// A work that uploads each object's file to its bucket and key and reports only its end.
        /// </summary>
        public static BookObjectWork CreateBookObjectUploadWithoutProgressReport(string name, List<BookObject> objects)
        {
            return new BookObjectWork(name, objects);
        }
    }
}
