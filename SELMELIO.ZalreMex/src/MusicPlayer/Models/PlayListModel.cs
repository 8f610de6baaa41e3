/*
 * Describes one play-list entry. It stores a bare file name for each media asset, and derived
 * properties turn each name into a full path inside a folder for that entry. The folder is named
 * by Id under the history player directory. Reading FolderName creates that folder, so reading any
 * of the path properties also creates it. The derived paths and IsPlaying carry JsonIgnore, so
 * only the stored names, Id, user, title and Flag are serialized.
 */
using Microsoft.Practices.Prism.ViewModel;
using System.Windows;
using Microsoft.Practices.Prism.Commands;
using SELMELIO.ZalreMex.Common;

using System.Windows.Media.Animation;
using System.Windows.Shapes;
using SELMELIO.ZalreMex.Paramter;
using Newtonsoft.Json;

namespace MusicPlayer.Models
{
    public class PlayListModel : NotificationObject
    {
        private bool _isPlaying;
        private string _flag;

        public string Title { get; set; }
        public string Id { get; set; }
        public string UsrId { get; set; }
        public string SongLrcName { get; set; }
        public string ReadLrcName { get; set; }
        public string SongName { get; set; }
        public string ReadName { get; set; }
        public string PosterName { get; set; }
        public string SingleName { get; set; }
        public string SingleLrcName { get; set; }
        [JsonIgnore]
        public bool IsPlaying
        {
            get { return _isPlaying; }
            set
            {
                // An unchanged value returns early, so bound views get no redundant change event.
                if (_isPlaying == value)
                    return;
                _isPlaying = value;
                RaisePropertyChanged(() => IsPlaying);
            }
        }
        public string Flag
        {
            get { return _flag; }
            // Unlike IsPlaying, this setter raises a change event on every assignment, even when
            // the value is the same.
            set
            {
                _flag = value;
                RaisePropertyChanged(() => Flag);
            }
        }
        [JsonIgnore]
        public string FolderName {
            get {
                // For example, an Id of "42" gives HISTORY_PLAYER_DIRECTORY\42, and an empty Id
                // makes Path.Combine return the history directory itself. CreateDirectory does
                // nothing if the folder already exists.
                var folder = System.IO.Path.Combine(ConstValue.HISTORY_PLAYER_DIRECTORY, Id);
                System.IO.Directory.CreateDirectory(folder);
                return folder;
            }
        }
        [JsonIgnore]
        public string SongLrcFileName { get { return System.IO.Path.Combine(FolderName, SongLrcName); } }
        [JsonIgnore]
        public string ReadLrcFileName { get { return System.IO.Path.Combine(FolderName, ReadLrcName); } }
        [JsonIgnore]
        public string SongFileName { get { return System.IO.Path.Combine(FolderName, SongName); } }

        [JsonIgnore]
        public string ReadFileName { get { return System.IO.Path.Combine(FolderName, ReadName); } }

        [JsonIgnore]
        public string PosterFileName { get { return System.IO.Path.Combine(FolderName, PosterName); } }
        [JsonIgnore]
        public string SingleFileName { get { return System.IO.Path.Combine(FolderName, SingleName); } }
        [JsonIgnore]
        public string SingleLrcFileName { get { return System.IO.Path.Combine(FolderName, SingleLrcName); } }

        public PlayListModel()
        {
            _flag = string.Empty;
            Title = string.Empty;
            Id = string.Empty;
            // The user id is captured from the current login when the object is created.
            // Newtonsoft deserialization runs this constructor first, so a UsrId present in the
            // JSON then overwrites it.
            UsrId = CommonParamter.Instance.LoginUserId;
            SongLrcName = string.Empty;
            ReadLrcName = string.Empty;
            SongName = string.Empty;
            ReadName = string.Empty;
            PosterName = string.Empty;
            SingleName = string.Empty;
            SingleLrcName = string.Empty;
        }
    }
}
