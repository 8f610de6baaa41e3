namespace ZenlaNix.SpotLight.ViewModel
{
    /// <summary>
    /// The mask window's state: that of the spotlight window and the light switch.
    /// </summary>
    public class MaskViewModelNew : MaskViewModel
    {
        private bool isLightChecked = true;
        /// <summary>
        /// 灯开着（遮罩不变暗）
        /// </summary>
        public bool IsLightChecked
        {
            get { return isLightChecked; }
            set { ChkAndSet(ref isLightChecked, value); }
        }
    }
}
