/*
 * Holds display state for a message: its text, a WPF Visibility and an image path string. Each is
 * a property that stores its field and raises OnPropertyChanged with its own name. SetMessage
 * takes a flag-and-text tuple and changes none of them.
 */
using System;
using System.Windows;

namespace SELMELIO.Models
{
    public class NoticeMessages : BaseModel
    {
        #region 成员变量

        String mCurrentMsg;

        /// <summary>
        /// Never assigned by the constructor, so a new instance starts at Visibility.Visible, the
        /// enum's zero value.
        /// </summary>
        Visibility mVisibleMessage;

        String mMaximizedNormalImage;

        #endregion

        #region 属性

        public String CurrentMsg
        {
            get { return mCurrentMsg; }
            set
            {
                mCurrentMsg = value;
                OnPropertyChanged("CurrentMsg");
            }
        }

        public Visibility VisibleMessage
        {
            get { return mVisibleMessage; }
            set
            {
                mVisibleMessage = value;
                OnPropertyChanged("VisibleMessage");
            }
        }

        public String MaximizedNormalImage
        {
            get { return mMaximizedNormalImage; }
            set
            {
                mMaximizedNormalImage = value;
                OnPropertyChanged("MaximizedNormalImage");
            }
        }


        #endregion

        #region 构造函数

        /// <summary>
        /// Leaves both string fields null until a caller or binding sets them.
        /// </summary>
        public NoticeMessages()
        {
        }

        #endregion

        #region 方法

        /// <summary>
        /// 设置最顶部消息框
        /// </summary>
        /// <param name="tupleInfo"></param>
        public void SetMessage(Tuple<Boolean, String> tupleInfo)
        {
        }

        #endregion
    }
}
