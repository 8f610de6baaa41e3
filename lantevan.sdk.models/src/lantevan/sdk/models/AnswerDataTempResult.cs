/*
 * Pairs one topic answer with a delete flag and its local and cloud paths; each property only
 * reads or writes its own field.
 */
using SELMELIO.Models;

namespace lantevan.sdk.models
{
    public class AnswerDataTempResult
    {
        private TopicAnswerModel _topicAnswerData;
        private bool _isDelete;
        private string _localPath;
        private string _cloudPath;

        public TopicAnswerModel TopicAnswerData
        {
            get { return _topicAnswerData; }
            set { _topicAnswerData = value; }
        }

        /// <summary>
        /// Starts false in a new instance, so an answer is not marked for deletion until this is
        /// set.
        /// </summary>
        public bool IsDelete
        {
            get { return _isDelete; }
            set { _isDelete = value; }
        }

        public string LocalPath
        {
            get { return _localPath; }
            set { _localPath = value; }
        }

        public string CloudPath
        {
            get { return _cloudPath; }
            set { _cloudPath = value; }
        }
    }
}
