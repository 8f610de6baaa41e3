/*
 * Holds one resource category for a selectable list. Setting the category id also sets a display
 * name from a fixed table of ids, and a flag records whether the category is selected. Each setter
 * stores its value and then calls OnPropertyChanged for that property.
 */
using SELMELIO.Models;

namespace SELMELIO.ZalreMex.ViewModel
{
    public class SchoolResTypeViewModel : BaseModel
    {

        /// <summary>
        /// 个人中心资源分类ID
        /// </summary>
        private string mSchoolResTypeId;
        /// <summary>
        /// Only the exact strings "0", "1", "23", "27", "28" and "29" get their own names. Any
        /// other id, including null or "01", falls to the last branch, and "0" maps to an empty
        /// name.
        /// </summary>
        public string SchoolResTypeId
        {
            get
            {
                return this.mSchoolResTypeId;
            }

            set
            {
                this.mSchoolResTypeId = value;
                // The name is set before the id's own OnPropertyChanged, so the name's
                // notification fires first. For example, setting "28" raises a change for
                // SchoolResTypeName and then one for SchoolResTypeId.
                if (value == "0")
                {
                    this.SchoolResTypeName = "";
                }
                else if (value == "1")
                {
                    this.SchoolResTypeName = "别样课堂";
                }
                else if (value == "23")
                {
                    this.SchoolResTypeName = "微拓展";
                }
                else if (value == "27")
                {
                    this.SchoolResTypeName = "名家讲坛";
                }
                else if (value == "28")
                {
                    this.SchoolResTypeName = "图书馆";
                }
                else if (value == "29")
                {
                    this.SchoolResTypeName = "在线咨询";
                }
                else
                {
                    this.SchoolResTypeName = "其他";
                }

                OnPropertyChanged(() => SchoolResTypeId);
            }
        }

        /// <summary>
        /// 个人中心资源分类名称
        /// </summary>
        private string mSchoolResTypeName;
        public string SchoolResTypeName
        {
            get
            {
                return this.mSchoolResTypeName;
            }
            set
            {
                this.mSchoolResTypeName = value;

                OnPropertyChanged(() => SchoolResTypeName);
            }
        }

        /// <summary>
        /// 个人中心资源分类是否被选中
        /// </summary>
        private bool mSchoolResTypeSelected;
        /// <summary>
        /// This flag is only stored and notified here, and setting the id neither clears nor sets
        /// it.
        /// </summary>
        public bool SchoolResTypeSelected
        {
            get
            {
                return this.mSchoolResTypeSelected;
            }
            set
            {
                this.mSchoolResTypeSelected = value;

                OnPropertyChanged(() => SchoolResTypeSelected);
            }
        }

    }
}
