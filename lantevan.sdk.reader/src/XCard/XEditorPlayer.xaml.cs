/*
 * Shows a card editor's content in a window and steps through its animations one at a time.
 * SetContext, reached through ShowDialog3 or Preload, builds a view model from the editor and
 * flattens its played sequence into _animationItems. PlayNext and PlayPrevious walk that list,
 * sharing _currentAnimationIndex as a cursor. Clicks and the Right key move forward, Left moves
 * back and Escape closes, but in teaching mode these inputs are never wired. On close, the view
 * model's canvas items are disposed.
 */
using lantevan.sdk.reader.View.Textbook;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace lantevan.sdk.reader.XCard
{
    /// <summary>
    /// XEditorPlayer.xaml 的交互逻辑
    /// </summary>
    public partial class XEditorPlayer : Window
    {
        private ViewModels.DiagramMainViewModel _vm;

        /// <summary>
        /// One entry per animation in play order; the same canvas element can appear in several
        /// entries.
        /// </summary>
        private List<PlayCanvasItem> _animationItems = new List<PlayCanvasItem>();

        /// <summary>
        /// Index of the entry PlayNext runs next; entries below it have been played. It stays
        /// between 0 and the list count.
        /// </summary>
        private int _currentAnimationIndex;

        public XEditorPlayer()
        {
            InitializeComponent();
            this.Closing += XEditorPlayer_Closing;
            // In teaching mode the constructor returns here, so only the Closing handler is
            // attached.
            if (SELMELIO.SelvaRa.Paramter.CommonParamter.Instance.IsTeaching)
            {
                return;
            }
            player.MouseLeftButtonDown += Player_MouseLeftButtonDown;
            PreviewKeyDown += XEditorPlayer_KeyDown;
        }

        private void XEditorPlayer_Closing(object sender, CancelEventArgs e)
        {
            SELMELIO.Utilities.VisualHelper.CorrectMouseCapture(BaseBookReader.Instance);
            if (SELMELIO.SelvaRa.Paramter.CommonParamter.Instance.IsTeaching)
            {
                player.MouseLeftButtonDown -= Player_MouseLeftButtonDown;
                PreviewKeyDown -= XEditorPlayer_KeyDown;
            }
            Closing -= XEditorPlayer_Closing;
            _vm.Components.OfType<Items.CanvasDragItem>().ToList().ForEach(p =>
            {
                p.Dispose();
            });
        }

        private void XEditorPlayer_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    CloseWin();
                    break;
                case Key.Left:
                    PlayPrevious();
                    break;
                case Key.Right:
                    PlayNext();
                    break;
            }
        }

        /// <summary>
        /// 显示作品
        /// </summary>
        /// <param name="editor">作品</param>
        /// <param name="onwer">拥有主窗体</param>
        /// <param name="bookId">教材编码</param>
        public void ShowDialog3(lantevan.sdk.models.LessonData.Card.Editor editor, Window onwer, string bookId)
        {
            // Despite the name, the window is shown modelessly with Show.
            SetContext(editor, onwer, bookId);
            Show();
        }

        /// <summary>
        /// Builds the content without showing the window and passes the window to
        /// WinStateHelper.WatchClosed.
        /// </summary>
        public void Preload(lantevan.sdk.models.LessonData.Card.Editor editor, Window onwer, string bookId)
        {
            SetContext(editor, onwer, bookId);
            lantevan.sdk.reader.Common.WinStateHelper.WatchClosed(this);
        }

        private void SetContext(lantevan.sdk.models.LessonData.Card.Editor editor, Window onwer, string bookId)
        {
            if (onwer != null)
            {
                this.Owner = onwer;
            }

            _vm = new ViewModels.DiagramMainViewModel(false, bookId);
            // PlayerCommand loads the editor into the view model; PlayedSequence and Components
            // are read from it afterwards.
            _vm.PlayerCommand.Execute(editor);

            if (_vm.PlayedSequence != null)
            {
                foreach (var animationPlayItem in _vm.PlayedSequence)
                {
                    foreach (var animation in animationPlayItem.WithItemAnimations)
                    {
                        // Takes the first canvas element whose settings include this animation id;
                        // an animation with no matching element is skipped.
                        var playItem = _vm.Components.OfType<Items.CanvasDragItem>().FirstOrDefault(p => p.AnimationSettingList.Select(o => o.Id).Contains(animation.AnimationId));
                        if (playItem != null)
                        {
                            var eType = playItem.AnimationSettingList.First(p => p.Id == animation.AnimationId).Event;
                            bool isInList = _animationItems.Select(p => p.PlayItem).Contains(playItem);
                            // The second argument is true only the first time an element enters
                            // the list. For example, element A with animations a1 then a2 gets
                            // AnimationInit(a1's event, true), then AnimationInit(a2's event,
                            // false).
                            playItem.AnimationInit(eType, !isInList);
                            var playCanvasItem = new PlayCanvasItem()
                            {
                                PlayItem = playItem,
                                Settings = playItem.AnimationSettingList.First(p => p.Id == animation.AnimationId)
                            };
                            _animationItems.Add(playCanvasItem);
                        }
                    }
                }
            }

            DataContext = _vm;
        }

        private void Player_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            PlayNext();
        }

        /// <summary>
        /// 播放下一个动画
        /// </summary>
        /// <returns>剩余的动画</returns>
        public int PlayNext()
        {
            if (HasNext() == false)
            {
                return 0;
            }
            // The post-increment moves the cursor past the entry before it plays. With 3 entries
            // and the cursor at 0, entry 0 plays, the cursor becomes 1 and the method returns 2.
            var animationItem = _animationItems[_currentAnimationIndex++];
            if (animationItem == null)
            {
                // A null entry still uses up its slot, because the cursor has already advanced.
                return 0;
            }

            animationItem.PlayItem.PlayAnimation(animationItem.Settings);
            return _animationItems.Count - _currentAnimationIndex;
        }

        /// <summary>
        /// 播放上一个动画
        /// </summary>
        /// <returns>剩余的动画</returns>
        public int PlayPrevious()
        {
            if (HasPrevious() == false)
            {
                return 0;
            }
            // The pre-decrement steps back onto the last played entry. With 3 entries and the
            // cursor at 2, the cursor becomes 1, entry 1 is reset and the method returns 2,
            // counting the reset entry as remaining.
            var animationItem = _animationItems[--_currentAnimationIndex];

            if (animationItem == null)
            {
                return 0;
            }

            // Steps back by re-initialising the element for this setting's event rather than
            // playing anything in reverse.
            animationItem.PlayItem.AnimationInit(animationItem.Settings.Event, true);
            return _animationItems.Count - _currentAnimationIndex;
        }

        /// <summary>
        /// 判断是否存在下一个动画
        /// </summary>
        /// <returns>播放器里面是否还存在下一个动画</returns>
        public bool HasNext()
        {
            return _animationItems?.Count != 0 && _currentAnimationIndex < _animationItems?.Count;
        }

        /// <summary>
        /// 判断播放器里面是否存在之前的动画
        /// </summary>
        /// <returns>是否还存在之前的动画</returns>
        public bool HasPrevious()
        {
            return _animationItems?.Count != 0 && _currentAnimationIndex != 0;
        }

        /// <summary>
        /// 关闭当前窗体
        /// </summary>
        public void CloseWin()
        {
            // Close runs XEditorPlayer_Closing, which disposes the canvas items, before the list
            // and cursor are reset.
            Close();
            _animationItems.Clear();
            _currentAnimationIndex = 0;
        }
    }
}
