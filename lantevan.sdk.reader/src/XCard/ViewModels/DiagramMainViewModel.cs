/*
 * A view model for a card-editing canvas. It holds the placed components, the background colour,
 * the canvas scale and an ordered animation play list, and exposes commands that an editor window
 * binds to. Insert commands build a drag item, often after a dialog, and pass it to
 * InsertComponent, which stacks it on top and wires double-click editing in editor mode. Animation
 * commands change both an item's AnimationSettingList and PlayedSequence, then call
 * UpdateToCanvasDragItem with Components. Load and play deep-clone an Editor record into
 * components and a sequence, while save, export and preview build a new Editor from the current
 * components.
 */
using lantevan.sdk.enums.LessonData;
using Microsoft.Practices.Prism.Commands;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.LantevanUtility;
using SELMELIO.Windows;
using SELMELIO.Windows.ScreenColorPicker;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using lantevan.sdk.models.LessonData;
using lantevan.sdk.models.LessonData.Card;
using lantevan.sdk.models.LessonData.Card.Animations;
using lantevan.sdk.reader.TextbookUtils;
using lantevan.sdk.reader.XCard.Commands;
using lantevan.sdk.reader.XCard.Extensions;
using lantevan.sdk.reader.XCard.Helpers;
using lantevan.sdk.reader.XCard.Items;
using lantevan.sdk.reader.XCard.Items.GeometryItem;
using lantevan.sdk.reader.XCard.Models;
using lantevan.sdk.reader.XCard.Windows;
using lantevan.sdk.reader.XCard.ViewModels;
using lantevan.sdk.reader.Lesson.Prepare.Dialogs;
using lantevan.sdk.reader.Lesson.Prepare.ViewModels;
using lantevan.sdk.reader.View.Textbook;
using lantevan.sdk.reader.Enums;
using lantevan.sdk.reader.Lesson.Extensions;
using lantevan.sdk.reader.Lesson.Prepare.Views;
using lantevan.sdk.reader.Lesson.Prepare.Models;

namespace lantevan.sdk.reader.XCard.ViewModels
{
    /// <summary>
    /// Instances come only from the public constructor, which runs the private one first, so every
    /// command exists before IsEditorMode and the book id are set.
    /// </summary>
    public class DiagramMainViewModel : NotificationObject
    {
        #region Declarations
        /// <summary>
        /// 咔片Guid
        /// </summary>
        public readonly string Guid = System.Guid.NewGuid().ToString("n");

        /// <summary>
        /// Book id passed to the snapshot, image, formula, card and preview dialogs, so each
        /// inserted resource is tied to the same book.
        /// </summary>
        private string _bookId = string.Empty;
        /// <summary>
        /// Scale factor for the canvas; the default of 10 gives a 960 by 540 drawing area through
        /// XWidth and YHeight.
        /// </summary>
        private double _scale = 10;
        /// <summary>
        /// Stored as a colour string because DoChangedBackground parses it with ColorConverter, so
        /// any value assigned here must be a parseable colour.
        /// </summary>
        private string _background = "#F6F8FC";
        /// <summary>
        /// Receives the saved Editor, the thumbnail path and this instance's Guid when Export runs;
        /// if it is null, Export still rebuilds SaveData and the thumbnail but hands them to
        /// nobody.
        /// </summary>
        public Action<Editor, string, string> ExportFunc;

        #endregion

