/*
 * Defines shapes for personal-center data: JSON response bodies read with Newtonsoft.Json, plus
 * bindable menu entries whose setters call BaseModel's OnPropertyChanged, gathered in an
 * observable list.
 */
using System;
using System.Collections.ObjectModel;
using SELMELIO.Models;

using Newtonsoft.Json;

namespace miviTo.ViewModel
{
    public class PersonalObject
    {
        /// <summary>
        /// Typed as object, so callers must convert whatever the deserializer produces here
        /// themselves.
        /// </summary>
        public object data { get; set; }
        public object dataList { get; set; }
        public object dataMap{ get; set; }
        public string msg { get; set; }
        public string statusCode { get; set; }


    }

    public class PersonalMenu : BaseModel
    {
        #region ------------- 个人中心菜单 ------------------


        private string icon = String.Empty;
        public string Icon
        {
            get { return icon; }
            // There is no equality check, so every assignment raises the change notification, even
            // with the same value.
            set
            {
                icon = value;
                OnPropertyChanged(() => Icon);
            }
        }

        private string content = String.Empty;
        public string Content
        {
            get { return content; }
            set
            {
                content = value;
                OnPropertyChanged(() => Content);
            }
        }

        /// <summary>
        /// Starts true, so a new entry is editable until it is set otherwise.
        /// </summary>
        private bool mIsEditable = true;
        public bool IsEditable
        {
            get { return mIsEditable; }
            set
            {
                mIsEditable = value;
                OnPropertyChanged(() => IsEditable);
            }
        }

        #endregion
    }

    /// <summary>
    /// Bound lists are notified when entries are added or removed.
    /// </summary>
    public class PersonalMenuModelList : ObservableCollection<PersonalMenu> { }    


    #region --------------  结果为获取验证码  -----------------


    public class VerifyCodeRoot
    {
        /// <summary>
        /// Maps the "dataMap" key to a typed DatamapVerify object.
        /// </summary>
        [JsonProperty("dataMap")]
        public  DatamapVerify dataMap { get; set; }
        public  string msg { get; set; }
        public  string statusCode { get; set; }
    }

    public class DatamapVerify
    {
        public string v { get; set; }
        public string verifyCode { get; set; }
    }


    #endregion

}
