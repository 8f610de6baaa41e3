/*
 * Validates objects by reflection: properties tagged with CheckAttribute declare which checks
 * apply, and CheckAttributeMethod<T> reads each tagged property's value to build one error string.
 * GetErrorMessage walks the public properties of the item's runtime type and joins what
 * GetSignalPropertity returns for each one. An empty result means every check passed. Each message
 * begins with Environment.NewLine, so a non-empty result starts with a line break. Within one
 * property, checks run in a fixed order: empty, ticked, max length, min length, pattern, initial
 * value.
 */
using Student.BusinessContext;
using System;
using System.Text.RegularExpressions;

namespace Student.Util
{
  /// <summary>
  /// Each Check* flag turns on one independent test in GetSignalPropertity. MaxLength, MinLength
  /// and RegexStr are read only when their flag is set. DisplayName goes into every message, and
  /// for a pattern failure it is the whole message.
  /// </summary>
  public  class CheckAttribute : Attribute
    {
        private string displayName = string.Empty;//显示的昵称

        private string regexStr = string.Empty;//正则表达式
        public const string MsgInitialPwd = "弱密码已更改，请联系校管理员或客服";//弱密码错误
        public const string MsgEorrPwd = "只能输入半角，且特殊字符只能(!,?,@,#,%,$)";
        public bool CheckInitialValue { get; set; }
        public string DisplayName
        {
            get { return displayName; }
            set { displayName = value; }
        }

        private bool checkEmpty;

        public bool CheckEmpty
        {
            get { return checkEmpty; }
            set { checkEmpty = value; }
        }

        private bool checkIsChecked;

        public bool CheckIsChecked
        {
            get { return checkIsChecked; }
            set { checkIsChecked = value; }
        }
        private bool checkMaxLength;

        public bool CheckMaxLength
        {
            get { return checkMaxLength; }
            set { checkMaxLength = value; }
        }
        private bool checkMinLength;

        public bool CheckMinLength
        {
            get { return checkMinLength; }
            set { checkMinLength = value; }
        }

        private bool checkRegex;

        public bool CheckRegex
        {
            get { return checkRegex; }
            set { checkRegex = value; }
        }
        private bool checkIsAccIsPhone;
        /// <summary>
        /// 账号不能与电话号码一样
        /// </summary>
        public bool CheckIsAccIsPhone
        {
            get { return checkIsAccIsPhone; }
            set { checkIsAccIsPhone = value; }
        }
        private int maxLength;

        public int MaxLength
        {
            get { return maxLength; }
            set { maxLength = value; }
        }
        private int minLength;

        public int MinLength
        {
            get { return minLength; }
            set { minLength = value; }
        }

        public string RegexStr
        {
            get { return regexStr; }
            set { regexStr = value; }
        }
    }

   
    /// <summary>
    /// 验证使用中心
    /// </summary>
    public class CheckAttributeMethod<T>
    {
        /// <summary>
        /// 获取验证错误信息
        /// </summary>
        public static string GetErrorMessage(T item)
        {
            // Uses item's runtime type rather than T, so properties added by a subclass are
            // validated too; a null item throws NullReferenceException here. Reflection does not
            // promise declaration order, so message order across properties can vary.
            System.Reflection.PropertyInfo[] propertyInfos = item.GetType().GetProperties();
            string strErrorMessage = string.Empty;
            foreach (System.Reflection.PropertyInfo propertyInfo in propertyInfos)
            {
                strErrorMessage += GetSignalPropertity(propertyInfo, item);
            }
            return strErrorMessage;
        }

        /// <summary>
        /// 验证的类型
        /// </summary>
        public static string GetSignalPropertity(System.Reflection.PropertyInfo propertyInfo, T entity)
        {
            string strErrorMessage = string.Empty;

            CheckAttribute check = System.Reflection.CustomAttributeExtensions.GetCustomAttribute(propertyInfo, typeof(CheckAttribute)) as CheckAttribute;
            if (check != null)
            {

                #region 非空检查
                // The value is read with as string, so null, an empty string and any non-string
                // value all count as empty.
                if (check.CheckEmpty && string.IsNullOrEmpty(propertyInfo.GetValue(entity) as string))
                {
                    strErrorMessage += Environment.NewLine + string.Format(" {0}不能为空", check.DisplayName);
                }
                #endregion

                #region 是否勾选检测
                if (check.CheckIsChecked)
                {
                    // A boxed bool converts through as bool?; null and false both produce the
                    // message, and so does any non-bool value.
                    bool? entityvalue = propertyInfo.GetValue(entity) as bool?;
                    if (entityvalue == null || entityvalue == false)
                    {
                        strErrorMessage += Environment.NewLine + string.Format("请勾选 {0} ", check.DisplayName);
                    }
                }
                #endregion


                #region 最长检查
                if (check.CheckMaxLength)
                {
                    string entityValue = propertyInfo.GetValue(entity) as string;
                    // A null value skips this test; with MaxLength 10, an 11-character value fails
                    // and a 10-character one passes.
                    if (entityValue != null && entityValue.Length > check.MaxLength)
                    {
                        strErrorMessage += Environment.NewLine + string.Format(" {0}不能超过最大长度{1}", check.DisplayName, check.MaxLength);
                    }
                }
                #endregion

                #region 最少检查
                if (check.CheckMinLength)
                {
                    string entityValue = propertyInfo.GetValue(entity) as string;
                    // Empty and null values are skipped so emptiness is reported only by
                    // CheckEmpty: with MinLength 6, "abc" fails, while "" yields no message here.
                    if (entityValue != null && entityValue.Length > 0 && entityValue.Length < check.MinLength)
                    {
                        strErrorMessage += Environment.NewLine + string.Format(" {0}不能小于长度{1}", check.DisplayName, check.MinLength);
                    }
                }
                #endregion

                #region 正则表达式检查
                if (check.CheckRegex)
                {

                    string entityValue = propertyInfo.GetValue(entity) as string;
                    // The pattern is compiled on every call, before the value is tested, so
                    // RegexStr must be a valid pattern whenever CheckRegex is set; otherwise Regex
                    // throws ArgumentException out of GetErrorMessage.
                    Regex reg = new Regex(check.RegexStr);
                    if (entityValue != null && entityValue.Length > 0 && !reg.IsMatch(entityValue))
                    {
                        // IsMatch passes on a match anywhere in the value unless the pattern is
                        // anchored.
                        strErrorMessage += Environment.NewLine + string.Format("{0}", check.DisplayName);
                    }
                }
                #endregion

                #region 账号检测
                if (check.CheckInitialValue)
                {
                    string entityvalue = propertyInfo.GetValue(entity) as string;
                    if (entityvalue != null && entityvalue.Equals("12345678"))
                    {
                        // The "&" separates this message only from earlier messages for the same
                        // property. With MinLength 10, "12345678" yields the min-length message,
                        // then "&", then a line break and MsgInitialPwd.
                        if (!string.IsNullOrEmpty(strErrorMessage))
                            strErrorMessage += "&";

                        strErrorMessage += Environment.NewLine + CheckAttribute.MsgInitialPwd;
                    }
                }

                #endregion


            }

            return strErrorMessage;
        }
    }

}
