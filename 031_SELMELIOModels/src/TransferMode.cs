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
        UserPhotoTrans
    }
}
