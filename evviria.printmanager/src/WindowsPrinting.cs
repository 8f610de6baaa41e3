using System.Collections.Generic;
using System.Drawing.Printing;

namespace evviria.printmanager
{
    /// <summary>
    /// The printers, paper sizes and paper trays that Windows reports, through System.Drawing.Printing.
    /// Paper sizes are in hundredths of an inch; ids are the driver's raw kinds.
    /// </summary>
    internal static class WindowsPrinting
    {
        /// <summary>
        /// Appends without clearing, so names from an earlier call stay in the list.
        /// </summary>
        public static void GetPrinterNames(List<string> printerNames)
        {
            // Each entry is a name that Settings() can take as PrinterName.
            foreach (string name in PrinterSettings.InstalledPrinters)
            {
                printerNames.Add(name);
            }
        }

        public static string GetDefaultPrinterName()
        {
            // A new PrinterSettings starts on the default printer, so its PrinterName is that
            // printer's name.
            return new PrinterSettings().PrinterName;
        }

        /// <summary>
        /// The four lists are parallel: index i in each describes the same paper. A width of 850
        /// means 8.5 inches.
        /// </summary>
        public static void GetPaperList(string printerName, List<string> names, List<int> widths, List<int> heights, List<int> ids)
        {
            // All four lists are cleared first, so stale entries never shift the indexes out of
            // line.
            names.Clear();
            widths.Clear();
            heights.Clear();
            ids.Clear();
            foreach (PaperSize paper in Settings(printerName).PaperSizes)
            {
                names.Add(paper.PaperName);
                widths.Add(paper.Width);
                heights.Add(paper.Height);
                ids.Add(paper.RawKind);
            }
        }

        /// <summary>
        /// names and ids are parallel lists, cleared first like the paper lists.
        /// </summary>
        public static void GetPaperSourceList(string printerName, List<string> names, List<int> ids)
        {
            names.Clear();
            ids.Clear();
            foreach (PaperSource source in Settings(printerName).PaperSources)
            {
                names.Add(source.SourceName);
                ids.Add(source.RawKind);
            }
        }

        public static int GetDefaultPaperSourceID(string printerName)
        {
            return Settings(printerName).DefaultPageSettings.PaperSource.RawKind;
        }

        public static int GetDefaultPaperSizeID(string printerName)
        {
            return Settings(printerName).DefaultPageSettings.PaperSize.RawKind;
        }

        /// <summary>
        /// Each call builds new settings, so every query reads the driver's current values.
        /// </summary>
        private static PrinterSettings Settings(string printerName)
        {
            return new PrinterSettings { PrinterName = printerName };
        }
    }
}
