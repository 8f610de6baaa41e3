/*
 * A message entry where only Content notifies bound views of changes through BaseModel; the other
 * properties change silently.
 */
using SELMELIO.Models;

namespace SELMELIO.ZalreMex.Model {
    public class MessageModel : BaseModel {
        public string ID { get; set; }
        public string Name { get; set; }

        private string mContent;

        public string Content {
            get { return mContent; }
            set { mContent = value; OnPropertyChanged(() => Content); }
        }

        public int Level { get; set; }
        public string Platform { get; set; }
    }
}
