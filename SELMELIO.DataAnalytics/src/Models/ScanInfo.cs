using System;
using SELMELIO.Attributes;

namespace SELMELIO.DataAnalytics.Models
{
    /// <summary>
    /// State of the last scan of one kind, keyed by its name.
    /// </summary>
    [Table("scan_info")]
    public class ScanInfo
    {
        [PrimaryKey]
        public string Name { get; set; }

        public DateTime ScanTime { get; set; }

        public long ScanedSize { get; set; }

        public long LastSize { get; set; }

        public bool IsScanning { get; set; }
    }
}
