
namespace SELMELIO.Models
{
    public enum DeviceFlags
    {
        /// <summary>
        /// None is -1 so that 0 stays a real category; a default-initialised DeviceFlags field
        /// holds CentralMaterial, not None.
        /// </summary>
        None =-1, 
        CentralMaterial = 0,
        CentralResources = 1,
        CentralUserResource = 2,
        CentralImage = 3,
        ResourceUploader = 4,
        // The flags the point-read client (SELMELIO.ZalreMex) reads devices under; a login reply lists devices
        // by these numbers (the list's index is the flag).
        UserResSrv = 5,
        WebResUpload = 6,
        UploadFlag = 7,
        InternalStorage = 8,
        ExternalStorage = 9,
        Thumb = 10,
        Lp = 11,
        FlgZj = 12,
        COMB = 13,
        School = 14,
        Resource = 15,
        PptDownLoad = 16,
        DTOrRJ = 17,
        DVTOrOther = 18,
        播放历史 = 19,

        /// <summary>
        /// The device SelvaRa uploads go to, and the virtual (cloud) resource server its
        /// thumbnails come from.
        /// </summary>
        Main_Device = 20,
        Virtual = 21,

        /// <summary>
        /// The cloud server the tool packages and their list come from.
        /// </summary>
        Cloud = 22,

        /// <summary>
        /// The servers the reader (lantevan.sdk.reader) reaches resources on: each has its address in the setting
        /// ResUrl.&lt;name&gt; (TransFileCommonHelper.GetResUrl); it also uses DVTOrOther, DTOrRJ and Cloud.
        /// </summary>
        MyCloundDisk = 23,
        PubCloundDisk = 24,
        CLOUDFILE = 25,
        CloudRes = 26,
        File = 27,
        Local = 28,
        Res = 29,
        Server = 30,
        TKpad = 31,
        Touch = 32,
        WebViewer = 33,
        ReadMachine = 34,

        /// <summary>
        /// A bit of a resource's device type (the book centre's download button tests it).
        /// </summary>
        DIF_Sw2p2 = 64,

        /// <summary>The teacher client's (miviTo) name for the users' own files, where its photos are.</summary>
        MyVideo = MyCloundDisk,

        /// <summary>
        /// The courseware module's (lantevan.Brivenex) servers: the resource server its textbook page pictures
        /// come from, and the one its lesson-plan files are kept on.
        /// </summary>
        HttpRes = 35,
        WeiJiaFilesRootPath = 36
    }
}
