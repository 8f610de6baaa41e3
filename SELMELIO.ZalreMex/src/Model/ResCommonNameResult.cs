/*
 * Pairs a TxtName with a CommonPath as two plain strings, with no JSON key mapping or change
 * notification.
 */
namespace SELMELIO.ZalreMex.Model
{
    public class ResCommonNameResult
    {
        private string mTxtName;

        private string mCommonPath;

        public string TxtName
        {
            get { return mTxtName; }
            set { mTxtName = value; }
        }

        public string CommonPath
        {
            get { return mCommonPath; }
            set { mCommonPath = value; }
        }
    }
}
