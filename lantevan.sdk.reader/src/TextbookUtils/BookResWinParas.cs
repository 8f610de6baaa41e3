/*
 * Plain settable data with no behaviour of its own: an integer type, a resource id, and start and
 * end times kept as strings.
 */
using SELMELIO.Logs;
using SELMELIO.LantevanUtility;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace lantevan.sdk.reader.TextbookUtils
{
    public class BookResWinParas
    {
        public int Type { get; set; }
        public string ResId { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
    }
}
