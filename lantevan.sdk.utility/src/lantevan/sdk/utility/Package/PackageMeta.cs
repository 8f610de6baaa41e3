using System;

namespace lantevan.sdk.utility.Package
{
    /// <summary>
    /// What a course package holds: the book, its chapters, the user who made it, its id, time and
    /// format version. It is written at the head of the package file (see PackageStream).
    /// </summary>
    public class PackageMeta
    {
        /// <summary>The course package file extension.</summary>
        public const string Ext = ".lcpk";

        public string BookId { get; set; }

        /// <summary>The chapter ids, comma-separated.</summary>
        public string ChapterId { get; set; }

        public string UserId { get; set; }

        public string PkgId { get; set; }

        public DateTime CreateTime { get; set; }

        public int Version { get; set; }
    }
}
