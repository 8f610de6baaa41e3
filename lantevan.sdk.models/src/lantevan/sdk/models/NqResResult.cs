/*
 * Carries a numeric result code, an info text and one ResourcesModel. Each property passes
 * straight through to a private field and has no attributes, so any Json.NET mapping matches on
 * the property names as written, such as _APP_RESULT_OPT_CODE.
 */
using SELMELIO.Models;
using Newtonsoft.Json;

namespace lantevan.sdk.models
{
    public class NqResResult
    {
        private string mInfo;
        private int mCode;

        private ResourcesModel mResInfo;

        public string _APP_RESULT_OPT_INFO
        {
            get
            {
                return mInfo;
            }

            set
            {
                mInfo = value;
            }
        }

     
        public ResourcesModel res_info
        {
            get
            {
                return mResInfo;
            }

            set
            {
                mResInfo = value;
            }
        }

        public int _APP_RESULT_OPT_CODE
        {
            get
            {
                return mCode;
            }

            set
            {
                mCode = value;
            }
        }
    }
}
