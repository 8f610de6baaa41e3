using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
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
    /// 引用资源: the user's courses of the book's chosen chapters, one of which the resource is
    /// added to.
    /// </summary>
    public class QuoteResViewModel : BaseModel
    {
        private string mTbid;
        private string mTbName;
        private string mChapterName;
        private List<string> mLstChapterIds = new List<string>();
        private ObservableCollection<CourseModel> mCourseLst = new ObservableCollection<CourseModel>();
        private CourseModel mSelectedCourseData;

        public string Tbid
        {
            get { return mTbid; }
            set
            {
                mTbid = value;
                OnPropertyChanged(() => Tbid);
            }
        }

        public string TbName
        {
            get { return mTbName; }
            set
            {
                mTbName = value;
                OnPropertyChanged(() => TbName);
            }
        }

        public string ChapterName
        {
            get { return mChapterName; }
            set
            {
                mChapterName = value;
                OnPropertyChanged(() => ChapterName);
            }
        }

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
        /// 我的课程
        /// </summary>
        public ObservableCollection<CourseModel> CourseLst
        {
            get { return mCourseLst; }
            set
            {
                mCourseLst = value;
                OnPropertyChanged(() => CourseLst);
            }
        }

        public CourseModel SelectedCourseData
        {
            get { return mSelectedCourseData; }
            set
            {
                mSelectedCourseData = value;
                OnPropertyChanged(() => SelectedCourseData);
            }
        }

        /// <summary>
        /// Lists the signed-in user's courses of the book in the chosen chapters (table
        /// course_package), each with its resources; false when they can't be read.
        /// </summary>
        public Task<bool> GetCourseData()
        {
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    var userId = CommonParamter.Instance.LoginUserId;
                    var chapterIds = LstChapterIds ?? new List<string>();
                    var courses = this.GetModels<CourseModel>((a, b) => string.CompareOrdinal(b.ModifyTime, a.ModifyTime),
                        p => p.Creator == userId && p.Tbid == Tbid && chapterIds.Contains(p.ChapterId));
                    foreach (var course in courses)
                    {
                        course.ResLst = string.IsNullOrEmpty(course.ResInfo)
                            ? new ObservableCollection<CourseResModel>()
                            : JsonConvert.DeserializeObject<ObservableCollection<CourseResModel>>(course.ResInfo) ?? new ObservableCollection<CourseResModel>();
                    }
                    CourseLst = new ObservableCollection<CourseModel>(courses);
                    SelectedCourseData = null;
                    return true;
                }
                catch (Exception ex)
                {
                    LogHelper.Instance.Error($"检索我的课程失败:[{ex}]。");
                    return false;
                }
            });
        }

        /// <summary>
        /// Saves the chosen course with its resources as they now stand; false when it fails.
        /// </summary>
        public Task<bool> SaveCourseData()
        {
            var course = SelectedCourseData;
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    if (course == null)
                    {
                        return false;
                    }
                    course.ResInfo = JsonConvert.SerializeObject(course.ResLst ?? new ObservableCollection<CourseResModel>());
                    course.ResCount = course.ResLst?.Count ?? 0;
                    course.Modifier = CommonParamter.Instance.LoginUserId;
                    course.ModifyTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    return this.Update(course, p => p.Id == course.Id) > 0;
                }
                catch (Exception ex)
                {
                    LogHelper.Instance.Error($"保存课程资源失败:[{ex}]。");
                    return false;
                }
            });
        }
    }
}
