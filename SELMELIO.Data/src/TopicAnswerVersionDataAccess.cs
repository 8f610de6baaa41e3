/*
 * Keeps one answer version record per user and textbook: writes, lookups and deletes all match on
 * that pair. The lookup's comparer returns 0 for every pair, so it sets no order among matches.
 */
using SELMELIO.LocalDB;
using SELMELIO.Models;


namespace SELMELIO.Data
{
    public class TopicAnswerVersionDataAccess
    {
        public void DelTopicAnswerVersion(string userid, string tbid)
        {
            this.Delete<TopicAnswerVersionModel>(x => { return x.UserId == userid && x.TextbookId == tbid; });
        }

        public void InsertTopicAnswerVersion(TopicAnswerVersionModel data)
        {
            this.Update(data, x => { return x.UserId == data.UserId && x.TextbookId == data.TextbookId; });
        }

        public TopicAnswerVersionModel GetTopicAnswerVersion(string userid, string tbid)
        {
            return this.GetModel<TopicAnswerVersionModel>((x1, o) => { return 0; }, x => { return x.UserId == userid && x.TextbookId == tbid; });
        }

    }
}