        #region Constructor
        /// <summary>
        /// Each command forwards to a handler below; the typed commands receive the window, item,
        /// editor record or table size from the binding's command parameter.
        /// </summary>
        private DiagramMainViewModel()
        {
            //插入组件
            InsertGeometryCommand = new DelegateCommand<object[]>(DoInsertedGeometry);
            InsertTextCommand = new DelegateCommand(DoInsertText);
            InsertImageCommand = new DelegateCommand<string>(DoInsertImage);
            InsertMathCommand = new DelegateCommand<Window>(DoInsertMath);
            InsertChemistryCommand = new DelegateCommand<Window>(DoInsertChemistry);
            InsertTableCommand = new DelegateCommand<KeyValuePair<int, int>?>(DoInsertTable);
            SaveCommand = new DelegateCommand<XEditorWindow>(DoSaved);
            ExportCommand = new DelegateCommand<XEditorWindow>(Export);
            PreviewCommand = new DelegateCommand<XEditorWindow>(DoPreviewed);
            // ToList hands UpdateZOrder a separate list, so it does not work on the observable
            // collection directly.
            BringToFrontCommand =
                new DelegateCommand<CanvasDragItem>(p =>
                { BringToElementCommand.UpdateZOrder(p, true, Components.ToList()); });
            BringToBackCommand =
                new DelegateCommand<CanvasDragItem>(p =>
                { BringToElementCommand.UpdateZOrder(p, false, Components.ToList()); });
            DeleteCommand = new DelegateCommand<CanvasDragItem>(DoDeleted);
            InsertRegularPolyonCommand = new DelegateCommand(DoInsertPolygon);
            LoadCommand = new DelegateCommand<Editor>(DoLoaded);
            InsertVideoCommand = new DelegateCommand<Window>(DoInsertedVideo);
            InsertRotateCardCommand = new DelegateCommand<XEditorWindow>(InsertRotateCard);
            InsertMaskCommand = new DelegateCommand(DoInsertedMask);
            PlayerCommand = new DelegateCommand<Editor>(DoPlayed);
            ChangedColorCommand = new DelegateCommand(DoChangedBackground);
            InsertEnterAnimationCommand = new DelegateCommand<CanvasDragItem>(DoInsertedEnterAnimation);
            InsertLeaveAnimationCommand = new DelegateCommand<CanvasDragItem>(DoInsertedLeaveAnimation);
            RemoveAnimationCommand = new DelegateCommand<CanvasDragItem>(DoRemovedAnimation);
            MoveAnimationItemCommand = new DelegateCommand<MaskMoveFoward?>(DoMovedAnimationItem);
            ScreenShootCommand = new DelegateCommand<XEditorWindow>(DoScreenShoot);
            PasteCommand = new DelegateCommand(DoPasted);
            CopyCommand = new DelegateCommand<CanvasDragItem>(DoCopied);
        }

        /// <summary>
        /// Hides the editor and the lesson view before the capture starts, so neither shows in the
        /// screenshot. It also sets a one-shot close callback that brings both back, then starts
        /// the capture, whose result is inserted as an image.
        /// </summary>
        private void DoScreenShoot(XEditorWindow window)
        {
            window.Hide();
            PrepareLessonMainViewModel.Instance.OnlyHidden();

            // The callback is installed before SpotlightStatic so that closing the capture always
            // restores the hidden windows; it clears itself so a later capture closing does not
            // show this window again.
            BaseBookReader.Instance.ClosedStaticClips = ad =>
            {
                PrepareLessonMainViewModel.Instance.OnlyShow();
                BaseBookReader.Instance.ClosedStaticClips = null;
                window.Show();
            };
            BaseBookReader.Instance.SpotlightStatic(
                p =>
                {
                    TrackerManager.Tracker.KeyPoint(LessonKeyPoint.Clickonthescreenshot, null);
                    // CoverImage goes through the same path as a typed file name, including the
                    // size limit and the '*' split in DoInsertImage.
                    DoInsertImage(p.CoverImage);
                }
                , true);
        }


        /// <summary>
        /// The editor flag chosen here controls copy, paste, double-click editing and whether
        /// loaded items are marked as player items.
        /// </summary>
        public DiagramMainViewModel(bool isEditorMode, string bookId)
            : this()
        {
            IsEditorMode = isEditorMode;
            this._bookId = bookId;
        }

        #endregion

        #region properties

        /// <summary>
        /// 几何图形插入命令
        /// </summary>
        public ICommand InsertGeometryCommand { get; set; }

        /// <summary>
        /// 文字插入命令
        /// </summary>
        public ICommand InsertTextCommand { get; set; }

        /// <summary>
        /// 图片插入命令
        /// </summary>
        public DelegateCommand<string> InsertImageCommand { get; set; }

        /// <summary>
        /// 数学公式插入命令
        /// </summary>
        public ICommand InsertMathCommand { get; set; }

        /// <summary>
        /// 化学公式插入命令
        /// </summary>
        public ICommand InsertChemistryCommand { get; set; }

        /// <summary>
        /// 表格插入命令
        /// </summary>
        public ICommand InsertTableCommand { get; set; }

        /// <summary>
        /// 咔片保存命令
        /// </summary>
        public ICommand SaveCommand { get; set; }

        /// <summary>
        /// 咔片导出命令
        /// </summary>
        public ICommand ExportCommand { get; set; }

        /// <summary>
        /// 组件移到最前/最后命令
        /// </summary>
        public ICommand BringToFrontCommand { get; set; }
        public ICommand BringToBackCommand { get; set; }

        /// <summary>
        /// 删除组件命令
        /// </summary>
        public ICommand DeleteCommand { get; set; }

        /// <summary>
        /// 粘贴命令
        /// </summary>
        public ICommand PasteCommand { get; set; }

