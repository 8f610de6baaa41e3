using System;
using System.Collections.Generic;
using System.Threading;

namespace evviria.printmanager {
    /// <summary>
    /// The class contains all interface to the Evviria Printing Manager DLL. 
    /// You can use this class to print PDF documents during your own application.
    /// </summary>
    /// <example>
    /// The sample code below shows the example that use the Printing Manager:
    /// <code>
    /// PrintManager printManager = new PrintManager();
    /// try
    /// {
    ///		evviria.printmanager.PrintJob printJob = printManager.NewJob();
    /// 	printJob.SetUseExternalDC(true);
    ///		printJob.SetExternalDC(e.Graphics.GetHdc());          //e is PrintPageEventArgs instance
    ///		printJob.SetExternalDCPageSize(e.Graphics.VisibleClipBounds.Width, e.Graphics.VisibleClipBounds.Height);
    ///		printJob.SetExternalDCPageMargins(
    ///			0 /【=mod=】      marginLeft */,
    ///			0 /【=mod=】      marginTop */,
    ///			0 /【=mod=】      marginRight */,
    ///			0 /【=mod=】      marginButtom */,
    ///			HorizontalAlignment.left,
    ///			VerticalAlignment.top);	        
    ///		if(printJob.AddPDFFromFile(pdfFileFullName,null) == 0)
    ///		{
    ///			e.Cancel = true;
    ///		}
    ///	}
    /// catch (System.Runtime.InteropServices.ExternalException extex)
    /// {
    ///     e.Cancel = true;
    /// }
    /// </code>
    /// </example>
    public class PrintManager {
        internal EvviriaPDFSDKInterface PDFInterface {
            get {
                return _pdfInterface;
            }
        }

        /// <summary>
        /// Indicate that there are no errors.
        /// </summary>
        public const int FXPM_ERROR_NONE                    = 0;
        /// <summary>
        /// Indicate that there are some error but there is no corresponding error codes.
        /// </summary>
        public const int FXPM_ERROR_UNKNOWN                 = 1;
        /// <summary>
        /// The value of the argument was invalid.
        /// <para> For example, if you pass a PrintJobID to a function instead of a PrintManagerID.</para>
        /// </summary>
        public const int FXPM_ERROR_INVALID_PARAMETER       = 2;
        /// <summary>
        /// PrintManagerID is an invalid id.
        /// </summary>
        public const int FXPM_ERROR_INVALID_PRINTMANAGERID  = 3;
        /// <summary>
        /// PrintJobID is an invalid id.
        /// </summary>
        public const int FXPM_ERROR_INVALID_PRINTJOBID      = 4;
        /// <summary>
        /// Fail to init the Evviria SDK. Maybe the Serial Number and the Key are invalid. 
        /// </summary>
        public const int FXPM_ERROR_EVVIRIA_SDK_INIT          = 5;
        /// <summary>
        /// The file was not found.
        /// </summary>
        public const int FXPM_ERROR_FILE_NOT_FOUND          = 6;
        /// <summary>
        /// The file can't be opened.
        /// </summary>
        public const int FXPM_ERROR_FILE_CANNOT_OPEN        = 7;
        /// <summary>
        /// Password is required or invalid.
        /// </summary>
        public const int FXPM_ERROR_FILE_WRONG_PASSWORD     = 8;
        /// <summary>
        /// The printer name is invalid.
        /// </summary>
        public const int FXPM_ERROR_INVALID_PRINTER_NAME    = 9;

        private EvviriaPDFSDKInterface _pdfInterface = null;

        /// <summary>
        /// The array of PrintJob.
        /// </summary>
        private List<PrintJob>	printJobList = new List<PrintJob>();
        private bool			hasPrinterList = false;
        private List<string>	printerList = new List<string>();
        private string defaultPrinter = "";
        private string lastPrinter = "";
        int					renderMode;
        int					errorCode;
        private List<string> paperNames = new List<string>();
        private List<int> paperWidths = new List<int>();
        private List<int> paperHeights = new List<int>();
        private List<int> paperIDs = new List<int>();
        private List<string> sourceNames = new List<string>();
        private List<int> sourceIDs = new List<int>();

