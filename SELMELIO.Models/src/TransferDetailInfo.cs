namespace SELMELIO.Models
{
    /// <summary>
    /// The transfer's details as the SelvaRa queue sets them: its files, type and state, which are
    /// the owning TransferFileModel's own.
    /// </summary>
    public class TransferDetailInfo
    {
        private readonly TransferFileModel mOwner;

        public TransferDetailInfo(TransferFileModel owner)
        {
            mOwner = owner;
        }

        public TransferState TransState
        {
            get { return mOwner.TransState; }
            set { mOwner.TransState = value; }
        }

        public void InitializeFileInfo(string sourceFilePath, string destFilePath)
        {
            mOwner.SrcFullName = sourceFilePath;
            mOwner.DestFullName = destFilePath;
            mOwner.FileName = System.IO.Path.GetFileName(sourceFilePath);
            if (System.IO.File.Exists(sourceFilePath))
                mOwner.FileSize = new System.IO.FileInfo(sourceFilePath).Length;
        }

        public void InitializeTypeAndState(TransferType type, TransferState state)
        {
            mOwner.TransType = type;
            mOwner.TransState = state;
        }
    }
}
