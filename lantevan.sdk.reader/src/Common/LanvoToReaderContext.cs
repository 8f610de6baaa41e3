 /*
  * Holds reader-wide UI text and agreement links in one shared instance that bindings can observe.
  * The text and share-flag setters raise property-change notifications so bound views refresh,
  * while the two URL properties are plain values.
  */
 using SELMELIO.Models;
 using System;
 using System.Windows;

namespace lantevan.sdk.reader.Common
{
    public class LanvoToReaderContext : BaseModel
    {
        public static LanvoToReaderContext Instance
        {
            get
            {
                return singleton.Value;
            }
        }
        /// <summary>
        /// Lazy&lt;T&gt; built with its parameterless constructor creates the instance on the first
        /// read of Instance through the public parameterless constructor, and by default is
        /// thread-safe, so concurrent first reads get the same object.
        /// </summary>
        private static Lazy<LanvoToReaderContext> singleton = new Lazy<LanvoToReaderContext>();

        private string mUploadResInfoText = "晨光智慧教学平台资源上传规定";
        public string UploadResInfoText
        {
            get
            {
                return mUploadResInfoText;
            }
            set
            {
                this.mUploadResInfoText = value;
                this.OnPropertyChanged("UploadResInfoText");
            }
        }

        private bool mShowShare = true;
        public bool ShowShare
        {
            get { return mShowShare; }
            set
            {
                mShowShare = value;
                OnPropertyChanged(() => ShowShare);
            }
        }

        private string mUserAgreementText = "";
        public string UserAgreementText
        {
            get
            {
                return mUserAgreementText;
            }
            set
            {
                mUserAgreementText = value;
                OnPropertyChanged(() => UserAgreementText);
            }
        }

        public string UserAgreementUrl { get; set; }

        public string PrivacyAgreementUrl { get; set; }
    }
}
