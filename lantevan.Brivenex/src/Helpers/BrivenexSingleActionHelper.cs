/*
 * Runs single courseware operations as static entry points, each building a view model and
 * executing one of its commands or calling the service directly. Every public method calls
 * BrivenexService.Login; OpenShared does so only afterwards, in a finally block. Create,
 * ImportPpt, ImportByPepcx and Copy subscribe OnCreated to the model's Finished event, which saves
 * the produced courseware to the user's resources and hands it to the model's callback. Ref copies
 * a courseware on the server, saves the copy and can open it for editing through Edit.
 */
using System;
using System.Windows;
using SELMELIO.Models;
using SELMELIO.Windows;
using Newtonsoft.Json;
using lantevan.Brivenex.ViewModels;
using lantevan.Brivenex.Extensions;
using lantevan.Brivenex.Models;
using lantevan.sdk.utility;

namespace lantevan.Brivenex.Helpers
{
    public static class BrivenexSingleActionHelper
    {
        /// <summary>
        /// Runs Login once, on first use of the class, before any method's own Login call.
        /// </summary>
        static BrivenexSingleActionHelper()
        {
            BrivenexService.Login();
        }

        public static bool Create(Window owner = null)
        {
            BrivenexService.Login();

            var model = new MyCourseWaresViewModel(false, null, owner);
            model.Finished += OnCreated;
            model.CreateCommand.Execute(new ChaptersInfo());

            // Returns true whatever the command does, so callers cannot learn the outcome from it;
            // results that arrive through Finished are handled in OnCreated.
            return true;
        }

        public static bool Edit(string courseId)
        {
            BrivenexService.Login();

            var responnse = BrivenexService.GetCoursewareInfo(courseId);
            var model = new MyCourseWaresViewModel(false);
            model.EditCourseCommand.Execute(responnse);

            return true;
        }

        public static bool Open(string courseId, bool isOffical = false, bool haveClass = true)
        {
            BrivenexService.Login();
            
            // Official coursewares are opened from a response built from the id alone, marked as
            // not a folder, without fetching their info; own coursewares fetch full info first.
            if (isOffical)
            {
                var model = new LantevanOfficialCourseWareViewModel();
                model.OpenCommand.Execute(new PhysicsCoursewareResponse() { Id = courseId,IsFolder=false });
            }
            else
            {
                var responnse = BrivenexService.GetCoursewareInfo(courseId);
                var model = new MyCourseWaresViewModel(false);

                // With haveClass true, the default, a class is started instead, and the early
                // return keeps OpenCommand from also running.
                if (haveClass)
                {
                    model.StartClassCommand.Execute(responnse);
                    return true;
                }

                model.OpenCommand.Execute(responnse);
            }
            
            return true;
        }

        public static bool OpenShared(string courseId,string uid)
        {
            try
            {
                var model = new TeacherSharedCourseWareViewModel();
                var responnse = BrivenexService.GetCoursewareInfo(courseId);
                // Uid is changed to the passed uid before opening; because Login sits in finally,
                // it runs after the open whether or not the open throws.
                ConstValues.BrivenexLogin.Uid = uid;
                model.OpenCommand.Execute(responnse);
            }
            finally
            {
                BrivenexService.Login();
            }
            
            return true;
        }

        public static bool ImportPpt(bool isModal, Window owner = null)
        {
            BrivenexService.Login();
            
            var model = new MyCourseWaresViewModel(false, null, owner){ IsModal = isModal };
            model.Finished += OnCreated;
            model.CreateByPptCommand.Execute(new ChaptersInfo());

            return true;
        }

        public static bool RemoveToBin(string courseId)
        {
            BrivenexService.Login();

            // Declining the confirmation returns false with nothing fetched or deleted.
            if (!CustomMessageBox.Question("确定删除选择的所有课件吗?", "删除", "取消"))
            {
                return false;
            }

            var responnse = BrivenexService.GetCoursewareInfo(courseId);

            // A courseware shared to official is refused with false and is not deleted.
            if (responnse.IsShareToOfficial())
                return false;
      
            return BrivenexService.DeleteFolderOrCoursewares(courseId);
        }

        public static bool ImportByPepcx()
        {
            BrivenexService.Login();
            
            var model = new MyCourseWaresViewModel(false);
            model.Finished += OnCreated;
            model.ImportCourseWareCommand.Execute(null);

            return true;
        }

        public static bool ExportByPepcx(string coursewareId)
        {
            BrivenexService.Login();
            
            var model = new MyCourseWaresViewModel(false);
            var res = BrivenexService.GetCoursewareInfo(coursewareId);
            model.ExportSingleourseWareCommand.Execute(res);
            return true;
        }

        public static bool Copy(string courseId, Action<UserResourceModel> func)
        {
            BrivenexService.Login();

            var model = new MyCourseWaresViewModel(false, func);
            var responnse = BrivenexService.GetCoursewareInfo(courseId);
            model.Finished += OnCreated;
            // OnCreated later passes the saved resource to the model's UserReourceCallBack.
            model.CopyCommand.Execute(responnse);

            return true;
        }

        public static UserResourceModel Ref(string courseId, string name, bool edit = true)
        {
            BrivenexService.Login();

            var responnse = BrivenexService.CopyFolderOrCoursewares(courseId, name);

            // An empty copy result returns null; nothing is saved and Edit is not called.
            if (responnse.IsEmpty)
            {
                return null;
            }

            var resource = LantevanService.SaveToMyResource(responnse);

            if (edit)
            {
                // Edit receives the copy's id, not courseId, so the editor opens the new copy.
                Edit(responnse.Id);
            }

            return resource;
        }

        public static bool ModifyChapterAndName(string courseId, CalbeVanwareInfoResponse chapterInfo, string rename)
        {
            BrivenexService.Login();
            return BrivenexService.ModifyChapterAndName(courseId, chapterInfo, rename);
        }

        private static void OnCreated(object sender, NbProgressEventArgs e)
        {
            BrivenexService.Login();

            // A null sender returns before the cast, leaving the handler subscribed to nothing it
            // can reach.
            if (sender == null)
            {
                return;
            }

            // The cast throws InvalidCastException if the sender is not a
            // CourseWaresBaseViewModel.
            var model = (CourseWaresBaseViewModel)sender;

            // Unsubscribing makes the handler run at most once per model.
            model.Finished -= OnCreated;

            var resource = LantevanService.SaveToMyResource(e.Courseware);

            // A null callback is skipped; the resource stays saved either way.
            model.UserReourceCallBack?.Invoke(resource);
        }
    }
}
