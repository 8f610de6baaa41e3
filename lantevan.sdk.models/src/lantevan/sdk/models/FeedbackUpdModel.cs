/*
 * Carries one feedback entry: its text, two image path lists, and the book, page and chapter it
 * refers to.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace lantevan.sdk.models
{
    public class FeedbackUpdModel
    {
        private string _id;
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        private string _content;
        public string Content
        {
            get { return _content; }
            set { _content = value; }
        }

        private List<string> _imglist;
        public List<string> ImgList
        {
            get { return _imglist; }
            set { _imglist = value; }
        }

        private List<string> _localImgs;
        /// <summary>
        /// JsonIgnore leaves these paths out of the serialized JSON, while ImgList is serialized
        /// with the other fields.
        /// </summary>
        [JsonIgnore]
        public List<string> LocalImgs
        {
            get { return _localImgs; }
            set { _localImgs = value; }
        }

        private string _bookId;
        public string BookId
        {
            get { return _bookId; }
            set { _bookId = value; }
        }

        /// <summary>
        /// A plain int that stays 0 when it is not set.
        /// </summary>
        private int _pageNum;
        public int PageNum
        {
            get { return _pageNum; }
            set { _pageNum = value; }
        }

        private string _chapterId;
        public string ChapterId
        {
            get { return _chapterId; }
            set { _chapterId = value; }
        }
    }
}
