using System;
using System.Collections.Generic;
using System.Linq;
using SELMELIO.LocalDB;
using SELMELIO.Models;

namespace SELMELIO.CalveNix
{
    /// <summary>
    /// 用户资源数据访问: the userresources table. A user's resources are the rows they created
    /// (s_creator); notes are the rows whose pvt_biz_type is PvtbizType.PRIVATE_NOTE, the reader's
    /// (lantevan.sdk.reader) notes those whose pvt_biz_type is NoteResType.
    /// </summary>
    public class UserResourceDataAccess
    {
        /// <summary>The pvt_biz_type of the reader's notes.</summary>
        public const string NoteResType = "1";

        private static readonly Comparison<UserResourceModel> ByPage =
            (a, b) => a.PageNum != b.PageNum ? a.PageNum.CompareTo(b.PageNum) : string.CompareOrdinal(a.CreateTime, b.CreateTime);

        public UserResourceModelList GetAllUserResourcesByTbIdAndUserID(string tbId, string userId)
        {
            return ToList(this.GetModels<UserResourceModel>(ByPage, x => x.Tbid == tbId && x.Creator == userId));
        }

        public UserResourceModelList GetUserResourcesList(string userId, string tbId)
        {
            return GetAllUserResourcesByTbIdAndUserID(tbId, userId);
        }

        public UserResourceModelList GetUserResourcesByUserID(string userId)
        {
            return ToList(this.GetModels<UserResourceModel>(ByPage, x => x.Creator == userId));
        }

        /// <summary>
        /// 用户的资源（不含笔记），tbId为空时不分教材
        /// </summary>
        public UserResourceModelList GetUserResExceptNoteRes(string userId, string tbId = null)
        {
            return ToList(this.GetModels<UserResourceModel>(ByPage, x => x.Creator == userId
                && (string.IsNullOrEmpty(tbId) || x.Tbid == tbId) && x.PvtbizType != PvtbizType.PRIVATE_NOTE));
        }

        /// <summary>
        /// 某教材下用户的某类（pvt_biz_type）资源，如笔记
        /// </summary>
        public UserResourceModelList GetAllNotesByTbIdAndUserID(string tbId, string userId, string pvtBizType)
        {
            return ToList(this.GetModels<UserResourceModel>(ByPage, x => x.Tbid == tbId && x.Creator == userId && x.PvtbizType == pvtBizType));
        }

        /// <summary>
        /// 标题以titlePrefix开头的资源，用于生成不重复的标题
        /// </summary>
        public UserResourceModelList GetUserResourcesByUBTitle(string userId, string tbId, string titlePrefix)
        {
            return ToList(this.GetModels<UserResourceModel>(ByPage, x => x.Creator == userId && x.Tbid == tbId
                && x.Title != null && x.Title.StartsWith(titlePrefix, StringComparison.Ordinal)));
        }

        public UserResourceModel GetUserResourcesById(string id)
        {
            return this.GetModel<UserResourceModel>(ByPage, x => x.ID == id);
        }

        /// <summary>The resource with the id, or null (as GetUserResourcesById).</summary>
        public UserResourceModel GetUserResByID(string id)
        {
            return GetUserResourcesById(id);
        }

        /// <summary>The user's resources placed in a chapter of a book (with <paramref name="withNotes"/>, the reader's notes too).</summary>
        public List<UserResourceModel> GetChapterUserResources(string userId, string bookId, string chapterId, bool withNotes)
        {
            return this.GetModels<UserResourceModel>(ByPage, x => x.Creator == userId && x.Tbid == bookId && x.OriTreeCode == chapterId)
                .Where(x => withNotes || x.PvtbizType != NoteResType).ToList();
        }

        /// <summary>
        /// 用户创建的资源数
        /// </summary>
        public int GetUserResByCreatedID(string userId)
        {
            return this.GetModels<UserResourceModel>(ByPage, x => x.Creator == userId).Count;
        }

        public int InsertUserResurce(UserResourceModel model)
        {
            return SQLiteHelper.SqliteConn.InsertOrReplace(model);
        }

        /// <summary>
        /// 保存（有则更新，无则新增）
        /// </summary>
        public int SaveUserRes(UserResourceModel model)
        {
            return SQLiteHelper.SqliteConn.InsertOrReplace(model);
        }

        public int UpdateUserRes(UserResourceModel model)
        {
            return this.Update(model, x => x.ID == model.ID);
        }

        /// <summary>
        /// 更新资源在书中的位置（章节、页码、关键字）
        /// </summary>
        public int UpdateLocalResourcePos(UserResourceModel model)
        {
            return Change(model.ID, x =>
            {
                x.OriTreePos = model.OriTreePos;
                x.OriTreeCode = model.OriTreeCode;
                x.OriTreeName = model.OriTreeName;
                x.Keywords = model.Keywords;
                x.PageNum = model.PageNum;
                x.ModifyTime = model.ModifyTime;
            });
        }

        /// <summary>
        /// 更新页码和位置；isModify为true时一并更新修改时间
        /// </summary>
        public int UpdateResourcePos(UserResourceModel model, bool isModify)
        {
            return Change(model.ID, x =>
            {
                x.PageNum = model.PageNum;
                x.OriTreePos = model.OriTreePos;
                if (isModify)
                {
                    x.ModifyTime = model.ModifyTime;
                }
            });
        }

        /// <summary>
        /// 更新资源的存放位置类型（pos_type）
        /// </summary>
        public int UpdateResourcesPosition(string id, string posType)
        {
            int value;
            return int.TryParse(posType, out value) ? Change(id, x => x.PosType = value) : 0;
        }

        public int UpdateResTitle(string id, string title, string modifyTime, bool isModify)
        {
            return Change(id, x =>
            {
                x.Title = title;
                if (isModify)
                {
                    x.ModifyTime = modifyTime;
                }
            });
        }

        public int UpdateResNoteInfo(string id, string title, string modifyTime, string md5, long fileSize)
        {
            return Change(id, x =>
            {
                x.Title = title;
                x.ModifyTime = modifyTime;
                x.FileMd5 = md5;
                x.FileSize = fileSize;
            });
        }

        /// <summary>
        /// 记录资源加密后的信息
        /// </summary>
        public int UpdateResAesInfo(string id, string ecryType, string modifyTime, string md5, long fileSize, string fullPath)
        {
            return Change(id, x =>
            {
                x.EcryType = ecryType;
                x.ModifyTime = modifyTime;
                x.FileMd5 = md5;
                x.FileSize = fileSize;
                x.FullPath = fullPath;
            });
        }

        public int DelUserResByids(IEnumerable<string> ids)
        {
            var set = new HashSet<string>(ids ?? Enumerable.Empty<string>());
            return set.Count == 0 ? 0 : this.Delete<UserResourceModel>(x => set.Contains(x.ID));
        }

        public int TrueDelUserResources(string id)
        {
            return this.Delete<UserResourceModel>(x => x.ID == id);
        }

        /// <summary>
        /// 删除用户在某教材下的全部资源记录
        /// </summary>
        public int DelUserResources(string userId, string tbId)
        {
            return this.Delete<UserResourceModel>(x => x.Creator == userId && x.Tbid == tbId);
        }

        private int Change(string id, Action<UserResourceModel> change)
        {
            var model = GetUserResourcesById(id);
            if (model == null)
            {
                return 0;
            }
            change(model);
            return SQLiteHelper.SqliteConn.Update(model);
        }

        private static UserResourceModelList ToList(IEnumerable<UserResourceModel> rows)
        {
            var list = new UserResourceModelList();
            list.AddRange(rows);
            return list;
        }
    }
}
