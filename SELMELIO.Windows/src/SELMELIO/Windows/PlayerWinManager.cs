using System;
using SELMELIO.Models.Interface;

namespace SELMELIO.Windows
{
    /// <summary>
    /// Carries the messages between the reader's player tool bar and the window it drives: the
    /// window says which buttons it supports (feature messages), the tool bar sends the button
    /// presses (command messages) to whoever subscribed. A window shown over another one backs
    /// up the current state and restores it when it closes.
    /// </summary>
    public class PlayerWinManager
    {
        private PlayerFeatureMsg mCurFeatureMsg;
        private PlayerFeatureMsg mBackupFeatureMsg;
        private Action<PlayerCommandMsg> mBackupSubscribers;

        public static PlayerWinManager Instance { get; } = new PlayerWinManager();

        /// <summary>The features of the last feature message.</summary>
        public PlayerFeatures CurFeatures
        {
            get { return mCurFeatureMsg == null ? PlayerFeatures.None : mCurFeatureMsg.Features; }
        }

        /// <summary>The tool bar's handler of feature messages.</summary>
        public Action<PlayerFeatureMsg> OnFeatureMsgReceived { get; set; }

        /// <summary>The windows' handlers of the tool bar's commands.</summary>
        public event Action<PlayerCommandMsg> OnCommandMsgReceived;

        public void SendMsg(PlayerFeatureMsg msg)
        {
            mCurFeatureMsg = msg;
            OnFeatureMsgReceived?.Invoke(msg);
        }

        public void SendMsg(PlayerCommandMsg msg)
        {
            OnCommandMsgReceived?.Invoke(msg);
        }

        public void ClearCommandSubscriber()
        {
            OnCommandMsgReceived = null;
        }

        public void BackupCurrentState()
        {
            mBackupFeatureMsg = mCurFeatureMsg;
            mBackupSubscribers = OnCommandMsgReceived;
        }

        public void ClearBackupData()
        {
            mBackupFeatureMsg = null;
            mBackupSubscribers = null;
        }

        /// <summary>
        /// Gives the backed-up window its commands and its tool bar back.
        /// </summary>
        public void Restore()
        {
            if (mBackupFeatureMsg == null && mBackupSubscribers == null)
            {
                return;
            }
            OnCommandMsgReceived = mBackupSubscribers;
            if (mBackupFeatureMsg != null)
            {
                SendMsg(mBackupFeatureMsg);
            }
            ClearBackupData();
        }
    }
}
