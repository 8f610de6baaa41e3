using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace lantevan.Brivenex.RemoteControl.ViewModels
{
    /// <summary>
    /// 照片对比展板: the pictures the phone sent, and those shown side by side (all of them until
    /// the phone selects some).
    /// </summary>
    public class PhotoShowsBoardViewModel
    {
        private readonly List<PhotoSilderViewModel> _silders = new List<PhotoSilderViewModel>();

        public ObservableCollection<PhotoSilderViewModel> ShowSilders { get; } = new ObservableCollection<PhotoSilderViewModel>();

        public PhotoSilderViewModel this[int index] => _silders.FirstOrDefault(p => p.Index == index);

        public void CreateOrReplaceSilder(int index, string fileName)
        {
            var silder = this[index];
            if (silder == null)
            {
                silder = new PhotoSilderViewModel(index);
                _silders.Add(silder);
            }
            silder.Replace(fileName);
            Select(_silders.Select(p => p.Index));
        }

        /// <summary>
        /// Shows the pictures at these places, in the phone's order.
        /// </summary>
        public void Select(IEnumerable<int> indexes)
        {
            ShowSilders.Clear();
            foreach (var silder in indexes.Select(i => this[i]).Where(p => p != null).OrderBy(p => p.Index))
            {
                ShowSilders.Add(silder);
            }
        }

        public void Clear()
        {
            _silders.Clear();
            ShowSilders.Clear();
        }
    }
}
