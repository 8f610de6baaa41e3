/*
 * A plain Id and Value string pair whose setters raise no change notification, so edits to an item
 * already in a MetaList are not announced.
 */
namespace SELMELIO.ZalreMex.Model
{
    public class MetaModel
    {
        private string mId;

        private string mValue;

        public string Id
        {
            get { return mId; }
            set { mId = value; }
        }

        public string Value
        {
            get { return mValue; }
            set { mValue = value; }
        }
    }
}
