using System.ComponentModel;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace Util.DB.Entity
{
    /// <summary>
    /// A textbook on a shelf, as the book server lists it, with its download state on this
    /// machine. Status is "not_download", "downloading", "paused", "failed" or "finished";
    /// Percentage is 0 to 100.
    /// </summary>
    public class Book : INotifyPropertyChanged
    {
        private string status = "not_download";
        private double percentage;

        public event PropertyChangedEventHandler PropertyChanged;

        [JsonProperty("uuid")]
        public string Uuid { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// The cover picture's address.
        /// </summary>
        [JsonProperty("cover")]
        public string Cover { get; set; }

        /// <summary>
        /// The book file's address.
        /// </summary>
        [JsonProperty("fileUrl")]
        public string FileUrl { get; set; }

        /// <summary>
        /// The server recommends the book to the user (the student client's home page marks it).
        /// </summary>
        [JsonProperty("isRecommend")]
        public bool IsRecommend { get; set; }

        [JsonIgnore]
        public string Status
        {
            get { return status; }
            set { status = value; OnPropertyChanged(); }
        }

        [JsonIgnore]
        public double Percentage
        {
            get { return percentage; }
            set { percentage = value; OnPropertyChanged(); }
        }

        private void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
