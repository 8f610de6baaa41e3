using System;
using lantevan.Brivenex.Models;
using SELMELIO.Models;

namespace lantevan.Brivenex.Extensions
{
    public static class PhysicsCoursewareExtensions
    {
        /// <summary>
        /// 课件资源类型 (dzwjlx) of a courseware on the platform
        /// </summary>
        private const string COURSEWARE_DZWJLX = "99";

        /// <summary>
        /// The courseware has a copy in the official library (名师课件).
        /// </summary>
        public static bool IsShareToOfficial(this PhysicsCoursewareResponse course)
        {
            return !string.IsNullOrEmpty(course?.OfficialInfo?.LantevanOfficalCourseId);
        }

        /// <summary>
        /// The courseware as a resource of the user's on the platform: its id, title, book and
        /// chapter.
        /// </summary>
        public static UserResourceModel ToUserResource(this PhysicsCoursewareResponse course)
        {
            return Fill(new UserResourceModel(), course);
        }

        /// <summary>
        /// The courseware as an official resource (名师课件) on the platform.
        /// </summary>
        public static LantevanResourceModel ToLantevanResourceModel(this PhysicsCoursewareResponse course)
        {
            return Fill(new LantevanResourceModel(), course);
        }

        private static T Fill<T>(T model, PhysicsCoursewareResponse course) where T : UserResourceModel
        {
            var login = ConstValues.BrivenexLogin;
            model.ID = course.Id;
            model.Title = course.Title;
            model.Tbid = course.CoursesInfo.BookId;
            model.TbName = course.CoursesInfo.BookName;
            model.OriTreeCode = course.CoursesInfo.ChapterId;
            model.OriTreeName = course.CoursesInfo.ChapterName;
            model.Dzwjlx = COURSEWARE_DZWJLX;
            model.FileFormat = ConstValues.COURSE_FILE_EXT;
            model.Creator = login.Uid;
            model.CreatorName = login.TeacherName;
            model.CreateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            return model;
        }
    }
}
