/*
 * Hands a courseware selection and group information to the application's main window, then asks
 * that window to start the class program.
 */
using SELMELIO.Models;
using System;
using System.Collections.Generic;
using System.Windows;

namespace lantevan.Brivenex
{
    public class InteractiveMainWindow
    {
        /// <summary>
        /// 启动点课库活动
        /// </summary>
        public static void StartLantevanClass(PhysicsCoursewareResponse courseware, GroupInfoModel groupInfo, List<GroupUserInfoModel> groupUserInfoList, bool isSharedScreen)
        {
            // courseware must not be null, because its CoursesInfo is dereferenced on the next
            // lines.
            string lp = Newtonsoft.Json.JsonConvert.SerializeObject(courseware);
            // The window is typed dynamic, so the three methods are bound at run time and a
            // missing one throws RuntimeBinderException. With no main window, every call is
            // skipped.
            dynamic mainWindow = Application.Current.MainWindow;
            mainWindow?.InitialLantevanClassParameter(courseware.CoursesInfo.BookId, courseware.CoursesInfo.ChapterId, courseware.CoursesInfo.ChapterName);
            mainWindow?.InitialLantevanClassGroupInfo(groupInfo, groupUserInfoList, isSharedScreen, lp);


            // Queued on the dispatcher, so the start runs later on the UI thread, after this call
            // returns.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                mainWindow?.StartLantevanClassExe();
            }));

        }

    }
}
