/*
 * Holds a parsed lyric sheet in a form that views can bind to: header text, a timing offset and an
 * ordered list of timed lines, each with its own opacity. The LRC-format flag is not serialized as
 * a layout value; the two alignment properties are derived from it on read. The flag's setter
 * raises change events for those derived properties so that bound views re-read them.
 */
using System.Collections.Generic;

using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Practices.Prism.ViewModel;
using System.Windows;
using Newtonsoft.Json;


namespace MusicPlayer.Models
{
    public class LrcMainModel : NotificationObject
    {
        private string _title ;
        private bool _isLrcForamt ;

        public string Title
        {
            get { return _title; }
            set { _title = value; 
                RaisePropertyChanged(() => Title);
            }
        }
        public string Artist { get; set; }
        public string Album { get; set; }
        public string LrcBy { get; set; }
        public double Offset { get; set; }
        public List<LrcWordModel> Words { get; set; }

        public bool IsLrcForamt {
            get { return _isLrcForamt; }
            // Change events go out only for LrcAlignment and TextAlignment, because those are what
            // views bind to; no event is raised for IsLrcForamt itself.
            set {
                _isLrcForamt = value;
                RaisePropertyChanged(() => LrcAlignment);
                RaisePropertyChanged(() => TextAlignment);
            }
        }

        /// <summary>
        /// This is computed on each read and skipped by JSON: true gives Center and false gives
        /// Left, and TextAlignment below follows the same rule.
        /// </summary>
        [JsonIgnore]
        public System.Windows.HorizontalAlignment LrcAlignment { get { return IsLrcForamt ? HorizontalAlignment.Center : HorizontalAlignment.Left; } }
        [JsonIgnore]
        public System.Windows.TextAlignment TextAlignment { get { return IsLrcForamt ? System.Windows.TextAlignment.Center : System.Windows.TextAlignment.Left; } }
        /// <summary>
        /// Strings and Words start empty rather than null, so callers can append lines or
        /// concatenate text without null checks; Offset keeps its default of 0.
        /// </summary>
        public LrcMainModel()
        {
            _title = string.Empty;
            Artist = string.Empty;
            Album = string.Empty;
            LrcBy = string.Empty;
            this.Words = new List<LrcWordModel>();
        }
    }

    public class LrcWordModel:NotificationObject
    {
        private double _opcity;

        public double Opcity
        {
            get { return _opcity; }
            set
            {
                // Assigning an equal value returns early, so no change event fires; the comparison
                // is exact double equality.
                if (value == _opcity)
                    return;
                _opcity = value;
                RaisePropertyChanged(() => Opcity);
            }
        }

        public string LrcText { get; set; }
        public double Time { get; set; }

        public LrcWordModel()
        {
            _opcity = 1;
            LrcText = string.Empty;
            // Opacity starts at 1 and Time starts at -1 rather than 0.
            Time = -1;
        }
    }
}