        /// <summary>
        /// 复制命令
        /// </summary>
        public ICommand CopyCommand { get; set; }

        /// <summary>
        /// 正多边形插入命令
        /// </summary>
        public ICommand InsertRegularPolyonCommand { get; set; }

        /// <summary>
        /// 插入蒙版命令
        /// </summary>
        public ICommand InsertMaskCommand { get; set; }

        /// <summary>
        /// 咔片预览命令
        /// </summary>
        public ICommand PreviewCommand { get; set; }

        /// <summary>
        /// 背景颜色修改命令
        /// </summary>
        public ICommand ChangedColorCommand { get; set; }

        public ICommand InsertVideoCommand { get; set; }

        public DelegateCommand<Editor> LoadCommand { get; set; }

        public ICommand InsertRotateCardCommand { get; set; }

        public DelegateCommand<Editor> PlayerCommand { get; set; }

        public ICommand InsertEnterAnimationCommand { get; set; }

        public ICommand RemoveAnimationCommand { get; set; }

        public ICommand MoveAnimationItemCommand { get; set; }

        public ICommand InsertLeaveAnimationCommand { get; set; }

        public ICommand ScreenShootCommand { get; set; }

        /// <summary>
        /// 画布高度
        /// </summary>
        public double YHeight
        {
            // The height is 54 units times the scale, e.g. 540 at the default scale of 10, keeping
            // a 96:54 (16:9) ratio with XWidth.
            get { return _scale * 54; }
        }

        public double XWidth
        {
            // The width is 96 units times the scale, e.g. 960 at the default scale.
            get { return _scale * 96; }
        }

        /// <summary>
        /// The border is the canvas size plus 5, e.g. 965 by 545 at scale 10.
        /// </summary>
        public double BorderWidth { get { return _scale * 96 + 5; } }

        public double BorderHeight { get { return _scale * 54 + 5; } }

        /// <summary>
        /// 背景颜色
        /// </summary>
        public String Background
        {
            get { return _background; }
            // Raises the change notification on every assignment, even when the value is
            // unchanged.
            set
            {
                _background = value;
                RaisePropertyChanged(() => Background);
            }
        }

        /// <summary>
        /// 组件
        /// </summary>
        public ObservableCollection<CanvasDragItem> Components { get; set; }
                    = new ObservableCollection<CanvasDragItem>();

        /// <summary>
        /// 编辑模式标识
        /// </summary>
        public Boolean IsEditorMode { get; set; }

        /// <summary>
        /// 缩放尺寸
        /// </summary>
        public double Scale
        {
            get { return _scale; }
            // Only the four derived sizes are notified, because the view binds to them and not to
            // Scale itself.
            set
            {
                _scale = value;
                RaisePropertyChanged(() => YHeight);
                RaisePropertyChanged(() => XWidth);
                RaisePropertyChanged(() => BorderHeight);
                RaisePropertyChanged(() => BorderWidth);
            }
        }


        /// <summary>
        /// 选中组件的编辑器
        /// </summary>
        public YATE.YATEditor SelectYateEditor
        {
            // Checks text, table and card items in that order and returns the embedded editor of
            // the first match; any other selection, or no selection, gives null.
            get
            {
                if (_selectedComponent as TextDragItem != null)
                {
                    return (_selectedComponent as TextDragItem).element;
                }
                if (_selectedComponent as TableDragItem != null)
                {
                    return (_selectedComponent as TableDragItem).element;
                }
                if (_selectedComponent as CardDragItem != null)
                {
                    return (_selectedComponent as CardDragItem).element;
                }
                return null;
            }
        }

        /// <summary>
        /// 移动遮罩按钮
        /// </summary>
        public Visibility ShowMoveMaskDragItem
        {
            // The mask move button is shown only while a RegularMaskDragItem is selected.
            get { return _selectedComponent is RegularMaskDragItem ? Visibility.Visible : Visibility.Collapsed; }
        }

        private CanvasDragItem _selectedComponent;

        /// <summary>
        /// 选中组件
        /// </summary>
        public CanvasDragItem SelectedComponent
        {
            get { return _selectedComponent; }
            // Both derived properties depend on the selection, so each assignment through this
            // setter refreshes them.
            set
            {
                _selectedComponent = value;
                RaisePropertyChanged(() => SelectYateEditor);
                RaisePropertyChanged(() => ShowMoveMaskDragItem);
            }
        }

        /// <summary>
        /// 保存数据
        /// </summary>
        public Editor SaveData { get; private set; }

        /// <summary>
        /// 缩略图
        /// </summary>
        public string ImageThumbnail { get; set; }
        #endregion

