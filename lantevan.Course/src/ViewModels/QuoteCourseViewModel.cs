using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using lantevan.Course.Models;
using Newtonsoft.Json;
using SELMELIO.LocalDB;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Paramter;
using CourseModel = lantevan.Course.Models.CourseModel;
using CourseResModel = lantevan.Course.Models.CourseResModel;

namespace lantevan.Course.ViewModels
{
    /// <summary>
    /// 引用课程: a course saved again as the user's own, under a new title and chapter.
    /// </summary>
    public class QuoteCourseViewModel : BaseModel
    {
        private CourseModel mCurCourseData = new CourseModel();
        private List<string> mLstChapterIds = new List<string>();

        public CourseModel CurCourseData
        {
            get { return mCurCourseData; }
            set
            {
                mCurCourseData = value;
                OnPropertyChanged(() => CurCourseData);
            }
        }

        /// <summary>
        /// The chapter picked and its sub-chapters.
        /// </summary>
        public List<string> LstChapterIds
        {
            get { return mLstChapterIds; }
            set
            {
                mLstChapterIds = value;
                OnPropertyChanged(() => LstChapterIds);
            }
        }

        /// <summary>
        /// Saves the course as a new course of the signed-in user (table course_package): a new id,
        /// the user as creator, the title, book and chapter now set, and the quoted course's
        /// resources. CurCourseData becomes that new course; false when saving fails.
        /// </summary>
        public Task<bool> SaveCourseData(string quotedCourseId)
        {
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    var course = CurCourseData.Clone();
                    var now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    course.Id = Guid.NewGuid().ToString("N");
                    course.Creator = CommonParamter.Instance.LoginUserId;
                    course.CreatorName = CommonParamter.Instance.UserShowName;
                    course.CreateTime = now;
                    course.Modifier = course.Creator;
                    course.ModifierName = course.CreatorName;
                    course.ModifyTime = now;
                    course.QuoteCount = 0;
                    course.ResCount = course.ResLst?.Count ?? 0;
                    course.ResInfo = JsonConvert.SerializeObject(course.ResLst ?? new System.Collections.ObjectModel.ObservableCollection<CourseResModel>());
                    if (this.Insert(course) <= 0)
                    {
                        return false;
                    }
                    CurCourseData = course;
                    return true;
                }
                catch (Exception ex)
                {
                    LogHelper.Instance.Error($"引用课程[{quotedCourseId}]保存失败:[{ex}]。");
                    return false;
                }
            });
        }
    }
}
