using System.IO;
using evviria.printmanager;
using Xunit;

namespace evviria.printmanager.Tests
{
    public class PrintManagerTests
    {
        [Fact]
        public void TheSdkRefusesASerialAndKey()
        {
            PrintManager manager = new PrintManager();

            // Init returns 0 when the SDK refuses the serial and key, and GetErrorCode tells why.
            Assert.Equal(0, manager.Init("serial", "key"));
            Assert.Equal(PrintManager.FXPM_ERROR_EVVIRIA_SDK_INIT, manager.GetErrorCode());
        }

        [Fact]
        public void AJobWithoutALicensedSdkFailsInsteadOfWaiting()
        {
            PrintManager manager = new PrintManager();
            manager.Init("serial", "key");
            string file = Path.GetTempFileName();
            try
            {
                PrintJob job = new PrintJob(manager);
                // An existing empty file fails with the SDK init error, but a missing file reports
                // file-not-found, so the file is checked ahead of the SDK.
                Assert.Equal(0, job.AddPDFFromFile(file, ""));
                Assert.Equal(PrintManager.FXPM_ERROR_EVVIRIA_SDK_INIT, manager.GetErrorCode());
                Assert.Equal(0, job.AddPDFFromFile(file + ".missing", ""));
                Assert.Equal(PrintManager.FXPM_ERROR_FILE_NOT_FOUND, manager.GetErrorCode());
                // Printing from memory also returns 0 at once instead of waiting.
                Assert.Equal(0, manager.PrintPDFFromMemory(new byte[] { 1 }, ""));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void OnlyNormalAndBitmapRenderModesAreTaken()
        {
            PrintManager manager = new PrintManager();

            // SetRenderMode answers 1 when it takes a mode and 0 when it refuses one.
            Assert.Equal(1, manager.SetRenderMode(1));
            Assert.Equal(0, manager.SetRenderMode(2));
            Assert.True(manager.PrintToBitmap());
        }

        [Fact]
        public void ARemovedJobCannotBeRemovedAgain()
        {
            PrintManager manager = new PrintManager();
            PrintJob job = manager.NewJob();

            manager.RemoveJob(job);
            Assert.Equal(PrintManager.FXPM_ERROR_NONE, manager.GetErrorCode());
            // A second removal of the same job reports an invalid job id, so RemoveJob is not
            // idempotent.
            manager.RemoveJob(job);
            Assert.Equal(PrintManager.FXPM_ERROR_INVALID_PRINTJOBID, manager.GetErrorCode());
        }
    }
}
