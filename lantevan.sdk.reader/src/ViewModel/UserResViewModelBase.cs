namespace lantevan.sdk.reader.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using SELMELIO.CalveNix;
    using SELMELIO.Models;
    using SELMELIO.SelvaRa.Common;
    using SELMELIO.SelvaRa.Model;
    using SELMELIO.Utilities;
    using SELMELIO.ZalreMex.Common;

    /// <summary>
    /// What the new-resource and edit-resource windows share: the resource, its type and format,
    /// up to five keywords (shown in slots Keyword1..5, the input box hidden when all are used),
    /// who may see it, and reporting it to the cloud.
    /// </summary>
    public class UserResViewModelBase : BaseModel
    {
        /// <summary>
        /// At most this many keywords.
        /// </summary>
        private const int MaxKeywords = 5;

        protected readonly UserResourceDataAccess userResDA = new UserResourceDataAccess();
        protected readonly JsonHelper mJsonOper = new JsonHelper();
        private readonly List<string> mKeywords = new List<string>();
        private UserResourceModel mUserResModel = new UserResourceModel();
        private string mKeyword;
        private bool mNotShareRes = true;
        private bool mShareAllRes;
        private bool mShareSameSchoolRes;
        private bool mShareGroupRes;
        private MetaModel mSelectZylx;
        private MetaModel mSelectZyFormat;

        /// <summary>
        /// The save worker's arguments: a failure message goes back in Result.
        /// </summary>
        public DoWorkEventArgs DoWorkAgrs { get; set; }

        public NotifyReset NotifyResetCallBack { get; set; }

        public UserResourceModel UserResModel
        {
            get { return mUserResModel; }
            set
            {
                mUserResModel = value;
                OnPropertyChanged(() => UserResModel);
            }
        }

        #region 资源类型、格式
        public MetaList ZylxLst { get; private set; } = new MetaList();

        public MetaModel SelectZylx
        {
            get { return mSelectZylx; }
            set
            {
                mSelectZylx = value;
                OnPropertyChanged(() => SelectZylx);
            }
        }

        public MetaList ZyFormatLst { get; private set; } = new MetaList();

        public MetaModel SelectZyFormat
        {
            get { return mSelectZyFormat; }
            set
            {
                mSelectZyFormat = value;
                OnPropertyChanged(() => SelectZyFormat);
            }
        }

        /// <summary>
        /// Loads the resource types (constant 1020) and formats (constant 1014), starting on the
        /// resource's own.
        /// </summary>
        public virtual void Init()
        {
            ZylxLst = CommonHandle.GetConstDataReal(1020, string.Empty);
            ZyFormatLst = CommonHandle.GetConstDataReal(1014, string.Empty);
            OnPropertyChanged(() => ZylxLst);
            OnPropertyChanged(() => ZyFormatLst);
            SelectZylx = ZylxLst.FirstOrDefault(m => m.Id == mUserResModel?.ExZynrlID);
            SelectZyFormat = ZyFormatLst.FirstOrDefault(m => m.Id == mUserResModel?.Dzwjlx);
        }
        #endregion

        #region 关键词
        /// <summary>
        /// The keyword being typed.
        /// </summary>
        public string Keyword
        {
            get { return mKeyword; }
            set
            {
                mKeyword = value;
                OnPropertyChanged(() => Keyword);
            }
        }

        public string Keyword1 { get { return KeywordAt(0); } }

        public string Keyword2 { get { return KeywordAt(1); } }

        public string Keyword3 { get { return KeywordAt(2); } }

        public string Keyword4 { get { return KeywordAt(3); } }

        public string Keyword5 { get { return KeywordAt(4); } }

        public Visibility Keyword1Visibility { get { return SlotVisibility(0); } }

        public Visibility Keyword2Visibility { get { return SlotVisibility(1); } }

        public Visibility Keyword3Visibility { get { return SlotVisibility(2); } }

        public Visibility Keyword4Visibility { get { return SlotVisibility(3); } }

        public Visibility Keyword5Visibility { get { return SlotVisibility(4); } }

        /// <summary>
        /// The input box, while there is room for another keyword.
        /// </summary>
        public Visibility KeywordVisibility
        {
            get { return mKeywords.Count < MaxKeywords ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>
        /// Adds the typed keyword (when there is room) and clears the input.
        /// </summary>
        public void SetKeyword()
        {
            if (!string.IsNullOrWhiteSpace(mKeyword) && mKeywords.Count < MaxKeywords)
            {
                mKeywords.Add(mKeyword.Trim());
            }
            Keyword = string.Empty;
            KeywordsChanged();
        }

        /// <summary>
        /// Removes the keyword of the slot whose clear button is named strName (ending in the
        /// slot's number 1..5); the later ones move up.
        /// </summary>
        protected void ClearKeyword(string strName)
        {
            int slot;
            if (string.IsNullOrEmpty(strName) || !int.TryParse(strName.Substring(strName.Length - 1), out slot) || slot < 1 || slot > mKeywords.Count)
            {
                return;
            }
            mKeywords.RemoveAt(slot - 1);
            KeywordsChanged();
        }

        /// <summary>
        /// Shows the keywords of a comma-separated list (the first five).
        /// </summary>
        protected void SetKeywords(string strKeywords)
        {
            mKeywords.Clear();
            mKeywords.AddRange((strKeywords ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Take(MaxKeywords));
            KeywordsChanged();
        }

        public string GetKeyworlds()
        {
            return string.Join(",", mKeywords);
        }

        /// <summary>
        /// Whether the keywords differ from those of the resource's chapter.
        /// </summary>
        public bool CheckKeywordIsChanged()
        {
            if (string.IsNullOrEmpty(mUserResModel.OriTreeCode))
            {
                return false;
            }
            return GetKeyworlds() != (new ChaptersDataAccess().GetKeywords(mUserResModel.OriTreeCode) ?? string.Empty);
        }

        private string KeywordAt(int index)
        {
            return index < mKeywords.Count ? mKeywords[index] : string.Empty;
        }

        private Visibility SlotVisibility(int index)
        {
            return index < mKeywords.Count ? Visibility.Visible : Visibility.Collapsed;
        }

        private void KeywordsChanged()
        {
            mUserResModel.Keywords = GetKeyworlds();
            OnPropertyChanged(() => Keyword1);
            OnPropertyChanged(() => Keyword2);
            OnPropertyChanged(() => Keyword3);
            OnPropertyChanged(() => Keyword4);
            OnPropertyChanged(() => Keyword5);
            OnPropertyChanged(() => Keyword1Visibility);
            OnPropertyChanged(() => Keyword2Visibility);
            OnPropertyChanged(() => Keyword3Visibility);
            OnPropertyChanged(() => Keyword4Visibility);
            OnPropertyChanged(() => Keyword5Visibility);
            OnPropertyChanged(() => KeywordVisibility);
        }
        #endregion

        #region 资源分享范围
        /// <summary>
        /// 不共享资源
        /// </summary>
        public bool NotShareRes
        {
            get { return mNotShareRes; }
            set
            {
                mNotShareRes = value;
                OnPropertyChanged(() => NotShareRes);
            }
        }

        /// <summary>
        /// 全国用户可见
        /// </summary>
        public bool ShareAllRes
        {
            get { return mShareAllRes; }
            set
            {
                mShareAllRes = value;
                OnPropertyChanged(() => ShareAllRes);
            }
        }

        /// <summary>
        /// 本校用户可见
        /// </summary>
        public bool ShareSameSchoolRes
        {
            get { return mShareSameSchoolRes; }
            set
            {
                mShareSameSchoolRes = value;
                OnPropertyChanged(() => ShareSameSchoolRes);
            }
        }

        /// <summary>
        /// 指定群组可见
        /// </summary>
        public bool ShareGroupRes
        {
            get { return mShareGroupRes; }
            set
            {
                mShareGroupRes = value;
                OnPropertyChanged(() => ShareGroupRes);
            }
        }

        /// <summary>
        /// The range the resource is shared in: 0 only the user, 2 everyone, 4 the school, 3 the
        /// groups chosen (GroupIds).
        /// </summary>
        protected string GetShareRanngeType()
        {
            if (mShareAllRes)
            {
                return "2";
            }
            if (mShareSameSchoolRes)
            {
                return "4";
            }
            return mShareGroupRes ? "3" : "0";
        }
        #endregion

        /// <summary>
        /// Whether the user has made a resource before.
        /// </summary>
        public bool CheckUserIsCreated(string strUserID)
        {
            return userResDA.GetUserResByCreatedID(strUserID) > 0;
        }

        /// <summary>
        /// The message for what is missing in the title, type, format and chapter; empty when
        /// nothing is.
        /// </summary>
        protected string CheckCommonInfo()
        {
            if (string.IsNullOrWhiteSpace(mUserResModel.Title))
            {
                return "请输入资源名称";
            }
            if (CommonHandle.CheckIsCoontainSpecialChar(mUserResModel.Title))
            {
                return "资源名称不能包含特殊字符:\\ / : * ? \" < > | '";
            }
            if (ZylxLst.Count > 0 && mSelectZylx == null)
            {
                return "请选择资源类型";
            }
            if (ZyFormatLst.Count > 0 && mSelectZyFormat == null)
            {
                return "请选择资源格式";
            }
            if (string.IsNullOrEmpty(mUserResModel.Tbid) || string.IsNullOrEmpty(mUserResModel.OriTreeCode))
            {
                return "请选择关联章节或知识点！";
            }
            return string.Empty;
        }

        /// <summary>
        /// Puts the chosen type, format and share range on the resource.
        /// </summary>
        protected void ApplySelections()
        {
            if (mSelectZylx != null)
            {
                mUserResModel.ExZynrlID = mSelectZylx.Id;
                mUserResModel.ExZynrlName = mSelectZylx.Value;
            }
            if (mSelectZyFormat != null)
            {
                mUserResModel.Dzwjlx = mSelectZyFormat.Id;
                mUserResModel.DzwjlxName = mSelectZyFormat.Value;
            }
            mUserResModel.Keywords = GetKeyworlds();
            mUserResModel.RangeType = GetShareRanngeType();
        }

        /// <summary>
        /// 上报数据: the resource's record to the cloud (resuser/save.json); true when it is taken.
        /// </summary>
        protected bool SaveToServer()
        {
            var reqParam = new Dictionary<string, string>
            {
                { "resList", mJsonOper.ListToJson(new List<UserResourceModel> { mUserResModel }) }
            };
            var resValue = HttpHelper.HttpPost(ConfigHelper.WebServerUrl + "resuser/save.json", reqParam);
            var result = mJsonOper.JsonsDeserialize<ReturnJsonUserResourcesModel>(resValue);
            return result?.Result == "110";
        }
    }
}
