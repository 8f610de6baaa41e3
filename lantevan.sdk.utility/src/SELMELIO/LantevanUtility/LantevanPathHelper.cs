using System.IO;
using SELMELIO.OSPlatform;

namespace SELMELIO.LantevanUtility
{
    /// <summary>
    /// Files and folders of the client. Book data mirror the file server: the protected
    /// (encrypted) copies are under Data\AESENC\pub_cloud\&lt;type&gt;\&lt;book&gt; below SdkDirectory, plain
    /// copies under Data\pub_cloud\&lt;type&gt;\&lt;book&gt;, decrypted scratch copies below
    /// SdkDecryptDataDirectory; a user's data is under Data\my_cloud\&lt;user&gt;\sys\... below
    /// SdkUserDataDirectory. Pictures, cursors and pages the reader shows ship under Resources beside
    /// the program.
    /// </summary>
    public static class LantevanPathHelper
    {
        /// <summary>
        /// The chosen login server (JSON), ServerInfo\server.json in the user data folder.
        /// </summary>
        public static string GetServerFilePath()
        {
            return Path.Combine(SystemPath.UserDataDirecotry, "ServerInfo", "server.json");
        }

        /// <summary>
        /// The accounts that signed in on this machine, one a line: UserInfo\users.txt in the user
        /// data folder (the folder is made here).
        /// </summary>
        public static string GetUserInfoFilePath()
        {
            var dir = Path.Combine(SystemPath.UserDataDirecotry, "UserInfo");
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, "users.txt");
        }

        #region Book data

        /// <summary>The root of the protected (encrypted) data.</summary>
        public static string GetDataAesEncDir()
        {
            return Path.Combine(SdkConstants.SdkDirectory, "Data", "AESENC");
        }

        /// <summary>The protected files of one kind (e.g. "21" embedded resources, "41" books) of a book.</summary>
        public static string GetAesEncPath(string type, string bookId)
        {
            return Path.Combine(GetDataAesEncDir(), "pub_cloud", type ?? string.Empty, bookId ?? string.Empty);
        }

        /// <summary>The plain files of one kind (e.g. "10" thumbnails) of a book.</summary>
        public static string GetDataFolderPath(string type, string bookId)
        {
            return Path.Combine(SdkConstants.SdkDirectory, "Data", "pub_cloud", type ?? string.Empty, bookId ?? string.Empty);
        }

        /// <summary>Where protected files of one kind of a book are decrypted to for use.</summary>
        public static string GetDecryptDataFolderPath(string type, string bookId)
        {
            return Path.Combine(SdkConstants.SdkDecryptDataDirectory, "Decrypt", "pub_cloud", type ?? string.Empty, bookId ?? string.Empty);
        }

        /// <summary>The shared components of one kind (e.g. "20" script components).</summary>
        public static string GetDataCommonDir(string type)
        {
            return Path.Combine(SdkConstants.SdkDirectory, "Data", "pub_cloud", type ?? string.Empty);
        }

        /// <summary>The page-answer data of a book (kind "40").</summary>
        public static string GetDataPageAnswerFolder(string bookId)
        {
            return GetDataFolderPath("40", bookId);
        }

        /// <summary>
        /// The tools folder, apptools under SdkConstants.SdkTool7DataDirectory: one folder a tool,
        /// named by its id (GetAppToolPath), holding its package and what it unpacks to.
        /// </summary>
        public static string GetToolDir()
        {
            return Path.Combine(SdkConstants.SdkTool7DataDirectory, "apptools");
        }

        public static string GetAppToolPath(string appId)
        {
            return Path.Combine(GetToolDir(), appId);
        }

        /// <summary>The ffmpeg program (trimming audio and video).</summary>
        public static string GetffmpegPath()
        {
            return Path.Combine(SdkConstants.SdkFfmpegDirectory, SdkConstants.ThirdLib_ffmpeg, "ffmpeg.exe");
        }

        /// <summary>Where course packages are staged while they are exported.</summary>
        public static string CourseExportDir()
        {
            return Path.Combine(SdkConstants.SdkDirectory, "Temp", "CourseExport");
        }

        #endregion

        #region User data

        /// <summary>The root of the users' data.</summary>
        public static string GetUserDataFolder()
        {
            return Path.Combine(SdkConstants.SdkUserDataDirectory, "Data", "my_cloud");
        }

        /// <summary>A short junction to GetUserDataFolder (in a hidden folder), for tools that do not take long paths.</summary>
        public static string GetUserDataFolderLink()
        {
            return Path.Combine(Path.GetPathRoot(Path.GetFullPath(SdkConstants.SdkUserDataDirectory)), ".lantevan", "ud");
        }

        private static string GetUserSysFolder(string userId, string kind)
        {
            return Path.Combine(GetUserDataFolder(), userId ?? string.Empty, "sys", kind);
        }

        /// <summary>A user's own resources (notes, captures, uploads).</summary>
        public static string GetResUserFolder(string userId)
        {
            return GetUserSysFolder(userId, "resuser");
        }

        /// <summary>The protected copies of a user's resources.</summary>
        public static string GetResUserAesEncFolder(string userId)
        {
            return Path.Combine(GetDataAesEncDir(), "my_cloud", userId ?? string.Empty, "sys", "resuser");
        }