        /// <summary>
        /// Constructs a instance of PrintManager.
        /// </summary>
        public PrintManager() {
            _pdfInterface = null;
            hasPrinterList = false;
        }

        /// <summary>
        /// This is a destructor. It destroys this PrintManager's all print jobs.
        /// </summary>
        ~PrintManager() {
            // Only the managed references are dropped here. Close is not called on any job, so
            // each job's own resources are left to that job.
            for (int i = 0; i < printJobList.Count; i++) {
                if (printJobList[i] != null) {
                    printJobList[i] = null;
                }
            }
            printJobList.Clear();
        }

		#region Device-Related Methods
		//The methods that concerns device contexts

		/// <summary>
		/// Init the PrintManager using the serial number and key.
		/// </summary>
		/// <param name="sn">Serial Number.</param>
		/// <param name="key">Key.</param>
		/// <returns>Returns 1 if success else returns 0.</returns>
		/// <see>FXPM_ERROR_EVVIRIA_SDK_INIT</see>
		/// <see>FXPM_ERROR_INVALID_PARAMETER</see>
		public int Init(string sn, string key) {
            // Every public operation first resets errorCode, so GetErrorCode reports only on the
            // most recent call.
            errorCode = FXPM_ERROR_NONE;
            // A new SDK interface replaces any earlier one on every call, even when initialization
            // then fails, so the PDFInterface property reflects the most recent attempt.
            _pdfInterface = new EvviriaPDFSDKInterface();
            int ret = _pdfInterface.Init(sn, key);
            // The interface result 1 means success. 2 is mapped to the SDK init error. Any other
            // value returns 0 and leaves errorCode at FXPM_ERROR_NONE.
            if (ret == 1) {
                return 1;
            } 
            if (ret == 2) {
                errorCode = FXPM_ERROR_EVVIRIA_SDK_INIT;
            }
            return 0;
        }

		/// <summary>
		/// Set the render mode, which can be 'FXPM_RENDER_NORMAL' or 'FXPM_RENDER_BITMAP' .
		/// <para> FXPM_RENDER_NORMAL: Render the page with the vector drawing method provided by the target device.</para>
		/// <para> FXPM_RENDER_BITMAP: Render the page with the Evviria Best Image Quality(FXBIQ) render engine.
		/// This mode is only used for the text printing job and the default printing mode.</para>
		/// </summary>
		/// <returns>Returns 1 if success else returns 0.</returns>
		/// <see>FXPM_ERROR_INVALID_PARAMETER</see>
		/// <see cref="SetErrorCode(int)"/>
		public int SetRenderMode(int newRenderMode) {
            // Only 0 (normal) and 1 (bitmap) are accepted. Any other value returns 0, leaves the
            // previous mode in place, and does not set errorCode.
            if (newRenderMode == 0
                || newRenderMode == 1) {
                renderMode = newRenderMode;
                return 1;
            } else {
                return 0; 
            }
        }

		/// <summary>
		/// Create a print job. The use of a printjob consists of the following steps:
		/// <para> 1. Creates A PrintJob object by function 'NewJob'.</para>
		/// <para> 2. Adds PDF content by 'AddPDFFromFile' or 'AddPDFFromMemory'.</para>
		/// <para> 3. Sets various options.</para>
		/// <para> 4. Calls 'Begin' to start the job.</para>
		/// </summary>
		/// <returns>Returns the new 'PrintJob', set to the default printer.</returns>
		public PrintJob NewJob() {
            errorCode = FXPM_ERROR_NONE;

            PrintJob printJob = new PrintJob(this);
            // Each new job is pointed at the printer that is the Windows default at this moment.
            // If the default changes later, jobs that already exist keep the printer they were
            // given.
            printJob.SetPrinter(GetDefaultPrinterName());
            printJob.SetDocumentName("Evviria Print Manager document");
            printJobList.Add(printJob);
            return printJob;
        }

