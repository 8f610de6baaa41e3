using Newtonsoft.Json;
using SELMELIO.ZalreMex.Model;

namespace SELMELIO.SelvaRa.Model
{
    /// <summary>
    /// 老师个人中心用户信息
    /// </summary>
    public class TeacherModel
    {

        /// <summary>
        /// 学院/院系
        /// </summary>
        [JsonProperty("academy")]
        public string Academy { get; set; }
        /// <summary>
        /// 学位
        /// </summary>
        [JsonProperty("degree")]
        public string Degree { get; set; }
        /// <summary>
        /// 民族
        /// 0="暂无",1="汉族",2="壮族",3="满族",4="回族",5="苗族",6="维吾尔族",7="土家族",8="彝族",9="蒙古族",10="藏族",11="布依族",12="侗族",13="瑶族",14="朝鲜族",15="白族",16="哈尼族",17="哈萨克族",18="黎族",19="傣族",20="畲族",21="傈僳族",22="仡佬族",23="东乡族",24="高山族",25="拉祜族",26="水族",27="佤族",28="纳西族",29="羌族",30="土族",31="仫佬族",32="锡伯族",33="柯尔克孜族",34="达斡尔族",35="景颇族",36="毛南族",37="撒拉族",38="塔吉克族",39="阿昌族",40="普米族",41="鄂温克族",42="怒族",43="京族",44="基诺族",45="德昂族",46="保安族",47="俄罗斯族",48="裕固族",49="乌孜别克族",50="门巴族",51="鄂伦春族",52="独龙族",53="塔塔尔族",54="赫哲族",55="珞巴族",56="布朗族",57="外国血统",58="外国人入籍"
        /// </summary>
        [JsonProperty("folk")]
        public int Folk { get; set; }
        /// <summary>
        /// 学号
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }
        /// <summary>
        /// 学历
        /// </summary>
        [JsonProperty("learn")]
        public string Learn { get; set; }
        /// <summary>
        /// 教学专业
        /// </summary>
        [JsonProperty("major")]
        public string Major { get; set; }
        /// <summary>
        /// 姓名
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }
        /// <summary>
        /// 昵称
        /// </summary>
        [JsonProperty("nickname")]
        public string Nickname { get; set; }

        /// <summary>
        /// 组织信息
        /// </summary>
        [JsonProperty("org")]

        public OrgModel Org { get; set; }
        /// <summary>
        /// 头像
        /// </summary>
        [JsonProperty("photo")]
        public string Photo { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        [JsonProperty("remarks")]
        public string Remarks { get; set; }
        /// <summary>
        /// 性别	0.正常 1.男 2.女
        /// </summary>
        [JsonProperty("sex")]
        public int Sex { get; set; }
        /// <summary>
        /// 学校Id
        /// </summary>
        [JsonProperty("org_id")]
        public string OrgId { get; set; }
        /// <summary>
        /// 组织ids
        /// </summary>
        [JsonProperty("org_ids")]
        public string OrgIDs { get; set; }
    }
}
