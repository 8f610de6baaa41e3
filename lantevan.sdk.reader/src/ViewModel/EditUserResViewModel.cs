namespace lantevan.sdk.reader.ViewModel
{
    using SELMELIO.SelvaRa.Common;
    using SELMELIO.SelvaRa.Paramter;

    /// <summary>
    /// 编辑资源 (Edituserres): the title, type, format, chapter, keywords and share range of one of
    /// the user's resources; saved locally and, when online and the resource is in the cloud,
    /// reported again (resuser/save.json).
    /// </summary>
    public class EditUserResViewModel : UserResViewModelBase
    {
        /// <summary>
        /// The resource in the cloud (uploaded and reported).
        /// </summary>
        private const int CloudPosType = 3;

        /// <summary>
        /// Starts on the resource's own type, format and keywords.
        /// </summary>
        public override void Init()
        {
            base.Init();
            SetKeywords(UserResModel.Keywords);
        }

        public void ClrarKeyword(string strName)
        {
            ClearKeyword(strName);
        }

        public void SetKeywordData(string strKeywords)
        {
            SetKeywords(strKeywords);
        }

        /// <summary>
        /// What is missing before saving; empty when nothing is.
        /// </summary>
        public string CheckResInfo()
        {
            return CheckCommonInfo();
        }

        /// <summary>
        /// 保存 (on the save worker): "Error" goes back in DoWorkAgrs.Result when the cloud refuses
        /// the change.
        /// </summary>
        public void SaveResInfo(bool bInternetState)
        {
            var model = UserResModel;
            ApplySelections();
            model.Modifier = CommonParamter.Instance.LoginUserId;
            model.ModifierName = CommonParamter.Instance.UserShowName;
            model.ModifyTime = CommonHandle.GetCurTime();
            userResDA.UpdateUserRes(model);
            if (bInternetState && model.PosType == CloudPosType && !SaveToServer() && DoWorkAgrs != null)
            {
                DoWorkAgrs.Result = "Error";
            }
        }
    }
}
