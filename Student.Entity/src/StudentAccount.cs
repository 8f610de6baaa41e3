/*
 * Logged-in account as read from JSON, plus run-time-only flags marked JsonIgnore. Role and class
 * information is derived on every read from UserAuths: UserType picks the current role,
 * IsClassAudited checks roles and audit codes, and ClassUserAuths filters class entries. Nothing
 * is cached, so replacing UserAuths changes all three at once.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Student.Entity
{
    public class StudentAccount
    {
        /// <summary>
        /// Ignored by JSON, so it must be set in code after deserialization.
        /// </summary>
        [JsonIgnore]
        public string Token { get; set; }

        [JsonProperty("uuid")]
        public string Uuid { get; set; }

        [JsonProperty("username")]
        public string UserName { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        [JsonProperty("realName")]
        public string RealName { get; set; }

        [JsonProperty("isAdmin")]
        public string IsAdmin { get; set; }

        [JsonProperty("avatarUrl")]
        public string AvatarUrl { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("sex")]
        public string Sex { get; set; }

        [JsonProperty("grade")]
        public string Grade { get; set; }

        [JsonProperty("userAuths")]
        public List<UserAuth> UserAuths { get; set; }

        /// <summary>
        /// A missing "useState" or "passwordChange" key leaves the value at 0.
        /// </summary>
        [JsonProperty("useState")]
        public int UseState { get; set; }

        [JsonProperty("passwordChange")]
        public int PasswordChange { get; set; }


        /// <summary>
        /// 联系方式
        /// </summary>
        [JsonProperty("telephone")]
        public string Telephone { get; set; }

        [JsonProperty("sixId")]
        public string SixDigitId { get; set; }


        [JsonIgnore]
        public string Greeting
        {
            get
            {
                // A null RealName gives just the greeting suffix; "A" gives "A同学，你好！".
                return RealName + "同学，你好！";
            }
               
        }
        /// <summary>
        /// 需要显示的用户账号  当练习登录时  showusername == username  当老师登录  showusername==stucode 和班级关联后的用户唯一标识
        /// </summary>
        [JsonIgnore]
        public string DisplayUserName { get; set; }

        [JsonIgnore]
        public string DisplayRealName { get; set; }

        /// <summary>
        /// 是否是重新登录
        /// </summary>
        [JsonIgnore]
        public bool IsNewLogin { get; set; }

        /// <summary>
        /// 是否下载书本
        /// </summary>
        [JsonIgnore]
        public bool IsDownloadBook { get; set; }

        /// <summary>
        /// 登录后的Token是否过期设置 true 为过期
        /// </summary>
        [JsonIgnore]
        public bool TokenExpired { get; set; }

        [JsonIgnore]
        public string InputUserName { get; set; }

        /// <summary>
        /// Only the first entry with IsCurrentRole decides. "teacher" gives 1, "student" 0,
        /// "appbianji" 2, "appchushen" 3, "appzhongshen" 4 and "machine-test" 5. Any other role
        /// gives 100. A null or empty list, or a list with no current entry, gives 0. For example,
        /// [student (not current), teacher (current)] yields 1.
        /// </summary>
        [JsonIgnore]
       public int  UserType
        {
            get
            {
                if (UserAuths==null||UserAuths.Count==0)
                {
                    return 0;
                }
                foreach (var item in UserAuths)
                {
                    if (item.IsCurrentRole==true)
                    {
                        if (item.RoleId == "teacher")
                        {
                            return 1;
                        }
                        else if (item.RoleId == "student")
                        {
                            return 0;
                        }
                        else if(item.RoleId=="appbianji")
                        {
                            return 2;
                        }
                        else if (item.RoleId == "appchushen")
                        {
                            return 3;
                        }
                        else if (item.RoleId == "appzhongshen")
                        {
                            return 4;
                        }
                        // Reached only when none of the earlier roles matched, so every other
                        // value gets 100 here.
                        if (item.RoleId == "machine-test")
                        {
                            return 5;
                        }
                        else
                        {
                            return 100;
                        }
                      
                    }
                }
                return 0;
                
            }
        }

        /// <summary>
        /// 是否班级已通过  包括当前角色是老师(如果有人没有审核通过，那么老师是不会在界面上展示的)
        /// 
        /// </summary>
        [JsonIgnore]
        public bool IsClassAudited
        {
            get {

                bool resutl = false;
                if (UserAuths == null)
                {
                    return resutl;
                }
                foreach (var item in UserAuths)
                {
                    
                    // Any teacher or editor-type role returns true at once, whatever its audit
                    // code and whether or not it is the current role. A null RoleId throws here.
                    if (item.RoleId.Trim() == "teacher" || item.RoleId.Trim() == "appbianji" || item.RoleId.Trim() == "appchushen" || item.RoleId.Trim() == "appzhongshen")
                        return true;
                    else
                    {
                       // A null auditCode does not equal 1, so unaudited and missing entries both
                       // leave the result false. An empty list also yields false.
                       if(item.auditCode==1)
                        {
                            resutl = true;
                        }
                    }
				}
                return resutl;
            }
        }

        [JsonIgnore]
        public List<UserAuth> ClassUserAuths
        {
            get
            {
                // A new list is built on each read, so adding to it does not change UserAuths.
                var temp = new List<UserAuth>();
                if (UserAuths == null || UserAuths.Count == 0)
                {
                    return temp;
                }
                else
                {
                    foreach (var item in UserAuths)
                    {
                        // Entries with no orgType report -1 and are therefore excluded.
                        if (item.OrgType == 2)
                        {
                            temp.Add(item);
                        }
                    }
                    return temp;
                }
            }
        }
      

        [JsonProperty("functionListMap")]
        
        public   List<functionListMapModel> functionListMap { get; set; }
    }
    public class functionListMapModel
    {
        public string functionKey { get; set; }
    }
}
