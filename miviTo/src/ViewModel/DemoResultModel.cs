/*
 * Defines the shapes of JSON payloads read and written with Newtonsoft.Json, plus an event-args
 * wrapper that passes a deserialized login result to handlers. DemoResultModel nests
 * DemoLoginModel, and GetCodeResultV2020 nests Datamap; both inner models carry a UserModel.
 * RootChannel holds a list of ChannelModel entries. Each ChannelModel setter raises a
 * property-change notification through its BaseModel base.
 */
using SELMELIO.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace miviTo.ViewModel
{
    public class LoginResultModelEvent : EventArgs
    {
        public DemoResultModel ResultModel { get; set; }
        /// <summary>
        /// Stores the given result reference as is; a null result is accepted and simply passed on.
        /// </summary>
        public LoginResultModelEvent(DemoResultModel result)
        {
            ResultModel = result;
        }
    }


    /// <summary>
    /// JsonProperty maps the short wire keys, such as "msg" and "result", onto the longer C# names.
    /// </summary>
    public class DemoResultModel
    {
        [JsonProperty("msg")]
        public string Message { get; set; }

        [JsonProperty("state")]
        public string State { get; set; }

        [JsonProperty("result")]
        public DemoLoginModel LoginData { get; set; }
    }

    public class DemoLoginModel
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("ticket")]
        public string Ticket { get; set; }

        [JsonProperty("userid")]
        public string UserId { get; set; }

        [JsonProperty("isCompolete")]
        public int IsCompolete { get; set; }

        [JsonProperty("user_bean")]
        public UserModel User { get; set; }

        /// <summary>
        /// JsonIgnore keeps Password and AutoLogin out of JSON in both directions, so only code can
        /// set them.
        /// </summary>
        [JsonIgnore]
        public string Password { get; set; }

        [JsonIgnore]
        public bool AutoLogin { get; set; }
    }

    /// <summary>
    /// With no JsonProperty attributes, Newtonsoft matches JSON keys to these property names as
    /// written.
    /// </summary>
    public class GetCodeResultV2020
    {
        public Datamap dataMap { get; set; }
        public string msg { get; set; }
        public string statusCode { get; set; }
        [JsonIgnore]
        public DemoResultModel Result { get; set; }
    }

    public class Datamap
    {
        public string authorize_code { get; set; }
        public string client_id { get; set; }
        public int expires_in { get; set; }
        public int expires_time { get; set; }
        public string last_request_time { get; set; }
        public string s_create_time { get; set; }
        public string user_id { get; set; }
        public UserModel user_bean { get; set; }
    }


    public class RootChannel
    {
        [JsonProperty("data")]
        public List<ChannelModel> ChannelList { get; set; }
    }

    public class ChannelModel : BaseModel
    {
        /// <summary>
        /// Backing fields start non-null, so getters return empty or "0" until JSON supplies a
        /// value.
        /// </summary>
        private string clientId = string.Empty;
        [JsonProperty("code")]
        public string ClientId { get { return clientId; } set { clientId = value; OnPropertyChanged(() => ClientId); } }

        private string edit = "0";
        [JsonProperty("edit_user")]
        public string IsEdit { get { return edit; } set { edit = value; OnPropertyChanged(() => IsEdit); } }

        private string channelName = string.Empty;
        [JsonProperty("value")]
        public string ChannelName { get { return channelName; } set { channelName = value; OnPropertyChanged(() => ChannelName); } }

        private string isShowVisitor = "0";

        [JsonProperty("show_visitor")]
        public string IsShowVisitor { get { return isShowVisitor; } set { isShowVisitor = value; OnPropertyChanged(() => IsShowVisitor); } }

        /// <summary>
        /// Selected has no JsonProperty and is not ignored, so it is serialized under the key
        /// "Selected".
        /// </summary>
        private bool mSelected = false;
        /// <summary>
        /// Every setter raises the notification, even when the new value equals the old one.
        /// </summary>
        public bool Selected { get { return mSelected; } set { mSelected = value; OnPropertyChanged(() => Selected); } }

        private string authoriseType = string.Empty;
        [JsonProperty("type")]
        public string AuthoriseType { get { return authoriseType; } set { authoriseType = value; OnPropertyChanged(() => AuthoriseType); } }
    }
}
