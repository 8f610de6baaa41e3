namespace SELMELIO.Models
{
    /// <summary>
    /// It holds the client version and update details. Without JSON attributes, any serializer uses
    /// the property names as they stand.
    /// </summary>
    public class ClientInfoModel
    {
        #region Fields

        /// <summary>
        ///     The m update info.
        /// </summary>
        private int mUpdateInfo;

        /// <summary>
        ///     The m client version.
        /// </summary>
        private string mClientVersion;
        #endregion

        #region Properties

        /// <summary>
        ///     Gets or sets update info.
        /// </summary>
        public int UpdateInfo
        {
            get
            {
                return this.mUpdateInfo;
            }

            set
            {
                this.mUpdateInfo = value;
            }
        }

        /// <summary>
        ///     Gets or sets client version.
        /// </summary>
        public string ClientVersion
        {
            get
            {
                return this.mClientVersion;
            }

            set
            {
                this.mClientVersion = value;
            }
        }
        #endregion
    }
}
