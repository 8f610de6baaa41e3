/*
 * Holds the state shared for one session: user, book and chapter, database path and password,
 * server URL, screen-sharing and service flags, organization path, and group details.
 */
using System.Collections.Generic;

namespace SELMELIO.Models
{
    public class LantevanClassSharedData
    {
        public string UserId { get; set; } = "";
        public string UserShowName { get; set; } = "";
        public string BookId { get; set; } = "";
        /// <summary>
        /// ChapterId and ChapterName default to "0", unlike the other strings, which default to "".
        /// </summary>
        public string ChapterId { get; set; } = "0";
        public string ChapterName { get; set; } = "0";
        public string DbPath { get; set; } = "";

        public string DbPwd { get; set; } = "";

        /// <summary>
        /// ServerUrl, OrgsPath, GroupInfo and GroupUserInfoList have no initializer, so they start
        /// as null.
        /// </summary>
        public string ServerUrl { get; set; }

        public bool IsSharedScreen { get; set; }
        public bool IsServiceAvailable { get; set; }

        public string OrgsPath { get; set; }

        public GroupInfoModel GroupInfo { get; set; }
        public List<GroupUserInfoModel> GroupUserInfoList { get; set; }

        #region 客户端临时
        /// <summary>
        /// This region holds login name, user id, password, access token and courseware JSON.
        /// </summary>
        public string LoginUserName { get; set; }
        public string CurrentUserId { get; set; }
        public string Password { get; set; }
        public string OnlineAccessToken { get; set; }

        public string CoursewareJson { get; set; }
        #endregion
    }

}
