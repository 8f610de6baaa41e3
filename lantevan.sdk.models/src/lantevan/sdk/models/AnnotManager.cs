/*
 * Plain data shapes for annotation rectangles and for the activated-book reply. Rectangles carry
 * four float edges and a page, and the subclass with a page number can also render its edges into
 * a path string. Book replies are read through Newtonsoft.Json: ActivatedBookModel maps server
 * keys onto typed properties and can wrap its error_code and BookInfo into an ActivatedBookResult,
 * whose success flag comes from that code. No type here checks its values, so edge order, page
 * numbers and list contents are whatever the caller or the JSON supplies.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace lantevan.sdk.models
{
    /// <summary>
    /// Edges are stored as given; nothing here requires Left to be at most Right or Bottom to be at
    /// most Top.
    /// </summary>
    public class AnnotRectF
    {
        public float Left { get; set; }

        public float Bottom { get; set; }

        public float Top { get; set; }
    
        public float Right { get; set; }

        public int PageIndex { get; set; }
    }

    /// <summary>
    /// Holds both the inherited PageIndex and its own PageNumber; neither one is set from the
    /// other.
    /// </summary>
    public class AnnotRectFHasPageNunber : AnnotRectF
    {
        public int PageNumber { get; set; }

        /// <summary>
        /// Writes the edges in the order Left, Bottom, Right, Top, then the width as Right minus
        /// Left. For example, Left 10, Bottom 20, Right 110 and Top 80 give start=10,20,110,80 and
        /// width=100. A Left above Right yields a negative width, and neither page field appears in
        /// the string.
        /// </summary>
        public string ToAOriTreePos()
        {
            return string.Format("/DrawChildFrame/AnswerImg[@start={0},{1},{2},{3}][@width={4}]", Left, Bottom, Right, Top, Right - Left);
        }
    }

    /// <summary>
    /// Carries two reply shapes. BookList and Code are bound to the underscore-prefixed keys. The
    /// success, error_code and BookInfo properties have no attribute, so Newtonsoft.Json reads and
    /// writes them under their own names.
    /// </summary>
    public class ActivatedBookResult
    { 
        /// <summary>
        /// 返回信息
        /// </summary>
        private List<ActivatedBookModel> _resultList;
        private string _resultCode;

        /// <summary>
        /// 返回信息
        /// </summary>
        [JsonProperty("_APP_RESULT_LIST")]
        public List<ActivatedBookModel> BookList
        {
            get
            {
                return _resultList;
            }
            set
            {
                _resultList = value;
            }
        }

        /// <summary>
        /// 返回信息
        /// </summary>
        [JsonProperty("_APP_RESULT_OPT_CODE")]
        public string Code
        {
            get
            {
                return _resultCode;
            }
            set
            {
                _resultCode = value;
            }
        }

        // The device books reply (the SelvaRa textbook info, lantevan.sdk.utility): success,
        // its code, and the books.

        public bool success { get; set; }

        /// <summary>
        /// ConvertToBookResult copies this from the model's code, where 0 means success.
        /// </summary>
        public int error_code { get; set; }

        public List<lantevan.sdk.models.Textbooks.TextBookInfoResult> BookInfo { get; set; }
    }

    /// <summary>
    /// One book entry read from JSON. Each property with a JsonProperty attribute takes the
    /// snake_case key shown, and the private field behind it keeps the value without conversion.
    /// </summary>
    public class ActivatedBookModel
    {
        /// <summary>
        /// 书的唯一标识
        /// </summary>
        private string _id;
        /// <summary>
        /// 封面URL
        /// </summary>
        private string _cover_url;
        /// <summary>
        /// 期刊
        /// </summary>
        private string _fascicule;
        /// <summary>
        /// 修改时间
        /// </summary>
        private string _modify_time;
        /// <summary>
        /// 书的名字
        /// </summary>
        private string _name;
        /// <summary>
        /// 出版社
        /// </summary>
        private string _publisher;
        /// <summary>
        /// 资源大小
        /// </summary>
        private long _resource_size_pc;
        /// <summary>
        /// 1年级1学期
        /// </summary>
        private int _rkxd;
        /// <summary>
        /// 包大小
        /// </summary>
        private long _textbook_size_pc;
        /// <summary>
        /// 阶段
        /// </summary>
        private int _zxxkc;
        /// <summary>
        /// 书的版本
        /// </summary>
        private string _ex_content_version;
        /// <summary>
        /// 书的页数
        /// </summary>
        private int _pageCount;

        /// <summary>
        /// 书的唯一标识
        /// </summary>
        [JsonProperty("id")]
        public string BookId
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        /// <summary>
        /// 封面URL
        /// </summary>
        [JsonProperty("cover_url")]
        public string CoverUrl
        {
            get { return _cover_url; }
            set { _cover_url = value; }
        }

        /// <summary>
        /// 期刊
        /// </summary>
        [JsonProperty("fascicule")]
        public string Fascicule
        {
            get { return _fascicule; }
            set { _fascicule = value; }
        }

        /// <summary>
        /// 修改时间
        /// </summary>
        [JsonProperty("modify_time")]
        public string ModifyTime
        {
            get { return _modify_time; }
            set { _modify_time = value; }
        }

        /// <summary>
        /// 书的名字
        /// </summary>
        [JsonProperty("name")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// 出版社
        /// </summary>
        [JsonProperty("publisher")]
        public string Publisher
        {
            get { return _publisher; }
            set { _publisher = value; }
        }

        /// <summary>
        /// 资源大小
        /// </summary>
        [JsonProperty("resource_size_pc")]
        public long ResSize
        {
            get { return _resource_size_pc; }
            set { _resource_size_pc = value; }
        }

        /// <summary>
        /// 1年级1学期
        /// </summary>
        [JsonProperty("rkxd")]
        public int Rkxd
        {
            get { return _rkxd; }
            set { _rkxd = value; }
        }

        /// <summary>
        /// 包大小
        /// </summary>
        [JsonProperty("textbook_size_pc")]
        public long BookSize
        {
            get { return _textbook_size_pc; }
            set { _textbook_size_pc = value; }
        }

        /// <summary>
        /// 阶段
        /// </summary>
        [JsonProperty("zxxkc")]
        public int Zxxkc
        {
            get { return _zxxkc; }
            set { _zxxkc = value; }
        }

        /// <summary>
        /// 书的版本
        /// </summary>
        [JsonProperty("ex_content_version")]
        public string Version
        {
            get { return _ex_content_version; }
            set { _ex_content_version = value; }
        }

        /// <summary>
        /// 书的页数
        /// </summary>
        public int PageSize
        {
            // PageSize has no JsonProperty, so Newtonsoft.Json binds it to a key named PageSize
            // rather than a snake_case one. The value is kept in _pageCount.
            get { return _pageCount; }
            set { _pageCount = value; }
        }

        // As the device books reply (GET DeviceBooks/GetBooksByDevice): its code and books.

        public int error_code { get; set; }

        /// <summary>
        /// ConvertToBookResult hands over this same list reference, so later changes to the list
        /// are seen through both objects.
        /// </summary>
        public List<lantevan.sdk.models.Textbooks.TextBookInfoResult> BookInfo { get; set; }

        /// <summary>
        /// The reply as a result: success when its code is 0.
        /// </summary>
        public ActivatedBookResult ConvertToBookResult()
        {
            // success is true only for code 0. For example, error_code 3 gives success false and
            // keeps error_code 3. BookList and Code on the new result are left null.
            return new ActivatedBookResult { success = error_code == 0, error_code = error_code, BookInfo = BookInfo };
        }

    }

    /// <summary>
    /// Unlike AnnotRectF, this also stores Width and Height, which are set independently of the
    /// edges. Nothing here recomputes them or checks them against the edges.
    /// </summary>
    public class AnnotRectangle
    {
        public float Left { get; set; }

        public float Right { get; set; }

        public float Top { get; set; }

        public float Bottom { get; set; }

        public float Width { get; set; }

        public float Height { get; set; }

        public int PageNum { get; set; }
    }
}
