/*
 * Opens the resource-creation dialog, either for a general resource or for a lesson plan preset as
 * a Word text resource, and raises Uploaded once the dialog reports a created resource. The
 * current dialog is held in a field so the Loaded and created handlers can reach it, and the
 * created event is also logged to the tracker under this class's path.
 */
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Model;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.ZalreMex.Paramter;
using lantevan.Brivenex.Windows;
using lantevan.sdk.reader.View;
using lantevan.sdk.reader.ViewModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace lantevan.Brivenex.Commands
{
    /// <summary>  上传我的资源命令 </summary>
    public class UploadMyResourceCommand
    {
        /// <summary>
        /// Dotted path of this class, used as the prefix of the tracked event's source position.
        /// </summary>
        private static readonly string mClassPath = TrackerUtils.GetClassOrMethodFullPath(new string[] { "lantevan", "Brivenex", "Commands", "UploadMyResourceCommand" });

        /// <summary> 归属于哪个窗体 </summary>
        public Window Onwer { get; set; }

        /// <summary> 资源上传完毕响应事件 </summary>
        public event UploadedHandler Uploaded;
        /// <summary> 资源上传完毕事件委托 </summary>
        public delegate void UploadedHandler(bool isOk, SELMELIO.Models.UserResourceModel uploadedModel);

        CreateNewRes _createNewResDlg;


        /// <summary>
        /// With no course info the dialog opens with no book or chapter preset; ShowDialog blocks
        /// until the user closes it.
        /// </summary>
        public void CreateNewResource(CalbeVanwareInfoResponse courseCoursesInfo)
        {
            CreateNewResParamter createNewResParamter = null;
            if (courseCoursesInfo != null)
                createNewResParamter = new CreateNewResParamter
                {
                    BookID = courseCoursesInfo.BookId,
                    BookName = courseCoursesInfo.BookName,
                    ChapterID = courseCoursesInfo.ChapterId,
                    ChapterName = courseCoursesInfo.ChapterName,
                    WorkCallFlg = true
                };
            _createNewResDlg = new CreateNewRes(createNewResParamter) { Owner = Onwer, Topmost = true, IsOnline = true, IsShowMessageWindow = true };
            _createNewResDlg.CreatedUserResourceEvent += new lantevan.sdk.reader.View.CreateNewRes.CreatedUserResourceHandle(CreatNewRes_CreatedUserResourceEvent);
            _createNewResDlg.UploadDataCallback = CefWindow.Instance.UploadDataCallback;
            _createNewResDlg.ShowDialog();
        }
        /// <summary>
        /// Unlike CreateNewResource, this reads courseCoursesInfo without a null check, so a value
        /// is required; it also presets the lesson-plan keyword.
        /// </summary>
        public void CreateNewLessonPlan(CalbeVanwareInfoResponse courseCoursesInfo)
        {

            var mCreateNewResParam = new CreateNewResParamter
                {
                    BookID = courseCoursesInfo.BookId,
                    BookName = courseCoursesInfo.BookName,
                    ChapterID = courseCoursesInfo.ChapterId,
                    ChapterName = courseCoursesInfo.ChapterName,
                    Keywords = "教案",
                    WorkCallFlg =  true
                };

            _createNewResDlg = new CreateNewRes(mCreateNewResParam) { Owner = Onwer, Topmost = true, IsOnline = true, IsShowMessageWindow = true };
            _createNewResDlg.CreatedUserResourceEvent += new lantevan.sdk.reader.View.CreateNewRes.CreatedUserResourceHandle(CreatNewRes_CreatedUserResourceEvent);
            _createNewResDlg.UploadDataCallback = CefWindow.Instance.UploadDataCallback;
            // Only the lesson-plan dialog presets type, format and file filter, once it has loaded
            // and has its view model.
            _createNewResDlg.Loaded += _createNewResDlg_Loaded;
            _createNewResDlg.ShowDialog();
        }

        void _createNewResDlg_Loaded(object sender, RoutedEventArgs e)
        {
            if (!(_createNewResDlg.DataContext is CreateResViewModel))
                return;

            var mViewModel = _createNewResDlg.DataContext as CreateResViewModel;
            // Selects the entry with Id 01 from each list, falling back to a new item with that Id
            // when the list lacks it.
            mViewModel.SelectZylx = mViewModel.ZylxLst.FirstOrDefault(m => m.Id == "01") ?? new MetaModel { Id = "01", Value = "教材解析" };
            mViewModel.SelectZyFormat = mViewModel.ZyFormatLst.FirstOrDefault(m => m.Id == "01") ?? new MetaModel { Id = "01", Value = "文本" };
            // Restricts the file picker to .doc and .docx files.
            mViewModel.FileterExt = "word文档|*.doc;*.docx";
        }

        void CreatNewRes_CreatedUserResourceEvent(SELMELIO.Models.UserResourceModel newUserResMdl)
        {
            // Unsubscribes first so this dialog reports its resource only once.
            _createNewResDlg.CreatedUserResourceEvent -= CreatNewRes_CreatedUserResourceEvent;

            TrackerManager.Tracker.OnEvent(new EventActivity { ActionId = "jx400011", Passive = newUserResMdl.ID, FromPos = mClassPath + ".CreatNewRes_CreatedUserResourceEvent" });

            // The delegate is copied before the null check so a handler removed in between cannot
            // cause a null call; listeners receive isOk as true here.
            var uploaded = Uploaded;
            if (uploaded != null)
                uploaded(true, newUserResMdl);
        }
    }
}