        /// <summary>
        /// Remove the 'PrintJob' from the 'PrintManager'.
        /// </summary>
        /// <param name="job"></param>
        public void RemoveJob(PrintJob job) {
            errorCode = FXPM_ERROR_NONE;

            // The job is replaced with null instead of being removed, so the list keeps its length
            // and the indexes of the other jobs do not move. Contains matches the first null slot
            // when job is null, so removing null on a list that already holds a removed job
            // reports no error.
            if (printJobList.Contains(job))
                printJobList[printJobList.IndexOf(job)] = null;
            else
                errorCode = FXPM_ERROR_INVALID_PRINTJOBID;
        }

        /// <summary>
        /// Print a target PDF file, with the default printer. 
        /// This function combine the following steps:
        /// <para> 1. Creates a print job.</para>
        /// <para> 2. Calls 'AddPDFFromFile'.</para>
        /// <para> 3. Calls 'SetPrinter'.</para>
        /// <para> 4. Calls 'Begin'.</para>
        /// <para> 5. Waits until the job ends.</para>
        /// <para> 6. Calls 'Close'.</para>
        /// </summary>
        /// <param name="pdfFileName">The absolute path of the PDF file to be printed.</param>
        /// <param name="pdfPassword">The password of the PDF file to be printed.</param>
        /// <returns>Returns 1 if success, otherwise returns 0.</returns>
        /// <see>FXPM_ERROR_FILE_NOT_FOUND</see>
        /// <see>FXPM_ERROR_FILE_CANNOT_OPEN</see>
        /// <see>FXPM_ERROR_FILE_WRONG_PASSWORD</see>
        /// <see cref="PrintPDFFromFileToPrinter(String, String, String)"/>
        public int PrintPDFFromFile (string pdfFileName, string pdfPassword) {
            errorCode = FXPM_ERROR_NONE;
            // The default printer is resolved once, when this call is made. Blocking, polling and
            // the return value all follow PrintPDFFromFileToPrinter.
            return PrintPDFFromFileToPrinter(pdfFileName, pdfPassword, GetDefaultPrinterName());
        }

		/// <summary>
		/// Print a target PDF file, from memory buffer, with default printer.
		/// </summary>
		/// <param name="pdfData">PDF file in memory.</param>
		/// <param name="pdfPassword">Password for opening the target PDF file.</param>
		/// <returns>Returns 1 if success else returns 0.</returns>
		/// <see>FXPM_ERROR_FILE_WRONG_PASSWORD</see>
		/// <see cref="PrintPDFFromMemoryToPrinter"/>
		public int PrintPDFFromMemory(byte[] pdfData, string pdfPassword) {
            errorCode = FXPM_ERROR_NONE;
            // The default printer is resolved once, when this call is made. Blocking, polling and
            // the return value all follow PrintPDFFromMemoryToPrinter.
            return PrintPDFFromMemoryToPrinter(pdfData, pdfPassword, GetDefaultPrinterName());
        }