        /// <summary>A user's annotations (FDF, bookmarks) of a book.</summary>
        public static string GetAnnotFolderPath(string userId, string bookId)
        {
            return Path.Combine(GetUserSysFolder(userId, "annot"), bookId ?? string.Empty);
        }

        /// <summary>The file of a book's annotations.</summary>
        public static string GetFDFName(string bookId)
        {
            return bookId + ".fdf";
        }

        /// <summary>The scratch file annotations are exported to before they replace GetFDFName.</summary>
        public static string GetFDFTempName(string bookId)
        {
            return bookId + ".temp.fdf";
        }

        /// <summary>A user's answers on a book's pages.</summary>
        public static string GetUserPageAnswerFolder(string userId, string bookId)
        {
            return Path.Combine(GetUserSysFolder(userId, "answer"), bookId ?? string.Empty);
        }

        /// <summary>A user's lesson preparation of a book; with <paramref name="isOfficial"/>, the official courseware.</summary>
        public static string GetUserLessonFolder(string userId, string bookId, bool isOfficial)
        {
            return Path.Combine(GetUserSysFolder(userId, isOfficial ? "official" : "lesson"), bookId ?? string.Empty);
        }

        /// <summary>The courseware file of a chapter (.xc).</summary>
        public static string GetLantevanLessonFilePath(string userId, string bookId, string chapterId, bool isOfficial = false)
        {
            return Path.Combine(GetUserLessonFolder(userId, bookId, isOfficial), chapterId + SdkConstants.LANTEVAN_COURSEWARE_EXT);
        }

        /// <summary>The favourites of a chapter: their pictures and files.</summary>
        public static string GetLantevanCollectionFolder(string userId, string bookId, string chapterId)
        {
            return Path.Combine(GetUserSysFolder(userId, "collection"), bookId ?? string.Empty, chapterId ?? string.Empty);
        }

        /// <summary>The favourites list of a chapter (.cc).</summary>
        public static string GetLantevanCollectionFilePath(string userId, string bookId, string chapterId)
        {
            return Path.Combine(GetLantevanCollectionFolder(userId, bookId, chapterId), chapterId + SdkConstants.LANTEVAN_COLLECTION_EXT);
        }

        #endregion

        #region Pictures, cursors and pages beside the program

        private static string GetResourcesPath(params string[] parts)
        {
            return Path.Combine(SdkConstants.SdkDirectory, "Resources", Path.Combine(parts));
        }

        /// <summary>A picture of a judged answer by its name (e.g. 对号, 错号).</summary>
        public static string GetJudgeTopicAnswerFile(string name)
        {
            return GetResourcesPath("Images", "Answer", name + ".png");
        }

        public static string GetJudgeRightPath()
        {
            return GetJudgeTopicAnswerFile("对号");
        }

        public static string GetJudgeErrorPath()
        {
            return GetJudgeTopicAnswerFile("错号");
        }

        /// <summary>The answer picture a book carries for a question.</summary>
        public static string GetAnswerImage(string bookId, string imageName)
        {
            return Path.Combine(GetDataPageAnswerFolder(bookId), imageName ?? string.Empty);
        }

        public static string GetRectangleImagePath()
        {
            return GetResourcesPath("Images", "Answer", "rectangle.png");
        }

        public static string GetSelectImagePath()
        {
            return GetResourcesPath("Images", "Answer", "select.png");
        }

        public static string GetInputTopicLogoImage()
        {
            return GetResourcesPath("Images", "Answer", "input.png");
        }

        public static string GetNoteImagePath()
        {
            return GetResourcesPath("Images", "note.png");
        }

        /// <summary>The link mark of a text resource in a colour (e.g. #FF0000 gives txt_FF0000.png).</summary>
        public static string GetTxtImagePath(string color)
        {
            return GetResourcesPath("Images", "Link", "txt_" + (color ?? string.Empty).TrimStart('#') + ".png");
        }

        /// <summary>The icon of a file type; the small one unless <paramref name="isBig"/>. Absolute, or relative to the program folder.</summary>
        public static string GetImagePath(string extension, bool isBig, bool isFullPath)
        {
            var name = (extension ?? string.Empty).TrimStart('.').ToLowerInvariant();
            var relative = Path.Combine("Resources", "Images", "FileType", isBig ? "big" : "small", (name.Length == 0 ? "unknown" : name) + ".png");
            return isFullPath ? Path.Combine(SdkConstants.SdkDirectory, relative) : relative;
        }

        public static string GetHighlightCursor()
        {
            return GetResourcesPath("Cursors", "highlight.cur");
        }

        public static string GetPencilCursor()
        {
            return GetResourcesPath("Cursors", "pencil.cur");
        }

        public static string GetLoadingImagePath()
        {
            return GetResourcesPath("Images", "loading.gif");
        }

        /// <summary>The page of the note editor.</summary>
        public static string GetNoteIndexFile()
        {
            return GetResourcesPath("Html", "note", "index.html");
        }

        /// <summary>The page of the handwriting (written answer) input.</summary>
        public static string GetWirteIndexFile()
        {
            return GetResourcesPath("Html", "write", "index.html");
        }

        #endregion
    }
}
