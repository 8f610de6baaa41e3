
namespace SELMELIO.Models
{
    /// <summary>
    /// Adds no members, so it behaves exactly as ObservableCollection&lt;TextbookModel&gt;: every
    /// Add, Remove, Insert, Move, Clear or indexer set raises CollectionChanged, so WPF controls
    /// bound to it refresh without extra code. Being a named non-generic type, it can be referred
    /// to where a closed generic type name is awkward, such as XAML. When it is bound to a WPF view
    /// on .NET Framework 4.0, change it only on the UI thread, because the collection view throws
    /// NotSupportedException for changes raised from other threads. Clear raises a single Reset
    /// notification rather than one Remove per item.
    /// </summary>
    public class TextbooksModelList : System.Collections.ObjectModel.ObservableCollection<TextbookModel>
    {}
	/// <summary>
	/// 课本版本model
	/// </summary>
    public class TextBookVersionModel
	{
		/// <summary>
        /// 课本Id
        /// </summary>
        [Newtonsoft.Json.JsonProperty("id")]
        public string Id { get; set; }
		/// <summary>
        /// 课本版本
        /// </summary>
        [Newtonsoft.Json.JsonProperty("version")]
        public string Version { get; set; }
	}
	/// <summary>
	/// 所有课本版本 model
	/// </summary>
    public class TextBookVersionResultModel
	{
		/// <summary>
		/// 课本版本列表
		/// </summary>
		[Newtonsoft.Json.JsonProperty("list")]
        public System.Collections.Generic.List<TextBookVersionModel> ListBookVersion { get; set; }
		/// <summary>
		/// 结果
		/// </summary>
		[Newtonsoft.Json.JsonProperty("_APP_RESULT_OPT_CODE")]
        public int Result { get; set; }
	}
	/// <summary>
	/// 书本版本请求参数 model
	/// </summary>
    public class TBVersionParameterModel
	{
		/// <summary>
		/// 课本Id
		/// </summary>
		[Newtonsoft.Json.JsonProperty("tb_id")]
        public string Tbid { get; set; }
		/// <summary>
		/// 章节Id号
		/// </summary>
		[Newtonsoft.Json.JsonProperty("chapter_ids")]
        public string ChapterIds { get; set; }
		/// <summary>
		/// 课本版本
		/// </summary>
		[Newtonsoft.Json.JsonProperty("tb_version")]
        public long TBVersion { get; set; }
		/// <summary>
		/// 资源版本
		/// </summary>
		[Newtonsoft.Json.JsonProperty("res_version")]
        public long ResVersion { get; set; }
	}
	/// <summary>
	/// 是否需要更新的结果 model
	/// </summary>
    public class TBIsUpdateResultModel
	{
		/// <summary>
		/// 结果
		/// </summary>
		[Newtonsoft.Json.JsonProperty("_APP_RESULT_OPT_CODE")]
        public string Result { get; set; }
		/// <summary>
		/// 结果信息
		/// </summary>
		[Newtonsoft.Json.JsonProperty("_APP_RESULT_OPT_INFO")]
        public string ResultInfo { get; set; }
		/// <summary>
		/// 课本更新列表
		/// </summary>
		[Newtonsoft.Json.JsonProperty("tb_list")]
        public System.Collections.Generic.List<TBIsUpdateModel> LstTbUpdate { get; set; }
	}
	/// <summary>
	/// 单个课本是否需要更新 model
	/// </summary>
    public class TBIsUpdateModel
	{
		/// <summary>
		/// 课本Id
		/// </summary>
		[Newtonsoft.Json.JsonProperty("tb_id")]
        public string Tbid { get; set; }
		/// <summary>
		/// 是否需要更新
		/// </summary>
		[Newtonsoft.Json.JsonProperty("renew")]
        public bool IsUpdate { get; set; }
	}
	/// <summary>
	/// 更新课本返回结果 model
	/// </summary>
    public class TBUpdateDataModel
	{
		/// <summary>
		/// 结果
		/// </summary>
		[Newtonsoft.Json.JsonProperty("_APP_RESULT_OPT_CODE")]
        public string Result { get; set; }
		/// <summary>
		/// 结果信息
		/// </summary>
		[Newtonsoft.Json.JsonProperty("_APP_RESULT_OPT_INFO")]
        public string ResultInfo { get; set; }
		/// <summary>
		/// 课本mapperModel
		/// </summary>
		[Newtonsoft.Json.JsonProperty("tb_map")]
        public TbUpdateBookDataModel BookData { get; set; }
		/// <summary>
		/// 资源列表
		/// </summary>
		[Newtonsoft.Json.JsonProperty("res_list")]
        public System.Collections.Generic.List<ResourcesModel> ReslstData { get; set; }
	}
	/// <summary>
	/// 更新课本课本信息 model
	/// </summary>
    public class TbUpdateBookDataModel
	{
		/// <summary>
		/// 课本Id
		/// </summary>
		[Newtonsoft.Json.JsonProperty("id")]
        public string Id { get; set; }
		/// <summary>
		/// 课本名称
		/// </summary>
		[Newtonsoft.Json.JsonProperty("name")]
        public string Name { get; set; }
		/// <summary>
		/// 课本版本
		/// </summary>
		[Newtonsoft.Json.JsonProperty("tb_version")]
        public long TBVersion { get; set; }
		/// <summary>
		/// 资源版本
		/// </summary>
		[Newtonsoft.Json.JsonProperty("res_version")]
        public long ResVersion { get; set; }
	}
	/// <summary>
	/// 第三方资源信息 model
	/// </summary>
    public class ThirdParttResDataModel : BaseModel
	{
		/// <summary>
		/// 资源Id
		/// </summary>
		[Newtonsoft.Json.JsonProperty("id")]
        public string Id { get; set; }
		/// <summary>
		/// 资源标题
		/// </summary>
		[Newtonsoft.Json.JsonProperty("name")]
        public string Title { get; set; }
		/// <summary>
		/// 资源来源
		/// </summary>
		[Newtonsoft.Json.JsonProperty("fromType")]
        public string FromType { get; set; }
		/// <summary>
		/// 课本Id
		/// </summary>
		[Newtonsoft.Json.JsonProperty("textbookId")]
        public string TbId { get; set; }
		/// <summary>
		/// 课本名称
		/// </summary>
		[Newtonsoft.Json.JsonProperty("textbookName")]
        public string TbName { get; set; }
		/// <summary>
		/// 章节Id
		/// </summary>
		[Newtonsoft.Json.JsonProperty("chapterId")]
        public string ChapterId { get; set; }
		/// <summary>
		/// 章节名称
		/// </summary>
		[Newtonsoft.Json.JsonProperty("chapterName")]
        public string ChapterName { get; set; }
	}
	/// <summary>
	/// 上传路径获取token model
	/// </summary>
    public class HomeworkTokenModel
	{
		/// <summary>
		/// 结果码
		/// </summary>
		[Newtonsoft.Json.JsonProperty("code")]
        public string Code { get; set; }
		/// <summary>
		/// 结果消息
		/// </summary>
		[Newtonsoft.Json.JsonProperty("message")]
        public string Message { get; set; }
		/// <summary>
		/// 结果数据
		/// </summary>
		[Newtonsoft.Json.JsonProperty("data")]
        public TokenDataModel TokenData { get; set; }
	}
}
