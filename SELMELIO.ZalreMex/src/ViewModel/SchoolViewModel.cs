/*
 * Holds a school's details as read from JSON. The JsonProperty attributes map keys such as
 * "image_path", "introduce", "org_id" and "org_name" onto properties, and the introduction text is
 * tidied as it is set. Image, AcrossImage and AcrossImage2 only store their values, while
 * Introduction, Orgid, OrgName and the three image-source properties also call OnPropertyChanged
 * after storing. The image-source properties carry no JsonProperty attribute and are separate
 * fields from the JSON image paths.
 */
using System;


using SELMELIO.Models;
using Newtonsoft.Json;

namespace SELMELIO.ZalreMex.ViewModel
{
    /// <summary>
    /// 我的学校
    /// </summary>
    public class SchoolViewModel : BaseModel
    {

        /// <summary>
        /// 首页图片    
        /// </summary>
        private string mImage;
        /// <summary>
        /// Unlike Introduction or Orgid, this setter does not call OnPropertyChanged, so listeners
        /// are not told when the value changes.
        /// </summary>
        [JsonProperty("image_path")]
        public string Image
        {
            get
            {
                return mImage;
            }
            set
            {
                this.mImage = value;
            }
        }

        /// <summary>
        /// 跨页图片
        /// </summary>
        private String mAcrossImage;
        /// <summary>
        /// The key pairing is crossed: AcrossImage reads "across_image1" while AcrossImage2 reads
        /// "across_image". Keep this in mind when matching properties to keys.
        /// </summary>
        [JsonProperty("across_image1")]
        public String AcrossImage
        {
            get
            {
                return mAcrossImage;
            }
            set
            {
                this.mAcrossImage = value;
            }

        }

        /// <summary>
        /// 跨页图片
        /// </summary>
        private String mAcrossImage2;
        /// <summary>
        /// Like AcrossImage, this property only stores its value and raises no change notification.
        /// </summary>
        [JsonProperty("across_image")]
        public String AcrossImage2
        {
            get
            {
                return mAcrossImage2;
            }
            set
            {
                this.mAcrossImage2 = value;
            }

        }

        /// <summary>
        /// 学校介绍
        /// </summary>
        private String mintroduction;
        [JsonProperty("introduce")]
        public String Introduction
        {
            get
            {
                return this.mintroduction;
            }

            set
            {
                // A null value, such as a null "introduce" in the JSON, is stored without
                // trimming.
                if (value != null)
                {
                    value = value.TrimEnd();//去掉右侧空格
                    // Trimming runs before the replace, so a trailing &nbsp; survives as spaces. For
                    // example, "abc&nbsp;&nbsp;" becomes "abc  " with two trailing spaces.
                    value = value.Replace("&nbsp;", " ");//将hmlt &nbsp;替换空格
                }
                this.mintroduction = value;

                // The notification fires after the cleaned value is stored, so listeners read the
                // trimmed and replaced text rather than the raw input.
                OnPropertyChanged(() => Introduction);
            }
        }

        /// <summary>
        /// 机构编号
        /// </summary>
        private String morgid;
        [JsonProperty("org_id")]
        public String Orgid
        {
            get
            {
                return this.morgid;
            }

            // Orgid and OrgName are set independently. Changing one leaves the other as it was,
            // unlike the id and name pair in SchoolResTypeViewModel.
            set
            {
                this.morgid = value;

                OnPropertyChanged(() => Orgid);
            }
        }

        /// <summary>
        /// 机构名称
        /// </summary>
        private String morgName;
        [JsonProperty("org_name")]
        public String OrgName
        {
            get
            {
                return this.morgName;
            }

            set
            {
                this.morgName = value;

                OnPropertyChanged(() => OrgName);
            }
        }



        /// <summary>
        /// This is its own field, apart from Image, so assigning Image leaves NormalImageSource
        /// unchanged and each must be set separately.
        /// </summary>
        private string mNormalImageSource;
        /// <summary>
        /// 个人中心资源页普通模式下的图片来源
        /// </summary>
        public string NormalImageSource
        {
            get
            {
                return this.mNormalImageSource;
            }

            set
            {
                this.mNormalImageSource = value;

                OnPropertyChanged(() => NormalImageSource);
            }
        }

        /// <summary>
        /// The setter just stores the value and notifies. Assigning AcrossImage does not update
        /// this property.
        /// </summary>
        private string mAcrossImageSource;
        /// <summary>
        /// 个人中心资源页跨页面模式下的图片来源
        /// </summary>
        public string AcrossImageSource
        {
            get
            {
                return this.mAcrossImageSource;
            }

            set
            {
                this.mAcrossImageSource = value;

                OnPropertyChanged(() => AcrossImageSource);
            }
        }

        /// <summary>
        /// The setter just stores the value and notifies. It is not derived from AcrossImage2,
        /// which holds the "across_image" path.
        /// </summary>
        private string mAcrossImageSource2;
        /// <summary>
        /// 个人中心资源页跨页面模式下的图片来源
        /// </summary>
        public string AcrossImageSource2
        {
            get
            {
                return this.mAcrossImageSource2;
            }

            set
            {
                this.mAcrossImageSource2 = value;

                OnPropertyChanged(() => AcrossImageSource2);
            }
        }

    }

}
