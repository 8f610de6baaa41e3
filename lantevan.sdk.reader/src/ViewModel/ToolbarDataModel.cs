/*
 * Backs a reader toolbar: boolean properties drive button visibility, enabled state and which side
 * panel is expanded, and lazily created commands carry each button press outward. Most commands
 * wrap a PlayerCommand value in a PlayerCommandMsg and pass it to
 * PlayerWinManager.Instance.SendMsg, while minimize calls BaseBookReader.Instance directly. Data
 * also flows the other way: the constructor registers HandleFeatureCommand as the manager's
 * feature callback, and each incoming PlayerFeatureMsg resets the visibility of the previous/next,
 * rotate and zoom button pairs. The two expansion flags keep each other opposite once either of
 * them changes.
 */
using Microsoft.Practices.Prism.Commands;
using SELMELIO.Models;
using SELMELIO.Models.Interface;
using SELMELIO.Windows;
using lantevan.sdk.reader.View.Textbook;
using System.Windows.Input;

namespace lantevan.sdk.reader.ViewModel
{
    public class ToolbarDataModel : BaseModel
    {
        /// <summary>
        /// Every flag starts false, so each button reads as hidden and disabled until a setter or a
        /// feature message changes it.
        /// </summary>
        private bool mIsBtnPreEnabled;
        private bool mIsBtnNextEnabled;
        private bool mIsBtnMinimizeVisible;
        private bool mIsBtnPreVisible;
        private bool mIsBtnNextVisible;
        private bool mIsBtnRotationLeftVisible;
        private bool mIsBtnRotationRightVisible;
        private bool mIsBtnZoomInVisible;
        private bool mIsBtnZoomOutVisible;
        private bool mIsBtnBookVisible;
        private bool mIsRightExpanded;
        private bool mIsLeftExpanded;

        public bool IsBtnPreEnabled
        {
            get { return mIsBtnPreEnabled; }
            // This setter passes the property name to OnPropertyChanged on every assignment, even
            // when the value is unchanged, and so do the other button setters; only the two
            // expansion setters below skip equal values.
            set
            {
                mIsBtnPreEnabled = value;
                OnPropertyChanged("IsBtnPreEnabled");
            }
        }

        public bool IsBtnNextEnabled
        {
            get { return mIsBtnNextEnabled; }
            set
            {
                mIsBtnNextEnabled = value;
                OnPropertyChanged("IsBtnNextEnabled");
            }
        }

        public bool IsBtnMinimizeVisible
        {
            get { return mIsBtnMinimizeVisible; }
            set
            {
                mIsBtnMinimizeVisible = value;
                OnPropertyChanged("IsBtnMinimizeVisible");
            }
        }

        public bool IsBtnPreVisible
        {
            get { return mIsBtnPreVisible; }
            set
            {
                mIsBtnPreVisible = value;
                OnPropertyChanged("IsBtnPreVisible");
            }
        }

        public bool IsBtnNextVisible
        {
            get { return mIsBtnNextVisible; }
            set
            {
                mIsBtnNextVisible = value;
                OnPropertyChanged("IsBtnNextVisible");
            }
        }

        public bool IsBtnRotationLeftVisible
        {
            get { return mIsBtnRotationLeftVisible; }
            set
            {
                mIsBtnRotationLeftVisible = value;
                OnPropertyChanged("IsBtnRotationLeftVisible");
            }
        }

        public bool IsBtnRotationRightVisible
        {
            get { return mIsBtnRotationRightVisible; }
            set
            {
                mIsBtnRotationRightVisible = value;
                OnPropertyChanged("IsBtnRotationRightVisible");
            }
        }

        public bool IsBtnZoomInVisible
        {
            get { return mIsBtnZoomInVisible; }
            set
            {
                mIsBtnZoomInVisible = value;
                OnPropertyChanged("IsBtnZoomInVisible");
            }
        }

        public bool IsBtnZoomOutVisible
        {
            get { return mIsBtnZoomOutVisible; }
            set
            {
                mIsBtnZoomOutVisible = value;
                OnPropertyChanged("IsBtnZoomOutVisible");
            }
        }

        public bool IsBtnBookVisible
        {
            get { return mIsBtnBookVisible; }
            set
            {
                mIsBtnBookVisible = value;
                OnPropertyChanged("IsBtnBookVisible");
            }
        }

        /// <summary>
        /// Both expansion flags start false, so until one is first changed both panels read as
        /// collapsed; after any real change they stay opposite.
        /// </summary>
        public bool IsRightExpanded
        {
            get { return mIsRightExpanded; }
            set
            {
                // The equality guard ends the mutual recursion with IsLeftExpanded. For example,
                // with right false and left true, setting this to true stores it, notifies, then
                // sets IsLeftExpanded to false. That setter flips left, notifies and assigns true
                // back here, which now returns at once.
                if (mIsRightExpanded == value)
                {
                    return;
                }

                mIsRightExpanded = value;
                OnPropertyChanged("IsRightExpanded");
                IsLeftExpanded = !value;
            }
        }

        public bool IsLeftExpanded
        {
            get { return mIsLeftExpanded; }
            set
            {
                // This mirrors IsRightExpanded. Setting true when both are false stores true,
                // notifies, then assigns IsRightExpanded = false, which returns at its guard
                // because right is already false.
                if (mIsLeftExpanded == value)
                {
                    return;
                }

                mIsLeftExpanded = value;
                OnPropertyChanged("IsLeftExpanded");
                IsRightExpanded = !value;
            }
        }

