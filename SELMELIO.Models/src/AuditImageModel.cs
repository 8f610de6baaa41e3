/*
 * Holds display state for one image slot in an audit item: two Visibility values and an image
 * address. Its own summary marks it as property-only and not stored in the database.
 */
using SELMELIO.Utilities;
using System.Windows;

namespace SELMELIO.Models
{
    /// <summary>
    /// 用于属性，数据库不用
    /// </summary>
    public class AuditImageModel : BaseModel
    {
        private Visibility mAddImageVisibility;
        private Visibility mImageVisibility;

        public Visibility AddImageVisibility
        {
            get
            {
                return mAddImageVisibility;
            }
            set
            {
                this.SetProperty(ref mAddImageVisibility, value);
            }
        }

        public Visibility ImageVisibility
        {
            get
            {
                return mImageVisibility;
            }
            set
            {
                this.SetProperty(ref mImageVisibility, value);
            }
        }

        /// <summary>
        /// Typed as object so any bound value can be assigned; the setter stores value?.ToString(),
        /// so null stays null and anything else is kept as its string form, which the getter
        /// returns boxed as object.
        /// </summary>
        public object ImageFileFullUrl
        {
            get
            {
                return imageFileUrl;
            }
            set
            {
                SetProperty(ref imageFileUrl, value?.ToString());
            }
        }

        private string imageFileUrl;
    }
}
