/*
 * Maps one organization record from snake_case JSON keys onto plain properties, including a nested
 * DeviceModel object. Nothing here validates values or raises change notifications, so any string
 * or Device may be null when its key is absent.
 */
using SELMELIO.Models;
using Newtonsoft.Json;

namespace SELMELIO.ZalreMex.Model
{
    public class OrgModel
    {
        private string mContactIphone;

        private string mContacts;

        private string mContractCode;

        private DeviceModel mDevice;

        private string mId;

        private string mName;

        private string mParentId;

        private string mPublisher;

        private string mRegName;

        private string mRemarks;

        private int mSort;

        /// <summary>
        /// The property keeps the JSON spelling contact_iphone, so a rename must leave the
        /// attribute matching that key.
        /// </summary>
        [JsonProperty("contact_iphone")]
        public string ContactIphone
        {
            get { return mContactIphone; }
            set { mContactIphone = value; }
        }

        [JsonProperty("contacts")]
        public string Contacts
        {
            get { return mContacts; }
            set { mContacts = value; }
        }

        [JsonProperty("contract_code")]
        public string ContractCode
        {
            get { return mContractCode; }
            set { mContractCode = value; }
        }

        /// <summary>
        /// Device is deserialized as a nested object, and a null or missing device key leaves it
        /// null.
        /// </summary>
        [JsonProperty("device")]
        public DeviceModel Device
        {
            get { return mDevice; }
            set { mDevice = value; }
        }

        /// <summary>
        /// Id is a string rather than a number, so identifiers keep any leading zeros or non-digit
        /// characters sent in the JSON.
        /// </summary>
        [JsonProperty("id")]
        public string Id
        {
            get { return mId; }
            set { mId = value; }
        }

        [JsonProperty("name")]
        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        [JsonProperty("parent_id")]
        public string ParentId
        {
            get { return mParentId; }
            set { mParentId = value; }
        }

        [JsonProperty("publisher")]
        public string Publisher
        {
            get { return mPublisher; }
            set { mPublisher = value; }
        }

        [JsonProperty("reg_name")]
        public string RegName
        {
            get { return mRegName; }
            set { mRegName = value; }
        }

        [JsonProperty("remarks")]
        public string Remarks
        {
            get { return mRemarks; }
            set { mRemarks = value; }
        }

        /// <summary>
        /// A missing sort key leaves 0, which cannot be told apart from an explicit 0.
        /// </summary>
        [JsonProperty("sort")]
        public int Sort
        {
            get { return mSort; }
            set { mSort = value; }
        }
    }
}