        #region Command Handles

        /// <summary>
        /// 移动
        /// </summary>
        /// <param name="obj"></param>
        private void DoMovedAnimationItem(MaskMoveFoward? obj)
        {
            // Uses the selected item's chosen animation option to find its setting id, then the
            // play step that holds that id. It asks that step to move one place back or forward
            // within PlayedSequence, and only when the move succeeds does it call
            // UpdateToCanvasDragItem with Components.
            if (_selectedComponent == null) return;
            if (!_selectedComponent.HasEnterAnimation
                && !_selectedComponent.HasLeaveAnimation) return;
            if (!PlayedSequence.Any()) return;
            var opertionType = _selectedComponent.SelectedAnimationOption;
            if (opertionType == EventType.None) return;
            string anmationId =
                _selectedComponent.AnimationSettingList.FirstOrDefault(p => p.Event == opertionType)?.Id;
            if (string.IsNullOrEmpty(anmationId)) return;
            var source =
                PlayedSequence.FirstOrDefault(
                    p => p.WithItemAnimations.Select(a => a.AnimationId).Contains(anmationId));
            // A false result from MoveBack or MoveFoward ends the command without touching the
            // canvas items.
            if (obj == MaskMoveFoward.Back ? !source.MoveBack(PlayedSequence) : !source.MoveFoward(PlayedSequence))
                return;
            PlayedSequence.UpdateToCanvasDragItem(Components);
        }

        /// <summary>
        /// 移除动画
        /// </summary>
        /// <param name="obj"></param>
        private void DoRemovedAnimation(CanvasDragItem obj)
        {
            // Removes the setting for the chosen option from the item first, then its entry from
            // the play sequence, so the item and the sequence stay in step.
            if (obj == null) return;
            // This check reads the animation option chosen on obj.
            if (obj.SelectedAnimationOption == EventType.None) return;
            var opertionType = obj.SelectedAnimationOption;
            var animation = obj.AnimationSettingList.FirstOrDefault(p => p.Event == opertionType);
            if (animation == null) return;
            obj.AnimationSettingList.Remove(animation);
            // Writing the field directly skips the notifications that the SelectedComponent setter
            // would raise.
            _selectedComponent = obj;
            RemoveAnimation(animation.Id);
        }

        /// <summary>
        /// 淡出动画
        /// </summary>
        /// <param name="obj"></param>
        private void DoInsertedLeaveAnimation(CanvasDragItem obj)
        {
            // An item that already has a leave animation is left alone, so this command gives each
            // item at most one.
            if (obj == null) return;
            if (obj.HasLeaveAnimation) return;
            // A common fade from opacity 1 to 0 that runs on page out.
            AnimationSettings setting = new AnimationSettings()
            {
                Kind = AnimationKind.CommonFade,
                Opacity = 0,
                SourceOpacity = 1,
                Event = EventType.PageOut
            };
            obj.AnimationSettingList.Add(setting);
            // AddAnimation appends a new step, so the leave animation plays after every existing
            // step.
            AddAnimation(setting.Id);
        }

        /// <summary>
        /// 淡入动画
        /// </summary>
        /// <param name="obj"></param>
        private void DoInsertedEnterAnimation(CanvasDragItem obj)
        {
            if (obj == null) return;
            if (obj.HasEnterAnimation) return;
            // Only SourceOpacity 0 is set here; every other field of the enter animation keeps its
            // AnimationSettings default.
            AnimationSettings setting = new AnimationSettings()
            {
                SourceOpacity = 0,
            };
            obj.AnimationSettingList.Add(setting);
            AddAnimation(setting.Id);
            TrackerManager.Tracker.KeyPoint(LessonKeyPoint.Clickanimation, null);
        }

