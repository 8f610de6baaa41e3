/*
 * Masks sensitive text such as phone numbers or email addresses by keeping some leading and
 * trailing characters and replacing the rest with asterisks. It also exposes an email regex
 * pattern string, which the masking method does not use.
 */
using System.Text;

namespace Student
{
    public class HideTextHelper
    {
        #region 正则

        /// <summary>  
        /// 邮箱验证  
        /// </summary>  
        public static string EmailPatten = @"([a-zA-Z0-9_\.\-])+\@(([a-zA-Z0-9\-])+\.)+([a-zA-Z0-9]{2,5})+";
        #endregion

        #region 隐藏个人身份信息  
        /// <summary>  
        /// 隐藏个人身份信息  
        /// </summary>  
        /// <param name="info">要隐藏的字符串(手机，邮箱)</param>  
        /// <param name="left">左起保留位(0除外，默认为0)</param>  
        /// <param name="right">右起保留位(0除外，默认为0)</param>  
        /// <param name="basedOnLeft">  
        /// 两个数字超过本身长度时，是否以left为基数。  
        /// True：左起取left个字符，星号只显示4个;否则显示原串;  
        /// False：右起取right个字符，星号只显示4个;否则显示原串;  
        /// </param>  
        /// <returns></returns>  
        public static string HideSensitiveInfo(string info, int left, int right, bool basedOnLeft = true)
        {
            if (string.IsNullOrEmpty(info))
            {
                return "";
            }

            StringBuilder sb = new StringBuilder();
            // This is how many characters lie between the kept ends; e.g. "13812345678" with left
            // 3 and right 4 gives 4, producing "138****5678".
            int starCount = info.Length - left - right;
            if (starCount > 0)  //如果星号个数没有超长就按实际情况处理   
            {
                string leftStr = info.Substring(0, left);
                string rightStr = info.Substring(info.Length - right);
                sb.Append(leftStr);
                for (int i = 0; i < starCount; i++)
                {
                    sb.Append("*");
                }

                sb.Append(rightStr);
            }
            else    //否则按全局统一的4个*处理  
            {
                // When the kept ends cover the whole string, exactly four asterisks are used
                // instead; e.g. "abc" with left 3 and right 4 gives -4 and lands here.
                if (basedOnLeft)    //如果是以left为基数处理  
                {
                    if (info.Length > left && left > 0)   //当info大于左起保留位，且大于0时，直接取info的left位，后面加个4个*  
                    {
                        sb.Append(info.Substring(0, left) + "****");
                    }
                    else
                    {
                        // Also reached when left is 0 or at least the length, so "abc" with left 3
                        // becomes "a****"; the earlier empty check keeps Substring(0, 1) valid.
                        sb.Append(info.Substring(0, 1) + "****");   //否则以星号结尾  
                    }
                }
                else //以right为基数处理  
                {
                    if (info.Length > right && right > 0)   //当info大于右起保留位，且大于0时，直接取info的从右起right位，前面加个4个*  
                    {
                        sb.Append("****" + info.Substring(info.Length - right));
                    }
                    else
                    {
                        // Mirrors the left case and keeps only the last character, so "abc" with
                        // right 4 becomes "****c".
                        sb.Append("****" + info.Substring(info.Length - 1)); //否则以星号开始  
                    }
                }
            }

            return sb.ToString();
        }
        #endregion
    }
}
