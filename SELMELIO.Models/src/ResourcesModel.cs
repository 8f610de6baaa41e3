/*
 * Describes one resource record that is kept in the local "resources" table and exchanged as JSON
 * through Newtonsoft.Json. Each stored property carries a Column name for the table and a
 * JsonProperty name for the payload, and the two strings match for every property that has both,
 * so a record read from JSON can be written to the table without renaming. The ID key and
 * IsChecked are the exceptions: ID has no JSON name, and IsChecked has neither a Column nor a
 * JsonProperty name. Total has a JSON name but no column. The alias properties at the end read and
 * write fields declared above, so each value has one backing store however it is reached. Clone
 * produces no copy.
 */
using SELMELIO.Attributes;
using Newtonsoft.Json;

namespace SELMELIO.Models
{
    /// <summary>
    /// The Unique, NotNull, MaxLength and Default attributes only describe the columns, and the
    /// auto-property setters check none of them. A Title longer than 128 characters, or a null
    /// TbId, is accepted here, and whatever writes the table decides what happens to it. Default
    /// values also do not change a new instance in C#. A freshly built object has AnnotIndex 0, not
    /// -1, and LinkType and LinkColor 0, not 1, until something assigns them. Zycj's Default(0) and
    /// Relys's Default("0") leave the strings null in memory.
    /// </summary>
    [Table("resources")]
    public class ResourcesModel : BaseModel
    {
        #region SQLite特性定义
		
        /// <summary>
        /// The key is excluded from JSON, so an object built by deserializing a payload always has
        /// ID null, and serializing never sends it. A non-null value can only come from code that
        /// sets it directly or from the table mapping. Because the type is nullable, "not assigned"
        /// (null) is distinct from a real key of 0.
        /// </summary>
        [PrimaryKey]
        [JsonIgnore]
        [Column("id")]
        [Unique]
        [NotNull]
        public int? ID { get; set; }
        /// <summary>
        /// 资源ID
        /// </summary>
        [Column("resid")]
        [JsonProperty("resid")]
        [MaxLength(64)]
        public string ResID { get; set; }

        /// <summary>
        /// 数据表ID
        /// </summary>
        [JsonProperty("tb_id")]
        [NotNull]
        [Column("tb_id")]
        [MaxLength(20)]
        public string TbId { get; set; }

        /// <summary>
        /// 关键词
        /// </summary>
        [Column("keywords")]
        [JsonProperty("keywords")]
        [MaxLength(128)]
        public string Keywords { get; set; }