		/// <summary>
		/// Print a target PDF file, to the specific printer.
		/// </summary>
		/// <param name="pdfFileName">The absolute path of the PDF file to be printed.</param>
		/// <param name="pdfPassword">The password of the PDF file to be printed.</param>
		/// <param name="printerName">The printer name of the target printer.</param>
		/// <returns>Returns 1 if success else returns 0.</returns>
		/// <see>FXPM_ERROR_FILE_NOT_FOUND</see>
		/// <see>FXPM_ERROR_FILE_CANNOT_OPEN</see>
		/// <see>FXPM_ERROR_FILE_WRONG_PASSWORD</see>
		/// <see>FXPM_ERROR_INVALID_PRINTER_NAME</see>
		public int PrintPDFFromFileToPrinter(string pdfFileName, string pdfPassword, string printerName) {
            errorCode = FXPM_ERROR_NONE;

            // This job is created directly rather than through NewJob, so it is never added to
            // printJobList and RemoveJob does not know it. The return values of AddPDFFromFile,
            // SetPrinter and Begin are ignored; a failure there only shows up through the status
            // polled below.
            PrintJob printJob = new PrintJob(this);
            printJob.AddPDFFromFile(pdfFileName, pdfPassword);
            printJob.SetPrinter(printerName);
            printJob.Begin();
            int printJobStatus = printJob.GetStatus();

            // Polls every 500 ms until the status is 1001, 1002 or 1004. Any other value,
            // including one that never changes, keeps this call blocked with no timeout, so the
            // calling thread waits for as long as the job does.
            while (printJobStatus != PrintJob.STATUS_FAILED &&
                printJobStatus != PrintJob.STATUS_DONE &&
                printJobStatus != PrintJob.STATUS_CANCELLED)
            {
                System.Threading.Thread.Sleep(500);
                printJobStatus = printJob.GetStatus();
            }
            printJob.Close();
            printJob = null;

            // Only status 1002 counts as success. 1001 and 1004 both end the wait but return 0,
            // and errorCode is left at FXPM_ERROR_NONE, so callers cannot tell those two outcomes
            // apart from here.
            if(printJobStatus == PrintJob.STATUS_DONE)
            {
                return 1;
            }
            return 0;
        }
    

		/// <summary>
		/// Print a target PDF file, with the target printer, from the memory.
		/// </summary>
		/// <param name="pdfData">PDF file in memory.</param>
		/// <param name="pdfPassword">Password for opening the target PDF file.</param>
		/// <param name="printerName">The printer name of the target printer.</param>
		/// <returns>Returns 1 if success else returns 0.</returns>
		/// <see>FXPM_ERROR_FILE_WRONG_PASSWORD</see>
		/// <see>FXPM_ERROR_INVALID_PRINTER_NAME</see>
		/// <see cref="PrintPDFFromMemory"/>
		public int PrintPDFFromMemoryToPrinter(byte[] pdfData, string pdfPassword, string printerName) {
            errorCode = FXPM_ERROR_NONE;
            // Like the file variant, this job is kept out of printJobList and is closed before
            // returning. The return values of the add, printer and begin steps are not checked.
            PrintJob printJob = new PrintJob(this);
            printJob.AddPDFFromMemory(pdfData, pdfPassword);
            printJob.SetPrinter(printerName);
            printJob.Begin();
            int printJobStatus = printJob.GetStatus();

            // Same wait as the file path: it blocks until the status reaches 1001, 1002 or 1004,
            // with no upper bound on the time spent.
            while (printJobStatus != PrintJob.STATUS_FAILED &&
                printJobStatus != PrintJob.STATUS_DONE &&
                printJobStatus != PrintJob.STATUS_CANCELLED) {
                Thread.Sleep(500);
                printJobStatus = printJob.GetStatus();
            }
            printJob.Close();
            printJob = null;

            if (printJobStatus == PrintJob.STATUS_DONE) {
                return 1;
            }
            return 0;
        }

		#endregion

		#region Printer Properties

		/// <summary>
		/// Get the number of printers of this computer.
		/// </summary>
		/// <returns>the number of printers of this computer.</returns>
		public int GetPrinterCount() {
            errorCode = FXPM_ERROR_NONE;
            // hasPrinterList is never set to true in this class, so the list is cleared and filled
            // again from Windows on every call. GetPrinterName and PrinterExists call this
            // repeatedly, so each of those calls queries Windows again.
            if (!hasPrinterList) {
                printerList.Clear();
                WindowsPrinting.GetPrinterNames(printerList);
            }
            return printerList.Count;
        }

