using System;
using System.Windows;
using System.Windows.Controls;
using SELMELIO.LantevanUtility;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Paramter;

namespace lantevan.sdk.reader.View.TextbookAnswer
{
    /// <summary>
    /// 判断题作答: a tick, a cross or clear for one true/false answer area. The choice marks the
    /// area (SetAnnotImageCallBack) and is stored as the user's answer (SetAnswerDataCallBack)
    /// with the flag "T" or "F", then the pop-up closes.
    /// </summary>
    public partial class TrueOrFalseControl : UserControl
    {
        public SetAnnotImage SetAnnotImageCallBack { get; set; }

        public SetAnswerData SetAnswerDataCallBack { get; set; }

        public ClosePopup ClosePopupCallBack { get; set; }

        private TopicResourceModel mTopicRes;

        public TrueOrFalseControl()
        {
            InitializeComponent();
        }

        /// <summary>Takes the answer area to answer; false when there is none.</summary>
        public bool InitData(TopicResourceModel topicRes)
        {
            mTopicRes = topicRes;
            return topicRes != null;
        }

        private void btnTrue_Click(object sender, RoutedEventArgs e)
        {
            SaveAnswer(true);
        }

        private void btnFalse_Click(object sender, RoutedEventArgs e)
        {
            SaveAnswer(false);
        }

        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            SaveAnswer(null);
        }

        /// <summary>isRight null clears the answer.</summary>
        private void SaveAnswer(bool? isRight)
        {
            try
            {
                // With no answer area from InitData nothing is saved, but the finally block still
                // closes the pop-up.
                if (mTopicRes == null)
                {
                    return;
                }
                // A cleared answer is sent with an empty AnswerText and IsDelete set, not as a
                // third answer value.
                var answerData = new TopicAnswerModel
                {
                    UserId = CommonParamter.Instance.LoginUserId,
                    TopicId = mTopicRes.TopicId,
                    TopicGroupId = mTopicRes.TopicGroupId,
                    TopicType = mTopicRes.TopicType,
                    PageNum = mTopicRes.PageNum,
                    Tbid = mTopicRes.TextbookId,
                    AnnotArea = mTopicRes.AnnotArea,
                    AnnotPos = mTopicRes.AnnotPos,
                    AnnotName = mTopicRes.AnnotName,
                    AnswerKindType = mTopicRes.AnswerKindType,
                    AnswerText = isRight == null ? string.Empty : (isRight.Value ? "T" : "F"),
                    ModifyTime = UtilityHelper.GetDateTimeNow()
                };
                // Trim('/') keeps slashes from doubling when the org path or user id has its own.
                // E.g. OrgsPath "/a/b/" and user "u1" give "/my_cloud/a/b/u1/sys/annot/" followed
                // by the book id.
                string cloudPath = string.Format("/my_cloud/{0}/{1}/{2}/{3}", CommonParamter.Instance.OrgsPath.Trim('/'),
                    CommonParamter.Instance.LoginUserId.Trim('/'), "sys/annot", mTopicRes.TextbookId);
                var result = new AnswerDataTempResult
                {
                    TopicAnswerData = answerData,
                    CloudPath = cloudPath,
                    IsDelete = isRight == null
                };
                // Clearing passes no image path and a null isRight to the mark callback.
                string imagePath = isRight == null ? null : LantevanPathHelper.GetJudgeTopicAnswerFile(isRight.Value ? "对号" : "错号");
                // The area is marked before the answer is stored. An exception from either
                // callback is logged, not rethrown.
                SetAnnotImageCallBack?.Invoke(mTopicRes, imagePath, isRight);
                SetAnswerDataCallBack?.Invoke(mTopicRes.TopicId, result);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(string.Format("页码作答的判断题数据保存失败：[{0}]。", ex));
            }
            finally
            {
                // The pop-up always closes, after a failure too.
                ClosePopupCallBack?.Invoke();
            }
        }
    }
}
