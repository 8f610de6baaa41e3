/*
 * Holds the state for a two-sided card editor, where each side is its own DiagramMainViewModel
 * created with the same editor mode and book id. IsSelectedFront picks which side's selected
 * editor SelectYateEditor returns, and changes to either side's editor are relayed through a
 * shared handler once RasisEvent has subscribed it. ToCardData takes a snapshot of both sides as
 * CardData. The preview command turns that snapshot back into a model for a modal dialog. The
 * close command asks whether to save and sets the editor window's DialogResult from the answer.
 */
using Microsoft.Practices.Prism.Commands;
using DiagramDesigner.RotateCard;
using SELMELIO.Windows;
using Microsoft.Practices.Prism.ViewModel;
using lantevan.sdk.reader.XCard.Extensions;
using lantevan.sdk.reader.XCard.Items;
using lantevan.sdk.reader.XCard.Models;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using YATE;

namespace lantevan.sdk.reader.XCard.ViewModels
{
    /// <summary>
    /// 双面卡片磨具制作类
    /// </summary>
    public class RotateCardMainViewModel : NotificationObject
    {
        /// <summary>
        /// 判定EDITOR是否位于正面
        /// </summary>
        public bool IsSelectedFront
        {
            get { return _isSelectedFront; }
            // SelectYateEditor is derived from this flag, so both notifications are raised to keep
            // bindings to the selected editor in step with a side switch.
            set { _isSelectedFront = value; RaisePropertyChanged(() => IsSelectedFront); RaisePropertyChanged(() => SelectYateEditor); }
        }
        /// <summary>
        /// 双面卡片磨具制作类
        /// </summary>
        private RotateCardMainViewModel()
        {
            // Both commands take the RotateCardEditor window as their parameter, which the
            // handlers use as dialog owner and result target.
            CloseCommand = new DelegateCommand<RotateCardEditor>(DoClosed);
            PreviewCommand = new DelegateCommand<RotateCardEditor>(DoPreviewed);
        }

        public CardMainModel MainModel
        {
            get { return _mainModel; }
            set { _mainModel = value; RaisePropertyChanged(() => MainModel); }
        }

        public ICommand CloseCommand
        {
            get;
            set;
        }

        public ICommand PreviewCommand
        {
            get;
            set;
        }

        public YATEditor SelectYateEditor
        {
            get
            {
                // This reads both sides before choosing one, so it relies on the view models the
                // public constructor assigns.
                YATEditor frontEditor = MainModel.FrontViewModel.SelectYateEditor;
                YATEditor backEditor = MainModel.BackViewModel.SelectYateEditor;
                // The editor of the side currently selected is returned.
                return IsSelectedFront ? frontEditor : backEditor;
            }
        }

        /// <summary>
        /// 卡片数据信息(编辑保存)
        /// </summary>
        public lantevan.sdk.models.LessonData.Card.CardData ToCardData()
        {
            // The back side's background goes to Reversekgound and the front's to FrontBackgound;
            // each side's components come from its own SaveComponents call.
            lantevan.sdk.models.LessonData.Card.CardData card = new models.LessonData.Card.CardData
            {
                Title = _mainModel.Title,
                Front = _mainModel.FrontViewModel.SaveComponents(),
                Back = _mainModel.BackViewModel.SaveComponents(),
                Reversekgound = _mainModel.BackViewModel.Background,
                FrontBackgound = _mainModel.FrontViewModel.Background
            };
            return card;
        }

        private CardMainModel _mainModel = new CardMainModel();
        private string _bookId = string.Empty;
        private bool _isSelectedFront = true;

        /// <summary>
        /// 双面卡片磨具制作类
        /// </summary>
        /// <param name="isEditorMode"></param>
        /// <param name="bookId"></param>
        public RotateCardMainViewModel(bool isEditorMode, string bookId): this()
        {
            _bookId = bookId;
            // The two sides get separate instances, so their components, backgrounds and selected
            // editors are tracked independently.
            MainModel.BackViewModel = new DiagramMainViewModel(isEditorMode, _bookId);
            MainModel.FrontViewModel = new DiagramMainViewModel(isEditorMode, _bookId);
        }
        
        private void BackViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Both sides share this handler, so only a change of a side's selected editor triggers
            // a change notification for the combined SelectYateEditor.
            if (e.PropertyName != "SelectYateEditor") return;
            RaisePropertyChanged(() => SelectYateEditor);
        }

        public void RasisEvent()
        {
            // Call this after the side view models are in place, and pair it with UnRasisEvent,
            // because each call adds another subscription and so another notification per change.
            MainModel.BackViewModel.PropertyChanged += BackViewModel_PropertyChanged;
            MainModel.FrontViewModel.PropertyChanged += BackViewModel_PropertyChanged;
        }

        public void UnRasisEvent()
        {
            MainModel.BackViewModel.PropertyChanged -= BackViewModel_PropertyChanged;
            MainModel.FrontViewModel.PropertyChanged -= BackViewModel_PropertyChanged;
        }

        private void DoPreviewed(RotateCardEditor view)
        {
            // The preview works from a fresh snapshot of the current edits, converted back with
            // the stored book id and false, and the dialog blocks until closed.
            PreiviewCardDialog dialog = new PreiviewCardDialog(ToCardData().ToCardMainModel(_bookId, false))
            {
                Owner = view
            };
            dialog.ShowDialog();
        }

        private void DoClosed(RotateCardEditor view)
        {
            // A negative answer to the save prompt sets DialogResult to false; any other answer
            // sets it to true, which also closes the modal editor.
            if (!CustomMessageBox.Question("是否保存编辑?", "保存", "退出", view, WindowStartupLocation.CenterOwner))
            {
                view.DialogResult = false;
                return;
            }
            view.DialogResult = true;
        }
    }
}
