/*
 * Holds one resource record read from JSON, where Newtonsoft maps each short key to a property
 * through its JsonProperty attribute. Most keys hold a nested BReciteResModel, and the rest are a
 * flag string, a play count, a name and a modify time. Only ResName and UpdateTime raise a change
 * notification when set, so a binding sees later changes to just those two.
 */
using System;
using SELMELIO.Models;
using SELMELIO.ZalreMex.Model.BRecite;
using Newtonsoft.Json;

namespace SELMELIO.ZalreMex.ViewModel.BRecite
{
    public class BResViewModel : BaseModel
    {
        [JsonProperty("ac")]
        public BReciteResModel Ac
        {
            get;
            set;
        }
        [JsonProperty("ai")]
        public BReciteResModel Ai
        {
            get;
            set;
        }
        [JsonProperty("at")]
        public BReciteResModel At
        {
            get;
            set;
        }
        [JsonProperty("flag")]
        public string Flag
        {
            get;
            set;
        }
        [JsonProperty("img")]
        public BReciteResModel Img
        {
            get;
            set;
        }
        [JsonProperty("kc")]
        public BReciteResModel Kc
        {
            get;
            set;
        }
        [JsonProperty("ki")]
        public BReciteResModel Ki
        {
            get;
            set;
        }
        [JsonProperty("kt")]
        public BReciteResModel Kt
        {
            get;
            set;
        }
        /// <summary>
        /// The JSON key "playnum" fills PlayTimes. As an auto-property, it raises no change
        /// notification.
        /// </summary>
        [JsonProperty("playnum")]
        public int PlayTimes
        {
            get;
            set;
        }
        /// <summary>
        /// Starts as an empty string, so the getter never returns null, even before any value is
        /// set.
        /// </summary>
        private string mResName = "";
        [JsonProperty("resource_name")]
        public string ResName
        {
            get { return mResName; }
            set
            {
                // A null name from the JSON is treated as an empty name before trimming.
                value = (value ?? "").Trim();
                // Replace removes every occurrence of the literal, which has two trailing spaces,
                // and not only a leading one. Trimming runs first and is not repeated. For
                // example, " Unit 0 Starter  Poem " trims to "Unit 0 Starter  Poem" and then
                // becomes "Poem".
                value = value.Replace("Unit 0 Starter  ", "");
                mResName = value;
                this.OnPropertyChanged(() => ResName);
            }
        }
        private DateTime mUpdateTime;
        [JsonProperty("s_modify_time")]
        public DateTime UpdateTime
        {
            get { return mUpdateTime; }
            set
            {
                // There is no equality check, so every assignment raises UpdateTime, even when the
                // value is the same.
                mUpdateTime = value;
                this.OnPropertyChanged(() => UpdateTime);
            }
        }
        [JsonProperty("sd")]
        public BReciteResModel Sd
        {
            get;
            set;
        }
        [JsonProperty("sdirc")]
        public BReciteResModel SdIrc
        {
            get;
            set;
        }
        [JsonProperty("ys")]
        public BReciteResModel Ys
        {
            get;
            set;
        }
        [JsonProperty("ysirc")]
        public BReciteResModel YsIrc
        {
            get;
            set;
        }
    }
}