        private ICommand mOnMinimize;
        public ICommand OnMinimize
        {
            // The ?? creates the DelegateCommand on the first read and caches it in the field, so
            // every binding gets the same instance; the commands below follow the same pattern.
            get { return mOnMinimize ?? (mOnMinimize = new DelegateCommand(HandleMinimize)); }
        }

        private ICommand mOnRotationRight;
        public ICommand OnRotationRight
        {
            get { return mOnRotationRight ?? (mOnRotationRight = new DelegateCommand(HandleRotationRight)); }
        }

        private ICommand mOnRotationLeft;
        public ICommand OnRotationLeft
        {
            get { return mOnRotationLeft ?? (mOnRotationLeft = new DelegateCommand(HandleRotationLeft)); }
        }

        private ICommand mOnZoomOut;
        public ICommand OnZoomOut
        {
            get { return mOnZoomOut ?? (mOnZoomOut = new DelegateCommand(HandleZoomOut)); }
        }

        private ICommand mOnZoomIn;
        public ICommand OnZoomIn
        {
            get { return mOnZoomIn ?? (mOnZoomIn = new DelegateCommand(HandleZoomIn)); }
        }


        private ICommand mOnPre;
        public ICommand OnPre
        {
            get { return mOnPre ?? (mOnPre = new DelegateCommand(HandlePre)); }
        }

        private ICommand mOnNext;
        public ICommand OnNext
        {
            get { return mOnNext ?? (mOnNext = new DelegateCommand(HandleNext)); }
        }

        private ICommand mOnClose;
        public ICommand OnClose
        {
            get { return mOnClose ?? (mOnClose = new DelegateCommand(HandleClose)); }
        }

        private ICommand mOnBookOperation;
        public ICommand OnBookOperation
        {
            get { return mOnBookOperation ?? (mOnBookOperation = new DelegateCommand(HandleBookOperation)); }
        }

        public ToolbarDataModel()
        {
            // This is a plain assignment, not +=, so it replaces whatever callback was registered
            // before, and the most recently constructed toolbar is the one that receives feature
            // messages.
            PlayerWinManager.Instance.OnFeatureMsgReceived = HandleFeatureCommand;
        }
        private void HandleMinimize()
        {
            // Unlike the other handlers, this sends no player message; it invokes the overlay's
            // minimize handler directly with a null sender and null arguments.
            BaseBookReader.Instance.TextbookOverlay_OnMinimize(null, null);
        }

        private void HandleRotationRight()
        {
            PlayerWinManager.Instance.SendMsg(new PlayerCommandMsg() { Command = PlayerCommand.ROTATE_RIGHT });
        }

        private void HandleRotationLeft()
        {
            PlayerWinManager.Instance.SendMsg(new PlayerCommandMsg() { Command = PlayerCommand.ROTATE_LEFT });
        }

        private void HandleZoomOut()
        {
            PlayerWinManager.Instance.SendMsg(new PlayerCommandMsg() { Command = PlayerCommand.ZOOM_OUT });
        }

        private void HandleZoomIn()
        {
            PlayerWinManager.Instance.SendMsg(new PlayerCommandMsg() { Command = PlayerCommand.ZOOM_IN });
        }

        private void HandlePre()
        {
            PlayerWinManager.Instance.SendMsg(new PlayerCommandMsg() { Command = PlayerCommand.PRE });
        }

        private void HandleNext()
        {
            PlayerWinManager.Instance.SendMsg(new PlayerCommandMsg() { Command = PlayerCommand.NEXT });
        }

        private void HandleClose()
        {
            // The close button sends CLOSE_AND_NEXT rather than a command named only for closing.
            PlayerWinManager.Instance.SendMsg(new PlayerCommandMsg() { Command = PlayerCommand.CLOSE_AND_NEXT });
        }

        private void HandleBookOperation()
        {
            PlayerWinManager.Instance.SendMsg(new PlayerCommandMsg() { Command = PlayerCommand.BOOK_OPERATION });
        }

        private void HandleFeatureCommand(PlayerFeatureMsg msg)
        {
            // Each feature flag shows or hides its button pair as a unit. For example, Features =
            // ROTATE | ZOOM hides previous and next but shows both rotation and both zoom buttons.
            // Minimize and book visibility are never changed here.
            if (msg.Features.HasFlag(PlayerFeatures.PREV_NEXT))
            {
                IsBtnPreVisible = true;
                IsBtnNextVisible = true;

                // Enabled states are read from the description only when PREV_NEXT is set;
                // otherwise they keep their last values while the buttons are hidden.
                IsBtnPreEnabled = msg.Description.IsPrevEnabled;
                IsBtnNextEnabled = msg.Description.IsNextEnabled;
            }
            else
            {
                IsBtnPreVisible = false;
                IsBtnNextVisible = false;
            }

            if (msg.Features.HasFlag(PlayerFeatures.ROTATE))
            {
                IsBtnRotationLeftVisible = true;
                IsBtnRotationRightVisible = true;
            }
            else
            {
                IsBtnRotationLeftVisible = false;
                IsBtnRotationRightVisible = false;
            }

            if (msg.Features.HasFlag(PlayerFeatures.ZOOM))
            {
                IsBtnZoomInVisible = true;
                IsBtnZoomOutVisible = true;
            }
            else
            {
                IsBtnZoomInVisible = false;
                IsBtnZoomOutVisible = false;
            }
        }
    }
}
