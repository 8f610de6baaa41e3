/*
 * One role the user holds in an organisation. For orgType, stage, grade and useState, JSON fills a
 * nullable *Obj property, and a get-only int wrapper turns a missing value into a default: -1, or
 * 0 for UseState. Code that needs to tell "absent" from a real value should read the *Obj
 * property.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Student.Entity
{
    public class UserAuth
    {
        [JsonProperty("uuid")]
        public string Uuid { get; set; }

        [JsonProperty("orgId")]
        public string OrgId { get; set; }

        /// <summary>
        /// 1学校 2班级 3创客空间
        /// </summary>
        [JsonProperty("orgType")]
        public int? OrgTypeObj { get; set; }   //区分用

        /// <summary>
        /// Get-only with no JsonProperty, so deserialization never sets it. Newtonsoft still writes
        /// it out under the name "OrgType".
        /// </summary>
        public int OrgType
        {
            get
            {
                if (OrgTypeObj.HasValue)
                {
                    return OrgTypeObj.Value;
                }
                else
                {
                    return -1;
                }
                    
            }
        }

        [JsonProperty("orgName")]
        public string OrgName { get; set; }

        /// <summary>
        /// Nullable with no wrapper, so callers must treat null as not audited. StudentAccount
        /// counts only the value 1.
        /// </summary>
        [JsonProperty("auditCode")]
        public int? auditCode { get; set; }

        [JsonProperty("userId")]
        public string UserId { get; set; }

        [JsonProperty("userName")]
        public string UserName { get; set; }

        /// <summary>
        /// Compared by exact string in StudentAccount, and trimmed only in IsClassAudited.
        /// </summary>
        [JsonProperty("roleId")]
        public string RoleId { get; set; } //区分用

        [JsonProperty("roleName")]
        public string RoleName { get; set; }

        [JsonProperty("classId")]
        public string ClassId { get; set; }

        [JsonProperty("className")]
        public string ClassName { get; set; }

        [JsonProperty("curriId")]
        public string CurriId { get; set; }

        [JsonProperty("curriName")]
        public string CurriName { get; set; }

        [JsonProperty("urls")]
        public string Urls { get; set; }

        [JsonProperty("stage")]
        public int? StageObj { get;set; }  //区分用
        /// <summary>
        /// 班级所在省
        /// </summary>
        [JsonProperty("province")]
        public string Province { get; set; }

        /// <summary>
        /// 班级所在市
        /// </summary>
        [JsonProperty("city")]
        public string City { get; set; }

        /// <summary>
        /// 班级所在区
        /// </summary>
        [JsonProperty("district")]
        public string District { get; set; }
        /// <summary>
        /// For example, a reply without "stage" gives -1, and "stage": 3 gives 3.
        /// </summary>
        public int Stage
        {
            get
            {
                if (!StageObj.HasValue)
                {
                    return -1;
                }
                else
                {
                    return StageObj.Value;
                }
            }
        }

        [JsonProperty("grade")]
        public int? GradeObj { get; set; }  //区分用
        public int Grade
        {
            get
            {
                if (GradeObj.HasValue)
                {
                    return GradeObj.Value;
                }
                else
                {
                    return -1;
                }

            }
        }

        [JsonProperty("useState")]
        public int? UseStateObj { get; set; }  //区分用
        /// <summary>
        /// Unlike the other wrappers, a missing value gives 0, not -1.
        /// </summary>
        public int UseState
        {
            get
            {
                if (UseStateObj.HasValue)
                {
                   return UseStateObj.Value;
                }
                else
                {
                    return 0;
                }
                    
            }
        }

        /// <summary>
        /// 是否是当前角色
        /// </summary>
        public bool IsCurrentRole { get; set; }

        /// <summary>
        /// 班级是否开班 0 未开班 1 开班 
        /// </summary>
        public bool isBeginClass { get; set; }

        /// <summary>
        /// 班级老师
        /// </summary>
        public string teacherName { get; set; }
    }

    /// <summary>
    /// 班级
    /// </summary>
    public class UserAuthModel
    {
        /// <summary>
        /// Wrapper for a reply that carries the auth list under "userAuths".
        /// </summary>
        public List<UserAuth> userAuths { get; set; }
    }
}