        /// <summary>
        /// 摘要
        /// </summary>
        [Column("resume")]
        [JsonProperty("resume")]
        [MaxLength(100)]
        public string Resume { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        [NotNull]
        [Column("title")]
        [JsonProperty("title")]
        [MaxLength(128)]
        public string Title { get; set; }

        /// <summary>
        /// 年度
        /// </summary>
        [Column("year")]
        [JsonProperty("year")]
        [MaxLength(6)]
        public string Year { get; set; }

        /// <summary>
        /// 资源产出
        /// </summary>
        [Column("ex_zycj")]
        [JsonProperty("ex_zycj")]
        [Default(0)]
        [MaxLength(2)]
        public string Zycj { get; set; }

        /// <summary>
        /// 电子文件类型
        /// </summary>
        [JsonProperty("dzwjlx")]
        [Column("dzwjlx")]
        [MaxLength(10)]
        public string Dzwjlx { get; set; }

        /// <summary>
        /// 电子文件类型名称
        /// </summary>
        [JsonProperty("dzwjlx_name")]
        [Column("dzwjlx_name")]
        [MaxLength(20)]
        public string DzwjlxName { get; set; }

        /// <summary>
        /// 资源类型
        /// </summary>
        [JsonProperty("zylx")]
        [Column("zylx")]
        [MaxLength(10)]
        public string Zylx { get; set; }

        /// <summary>
        /// 资源类型名称
        /// </summary>
        [Column("zylx_name")]
        [JsonProperty("zylx_name")]
        [MaxLength(20)]
        public string ZylxName { get; set; }

        /// <summary>
        /// 用户类型
        /// </summary>
        [Column("yhlx")]
        [JsonProperty("yhlx")]
        [MaxLength(10)]
        public string Yhlx { get; set; }
        
        /// <summary>
        /// 媒体格式类型
        /// </summary>
        [Column("mtgslx")]
        [JsonProperty("mtgslx")]
        [MaxLength(10)]
        public string Mtgslx { get; set; }

        /// <summary>
        /// 始源id
        /// </summary>
        [Column("source_id")]
        [JsonProperty("source_id")]
        [MaxLength(32)]
        public string SourceID { get; set; }

        /// <summary>
        /// 始源所属应用系统
        /// </summary>
        [JsonProperty("source_app")]
        [Column("source_app")]
        [MaxLength(32)]
        public string SourceApp { get; set; }
        
       
        /// <summary>
        /// 始源批次
        /// </summary>
        [JsonProperty("source_batch")]
        [Column("source_batch")]
        [MaxLength(32)]
        public string SourceBatch { get; set; }

        /// <summary>
        /// 采集处理者
        /// </summary>
        [Column("source_handler")]
        [JsonProperty("source_handler")]
        [MaxLength(32)]
        public string SourceHandler { get; set; }

        /// <summary>
        /// 原始目录code
        /// </summary>
        [Column("ori_tree_code")]
        [JsonProperty("ori_tree_code")]
        [MaxLength(32)]
        public string OriTreeCode { get; set; }

        /// <summary>
        /// 原始目录名称
        /// </summary>
        [Column("ori_tree_name")]
        [MaxLength(40)]
        [JsonProperty("ori_tree_name")]
        public string OriTreeName { get; set; }

        /// <summary>
        /// 原始目录位置
        /// </summary>
        [Column("ori_tree_pos")]
        [JsonProperty("ori_tree_pos")]
        [MaxLength(64)]
        public string OriTreePos { get; set; }

        /// <summary>
        /// 教学资源树Code
        /// </summary>
        [Column("s_edu_code")]
        [JsonProperty("s_edu_code")]
        [MaxLength(40)]
        public string SEduCode { get; set; }

        /// <summary>
        /// 服务器文件路径
        /// </summary>
        [Column("file_path")]
        [JsonProperty("file_path")]
        public string FilePath { get; set; }

        /// <summary>
        /// 文件格式
        /// </summary>
        [Column("file_format")]
        [JsonProperty("file_format")]
        public string FileFormat { get; set; }

        /// <summary>
        /// 文件大小
        /// </summary>
        [Column("file_size")]
        [JsonProperty("file_size")]
        public long FileSize { get; set; }

        /// <summary>
        /// 文件MD5
        /// </summary>
        [JsonProperty("file_md5")]
        [Column("file_md5")]
        public string FileMd5 { get; set; }

        /// <summary>
        /// 文件加密方式
        /// </summary>
        [Column("file_ecry_type")]
        [JsonProperty("file_ecry_type")]
        public string FileEcryType { get; set; }

        /// <summary>
        /// 预览图数量
        /// </summary>
        [JsonProperty("pic_pre_sum")]
        [Column("pic_pre_sum")]
        public int PicPreSum { get; set; }

        /// <summary>
        /// 缩略图状态
        /// </summary>
        [JsonProperty("pic_thumb_state")]
        [Column("pic_thumb_state")]
        public int PicThumbState { get; set; }

        /// <summary>
        /// 资源状态
        /// </summary>
        [Column("s_state")]
        [JsonProperty("s_state")]
        public int State { get; set; }

        /// <summary>
        /// 创建者(登录名)
        /// </summary>
        [Column("s_creator")]
        [JsonProperty("s_creator")]
        public string Creator { get; set; }

        /// <summary>
        /// 创建者名称
        /// </summary>
        [JsonProperty("s_creator_name")]
        [Column("s_creator_name")]
        public string CreatorName { get; set; }
        
        /// <summary>
        /// 创建时间
        /// 格式：YYYY-MM-DD hh:mm:sss
        /// </summary>
        [Column("s_create_time")]
        [JsonProperty("s_create_time")]
        public string CreateTime { get; set; }

        /// <summary>
        /// 修改者
        /// </summary>
        [Column("s_modifier")]
        [JsonProperty("s_modifier")]
        public string Modifier { get; set; }

        /// <summary>
        /// 修改者名称
        /// </summary>
        [Column("s_modifier_name")]
        [JsonProperty("s_modifier_name")]
        public string ModifierName { get; set; }

        /// <summary>
        /// 修改时间
        /// 格式：YYYY-MM-DD hh:mm:sss
        /// </summary>
        [Column("s_modify_time")]
        [JsonProperty("s_modify_time")]
        [MaxLength(32)]
        public string ModifyTime { get; set; }
        
        /// <summary>
        /// 描述
        /// </summary>
        [Column("pos_description")]
        [JsonProperty("pos_description")]
        [MaxLength(200)]
        public string PosDescription { get; set; }

        /// <summary>
        /// 页数
        /// </summary>
        [Column("page_num")]
        [JsonProperty("page_num")]
        public int PageNum { get; set; }

        /// <summary>
        /// 本地化文件路径
        /// </summary>
        [JsonProperty("file_path_local")]
        [Column("file_path_local")]
        public string FilePathLocal { get; set; }

        /// <summary>
        /// 批注索引
        /// </summary>
        [Column("annotindex")]
        [Default(-1)]
        [JsonProperty("annotindex")]
        public int AnnotIndex { get; set; }

        /// <summary>
        /// 原文存储路径
        /// </summary>
        [Column("fullpath")]
        [MaxLength(256)]
        [JsonProperty("fullpath")]
        public string FullPath { get; set; }

        /// <summary>
        /// 链接类型
        /// </summary>
        [JsonProperty("ex_linktype")]
        [Default(1)]
        [Column("ex_linktype")]
        public int LinkType { get; set; }

        /// <summary>
        /// 链接色彩
        /// </summary>
        [Column("ex_linkcolor")]
        [Default(1)]
        [JsonProperty("ex_linkcolor")]
        public int LinkColor { get; set; }

        /// <summary>
        /// 适用类型
        /// </summary>
        [JsonProperty("ex_linksort")]
        [Column("ex_linksort")]
        [Default(1)]
        public string LinkSort { get; set; }


        /// <summary>
        /// 是否相册 0-默认不是相册 1-相册
        /// </summary>
        [Default(0)]
        [Column("ex_gallery")]
        [JsonProperty("ex_gallery")]
        public int Gallery { get; set; }

        /// <summary>
        /// 视频自动翻页设置
        /// </summary>
        [Column("ex_turnpage")]
        [MaxLength(200)]
        [JsonProperty("ex_turnpage")]
        public string TurnPage { get; set; }

        /// <summary>
        /// 扩展1
        /// </summary>
        [JsonProperty("ex1")]
        [MaxLength(200)]
        [Column("ex1")]
        public string Ex1 { get; set; }

        /// <summary>
        /// 扩展2
        /// </summary>
        [Column("ex2")]
        [JsonProperty("ex2")]
        [MaxLength(200)]
        public string Ex2 { get; set; }

        /// <summary>
        /// 扩展3
        /// </summary>
        [Column("ex3")]
        [JsonProperty("ex3")]
        [MaxLength(200)]
        public string Ex3 { get; set; }

        /// <summary>
        /// 扩展4
        /// </summary>
        [Column("ex4")]
        [JsonProperty("ex4")]
        [MaxLength(200)]
        public string Ex4 { get; set; }

        /// <summary>
        /// 扩展5
        /// </summary>
        [JsonProperty("ex5")]
        [MaxLength(200)]
        [Column("ex5")]
        public string Ex5 { get; set; }

     

        /// <summary>
        /// 资源内容类型编码
        /// </summary>
        [JsonProperty("ex_zynrlx")]
        [Default("")]
        [MaxLength(10)]
        [Column("ex_zynrlx")]
        public string Zynrlx { get; set; }

        /// <summary>
        /// 资源内容类型名称
        /// </summary>
        [Column("ex_zynrlx_name")]
        [Default("")]
        [MaxLength(64)]
        [JsonProperty("ex_zynrlx_name")]
        public string ZynrlxName { get; set; }

        /// <summary>
        /// 依赖资源
        /// </summary>
        [JsonProperty("ex_rely")]
        [MaxLength(256)]
        [Default("0")]
        [Column("ex_rely")]
        public string Relys { get; set; }

        /// <summary>
        /// 在线预览文件地址
        /// </summary>
        [Column("file_path_d")]
        [JsonProperty("file_path_d")]
        public string ResOnlinePlayPath { get; set; }

        /// <summary>
        /// 资源缩略图
        /// </summary>
        [JsonProperty("thumb_url")]
        [Column("thumb_url")]
        public string ThumbUrls { get; set; }

        /// <summary>
        /// 资源图片原图
        /// </summary>
        [Column("images_url")]
        [JsonProperty("images_url")]
        public string ImagesUrl { get; set; }

        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsChecked { get; set; }

        /// <summary>
        /// h5页数
        /// </summary>
        [JsonProperty("h5_page_num")]
        [Column("h5_page_num")]
        [Default(0)]
        public int H5PageNum { get; set; }

        /// <summary>
        /// h5访问地址
        /// </summary>
        [JsonProperty("h5_oss_url")]
        [Column("h5_oss_url")]
        public string H5Url { get; set; }

        /// <summary>
        /// 离线就绪状态
        /// </summary>
        [Column("offline_status")]
        [JsonProperty("offline_status")]
        [Default(0)]
        public int OffineH5Staus { get; set; }

        /// <summary>
        /// 子资源内容类型编码
        /// </summary>
        [Column("zynrlx_child")]
        [JsonProperty("zynrlx_child")]
        public string ZynrlxChildId { get; set; }

        /// <summary>
        /// 子资源内容类型名称
        /// </summary>
        [JsonProperty("zynrlx_child_name")]
        [Column("zynrlx_child_name")]
        string ZynrlxChildName
        {
            // This property has no access modifier, so it is private and no code outside the class
            // can read it. Newtonsoft.Json still includes non-public members that carry
            // JsonProperty, so the value travels in and out under "zynrlx_child_name". It is not
            // exposed alongside the public ZynrlxChildId.
            get;
            // Nothing in this class assigns the value, so it is set only by the JSON deserializer
            // or by any mapping that writes private members. Otherwise it stays null.
            set;
        }

        /// <summary>
        /// 扩展字段
        /// </summary>
        [JsonProperty("display_info")]
        [Column("display_info")]
        public string DisplayInfo { get; set; }

        /// <summary>
        /// 图标
        /// </summary>
        [Column("icon")]
        [JsonProperty("icon")]
        public string Icon { get; set; }

        /// <summary>
        /// 显示样式
        /// </summary>
        [JsonProperty("show_type")]
        [Column("show_type")]
        public int? ShowType { get; set; }

        /// <summary>
        /// 组卷推送参数
        /// </summary>

        [JsonProperty("total")]
        public int Total { get; set; }

        /// <summary>
        /// 资源内容类型编码
        /// </summary>
        [JsonProperty("zynrlx_zhpt")]
        [Column("zynrlx_zhpt")]
        public string ZyLxZhpt { get; set; }

        /// <summary>
        /// 资源内容类型名称
        /// </summary>
        [JsonProperty("zynrlx_zhpt_name")]
        [Column("zynrlx_zhpt_name")]
        public string ZyLxZhptName { get; set; }

        /// <summary>
        /// 电子文件类型
        /// </summary>
        [JsonProperty("dzwjlx_zhpt")]
        [Column("dzwjlx_zhpt")]
        public string DzwjLxZhpt { get; set; }

        /// <summary>
        /// 电子文件类型名称
        /// </summary>
        [JsonProperty("dzwjlx_zhpt_name")]
        [Column("dzwjlx_zhpt_name")]
        public string DzwjLxZhptName { get; set; }


        #endregion
        /// <summary>
        /// Callers get no independent copy of the record. The method ignores every field and ends
        /// the same way for any instance, so code calling it has to cope with a null result.
        /// </summary>
        public ResourcesModel Clone()
        {
            // Returning null here means nothing is allocated and no field, including ID and the
            // alias-backed values, is copied anywhere.
            return null;
        }

        // The names the SelvaRa textbook helpers (lantevan.sdk.utility) read these columns by.

        [JsonIgnore]
        public int ResourcePageIndex { get { return PageNum; } set { PageNum = value; } }

        /// <summary>
        /// The file type: document, flash, picture, video, audio, md5 ...
        /// </summary>
        [JsonIgnore]
        public string Type { get { return Dzwjlx; } set { Dzwjlx = value; } }

        /// <summary>The resource type code (as Type), sent with the reader's commentary page.</summary>
        [JsonIgnore]
        public string ResType { get { return Dzwjlx; } set { Dzwjlx = value; } }

        /// <summary>
        /// ResourcePath is a second name for FilePath: reading returns FilePath and writing
        /// replaces it. JsonIgnore keeps the alias out of the payload, so the path is sent once as
        /// "file_path". If the attribute were removed, Newtonsoft.Json would also emit
        /// "ResourcePath". On reading, both names would then set the same field, and the last one
        /// in the payload would win.
        /// </summary>
        [JsonIgnore]
        public string ResourcePath { get { return FilePath; } set { FilePath = value; } }

        /// <summary>
        /// ResourceFileName stores into FilePathLocal, not into FilePath or FullPath. A value
        /// assigned through it becomes the "file_path_local" column and JSON field. That is
        /// whatever FilePathLocal holds, which may be a full local path rather than a bare name.
        /// </summary>
        [JsonIgnore]
        public string ResourceFileName { get { return FilePathLocal; } set { FilePathLocal = value; } }

        /// <summary>
        /// ResourceName shares storage with Title, so the NotNull and 128-character column rules on
        /// Title also cover anything assigned here. Setting ResourceName to null leaves Title null
        /// in the same way.
        /// </summary>
        [JsonIgnore]
        public string ResourceName { get { return Title; } set { Title = value; } }
    }
}