		/// <summary>
		/// Get the name of the printer under the index.
		/// </summary>
		/// <param name="printerIndex">The index of printer to be gotten.</param>
		/// <returns>Returns the name of the printer under the index. If the index is invalid, 
		/// returns "".
		/// </returns>
		/// <see cref="GetErrorCode"/>
		public string GetPrinterName(int printerIndex) {
            errorCode = FXPM_ERROR_NONE;
            // GetPrinterCount refills printerList before the index is used, so the index is always
            // checked against a freshly filled list.
            if (printerIndex >= 0 && printerIndex < GetPrinterCount()) {
                return printerList[printerIndex];
            } else {
                return "";
            }
        }

		/// <summary>
		/// Get name of default printer of the computer.
		/// </summary>
		/// <returns>name of default printer.</returns>
		public string GetDefaultPrinterName() {
            errorCode = FXPM_ERROR_NONE;
            // The default printer is read from Windows on every call instead of being cached, so a
            // change to the default takes effect on the next job.
            defaultPrinter = WindowsPrinting.GetDefaultPrinterName();
            return defaultPrinter;
        }

		/// <summary>
		/// Get number of standard paper size of the printer.
		/// </summary>
		/// <param name="printerName">printer name</param>
		/// <returns>the number of standard paper size.</returns>
		public int GetPaperSizeCount(string printerName) {
            errorCode = FXPM_ERROR_NONE;

            string useName = printerName;
            // The two tray lists and the four paper lists are a cache that belongs to lastPrinter
            // only. Asking about a different printer refills all six, so alternating between two
            // printers queries Windows on every call. The comparison is ordinal, so names
            // differing only in case are treated as different printers.
            if (useName != lastPrinter) {
                WindowsPrinting.GetPaperSourceList(useName, sourceNames, sourceIDs);
                // The four paper lists are assumed to be filled in step with one another. The
                // index check below tests paperNames.Count alone and then indexes the other list
                // directly.
                WindowsPrinting.GetPaperList(useName, paperNames, paperWidths, paperHeights, paperIDs);
                lastPrinter = useName;
            }

            return paperNames.Count;
        }

		/// <summary>
		/// Get width of a paper size, this size is one of the paper size list of a printer.
		/// </summary>
		/// <param name="printerName">printer name</param>
		/// <param name="paperIndex">paper size index</param>
		/// <returns>the width of a paper size if success else 0.</returns>
		/// <see>FXPM_ERROR_INVALID_PARAMETER</see>
		public int GetPaperSizeWidth(string printerName, int paperIndex) {
            errorCode = FXPM_ERROR_NONE;

            string useName = printerName;
            if (useName != lastPrinter) {
                WindowsPrinting.GetPaperSourceList(useName, sourceNames, sourceIDs);
                WindowsPrinting.GetPaperList(useName, paperNames, paperWidths, paperHeights, paperIDs);
                lastPrinter = useName;
            }

            // The index is checked against paperNames.Count and then used on paperWidths, so this
            // relies on both lists having the same length.
            if (paperIndex >= 0 && paperIndex < paperNames.Count)
                return paperWidths[paperIndex];

            errorCode = FXPM_ERROR_INVALID_PARAMETER;
			return 0;
		}

		/// <summary>
		/// Get height of a paper size, this size is one of the paper size list of a printer.
		/// </summary>
		/// <param name="printerName">printer name</param>
		/// <param name="paperIndex">paper size index</param>
		/// <returns>the height of a paper size if success else 0.</returns>
		/// <see>FXPM_ERROR_INVALID_PARAMETER</see>
		public int GetPaperSizeHeight(string printerName, int paperIndex) {
            errorCode = FXPM_ERROR_NONE;

            string useName = printerName;
            if (useName != lastPrinter) {
                WindowsPrinting.GetPaperSourceList(useName, sourceNames, sourceIDs);
                WindowsPrinting.GetPaperList(useName, paperNames, paperWidths, paperHeights, paperIDs);
                lastPrinter = useName;
            }

            // The index is checked against paperNames.Count and then used on paperHeights, so this
            // relies on both lists having the same length.
            if (paperIndex >= 0 && paperIndex < paperNames.Count)
                return paperHeights[paperIndex];

            errorCode = FXPM_ERROR_INVALID_PARAMETER;
			return 0;
		}

