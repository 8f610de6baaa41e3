namespace SELMELIO.Models
{
    public enum TransferMode
    {
        /// <summary>
        /// Implicit values: Http = 0, AliYun = 1.
        /// </summary>
        Http,
        AliYun
    }

    public enum TransferType
    {
        Upload,
        Download,
        File,
        UserTrans,
        UserPhotoTrans,

        /// <summary>The reader's downloads of a book's shared resources (lantevan.sdk.reader's package export).</summary>
        CloudRes,

        /// <summary>The favourites' downloads (lantevan.sdk.reader's MyCollectionViewModel), as Download.</summary>
        DOWNLOAD = Download
    }
}
