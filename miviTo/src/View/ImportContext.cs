using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using lantevan.sdk.reader.Common.Package;
using lantevan.sdk.utility.Package;
using SELMELIO.CalveNix;
using SELMELIO.LantevanUtility;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.Utilities;

namespace miviTo.View
{
    /// <summary>
    /// Imports a course package (the reader's ExportContext makes them): its files go back to
    /// their places below SdkDirectory, and its tables (the textbook, its chapters, the chapters'
    /// resources and the user's resources) into the local database. The result names the book and
    /// the package's chapters, in the package's order.
    /// </summary>
    public class ImportContext
    {
        /// <summary>进度发生变化的回调 (0-100).</summary>
        public Action<int> OnProgressChange;

        /// <summary>
        /// Never throws: every failure comes back as a Failure status. Meta is null only when the
        /// package itself could not be read, and Chapters is set only on Completed.
        /// </summary>
        public ImportStatus Import(string packagePath)
        {
            PackageMeta meta;
            try
            {
                using (var stream = new PackageStream(File.OpenRead(packagePath)))
                {
                    meta = stream.Meta;
                    // Unpacking reports 0-80 of the overall progress, e.g. 50 % unpacked gives 50
                    // * 8 / 10 = 40. The database steps then report 90 and 100.
                    DotZipHelper.Decompression(stream, SdkConstants.SdkDirectory, true, percent => OnProgressChange?.Invoke(percent * 8 / 10), string.Empty);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error($"课程包[{packagePath}]解析失败:" + ex);
                return new ImportStatus { State = ActionState.Failure, Info = "课程包格式不正确" };
            }

            var tableDir = new DirectoryInfo(Path.Combine(LantevanPathHelper.CourseExportDir(), meta.PkgId ?? string.Empty));
            try
            {
                var chapters = tableDir.GetTableData<List<ChaptersModel>>() ?? new List<ChaptersModel>();
                // ChapterId is a comma-separated list, and empty entries are dropped, so "a,,b"
                // gives a and b.
                var chapterIds = (meta.ChapterId ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                // Keeps the package's order, not the table's. Ids missing from the table are
                // dropped, and a repeated id gives the chapter twice.
                var packageChapters = chapterIds.Select(id => chapters.FirstOrDefault(c => c.ID == id)).Where(c => c != null).ToList();
                // Nothing is written to the database yet, but the files are already unpacked.
                if (packageChapters.Count == 0)
                {
                    return new ImportStatus { State = ActionState.Failure, Info = "课程包没有章节", Meta = meta };
                }

                new TextbooksDataAccess().SaveTextbook(tableDir.GetTableData<TextbookModel>(), true);
                // Saves every chapter in the table, not only the ones the package names.
                new ChaptersDataAccess().SaveChaptersByTbid(meta.BookId, chapters);
                OnProgressChange?.Invoke(90);
                var resources = new ResourcesDataAccess();
                foreach (var res in tableDir.GetTableData<List<ResourcesModel>>() ?? new List<ResourcesModel>())
                {
                    resources.SaveResInfoByResId(res);
                }
                var userResources = new UserResourceDataAccess();
                foreach (var res in tableDir.GetTableData<List<UserResourceModel>>() ?? new List<UserResourceModel>())
                {
                    userResources.SaveUserRes(res);
                }
                OnProgressChange?.Invoke(100);
                return new ImportStatus { State = ActionState.Completed, Info = "导入完成", Meta = meta, Chapters = packageChapters };
            }
            catch (Exception ex)
            {
                // Tables saved before the failing step stay saved, since nothing here undoes them.
                LogHelper.Instance.Error($"课程包[{packagePath}]导入失败:" + ex);
                return new ImportStatus { State = ActionState.Failure, Info = "课程包导入失败", Meta = meta };
            }
            finally
            {
                // The tables were unpacked only to be read here.
                if (tableDir.Exists)
                {
                    tableDir.Delete(true);
                }
            }
        }
    }
}