        /// <summary>
        /// 添加视频
        /// </summary>
        private void DoInsertedVideo(Window window)
        {
            // Flow: pick a resource in the dialog, download it, convert the download to an
            // annotation model, then build a drag item according to its type name. Cancelling, an
            // empty selection, a failed download or a null result each end the command without
            // inserting anything.
            EmbedResDialog dlg = new EmbedResDialog
            {
                Owner = window,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
            };

            bool? show = dlg.ShowDialog();
            if (show == null || !show.Value) return;

            EmbedResItemModel item = dlg.SelectedItem;
            if (item == null) return;

            //下载
            DownloadEmbedResDlg downloadDlg = new DownloadEmbedResDlg();
            // Only an explicit true from Start continues; false or null stops here.
            if (downloadDlg.Start(item.Id) != true) return;

            if (downloadDlg.Result == null) return;
            CoursewareAnnotContentModel content =
                BaseBookReader.Instance.ConvertResToAnnotModel(downloadDlg.Result);
            // Start and end times are cleared, so the inserted media carries no clip range.
            content.StartTime = string.Empty;
            content.EndTime = string.Empty;
            // Video maps to MediaDragItem, audio to AudioDragItem and animation to HtmlDragItem.
            // Any other type name inserts nothing, but the tracker call below still runs.
            if (item.DzwjlxName == "视频")
            {
                MediaDragItem component = new MediaDragItem();
                component.Insert(content);
                InsertComponent(component);
            }
            else if (item.DzwjlxName == "音频")
            {
                AudioDragItem component = new AudioDragItem();
                component.Insert(content);
                InsertComponent(component);
            }
            else if (item.DzwjlxName == "动画")
            {
                HtmlDragItem component = new HtmlDragItem();
                component.Insert(content);
                InsertComponent(component);
            }
            TrackerManager.Tracker.KeyPoint(LessonKeyPoint.ClickInsertvideo, null);
        }

        /// <summary>
        /// 背景替换
        /// </summary>
        private void DoChangedBackground()
        {
            ScreenColorPickerDialog dlg = new ScreenColorPickerDialog();
            // The picker opens on the current background colour, and cancelling leaves Background
            // unchanged.
            dlg.SelectedColor = (Color)ColorConverter.ConvertFromString(_background);
            bool? show = dlg.ShowDialog();
            if (show == null || !show.Value) return;
            Background = dlg.SelectedColorHex;
            TrackerManager.Tracker.KeyPoint(LessonKeyPoint.Clickchangebackground, null);
        }

        /// <summary>
        /// 预览
        /// </summary>
        /// <param name="window"></param>
        private void DoPreviewed(XEditorWindow window)
        {
            // Builds a throwaway Editor for the player and does not assign SaveData, so previewing
            // never changes the saved result; PlayedSequence is passed as the same list object,
            // not a copy.
            Editor save = new Editor()
            {
                Version = 1d,
                Backgound = _background,
                AnimationPlayList = PlayedSequence,
                Item = SaveComponents()
            };
            XEditorPlayer dlg = new XEditorPlayer() { Owner = window };
            dlg.ShowDialog3(save, window, _bookId);
            TrackerManager.Tracker.KeyPoint(LessonKeyPoint.Clickpreview, null);
        }

        /// <summary>
        /// 数据
        /// </summary>
        /// <param name="save"></param>
        private void DoPlayed(Editor save)
        {
            // Works on a deep clone, so the player changes nothing in the caller's record. A
            // Version of 1 uses the stored play list directly, and any other version converts the
            // item list with OldToSequences. Components is not cleared first, so loaded items are
            // appended to the ones already there.
            SaveData = save.DeepClone();
            Background = SaveData.Backgound;
            PlayedSequence = SaveData.Version == 1d
                ? SaveData.AnimationPlayList
                : SaveData.Item.OldToSequences();
            LoadComponents(SaveData.Item);
            PlayedSequence.UpdateToCanvasDragItem(Components);
            foreach (CanvasDragItem p in Components)
            {
                // In the player, every sub-card item gets a left-click handler that opens a
                // preview of its card data.
                if (p.Type == ElementType.SubCard)
                {
                    p.MouseLeftButtonDown += (sender, e) =>
                    {
                        CardDragItem cardItem = sender as CardDragItem;
                        // A fully transparent card ignores the click, so no preview opens for it.
                        if (cardItem.Opacity == 0)
                        {
                            return;
                        }
                        PreiviewCardDialog dlg = new PreiviewCardDialog(cardItem.Data.ToCardMainModel(_bookId, false))
                        {
                            Owner = Window.GetWindow(cardItem)
                        };
                        dlg.ShowDialog();
                    };
                }
            }
        }

        /// <summary>
        /// 插入蒙版
        /// </summary>
        private void DoInsertedMask()
        {
            // The mask is inserted like any other component and lands on top of the stack.
            RegularMaskDragItem component = new RegularMaskDragItem();
            component.Insert(999);
            InsertComponent(component);
        }
        #endregion

        #region methods
        

        /// <summary>
        /// 复制
        /// </summary>
        /// <param name="obj"></param>
        private void DoCopied(CanvasDragItem obj)
        {
            // Copying works only in editor mode. The saved item is stripped of its animations and
            // has its enter and leave sorts reset, and Sort is set one past the current maximum,
            // e.g. sorts 0, 2 and 5 give 6, or 0 on an empty canvas. The item is then written to
            // the clipboard as JSON Unicode text.
            if (!IsEditorMode) return;
            if (obj == null) return;
            var item = obj.Save();
            item.AnimationSettingList = new ObservableCollection<AnimationSettings>();
            item.Sort = (Components.Any() ? Components.Max(p => p.Sort) + 1 : 0);
            item.LeaveSort = 0;
            item.EnterSort = 0;
            Clipboard.SetText(JsonConvert.SerializeObject(item), TextDataFormat.UnicodeText);
        }

