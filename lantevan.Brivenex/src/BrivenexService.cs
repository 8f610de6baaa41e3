/*
 * Wraps a remote courseware HTTP API in static methods that read the shared login in
 * ConstValues.BrivenexLogin, which Login fills from the current user's parameters. While that
 * login IsEmpty, the API calls return a blank response, false or a 500 status before any request
 * is built. Listing goes through one private query pair, sync and async, that drops folder
 * entries; most edits post a partial object through UpdateFields and judge success by whether its
 * result IsEmpty. Compound flows chain these steps: copy then re-read, publish a copy with links
 * in both directions, and delete that copy on withdrawal. The remaining methods seed browser
 * cookies, build editor and player URLs and parse a course id out of a URL.
 */
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.SelvaRa.Paramter;
using Newtonsoft.Json;
using lantevan.Brivenex.Extensions;
using lantevan.Brivenex.Models;
using lantevan.Brivenex.Responses;
using lantevan.Brivenex.Windows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace lantevan.Brivenex
{
    public class BrivenexService
    {
        /// <summary>
        /// Built once when the type loads; the tracking events in ExportCourses and ImportCourses
        /// append a method name to it to form FromPos.
        /// </summary>
        static readonly string mClassPath = TrackerUtils.GetClassOrMethodFullPath("lantevan", "Brivenex", "BrivenexService");
        /// <summary>
        /// Synchronous page query behind PhysicsCoursewares. The serialized filter is the request
        /// body, and paging, sort and the deleted flag go in the query string. Any exception,
        /// including one thrown by reading Coursewares on a null reply, becomes an empty
        /// PagedPhyscisResponse, so callers cannot tell a failure from an empty page.
        /// </summary>
        private static PagedPhyscisResponse AllPhysicsCoursewares(CourseWareFilterModel filter, CoursewareSort sort, int pageSize, int page, bool isdelete)
        {
            try
            {
                // Page is clamped to at least 1, so 0 and -3 both request page 1; pageSize is sent
                // as given.
                page = page < 1 ? 1 : page;
                if (ConstValues.BrivenexLogin.IsEmpty)
                {
                    return new PagedPhyscisResponse();
                }
                // Sort goes out as its integer enum value and isdelete as 1 or 0; pageSize 20,
                // page 2 and isdelete false give &pageSize=20&page=2&sort=N&isLogicDeleted=0,
                // where N is the sort's integer.
                var response = HttpHelper.UploadValue<PagedPhyscisResponse>($"{ConstValues.BrivenexApiUrl}physics-coursewares/fs/files/getList?_uid_={ConstValues.BrivenexLogin.Uid}" +
                    $"&pageSize={pageSize}&page={page}" +
                    $"&sort={(int)sort}&isLogicDeleted={(isdelete ? 1 : 0)}", "Post", JsonConvert.SerializeObject(filter));
                // A missing list is replaced so that the folder filter below and callers such as
                // DeleteAll can enumerate without a null check.
                if (response.Coursewares == null)
                {
                    response.Coursewares = new List<PhysicsCoursewareResponse>();
                }
                // Folders are removed after the server has paged, so a page can hold fewer than
                // pageSize items: if 3 of 20 returned entries are folders, 17 remain.
                response.Coursewares = response.Coursewares.Where(p => p.IsFolder == false).ToList();
                return response;
            }
            catch (Exception)
            {
                return new PagedPhyscisResponse();
            }
        }
        
        /// <summary>
        /// Async twin of AllPhysicsCoursewares with the same clamping, login guard, null-list
        /// repair and folder filter, using PostAsync; each public async list method funnels through
        /// here.
        /// </summary>
        private static async Task<PagedPhyscisResponse> AllPhysicsCoursewaresAsync(CourseWareFilterModel filter, CoursewareSort sort, int pageSize, int page, bool isdelete)
        {
            try
            {
                page = page < 1 ? 1 : page;
                if (ConstValues.BrivenexLogin.IsEmpty)
                {
                    return new PagedPhyscisResponse();
                }
                var response = await HttpHelper.PostAsync<PagedPhyscisResponse>($"{ConstValues.BrivenexApiUrl}physics-coursewares/fs/files/getList?_uid_={ConstValues.BrivenexLogin.Uid}" +
                    $"&pageSize={pageSize}&page={page}" +
                    $"&sort={(int)sort}&isLogicDeleted={(isdelete ? 1 : 0)}", JsonConvert.SerializeObject(filter));
                if (response.Coursewares == null)
                {
                    response.Coursewares = new List<PhysicsCoursewareResponse>();
                }
                response.Coursewares = response.Coursewares.Where(p => p.IsFolder == false).ToList();
                return response;
            }
            catch (Exception)
            {
                return new PagedPhyscisResponse();
            }
        }
        /// <summary>
        /// Lists entries that are not logically deleted. The official and teacher-shared variants
        /// below make the identical call, so any difference between those lists comes from the
        /// filter, sort and paging the caller passes.
        /// </summary>
        public static async Task<PagedPhyscisResponse> PhysicsCoursewaresAsync(CourseWareFilterModel filter, CoursewareSort sort, int pageSize, int page)
        {
            return await AllPhysicsCoursewaresAsync(filter, sort, pageSize, page, false);
        }
        /// <summary>
        /// Blocking counterpart of PhysicsCoursewaresAsync for callers that cannot await.
        /// </summary>
        public static PagedPhyscisResponse PhysicsCoursewares(CourseWareFilterModel filter, CoursewareSort sort, int pageSize, int page)
        {
            return AllPhysicsCoursewares(filter, sort, pageSize, page, false);
        }

        /// <summary>
        /// Fetches one courseware by id through a JSON where-filter in the query string, asking the
        /// server to leave out pages and properties. Unlike most methods here it has no try/catch,
        /// so an HTTP or parse exception reaches the caller.
        /// </summary>
        public static PhysicsCoursewareResponse GetCoursewareInfo(string id)
        {
            if (ConstValues.BrivenexLogin.IsEmpty)
            {
                return new PhysicsCoursewareResponse();
            }
            // The id is placed into the JSON text as given; an id of abc yields a where clause
            // matching _id abc.
            string filter = "{\"where\":{ \"_id\": \"" + id + "\" },\"fields\":{ \"pages\":false,\"properties\":false} }";
            var response = HttpHelper.Get<List<PhysicsCoursewareResponse>>($"{ConstValues.BrivenexApiUrl}physics-coursewares?filter={filter}&uid={ConstValues.BrivenexLogin.Uid}");
            if (response == null || !response.Any())
            {
                return new PhysicsCoursewareResponse();
            }
            // If the server returns several matches, only the first is used.
            return response.FirstOrDefault();
        }

        public static async Task<PagedPhyscisResponse> LantevanOfficalPhysicsCoursewaresAsync(CourseWareFilterModel filter, CoursewareSort sort, int pageSize, int page)
        {
            return await AllPhysicsCoursewaresAsync(filter, sort, pageSize, page, false);
        }

        public static async Task<PagedPhyscisResponse> LantevanTeacherSharedPhysicsCoursewaresAsync(CourseWareFilterModel filter, CoursewareSort sort, int pageSize, int page)
        {
            return await AllPhysicsCoursewaresAsync(filter, sort, pageSize, page, false);
        }

        /// <summary>
        /// The same query with isdelete true, so it lists entries flagged isLogicDeleted, the flag
        /// that LogicCourses sets.
        /// </summary>
        public static async Task<PagedPhyscisResponse> PhysicsBinCoursewaresAsync(CourseWareFilterModel filter, CoursewareSort sort, int pageSize, int page)
        {
            return await AllPhysicsCoursewaresAsync(filter, sort, pageSize, page, true);
        }

        /// <summary>
        /// Copies the current user's name, id, organisation and display name into the shared login
        /// object every other method reads, and returns that same instance. It does not assign
        /// Token, which several URLs below send.
        /// </summary>
        public static LoginResponse Login()
        {
            ConstValues.BrivenexLogin.Nickname = CommonParamter.Instance.LoginUserName;
            ConstValues.BrivenexLogin.Uid = CommonParamter.Instance.LoginUserId;
            ConstValues.BrivenexLogin.OrganId = CommonParamter.Instance.OrgID;
            ConstValues.BrivenexLogin.TeacherName = CommonParamter.Instance.UserShowName;
            return ConstValues.BrivenexLogin;
        }

        /// <summary>
        /// Calls the deletefiles endpoint for one id and returns the server's IsOk; a missing login
        /// or any exception, including a null reply, gives false.
        /// </summary>
        public static bool DeleteFolderOrCoursewares(string id)
        {
            try
            {
                if (ConstValues.BrivenexLogin.IsEmpty)
                {
                    return false;
                }
                var response = HttpHelper.UploadValue<DeleteCourseResponse>($"{ConstValues.BrivenexApiUrl}physics-coursewares/fs/deletefiles/{id}?_uid_={ConstValues.BrivenexLogin.Uid}&access_token={ConstValues.BrivenexLogin.Token}", "Post", "");
                return response.IsOk;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Fetches one page of up to 500 logically deleted entries and deletes each. A bin of 600
        /// non-folder entries keeps 100 after one call, and folders never reach the loop because
        /// the list query strips them.
        /// </summary>
        public static async Task<bool> DeleteAll()
        {
            try
            {
                if (ConstValues.BrivenexLogin.IsEmpty)
                {
                    return false;
                }
                var response = await PhysicsBinCoursewaresAsync(new CourseWareFilterModel(), CoursewareSort.LastUpdateTime, 500, 1);
                response.Coursewares.ForEach(p =>
                {
                    // Each delete result is discarded, so a failed deletion neither stops the loop
                    // nor changes the true result.
                    BrivenexService.DeleteFolderOrCoursewares(p.Id);
                });
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Asks the server to copy a file under a new name, then re-reads the copy through
        /// GetCoursewareInfo so the caller gets the record that endpoint returns rather than the
        /// copy reply. A missing login, an empty copy result or any exception gives a blank record.
        /// </summary>
        public static PhysicsCoursewareResponse CopyFolderOrCoursewares(string id, string reName)
        {
            try
            {
                if (ConstValues.BrivenexLogin.IsEmpty)
                {
                    return new PhysicsCoursewareResponse();
                }
                var url = $"{ConstValues.BrivenexApiUrl}physics-coursewares/fs/files/copy/{id}?uid={ConstValues.BrivenexLogin.Uid}&token={ConstValues.BrivenexLogin.Token}";
                // The request asks for the copy to start with no shared groups, a zero quote
                // count, an empty official-info block and the current product id.
                var param = new
                {
                    newCoursewareName = reName,
                    contextCoursewareDeleted = false,
                    canImmediatelyEdit = false,
                    sharedGroups = new List<SharedGroupInfoModel>(),
                    teacherQuoteNumber =0,
                    officeInfo =new OfficialInfoResponse(),
                    productid= NbParameters.Instance.SelmelioPruductId
                };
                var result = HttpHelper.UploadValue<PhysicsCoursewareResponse>(url, "Post", JsonConvert.SerializeObject(param));
                if (result.IsEmpty)
                {
                    return new PhysicsCoursewareResponse();
                }
                return GetCoursewareInfo(result.Id);
            }
            catch (Exception)
            {
                return new PhysicsCoursewareResponse();
            }
        }

        /// <summary>
        /// Renames by sending only fileInfo.name through UpdateFields; returns the updated
        /// Courseware, or a blank record when the update IsEmpty.
        /// </summary>
        public static PhysicsCoursewareResponse RenameFolderOrCourse(string id, string reName)
        {
            try
            {
                if (ConstValues.BrivenexLogin.IsEmpty)
                {
                    return new PhysicsCoursewareResponse();
                }
                var info = new
                {
                    fileInfo = new
                    {
                        name = reName
                    }
                };
                var response = UpdateFields(id, info);
                return response.IsEmpty ? new PhysicsCoursewareResponse() : response.Courseware;
            }
            catch (Exception)
            {
                return new PhysicsCoursewareResponse();
            }
        }

        /// <summary>
        /// Uploads a PowerPoint file as a new courseware in one multipart request: the metadata
        /// JSON goes in the jsonFile field and the file at pptFileName in inputFile. The reply text
        /// is deserialized as the result; a missing login or any exception comes back as Status
        /// 500.
        /// </summary>
        public static async Task<UploadResponse> CreatePptCourse(string title, CalbeVanwareInfoResponse chapterInfo, string pptFileName, CancellationToken cancellationToken)
        {
            try
            {
                if (ConstValues.BrivenexLogin.IsEmpty)
                {
                    return new UploadResponse() { Status = 500 };
                }
                var url = $"{ConstValues.BrivenexApiUrl}physics-coursewares/peppptfile/rjxUploadCoursewarePPT?uid={ConstValues.BrivenexLogin.Uid}";
                // The same metadata fields as CreateFolderOrCourse, but sent flat here rather than
                // nested under fileInfo.
                var param = new
                {
                    userId = ConstValues.BrivenexLogin.Uid,
                    coursewareName = title,
                    is_folder = false,
                    contentImage = string.Empty,
                    contentData = new { },
                    lantevanInfo = chapterInfo,
                    lantevanSharedGroups = new List<SharedGroupInfoModel>(),
                    isContextCoursewareDeleted = false,
                    canImmediatelyEdit = false,
                    teacherQuoteNumber = 0,
                    productid = NbParameters.Instance.SelmelioPruductId
                };
                var Params = new Dictionary<string, string>();
                Params.Add("jsonFile", JsonConvert.SerializeObject(param));
                var filesToUpload = new Dictionary<string, string>();
                filesToUpload.Add("inputFile", pptFileName);
                var result = await HttpHelper.UploadValueWithFormDataAsync(url, Params, filesToUpload, cancellationToken);
                // Reply text that does not deserialize throws into the catch below and also ends
                // as Status 500.
                return JsonConvert.DeserializeObject<UploadResponse>(result);
            }
            catch (Exception)
            {
                return new UploadResponse() { Status = 500 };
            }
        }
        /// <summary>
        /// Creates a non-folder courseware record from a title and chapter info, sending
        /// autoRename=true with uid and token. The server result is returned directly; a missing
        /// login or an exception gives a blank ResultPhyscisResponse.
        /// </summary>
        public static ResultPhyscisResponse CreateFolderOrCourse(string title, CalbeVanwareInfoResponse chapterInfo)
        {
            try
            {
                if (ConstValues.BrivenexLogin.IsEmpty)
                {
                    return new ResultPhyscisResponse();
                }
                var url = $"{ConstValues.BrivenexApiUrl}physics-coursewares/fs/files/addDetail?autoRename=true&_uid_={ConstValues.BrivenexLogin.Uid}&_token_={ConstValues.BrivenexLogin.Token}";
                var param = new
                {
                    fileInfo = new
                    {
                        userId = ConstValues.BrivenexLogin.Uid,
                        coursewareName = title,
                        is_folder = false,
                        contentImage = string.Empty,
                        contentData = new { },
                        lantevanInfo = chapterInfo,
                        lantevanSharedGroups = new List<SharedGroupInfoModel>(),
                        isContextCoursewareDeleted = false,
                        canImmediatelyEdit = false,
                        teacherQuoteNumber = 0,
                        productid = NbParameters.Instance.SelmelioPruductId
                    }
                };
                return HttpHelper.UploadValue<ResultPhyscisResponse>(url, "Post", JsonConvert.SerializeObject(param));
            }
            catch (Exception)
            {
                return new ResultPhyscisResponse();
            }
        }

        /// <summary>
        /// Downloads one package for all given ids into saveAs after sending a tracking event that
        /// lists them. True means only that no exception was thrown.
        /// </summary>
        public static bool ExportCourses(IEnumerable<string> ids, string saveAs)
        {
            try
            {
                if (ConstValues.BrivenexLogin.IsEmpty)
                {
                    return false;
                }
                // Ids are comma-joined into a single path segment: a and b become
                // download-offline/a,b, and an empty sequence leaves the segment empty.
                var param = string.Join(",", ids);
                TrackerManager.Tracker.OnEvent(new EventActivity()
                {
                    ActionId = "jx400002",
                    FromPos = $"{mClassPath}.ExportCourses",
                    Params = $"课件Id:{param}"
                });
                HttpHelper.Download($"{ConstValues.BrivenexApiUrl}physics-coursewares/fs/files/download-offline/{param}?uid={ConstValues.BrivenexLogin.Uid}&ext=.pepcx&r=0.5065504432279897&access_token={ConstValues.BrivenexLogin.Token}", saveAs);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Uploads a local package into folderId, empty by default, then patches the new record
        /// through UpdateFields to clear logical deletion and sharing and stamp the current product
        /// id.
        /// </summary>
        public static ResultPhyscisResponse ImportCourses(string fileName,string folderId="")
        {
            try
            {
                if (ConstValues.BrivenexLogin.IsEmpty)
                {
                    return new ResultPhyscisResponse();
                }
                TrackerManager.Tracker.OnEvent(new EventActivity()
                {
                    ActionId = "jx400001",
                    FromPos = $"{mClassPath}.ExportCourses"
                });
                // Only the first item of the upload reply is used. An empty reply list makes
                // FirstOrDefault return null, so the IsEmpty check throws and the catch returns a
                // blank result.
                var response = HttpHelper.Upload<List<ResultPhyscisResponse>>($"{ConstValues.BrivenexApiUrl}physics-coursewares/fs/files/upload?uid={ConstValues.BrivenexLogin.Uid}&access_token={ConstValues.BrivenexLogin.Token}&uid={ConstValues.BrivenexLogin.Uid}&folderId={folderId}", "Post", fileName).FirstOrDefault();
                if (response.IsEmpty)
                {
                    return new ResultPhyscisResponse();
                }
                var info = new
                {
                    fileInfo = new
                    {
                        isLogicDeleted = false,
                        isContextCoursewareDeleted = false,
                        lantevanSharedGroups = new List<SharedGroupInfoModel>(),
                        teacherQuoteNumber = 0,
                        officeInfo = new OfficialInfoResponse(),
                        productid= NbParameters.Instance.SelmelioPruductId
                    }
                };
                return UpdateFields(response.Courseware.Id, info);
            }
            catch (Exception)
            {
                return new ResultPhyscisResponse();
            }
        }

        /// <summary>
        /// Sets or clears the logical-deleted flag by sending only isLogicDeleted; true when
        /// UpdateFields returns a non-empty result.
        /// </summary>
        public static bool LogicCourses(string id, string title, bool isLogicDeleted)
        {
            try
            {
                if (ConstValues.BrivenexLogin.IsEmpty)
                {
                    return false;
                }
                var info = new
                {
                    fileInfo = new
                    {
                        isLogicDeleted
                    }
                };
                return !UpdateFields(id, info).IsEmpty;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Replaces only the chapter info. There is no try/catch here, but UpdateFields catches its
        /// own errors, so a failed request still ends as false.
        /// </summary>
        public static bool ModifyCourseChapter(string id, CalbeVanwareInfoResponse info)
        {
            if (ConstValues.BrivenexLogin.IsEmpty)
            {
                return false;
            }
            var param = new
            {
                fileInfo = new
                {
                    lantevanInfo = info
                }
            };
            return !UpdateFields(id, param).IsEmpty;
        }

        /// <summary>
        /// Sends chapter info and the new name together in a single UpdateFields request.
        /// </summary>
        public static bool ModifyChapterAndName(string id, CalbeVanwareInfoResponse info, string reName)
        {
            if (ConstValues.BrivenexLogin.IsEmpty)
            {
                return false;
            }
            var param = new
            {
                fileInfo = new
                {
                    lantevanInfo = info,
                    name = reName
                }
            };
            return !UpdateFields(id, param).IsEmpty;
        }

        /// <summary>
        /// Sends the given list as lantevanSharedGroups, with teacherQuoteNumber true and is_folder
        /// 150, in one request.
        /// </summary>
        public static bool ToPublish(string id, List<SharedGroupInfoModel> newLantevanSharedGroups)
        {
            if (ConstValues.BrivenexLogin.IsEmpty)
            {
                return false;
            }
            var param = new
            {
                fileInfo = new
                {
                    lantevanSharedGroups = newLantevanSharedGroups,
                    teacherQuoteNumber = true,
                    is_folder = 150
                }
            };
            return !UpdateFields(id, param).IsEmpty;
        }

        /// <summary>
        /// Unlike OffCalbeVan, which reads the current groups from the server, this filters the
        /// list the caller passes, then sends it with is_folder 100.
        /// </summary>
        public static bool DoWithdrew(string id, List<SharedGroupInfoModel> lantevanSharedGroups)
        {
            if (ConstValues.BrivenexLogin.IsEmpty)
            {
                return false;
            }
            // Same filter as in OffCalbeVan: withdrawing keeps teacher sharing and removes all
            // other groups. A null list throws here, because nothing catches it in this method.
            lantevanSharedGroups = lantevanSharedGroups.Where(p => p.ShareGourp == ShareGourpType.TeacherShared).ToList();
            var param = new
            {
                fileInfo = new
                {
                    is_folder = 100,
                    lantevanSharedGroups
                }
            };
            return !UpdateFields(id, param).IsEmpty;
        }

        /// <summary>
        /// Copies the source under reName, marks the copy with is_folder 666, isCanUpdata and an
        /// OriginCourseId pointing back at the source, marks the source too, then registers the
        /// re-read copy through LantevanService.UpCalbeVan. Steps run in order and return false at
        /// the first failure without reverting earlier ones.
        /// </summary>
        public static bool ToCalbeVan(string id, string reName)
        {
            if (ConstValues.BrivenexLogin.IsEmpty)
            {
                return false;
            }
            var copyPhysicsCoursewareRe = CopyFolderOrCoursewares(id, reName);
            if (copyPhysicsCoursewareRe.IsEmpty)
            {
                return false;
            }
            // OriginCourseId on the copy, together with the id stored on the source in the next
            // update, lets each side find the other.
            var param = new
            {
                fileInfo = new
                {
                    is_folder = 666,
                    isCanUpdata = true,
                    officeInfo = new OfficialInfoResponse()
                    {
                        OriginCourseId = id
                    }
                }
            };
            if (UpdateFields(copyPhysicsCoursewareRe.Id, param).IsEmpty)
            {
                return false;
            }
            // The source records the copy in LantevanOfficalCourseId, which OffCalbeVan later clears.
            var fileInfo = new
            {
                fileInfo = new
                {
                    is_folder = 666,
                    officeInfo = new OfficialInfoResponse()
                    {
                        LantevanOfficalCourseId = copyPhysicsCoursewareRe.Id
                    }
                }
            };
            if (UpdateFields(id, fileInfo).IsEmpty)
            {
                return false;
            }
            // The copy is fetched again so that the conversion to a resource model works on the
            // record after both updates.
            return LantevanService.UpCalbeVan(GetCoursewareInfo(copyPhysicsCoursewareRe.Id).ToLantevanResourceModel());
        }

        /// <summary>
        /// Reverses ToCalbeVan: lantevanId is the published copy and id the source. An empty
        /// lantevanId fails at once; an empty id deletes the copy and returns true without touching
        /// any source or calling LantevanService.
        /// </summary>
        public static bool OffCalbeVan(string lantevanId, string id)
        {
            if (string.IsNullOrEmpty(lantevanId))
            {
                return false;
            }
            if (ConstValues.BrivenexLogin.IsEmpty)
            {
                return false;
            }
            // The copy is deleted before the source is unlinked. When the later steps fail, the
            // source can keep a LantevanOfficalCourseId whose copy is gone.
            if (!DeleteFolderOrCoursewares(lantevanId))
            {
                return false;
            }
            if (string.IsNullOrEmpty(id))
            {
                return true;
            }
            // The source's current groups are read from the server and reduced to the
            // teacher-shared ones; a source shared with one teacher group and two other groups
            // keeps only the teacher group.
            var lantevanSharedGroups = GetCoursewareInfo(id).LantevanSharedGroups.Where(p => p.ShareGourp == ShareGourpType.TeacherShared).ToList();
            var param = new
            {
                fileInfo = new
                {
                    is_folder = 100,
                    officeInfo = new OfficialInfoResponse()
                    {
                        LantevanOfficalCourseId = string.Empty
                    },
                    lantevanSharedGroups
                }
            };
            if (UpdateFields(id, param).IsEmpty)
            {
                return false;
            }
            // LantevanService is told to drop its side only after the delete and the source update
            // have both succeeded.
            return LantevanService.OffCalbeVan(lantevanId);
        }

        /// <summary>
        /// Sends the given groups with teacherQuoteNumber true and is_folder 100, the same
        /// is_folder value that DoWithdrew and OffCalbeVan send.
        /// </summary>
        public static bool Update2TeacherSharedCourse(string id, List<SharedGroupInfoModel> lantevanSharedGroups)
        {
            if (ConstValues.BrivenexLogin.IsEmpty)
            {
                return false;
            }
            var param = new
            {
                fileInfo = new
                {
                    lantevanSharedGroups,
                    teacherQuoteNumber = true,
                    is_folder = 100
                }
            };
            return !UpdateFields(id, param).IsEmpty;
        }

        /// <summary>
        /// Clears sharing in one request: an empty group list, teacherQuoteNumber false and
        /// is_folder 0.
        /// </summary>
        public static bool CancelTeacherSharedCourse(string id)
        {
            if (ConstValues.BrivenexLogin.IsEmpty)
            {
                return false;
            }
            var param = new
            {
                fileInfo = new
                {
                    lantevanSharedGroups = new List<SharedGroupInfoModel>(),
                    teacherQuoteNumber = false,
                    is_folder = 0
                }
            };
            return !UpdateFields(id, param).IsEmpty;
        }

        /// <summary>
        /// Stamps the record with the current product id and returns the updated Courseware, or a
        /// blank record when the update IsEmpty.
        /// </summary>
        public static PhysicsCoursewareResponse UpdateProductId( string id)
        {
            if (ConstValues.BrivenexLogin.IsEmpty)
            {
                return new PhysicsCoursewareResponse();
            }
            var param = new
            {
                fileInfo = new
                {
                    productid = NbParameters.Instance.SelmelioPruductId
                }
            };
            var response =UpdateFields(id, param);
            if (!response.IsEmpty)
            {
                return response.Courseware;
            }
            return new PhysicsCoursewareResponse();
        }



        /// <summary>
        /// Single write path for partial edits: the object is serialized as the body posted to
        /// updatefiles/{id}, and each caller wraps its fields in fileInfo. The login guard repeats
        /// the callers' checks, and any exception becomes a blank ResultPhyscisResponse, which is
        /// why the boolean callers read success as !IsEmpty.
        /// </summary>
        private static ResultPhyscisResponse UpdateFields(string id, object fileInfo)
        {
            try
            {
                if (ConstValues.BrivenexLogin.IsEmpty)
                {
                    return new ResultPhyscisResponse();
                }
                var url = $"{ConstValues.BrivenexApiUrl}physics-coursewares/fs/updatefiles/{id}?_uid_={ConstValues.BrivenexLogin.Uid}";
                return HttpHelper.UploadValue<ResultPhyscisResponse>(url, "Post", JsonConvert.SerializeObject(fileInfo));
            }
            catch (Exception)
            {
                return new ResultPhyscisResponse();
            }
        }
        /// <summary>
        /// Polls conversion progress with nothing but the uid in the request, no upload id. A
        /// missing login or any exception gives a blank PptResponse.
        /// </summary>
        public static PptResponse PptxProcess()
        {
            try
            {
                if (ConstValues.BrivenexLogin.IsEmpty)
                {
                    return new PptResponse();
                }
                return HttpHelper.Get<PptResponse>($"{ConstValues.BrivenexApiUrl}physics-coursewares/getPPTprogress?uid={ConstValues.BrivenexLogin.Uid}");
            }
            catch (Exception)
            {
                return new PptResponse();
            }
        }

        /// <summary>
        /// Records lesson plan metadata on a courseware as fileInfo.plan. Only the title, path,
        /// resource id and format are sent; no file content travels with this request.
        /// </summary>
        public static bool UploadLessonPlan(string id, string resId, string fileFormat, string filePath, string title)
        {
            try
            {
                if (ConstValues.BrivenexLogin.IsEmpty)
                {
                    return false;
                }
                var info = new
                {
                    fileInfo = new
                    {
                        plan = new LessonPlan()
                        {
                            Title = title,
                            FilePath = filePath,
                            ResId = resId,
                            FileFormat = fileFormat
                        }
                    }
                };
                return !UpdateFields(id, info).IsEmpty;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Sends plan as a new LessonPlan() with its default field values in place of the stored
        /// one.
        /// </summary>
        public static bool DeleteLessonPlan(string id)
        {
            try
            {
                if (ConstValues.BrivenexLogin.IsEmpty)
                {
                    return false;
                }
                var info = new
                {
                    fileInfo = new
                    {
                        plan = new LessonPlan()
                    }
                };
                return !UpdateFields(id, info).IsEmpty;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Seeds the CEF global cookie store for the resource URL with the session token, the login
        /// as raw and URL-encoded JSON, the host and master settings, the online player token, the
        /// resource tab config and the preview-or-play mode. Pages loaded from that URL only see
        /// these values if this runs before they load.
        /// </summary>
        public static void AuthCookie(bool isEditMode)
        {
            // The login is serialized once and reused: __USER_INFO__ gets the raw JSON and
            // userInfo the URL-encoded form.
            var loginInfoJson = JsonConvert.SerializeObject(ConstValues.BrivenexLogin);
            var url = ConstValues.BrivenexResourceUrl;
            CefExtensions.AddCookie(Xilium.CefGlue.CefCookieManager.GetGlobal(null), url, "nb_session", ConstValues.BrivenexLogin.Token);
            CefExtensions.AddCookie(Xilium.CefGlue.CefCookieManager.GetGlobal(null), url, "__USER_INFO__", loginInfoJson);
            CefExtensions.AddCookie(Xilium.CefGlue.CefCookieManager.GetGlobal(null), url, "userInfo", System.Web.HttpUtility.UrlEncode(loginInfoJson));
            CefExtensions.AddCookie(Xilium.CefGlue.CefCookieManager.GetGlobal(null), url, "lantevanHost", SELMELIO.Configuration.ConfigManager.AppSettings["chineseCardHost"]);
            CefExtensions.AddCookie(Xilium.CefGlue.CefCookieManager.GetGlobal(null), url, "nbMaster", ControlType.Master.ToString());
            // The online token is fetched only when the cached one IsEmpty and is then kept on
            // NbParameters, so later calls reuse it without asking again.
            if (NbParameters.Instance.OnlineToken.IsEmpty)
            {
                NbParameters.Instance.OnlineToken = LantevanService.OnlinePlayerAccessToken();
            }
            CefExtensions.AddCookie(Xilium.CefGlue.CefCookieManager.GetGlobal(null), url, "lantevan_accesstoken", NbParameters.Instance.OnlineToken.AccessToken);
            CefExtensions.AddCookie(Xilium.CefGlue.CefCookieManager.GetGlobal(null), url, "lantevan_userid", NbParameters.Instance.OnlineToken.UserId);
            CefExtensions.AddCookie(Xilium.CefGlue.CefCookieManager.GetGlobal(null), url, "lantevan_resource_tab", JsonConvert.SerializeObject(NbParameters.Instance.BrivenexResourceConfig));
            // Edit mode maps to Preview and otherwise to Play, stored as the enum value's
            // Description text.
            CefExtensions.AddCookie(Xilium.CefGlue.CefCookieManager.GetGlobal(null), url, "previewOrPlayer", (isEditMode ? PreviewOrPlayer.Preview : PreviewOrPlayer.Play).Description());
        }

        /// <summary>
        /// Appends courseId straight after BriveNexEditUrl, then adds the user id and session token
        /// as query parameters. No login check is made, so an unset login yields empty values.
        /// </summary>
        public static string EditorUrl(string courseId)
        {
            return $"{ConstValues.BriveNexEditUrl}{courseId}?userid={ConstValues.BrivenexLogin.Uid}&sessionId={ConstValues.BrivenexLogin.Token}&ispepClass=true";
        }

        /// <summary>
        /// Page is fixed at 0 while indexh carries the zero-based page and indexf the frame. Course
        /// c1 with page 2 and frame 1 gives
        /// c1?page=0&amp;indexh=2&amp;indexf=1&amp;isplayer=true&amp;ispepClass=false, with the
        /// bool lowercased.
        /// </summary>
        public static string PlayerUrl(string courseId, bool isPepclass = false, int pageBeginFromZero = 0, int frame = 0)
        {
            return $"{ConstValues.BriveNexPlayerUrl}{courseId}?page=0&indexh={pageBeginFromZero}&indexf={frame}&isplayer=true&ispepClass={isPepclass.ToString().ToLower()}";
        }

        /// <summary>
        /// Reads the id of the course shown in the CEF window from its current address; any
        /// exception gives an empty string.
        /// </summary>
        public static string CourseId()
        {
            try
            {
                return CourseIdByUrl(CefWindow.Instance.cefBrowser.Address);
            }
            catch (Exception)
            {
                return string.Empty;
            }

        }
        /// <summary>
        /// Takes the last path segment before any query string: .../edit/abc?userid=1 gives abc. A
        /// URL ending in a slash gives an empty string, as do null and empty input.
        /// </summary>
        public static string CourseIdByUrl(string url)
        {
            try
            {
                if (string.IsNullOrEmpty(url))
                {
                    return string.Empty;
                }
                return url.Split('?').First().Split('/').Last();
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }
}
