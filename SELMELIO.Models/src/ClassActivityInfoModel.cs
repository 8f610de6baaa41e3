using System;
using Newtonsoft.Json;

namespace SELMELIO.Models
{
    /// <summary>
    /// One class activity entry, read from and written to JSON. Every field is a string and may be
    /// null when the key is absent.
    /// </summary>
    public class ClassActivityInfoModel
    {
        #region Fields

        /// <summary>
        ///     The m url.
        /// </summary>
        private string mUrl;

        /// <summary>
        ///     The m name.
        /// </summary>
        private string mName;

        /// <summary>
        ///     The m icon url.
        /// </summary>
        private string mIconUrl;

        /// <summary>
        ///     The m image url.
        /// </summary>
        private string mImageUrl;

        /// <summary>
        ///     The m id.
        /// </summary>
        private string mId;

        /// <summary>
        ///     The m type.
        /// </summary>
        private string mType;

        /// <summary>
        ///     The m en name.
        /// </summary>
        private string mEnName;

        /// <summary>
        ///     The m group name.
        /// </summary>
        private string mGroupName;

        /// <summary>
        ///     The m data.
        /// </summary>
        private string mData;

        /// <summary>
        ///     UUID
        /// </summary>
        private string mUuid;
        #endregion

        #region Properties

        /// <summary>
        ///     Gets or sets url.
        /// </summary>
        [JsonProperty("url")]
        public string Url
        {
            get
            {
                return this.mUrl;
            }

            set
            {
                this.mUrl = value;
            }
        }

        /// <summary>
        ///     Gets or sets name.
        /// </summary>
        [JsonProperty("name")]
        public string Name
        {
            get
            {
                return this.mName;
            }

            set
            {
                this.mName = value;
            }
        }

        /// <summary>
        ///     Gets or sets icon url.
        /// </summary>
        [JsonProperty("iconUrl")]
        public string IconUrl
        {
            get
            {
                return this.mIconUrl;
            }

            set
            {
                this.mIconUrl = value;
            }
        }

        /// <summary>
        ///     Gets or sets image url.
        /// </summary>
        [JsonIgnore]
        public string ImageUrl
        {
            get
            {
                return this.mImageUrl;
            }

            set
            {
                this.mImageUrl = value;
            }
        }

        /// <summary>
        ///     Gets or sets id.
        /// </summary>
        [JsonProperty("id")]
        public string Id
        {
            get
            {
                return this.mId;
            }

            set
            {
                this.mId = value;
            }
        }

        /// <summary>
        ///     Gets or sets type.
        /// </summary>
        [JsonProperty("type")]
        public string Type
        {
            get
            {
                return this.mType;
            }

            set
            {
                this.mType = value;
            }
        }

        /// <summary>
        ///     Gets or sets en name.
        /// </summary>
        [JsonProperty("enName")]
        public string EnName
        {
            get
            {
                return this.mEnName;
            }

            set
            {
                this.mEnName = value;
            }
        }

        /// <summary>
        ///     Gets or sets group name.
        /// </summary>
        [JsonProperty("groupName")]
        public string GroupName
        {
            get
            {
                return this.mGroupName;
            }

            set
            {
                this.mGroupName = value;
            }
        }

        /// <summary>
        ///     Gets or sets data.
        /// </summary>
        [JsonProperty("data")]
        public string Data
        {
            get
            {
                return this.mData;
            }

            set
            {
                this.mData = value;
            }
        }

        /// <summary>
        ///     Gets or sets UUID.
        /// </summary>
        [JsonProperty("UUID")]
        public string UUID
        {
            get
            {
                return this.mUuid;
            }

            set
            {
                this.mUuid = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Clone一个对象方法
        /// </summary>
        public ClassActivityInfoModel Clone()
        {
            // The copy starts from a new object, so changing the copy's fields leaves this entry
            // unchanged. Strings are immutable, so sharing their references is harmless.
            ClassActivityInfoModel newItem = new ClassActivityInfoModel();
            // All mapped fields and ImageUrl are copied. UUID is not, so the copy's UUID is null
            // until it is set.
            newItem.Name = this.Name;
            newItem.Id = this.Id;
            newItem.EnName = this.EnName;
            newItem.ImageUrl = this.ImageUrl;
            newItem.IconUrl = this.IconUrl;
            newItem.Data = this.Data;
            newItem.GroupName = this.GroupName;
            newItem.Type = this.Type;
            newItem.Url = this.Url;

            return newItem;
        }

        #endregion

    }
}
