/*
 * Maps one row of table package_import through the SELMELIO attributes. PkgId is the primary key,
 * so the table holds at most one record per package id, with its user, version, book, chapter and
 * import time.
 */
using SELMELIO.Attributes;
using System;

namespace lantevan.sdk.models
{
    [Table("package_import")]
    public class PackageImportRecord
    {
        [PrimaryKey]
        [Column("PkgId")]
        public string PkgId { get; set; }

        [Column("UserId")]
        public string UserId { get; set; }

        [Column("Version")]
        public int Version { get; set; }

        [Column("BookId")]
        public string BookId { get; set; }

        [Column("ChapterId")]
        public string ChapterId { get; set; }

        [Column("ImportTime")]
        public DateTime ImportTime { get; set; }
    }
}
