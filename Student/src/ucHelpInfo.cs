using GalaSoft.MvvmLight;

namespace Student
{
    /// <summary>
    /// The feedback form: its type ("1" a program error, "2" a suggestion), text, contact and the
    /// hints the fields show.
    /// </summary>
    public class ucHelpInfo : ObservableObject
    {
        /// <summary>
        /// "1" (program error) is the default type, matching RIsChecked being true.
        /// </summary>
        private string feedbackType = "1";
        /// <summary>
        /// The text fields start empty, not null.
        /// </summary>
        private string feedbackContent = "";
        private string phoneNumber = "";
        private string emailAddress = "";
        private bool rIsChecked = true;
        /// <summary>
        /// The Tip strings are the hint texts the empty fields show.
        /// </summary>
        private string tipFeedbackContent = "请填写您的意见(并在左下角点击复制ID，通过粤教翔云数字教材公众号提交给客服，以协助排查)(选填)";
        private string tipPhoneNumber = "请填写您的电话(选填)";
        private string tipEmailAddress = "请填写您的邮箱(选填)";

        public string FeedbackType
        {
            get { return feedbackType; }
            set { Set(ref feedbackType, value); }
        }

        public string FeedbackContent
        {
            get { return feedbackContent; }
            set { Set(ref feedbackContent, value); }
        }

        public string PhoneNumber
        {
            get { return phoneNumber; }
            set { Set(ref phoneNumber, value); }
        }

        public string EmailAddress
        {
            get { return emailAddress; }
            set { Set(ref emailAddress, value); }
        }

        /// <summary>
        /// The first type ("1") is the one checked.
        /// </summary>
        public bool RIsChecked
        {
            get { return rIsChecked; }
            set { Set(ref rIsChecked, value); }
        }

        public string TipFeedbackContent
        {
            get { return tipFeedbackContent; }
            set { Set(ref tipFeedbackContent, value); }
        }

        public string TipPhoneNumber
        {
            get { return tipPhoneNumber; }
            set { Set(ref tipPhoneNumber, value); }
        }

        public string TipEmailAddress
        {
            get { return tipEmailAddress; }
            set { Set(ref tipEmailAddress, value); }
        }
    }
}