        /// <summary>
        /// 粘贴组件或图片
        /// </summary>
        private void DoPasted()
        {
            // A component JSON on the clipboard takes priority; only when there is none is an
            // image tried, and its path goes through DoInsertImage. A pasted component is added
            // without resetting Z, so it keeps the Z saved at copy time.
            if (!IsEditorMode) return;
            ClipBoradCommand clipBoradCommand = new ClipBoradCommand();
            var item = clipBoradCommand.GetDragItemJson();
            if (item != null)
            {
                LoadComopent(item);
                return;
            }
            string image = clipBoradCommand.GetImage();
            if (string.IsNullOrEmpty(image))
                return;
            DoInsertImage(image);
        }

        /// <summary>
        /// 添加卡片
        /// </summary>
        private void InsertRotateCard(XEditorWindow window)
        {
            // A null model opens the card editor for a new card; the component is inserted only
            // when the dialog returns true.
            DiagramDesigner.RotateCard.RotateCardEditor dlg = new DiagramDesigner.RotateCard.RotateCardEditor(_bookId, null)
            {
                Owner = window,
            };
            var show = dlg.ShowDialog();
            if (show == null || !show.Value) return;
            CardDragItem component = new CardDragItem();
            component.Insert(dlg.Vm);
            InsertComponent(component);
            TrackerManager.Tracker.KeyPoint(LessonKeyPoint.Clickonthequestion, null);
        }

        /// <summary>
        /// 数据装载
        /// </summary>
        /// <param name="edit"></param>
        private void DoLoaded(Editor edit)
        {
            // Same path as DoPlayed, including the Version 1 check, but SaveData is left as it is
            // and no preview click handlers are attached.
            var data = edit.DeepClone();
            Background = data.Backgound;
            PlayedSequence = data.Version == 1d
                ? data.AnimationPlayList
                : data.Item.OldToSequences();
            LoadComponents(data.Item);
            PlayedSequence.UpdateToCanvasDragItem(Components);
        }

        /// <summary>
        /// 添加几何图形
        /// </summary>
        private void DoInsertPolygon()
        {
            // The polygon is inserted without calling Insert, unlike the one built in
            // DoInsertedGeometry.
            RegularPolygonDragItem component = new RegularPolygonDragItem();
            InsertComponent(component);
        }

        /// <summary>
        /// 删除组件
        /// </summary>
        /// <param name="obj">组件</param>
        private void DoDeleted(CanvasDragItem obj)
        {
            // The double-click handler is unhooked before removal, matching the hook in
            // InsertComponent. Each of the item's animation ids is then removed from
            // PlayedSequence, iterating a copy of the item's list; the item's own list is left as
            // it is.
            if (obj == null) return;
            obj.MouseDoubleClick -= Item_MouseDoubleClick;
            Components.Remove(obj);
            obj.AnimationSettingList.ToList().ForEach(p => RemoveAnimation(p.Id));
        }

        /// <summary>
        /// 保存咔片
        /// </summary>
        private void DoSaved(XEditorWindow window)
        {
            // Answering no closes the window with Result false and leaves SaveData untouched.
            // Answering yes builds SaveData, takes the thumbnail snapshot while the window is
            // still open, and then closes it with Result true.
            if (!CustomMessageBox.Question("是否保存编辑?", "保存", "退出", window))
            {
                window.Result = false;
                window.Close();
                return;
            }
            SaveData = new Editor
            {
                Version = 1d,
                Backgound = _background,
                Item = SaveComponents(),
                AnimationPlayList = PlayedSequence
            };
            ImageThumbnail = window.XEditor.CloudSnapShot(_bookId, true);
            window.Result = true;
            window.Close();
        }
        /// <summary>
        /// 导出
        /// </summary>
        /// <param name="window"></param>
        public void Export(XEditorWindow window)
        {
            // Builds the same record as saving but keeps the window open; every export from this
            // instance passes the same Guid to ExportFunc.
            SaveData = new Editor
            {
                Version = 1d,
                Backgound = _background,
                AnimationPlayList = PlayedSequence,
                Item = SaveComponents()
            };
            ImageThumbnail = window.XEditor.CloudSnapShot(_bookId, true);
            ExportFunc?.Invoke(SaveData, ImageThumbnail, Guid);
        }
        /// <summary>
        /// 插入表格
        /// </summary>
        /// <param name="obj"></param>
        private void DoInsertTable(KeyValuePair<int, int>? obj)
        {
            // Key is the row count and Value the column count. Both must be positive, e.g. (3, 4)
            // inserts a 3-row, 4-column table, while (0, 4) or a null value is ignored silently.
            if (!obj.HasValue) return;
            int row = obj.Value.Key;
            int col = obj.Value.Value;
            if (row > 0 && col > 0)
            {
                TableDragItem component = new TableDragItem();
                component.Insert(row, col);
                InsertComponent(component);
                TrackerManager.Tracker.KeyPoint(LessonKeyPoint.Clickontheform, null);
            }
        }