		/// <summary>
		/// Get the name of a paper size, this size is one of the paper size list of a printer.
		/// </summary>
		/// <param name="printerName">printer name</param>
		/// <param name="paperIndex">paper size index</param>
		/// <returns>the name of a paper size if success else "".</returns>
		/// <see>FXPM_ERROR_INVALID_PARAMETER</see>
		public string GetPaperSizeName(string printerName, int paperIndex) {
            errorCode = FXPM_ERROR_NONE;

            string useName = printerName;
            if (useName != lastPrinter) {
                WindowsPrinting.GetPaperSourceList(useName, sourceNames, sourceIDs);
                WindowsPrinting.GetPaperList(useName, paperNames, paperWidths, paperHeights, paperIDs);
                lastPrinter = useName;
            }

            if (paperIndex >= 0 && paperIndex < paperNames.Count)
                return paperNames[paperIndex];

            errorCode = FXPM_ERROR_INVALID_PARAMETER;
			return "";
		}

		/// <summary>
		/// Get the identifier of a paper size, this identifier can be used to set it as the paper size in a print job.
		/// </summary>
		/// <param name="printerName">printer name</param>
		/// <param name="paperIndex">paper size index</param>
		/// <returns>the identifier of a paper size if success else 0.
		/// You can check whether the identifier belongs to a custom paper or a standard paper via macro of 'FXPM_CUSTOM_PAPERID'.
		/// </returns>
		/// <see>FXPM_ERROR_INVALID_PARAMETER</see>
		public int GetPaperSizeID(string printerName, int paperIndex) {
            errorCode = FXPM_ERROR_NONE;

            string useName = printerName;
            if (useName != lastPrinter) {
                WindowsPrinting.GetPaperSourceList(useName, sourceNames, sourceIDs);
                WindowsPrinting.GetPaperList(useName, paperNames, paperWidths, paperHeights, paperIDs);
                lastPrinter = useName;
            }

            // The index is checked against paperNames.Count and then used on paperIDs, so this
            // relies on both lists having the same length.
            if (paperIndex >= 0 && paperIndex < paperNames.Count)
                return paperIDs[paperIndex];

            errorCode = FXPM_ERROR_INVALID_PARAMETER;
			return 0;
		}

		/// <summary>
		/// Get number of paper source of the printer.
		/// </summary>
		/// <param name="printerName">printer name</param>
		/// <returns>the number of paper source.</returns>
		public int GetPaperSourceCount(string printerName) {
            errorCode = FXPM_ERROR_NONE;

            string useName = printerName;
            if (useName != lastPrinter) {
                WindowsPrinting.GetPaperSourceList(useName, sourceNames, sourceIDs);
                WindowsPrinting.GetPaperList(useName, paperNames, paperWidths, paperHeights, paperIDs);
                lastPrinter = useName;
            }

            return sourceNames.Count;
        }

		/// <summary>
		/// Get the name of a paper source, this source is one of the paper source list of a printer.
		/// </summary>
		/// <param name="printerName">printer name</param>
		/// <param name="sourceIndex">paper source index</param>
		/// <returns>the name of a paper source if success else "".</returns>
		/// <see>FXPM_ERROR_INVALID_PARAMETER</see>
		public string GetPaperSourceName(string printerName, int sourceIndex) {
            errorCode = FXPM_ERROR_NONE;

            string useName = printerName;
            if (useName != lastPrinter) {
                WindowsPrinting.GetPaperSourceList(useName, sourceNames, sourceIDs);
                WindowsPrinting.GetPaperList(useName, paperNames, paperWidths, paperHeights, paperIDs);
                lastPrinter = useName;
            }

            if (sourceIndex >= 0 && sourceIndex < sourceNames.Count)
                return sourceNames[sourceIndex];

            errorCode = FXPM_ERROR_INVALID_PARAMETER;
			return "";
		}

