/**************************************************************************
 *
 * 描　　述：学段信息视图模型
 *
 **************************************************************************/
using SELMELIO.Models;

namespace SELMELIO.ZalreMex.ViewModel
{
    /// <summary>
    /// Pairs a stage code with its value; each setter raises a change notification so bound views
    /// refresh.
    /// </summary>
    public class GradeViewModel : BaseModel
    {
        private string mId;       
        private string mValue;      
        /// <summary>
        /// 获取或设置学段编码
        /// </summary>
        public string Id
        {
            get { return this.mId; }
            set
            {
                // The notification fires on every set, even when the value is unchanged.
                this.mId = value;
                OnPropertyChanged(() => Id);
            }
        }

        /// <summary>
        /// 获取或设置学段取值
        /// </summary>
        public string Value
        {
            get { return this.mValue; }
            set
            {
                this.mValue = value;
                OnPropertyChanged(() => Value);
            }
        }
    }
}
