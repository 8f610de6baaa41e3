using Microsoft.Practices.Prism.ViewModel;
using lantevan.sdk.reader.XCard.ViewModels;

namespace lantevan.sdk.reader.XCard.Models
{
    /// <summary>
    /// A two-sided card being edited or shown: its title and a surface for each side.
    /// </summary>
    public class CardMainModel : NotificationObject
    {
        private DiagramMainViewModel _frontViewModel;
        private DiagramMainViewModel _backViewModel;

        public string Title { get; set; }

        public DiagramMainViewModel FrontViewModel
        {
            get { return _frontViewModel; }
            set { _frontViewModel = value; RaisePropertyChanged(() => FrontViewModel); }
        }

        public DiagramMainViewModel BackViewModel
        {
            get { return _backViewModel; }
            set { _backViewModel = value; RaisePropertyChanged(() => BackViewModel); }
        }
    }
}