		/// <summary>
		/// Get the identifier of a paper source, this identifier can be used to set it as the paper source in a print job.
		/// </summary>
		/// <param name="printerName">printer name</param>
		/// <param name="sourceIndex">paper source index</param>
		/// <returns>the identifier of a paper source if success else 0.</returns>
		/// <see>FXPM_ERROR_INVALID_PARAMETER</see>
		public int GetPaperSourceID(string printerName, int sourceIndex) {
            errorCode = FXPM_ERROR_NONE;

            string useName = printerName;
            if (useName != lastPrinter) {
                WindowsPrinting.GetPaperSourceList(useName, sourceNames, sourceIDs);
                WindowsPrinting.GetPaperList(useName, paperNames, paperWidths, paperHeights, paperIDs);
                lastPrinter = useName;
            }

            // The index is checked against sourceNames.Count and then used on sourceIDs, so this
            // relies on both lists being filled together.
            if (sourceIndex >= 0 && sourceIndex < sourceNames.Count)
                return sourceIDs[sourceIndex];

            errorCode = FXPM_ERROR_INVALID_PARAMETER;
			return 0;
		}

		/// <summary>
		/// Get identifier of default paper source of the printer.
		/// </summary>
		/// <param name="printerName">printer name</param>
		/// <returns>the default paper source.
		/// The returned identifier can be used to set a paper source in a print job.
		/// </returns>
		public int GetDefaultPaperSource(string printerName) {
            errorCode = FXPM_ERROR_NONE;
            // This goes straight to Windows and bypasses the cached paper lists, so it does not
            // change lastPrinter.
            return WindowsPrinting.GetDefaultPaperSourceID(printerName);
        }

		/// <summary>
		/// Get identifier of default paper size of the printer.
		/// </summary>
		/// <param name="printerName">printer name</param>
		/// <returns>the default paper size.
		/// The returned identifier can be used to set a paper size in a print job.
		/// </returns>
		public int GetDefaultPaperSize(string printerName) {
            errorCode = FXPM_ERROR_NONE;
            // This goes straight to Windows and bypasses the cached paper lists, so it does not
            // change lastPrinter.
            return WindowsPrinting.GetDefaultPaperSizeID(printerName);
        }


		/// <summary>
		/// Get the error code of the last operation.
		/// </summary>
		/// <returns></returns>
		/// <seealso cref="SetErrorCode(int)"/>
        public int GetErrorCode() {
            return errorCode;
        }

		/// <summary>
		/// Set Error Code.
		/// </summary>
		/// <param name="newErrorCode"></param>
		/// <seealso cref="GetErrorCode"/>
        public void SetErrorCode(int newErrorCode) {
            errorCode = newErrorCode;
        }

		#endregion

		#region Private Helper Functions
        /// <summary>
        /// Control the text printing type for using GDI or FXBIQ render engine
        /// </summary>
        /// <returns></returns>
        /// <see cref="SetRenderMode(int)"/>
        public bool PrintToBitmap() {
            // Render mode 1 means bitmap output. renderMode starts at 0 unless SetRenderMode is
            // called, so printing is normal unless the bitmap mode is chosen.
            return (renderMode == 1);
        }

        /// <summary>
        /// This function is for testing that a named printer exists
        /// </summary>
        /// <param name="printerName"></param>
        /// <returns></returns>
        public bool PrinterExists(string printerName) {
            int count = GetPrinterCount();
            bool found = false;
            int index = -1;
            // The index starts at -1 and is increased before each test, so indexes 0 to count-1
            // are checked. A count of 0 skips the loop and returns false. Each GetPrinterName call
            // reloads the printer list, so a loop over n printers loads it about n+1 times.
            while (!found && index < count - 1) {
                index++;
                if (GetPrinterName(index) == printerName) {
                    found = true;
                }
            }
            return found;
        }
		#endregion
	}
}
