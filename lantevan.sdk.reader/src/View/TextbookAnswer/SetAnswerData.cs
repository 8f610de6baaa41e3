/*
 * A void delegate that pairs a topic id string with an AnswerDataTempResult.
 */
using lantevan.sdk.reader.View.UserControls;
using lantevan.sdk.reader.ViewModel;

namespace lantevan.sdk.reader.View.TextbookAnswer
{
    public delegate void SetAnswerData(string topicid,AnswerDataTempResult topicAnswerResult);
}
