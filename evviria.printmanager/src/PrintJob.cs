using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;

namespace evviria.printmanager
{
    /// <summary>
    /// One print job: the PDF documents added to it, printed one after another on its printer, each
    /// page rendered by the SDK into the printer's device context. GetStatus reports STATUS_READY
    /// until Begin, STATUS_PRINTING while the spooler takes the pages, then STATUS_DONE, or
    /// STATUS_FAILED when nothing could be printed.
    /// </summary>
    public class PrintJob
    {
        public const int STATUS_READY = 1000;
        public const int STATUS_FAILED = 1001;
        public const int STATUS_DONE = 1002;
        public const int STATUS_PRINTING = 1003;
        public const int STATUS_CANCELLED = 1004;

        private readonly PrintManager manager;
        private readonly List<int> documents = new List<int>();
        private string printerName = "";
        private string documentName = "";
        /// <summary>
        /// This is volatile so that a GetStatus call on another thread sees the latest value
        /// written by Begin or by the print events.
        /// </summary>
        private volatile int status = STATUS_READY;

        public PrintJob(PrintManager manager)
        {
            this.manager = manager;
        }

        public int AddPDFFromFile(string pdfFileName, string pdfPassword)
        {
            if (!File.Exists(pdfFileName))
            {
                manager.SetErrorCode(PrintManager.FXPM_ERROR_FILE_NOT_FOUND);
                return 0;
            }
            return AddDocument(sdk => sdk.LoadDocument(pdfFileName, pdfPassword));
        }

        public int AddPDFFromMemory(byte[] pdfData, string pdfPassword)
        {
            if (pdfData == null || pdfData.Length == 0)
            {
                manager.SetErrorCode(PrintManager.FXPM_ERROR_INVALID_PARAMETER);
                return 0;
            }
            return AddDocument(sdk => sdk.LoadDocument(pdfData, pdfPassword));
        }

        /// <summary>
        /// The load delegate returns 0 for failure and a document handle otherwise. Like the other
        /// methods here, this returns 1 on success and 0 on failure, with the reason stored on the
        /// manager.
        /// </summary>
        private int AddDocument(Func<EvviriaPDFSDKInterface, int> load)
        {
            EvviriaPDFSDKInterface sdk = manager.PDFInterface;
            if (sdk == null || !sdk.IsInitialized)
            {
                manager.SetErrorCode(PrintManager.FXPM_ERROR_EVVIRIA_SDK_INIT);
                return 0;
            }
            int document = load(sdk);
            if (document == 0)
            {
                manager.SetErrorCode(PrintManager.FXPM_ERROR_FILE_CANNOT_OPEN);
                return 0;
            }
            documents.Add(document);
            return 1;
        }

        public int SetPrinter(string newPrinterName)
        {
            if (!manager.PrinterExists(newPrinterName))
            {
                manager.SetErrorCode(PrintManager.FXPM_ERROR_INVALID_PRINTER_NAME);
                return 0;
            }
            printerName = newPrinterName;
            return 1;
        }

        public void SetDocumentName(string newDocumentName)
        {
            documentName = newDocumentName;
        }

        public int Begin()
        {
            // The job fails without reaching the spooler when no document was added or no printer
            // was set. The document name is optional.
            if (documents.Count == 0 || printerName.Length == 0)
            {
                status = STATUS_FAILED;
                return 0;
            }
            status = STATUS_PRINTING;
            PrintDocument printDocument = new PrintDocument { DocumentName = documentName };
            printDocument.PrinterSettings.PrinterName = printerName;
            // These are cursors shared by the PrintPage calls, and each call prints one page. For
            // documents of 3 and 2 pages there are five calls, and docIndex moves to 1 after the
            // third.
            int docIndex = 0, pageIndex = 0;
            printDocument.PrintPage += (sender, e) =>
            {
                int document = documents[docIndex];
                // GetHdc locks the Graphics until ReleaseHdc is called, so the release sits in a
                // finally block and runs even if RenderPage throws.
                IntPtr hdc = e.Graphics.GetHdc();
                try
                {
                    manager.PDFInterface.RenderPage(document, pageIndex, hdc, e.MarginBounds.Left, e.MarginBounds.Top, e.MarginBounds.Width, e.MarginBounds.Height, manager.PrintToBitmap());
                }
                finally
                {
                    e.Graphics.ReleaseHdc(hdc);
                }
                if (++pageIndex >= manager.PDFInterface.GetPageCount(document))
                {
                    pageIndex = 0;
                    docIndex++;
                }
                e.HasMorePages = docIndex < documents.Count;
            };
            printDocument.EndPrint += (sender, e) => status = e.Cancel ? STATUS_CANCELLED : STATUS_DONE;
            try
            {
                printDocument.Print();
            }
            catch (Exception)
            {
                status = STATUS_FAILED;
                return 0;
            }
            return 1;
        }

        public int GetStatus()
        {
            return status;
        }

        public void Close()
        {
            foreach (int document in documents)
            {
                // When PDFInterface is null, the handles are dropped without being closed. The
                // list is cleared either way, so the job can be filled again.
                manager.PDFInterface?.CloseDocument(document);
            }
            documents.Clear();
        }
    }
}
