using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using lantevan.Course.Models;
using lantevan.Course.ViewModels;
using SELMELIO.LocalDB;
using SELMELIO.SelvaRa.Paramter;
using Xunit;

namespace lantevan.Course.Tests
{
    /// <summary>
    /// Quoting courses and resources, against a new local database each test.
    /// </summary>
    public class QuoteTests : IDisposable
    {
        private readonly string mPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".s3db");
        /// <summary>
        /// Each test gets its own database file. SQLiteHelper.SqliteConn is static, so the
        /// constructor points it at this test's file.
        /// </summary>
        private readonly SQLiteConnection mConn;

        public QuoteTests()
        {
            mConn = new SQLiteConnection(mPath);
            SQLiteHelper.SqliteConn = mConn;
            // The login user id decides which courses count as the user's own.
            CommonParamter.Instance.LoginUserId = "teacher1";
        }

        public void Dispose()
        {
            mConn.Close();
            File.Delete(mPath);
        }

        private static CourseResModel Res(string id)
        {
            return new CourseResModel { Id = id, Title = "资源" + id, ResLyId = LANTEVANCommon.Consts.MyRes };
        }

        [Fact]
        public void AQuotedCourse_IsSavedAsTheUsersOwnCopy_WithItsResources()
        {
            // The source belongs to someone else and has been quoted 5 times. The copy must get a
            // new id, the current user as creator, and a quote count of 0.
            var source = new CourseModel { Id = "src", Title = "新标题", Tbid = "b1", ChapterId = "ch1", Creator = "someoneElse", QuoteCount = 5 };
            source.ResLst = new ObservableCollection<CourseResModel> { Res("r1"), Res("r2") };
            var vm = new QuoteCourseViewModel { CurCourseData = source };

            Assert.True(vm.SaveCourseData("src").Result);

            Assert.NotEqual("src", vm.CurCourseData.Id);
            // This view model lists only the user's own courses of the chapters, so finding the
            // copy here also proves its owner.
            var saved = new QuoteResViewModel { Tbid = "b1", LstChapterIds = new List<string> { "ch1" } };
            Assert.True(saved.GetCourseData().Result);
            var course = Assert.Single(saved.CourseLst);
            Assert.Equal(vm.CurCourseData.Id, course.Id);
            Assert.Equal("新标题", course.Title);
            Assert.Equal(0, course.QuoteCount);
            Assert.Equal(new[] { "r1", "r2" }, course.ResLst.Select(p => p.Id));
        }

        [Fact]
        public void CoursesToQuoteInto_AreTheUsersOwnOfTheChosenChapters_AndTakeTheResource()
        {
            // Of these three courses, only "mine" is both in a chosen chapter and created by the
            // user.
            foreach (var c in new[]
            {
                new CourseModel { Id = "mine", Title = "a", Tbid = "b1", ChapterId = "ch2", Creator = "teacher1" },
                new CourseModel { Id = "otherChapter", Title = "b", Tbid = "b1", ChapterId = "ch9", Creator = "teacher1" },
                new CourseModel { Id = "notMine", Title = "c", Tbid = "b1", ChapterId = "ch2", Creator = "teacher2" },
            })
            {
                this.Insert(c);
            }
            var vm = new QuoteResViewModel { Tbid = "b1", LstChapterIds = new List<string> { "ch1", "ch2" } };

            Assert.True(vm.GetCourseData().Result);
            vm.SelectedCourseData = Assert.Single(vm.CourseLst);
            Assert.Equal("mine", vm.SelectedCourseData.Id);
            vm.SelectedCourseData.ResLst.Add(Res("r7"));
            // Saving stores the added resource, and ResCount follows the list: 1 here.
            Assert.True(vm.SaveCourseData().Result);

            Assert.True(vm.GetCourseData().Result);
            var course = vm.CourseLst.Single();
            Assert.Equal(new[] { "r7" }, course.ResLst.Select(p => p.Id));
            Assert.Equal(1, course.ResCount);
        }
    }
}