        /// <summary>
        /// 插入化学公式
        /// </summary>
        /// <param name="window"></param>
        private void DoInsertChemistry(Window window)
        {
            // Opens the formula dialog empty with the chemical type; it differs from DoInsertMath
            // only in the element type and the tracker key point.
            MathEditorDialog dlg = new MathEditorDialog("", ElementType.Chemical, _bookId, window);
            var show = dlg.ShowDialog();
            if (show == null || !show.Value) return;
            MathTypeDragItem component = new MathTypeDragItem();
            component.Insert(dlg.Data);
            InsertComponent(component);
            TrackerManager.Tracker.KeyPoint(LessonKeyPoint.Clickchemicalequation, null);
        }

        /// <summary>
        /// 插入数学公式
        /// </summary>
        /// <param name="window"></param>
        private void DoInsertMath(Window window)
        {
            MathEditorDialog dlg = new MathEditorDialog("", ElementType.Mathematics, _bookId, window);
            var show = dlg.ShowDialog();
            if (show == null || !show.Value) return;
            MathTypeDragItem component = new MathTypeDragItem();
            component.Insert(dlg.Data);
            InsertComponent(component);
            TrackerManager.Tracker.KeyPoint(LessonKeyPoint.Clickmathematicalformula, null);
        }

        /// <summary>
        /// 插入图片
        /// </summary>
        /// <param name="fileName"></param>
        private void DoInsertImage(string fileName)
        {
            // The limit is 5 * 1024 * 1024 = 5,242,880 bytes. An empty name opens a multi-select
            // file dialog. Any other name is split on '*', so "a.png*b.jpg" gives two files. Files
            // at or above the limit are skipped with a message, and each remaining file is
            // inserted and recorded separately.
            int sizeLimit = 5 * 1024 * 1024;
            List<string> files;
            if (string.IsNullOrEmpty(fileName))
            {
                OpenFileDialog dlg = new OpenFileDialog()
                {
                    Multiselect = true,
                    Filter = "图片|*.jpg;*.png;*.gif"
                };
                var show = dlg.ShowDialog();
                if (show == null || !show.Value) return;
                files = dlg.FileNames.ToList();
            }
            else
            {
                files = fileName.Split('*').ToList();
            }
            foreach (var file in files)
            {
                if (new System.IO.FileInfo(file).Length >= sizeLimit)
                {
                    MessageBox.Show("文件超过5Mb，请处理图片大小");
                    continue;
                }
                else
                {
                    ImageDragItem component = new ImageDragItem();
                    component.Insert(file, this._bookId);
                    InsertComponent(component);
                    TrackerManager.Tracker.KeyPoint(LessonKeyPoint.Clickonthepicture, null);
                }
            }
        }
        /// <summary>
        /// 插入文本
        /// </summary>
        private void DoInsertText()
        {
            TextDragItem component = new TextDragItem();
            InsertComponent(component);
            TrackerManager.Tracker.KeyPoint(LessonKeyPoint.Clicktextinput, null);
        }
        /// <summary>
        /// 插入几何图形
        /// </summary>
        /// <param name="parameters"></param>
        private void DoInsertedGeometry(object[] parameters)
        {
            // parameters[0] must be an ElementType. Only a regular polygon reads parameters[1],
            // which is converted by ToIntEx with 3 as its argument and passed to Insert.
            ElementType type = (ElementType)parameters[0];
            CanvasDragItem component = ElementFactory.Create(type);
            if (type == ElementType.RegularPolygon)
            {
                ((RegularPolygonDragItem)component).Insert(parameters[1].ToIntEx(3));
            }
            InsertComponent(component);
            TrackerManager.Tracker.KeyPoint(LessonKeyPoint.Clickonthegraph, null);
        }
        #endregion

