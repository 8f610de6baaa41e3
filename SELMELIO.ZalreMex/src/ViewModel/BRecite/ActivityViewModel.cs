/*
 * Holds one activity entry for the recite views. Json.NET fills its id, titles, introduction and
 * image paths from snake_case keys. Separate image source properties hold values for the UI to
 * bind to. Only MainTitle and the three image source setters raise change notification through
 * BaseModel, so a bound view refreshes when those change; the other setters just store the value.
 * PageCount is kept out of JSON and must be set by code.
 */
namespace SELMELIO.ZalreMex.ViewModel.BRecite
{
    using SELMELIO.Models;
    using Newtonsoft.Json;
    using System.Runtime.CompilerServices;

    public class ActivityViewModel : BaseModel
    {
        /// <summary>
        /// Backing fields. In the code shown, each is read and written only by its matching
        /// property, with no validation, so any of them may be null until JSON or code sets it.
        /// </summary>
        private string mMainTitle;
        private string mNormalImagePath;
        private string mAcrossImagePath2;
        private string mAcrossImagePath;
        private string mNormalImageSource;
        private string mAcrossImageSource;
        private string mAcrossImageSource2;
        private string mId;
        private string mChildTitle;
        private string mIntroduction;
        private int mPageCount;

        /// <summary>
        /// Mapped from the across_image key. The setter does not notify, so a view bound to this
        /// property won't see later changes.
        /// </summary>
        [JsonProperty("across_image")]
        public string AcrossImagePath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.mAcrossImagePath;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.mAcrossImagePath = value;
            }
        }

        /// <summary>
        /// Note the key suffix: across_image1 feeds AcrossImagePath2, not AcrossImagePath.
        /// </summary>
        [JsonProperty("across_image1")]
        public string AcrossImagePath2
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.mAcrossImagePath2;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.mAcrossImagePath2 = value;
            }
        }

        /// <summary>
        /// Has no JsonProperty attribute, so with Json.NET's default settings it is written and
        /// read under its own property name. Its setter notifies, so a bound view updates when code
        /// assigns it after loading.
        /// </summary>
        public string AcrossImageSource
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.mAcrossImageSource;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.mAcrossImageSource = value;
                base.OnPropertyChanged(() => this.AcrossImageSource);
            }
        }

        public string AcrossImageSource2
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.mAcrossImageSource2;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.mAcrossImageSource2 = value;
                base.OnPropertyChanged(() => this.AcrossImageSource2);
            }
        }

        /// <summary>
        /// Read from the child_title key. Like Id and Introduction, it does not notify, so its
        /// value should be in place before a view binds to it.
        /// </summary>
        [JsonProperty("child_title")]
        public string ChildTitle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.mChildTitle;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.mChildTitle = value;
            }
        }

        [JsonProperty("id")]
        public string Id
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.mId;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.mId = value;
            }
        }

        [JsonProperty("introduce")]
        public string Introduction
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.mIntroduction;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.mIntroduction = value;
            }
        }

        /// <summary>
        /// Filled from the parent_title key. Unlike the other JSON-mapped properties, its setter
        /// raises a change notification.
        /// </summary>
        [JsonProperty("parent_title")]
        public string MainTitle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.mMainTitle;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.mMainTitle = value;
                base.OnPropertyChanged(() => this.MainTitle);
            }
        }

        /// <summary>
        /// JsonIgnore keeps this count out of both serialization and deserialization, so it stays 0
        /// after loading until code assigns it.
        /// </summary>
        [JsonIgnore]
        public int PageCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.mPageCount;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.mPageCount = value;
            }
        }

        /// <summary>
        /// Read from the image_path key. NormalImageSource is the notifying counterpart.
        /// </summary>
        [JsonProperty("image_path")]
        public string NormalImagePath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.mNormalImagePath;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.mNormalImagePath = value;
            }
        }

        public string NormalImageSource
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.mNormalImageSource;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.mNormalImageSource = value;
                base.OnPropertyChanged(() => this.NormalImageSource);
            }
        }
    }
}
