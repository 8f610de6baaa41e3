/*
 * Holds a textbook's id and name as a plain pair of string properties, with no mapping or
 * serialization attributes.
 */
namespace SELMELIO.Models
{
    public class TextBookIdNameModel
    {
        /// <summary>
        /// Both backing fields start null, unlike the empty-string defaults in TextBookInfoModel.
        /// </summary>
        private string mId;

        public string Id
        {
            get
            {
                return this.mId;
            }
            set
            {
                this.mId = value;
            }
        }

        private string mName;

        public string Name
        {
            get
            {
                return this.mName;
            }
            set
            {
                this.mName = value;
            }
        }
    }
}