        #region util methods
        /// <summary>
        /// 添加组件
        /// </summary>
        /// <param name="item"></param>
        private void InsertComponent(CanvasDragItem item, bool reSetZ = true)
        {
            // Stacks the new item one above the current top, e.g. Z values 0, 1 and 4 give 5, or 0
            // on an empty canvas. Loaded and pasted items pass false to keep their stored Z. The
            // double-click handler is hooked only in editor mode.
            if (reSetZ)
            {
                item.Z = Components.Any() ? Components.Max(p => p.Z) + 1 : 0;
            }
            if (IsEditorMode)
            {
                item.MouseDoubleClick += Item_MouseDoubleClick;
            }
            Components.Add(item);
        }

        /// <summary>
        /// 移除动画
        /// </summary>
        /// <param name="anmationId"></param>
        private void RemoveAnimation(string anmationId)
        {
            // Finds the play step that holds the id and removes just that entry. A step left with
            // no entries is dropped from the sequence, while a step that still holds other
            // animations stays in place.
            if (!PlayedSequence.Any()) return;
            var playItem =
                PlayedSequence?.FirstOrDefault(
                    p => p.WithItemAnimations.Select(a => a.AnimationId).Contains(anmationId));
            var withItem = playItem?.WithItemAnimations.FirstOrDefault(p => p.AnimationId == anmationId);
            if (withItem == null) return;
            playItem.WithItemAnimations.Remove(withItem);
            if (!playItem.WithItemAnimations.Any()) PlayedSequence.Remove(playItem);
            PlayedSequence.UpdateToCanvasDragItem(Components);
        }

        /// <summary>
        /// 添加动画
        /// </summary>
        /// <param name="anmationId"></param>
        private void AddAnimation(string anmationId)
        {
            // Each call creates its own step holding one animation, so a new animation always
            // plays after all existing steps.
            if (PlayedSequence == null) PlayedSequence = new List<AnimationPlayItem>();
            AnimationPlayItem newOne = new AnimationPlayItem();
            newOne.WithItemAnimations.Add(new AnimationComponent() { AnimationId = anmationId });
            PlayedSequence.Add(newOne);
            PlayedSequence.UpdateToCanvasDragItem(Components);
        }

        #endregion

        #region 数据加载/保存
        /// <summary>
        /// 动画播序
        /// </summary>
        public List<AnimationPlayItem> PlayedSequence { get; set; } = new List<AnimationPlayItem>();
        /// <summary>
        /// 装载数据
        /// </summary>
        /// <param name="item"></param>
        public void LoadComopent(EditorItem item)
        {
            // Items are marked as player items whenever the view model is not in editor mode.
            CanvasDragItem element = ElementFactory.Create(item);
            element.IsPlayer = !IsEditorMode;
            InsertComponent(element, false);
        }
        /// <summary>
        /// 批量加载数据
        /// </summary>
        /// <param name="items"></param>
        public void LoadComponents(List<EditorItem> items)
        {
            // Items are loaded in list order, each through LoadComopent with its stored Z kept.
            items.ForEach(LoadComopent);
        }

        /// <summary>
        /// 保存数据
        /// </summary>
        /// <returns></returns>
        public List<EditorItem> SaveComponents()
        {
            // The list follows the order of Components, not Z order; each item serialises itself
            // through Save.
            return Components.Select(p => p.Save()).ToList();
        }

        /// <summary>
        /// 处理双击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Item_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A card item is edited through a deep clone of its data, so cancelling the dialog
            // leaves the card unchanged; the card is updated only when the dialog returns true. A
            // math item reopens the formula dialog with its current LaTeX and formula type and is
            // updated only on true.
            CardDragItem card = sender as CardDragItem;
            if (card != null)
            {
                Window own = Window.GetWindow(card);
                CardMainModel model = card.Data.DeepClone().ToCardMainModel(_bookId, IsEditorMode);
                DiagramDesigner.RotateCard.RotateCardEditor dlg = new DiagramDesigner.RotateCard.RotateCardEditor(_bookId, model)
                {
                    Owner = own,
                };
                var show = dlg.ShowDialog();
                if (show == null || !show.Value) return;
                card.Update(dlg.Vm);
            }
            MathTypeDragItem math = sender as MathTypeDragItem;
            if (math != null)
            {
                Window own = Window.GetWindow(math);
                MathEditorDialog dlg = new MathEditorDialog(math.Data.Latex, math.Data.FormulaType, _bookId, own);
                var show = dlg.ShowDialog();
                if (show == null || !show.Value) return;
                math.Update(dlg.Data);
            }
        }
        #endregion
    }

}
