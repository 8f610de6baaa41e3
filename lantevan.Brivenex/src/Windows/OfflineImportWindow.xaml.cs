/*
 * Opens an offline courseware file whose first 4096 bytes hold an encrypted header; the remaining
 * bytes are passed to DotZipHelper.Decompression. Start does the work on a background task: it
 * decrypts the header, extracts the rest into the local player save folder, builds a player URL
 * and hands it to CefWindow on the UI thread. The cancel button shares _ts with that task, and
 * cancelling it before the UI step runs stops the player from opening.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using SELMELIO.Utilities;
using SELMELIO.Windows;

namespace lantevan.Brivenex.Windows
{
    /// <summary>
    /// OfflineImportWindow.xaml 的交互逻辑
    /// </summary>
    public partial class OfflineImportWindow
    {

        /// <summary>
        /// Cancelled and disposed by btnCancel_Click; the queued UI step checks its token before
        /// opening the player.
        /// </summary>
        private CancellationTokenSource _ts;

        public OfflineImportWindow()
        {
            InitializeComponent();
            this._ts = new CancellationTokenSource();
        }

        /// <summary>
        /// Optional; it is invoked only after the user confirms cancelling.
        /// </summary>
        public Action ExitClientCallback { get; set; }

        public async void Start(string openFileName)
        {
            var token = _ts.Token;
            await Task.Factory.StartNew(() =>
            {

                try
                {
                    var bytes = new byte[4096];
                    using (var stream = File.OpenRead(openFileName))
                    {
                        // Reads at most 4096 bytes as the header; for a shorter file the remaining
                        // bytes stay zero.
                        stream.Read(bytes, 0, bytes.Length);
                    }

                    // The header text ends at the first zero byte, or spans all 4096 bytes if
                    // there is none.
                    var callBackIndex = Array.IndexOf(bytes, (byte) 0);
                    var callBackEncryptStr = Encoding.UTF8.GetString(bytes, 0, callBackIndex < 0 ? bytes.Length : callBackIndex);
                    var callBackStr = new EncryptorHelper().StringDecrypt(callBackEncryptStr);
                    // The first "$$$$lantevan$$$$" segment is the courseware id placed in the player
                    // url. The whole decrypted string also goes to Decompression.
                    var url = callBackStr.Split(new[] { "$$$$lantevan$$$$" }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault();

                    // Reading starts at offset 4096, past the header, no matter where the header
                    // text ended.
                    using (Stream readStream = new OffsetStream(openFileName, bytes.Length))
                    {
                        DotZipHelper.Decompression(readStream, ConstValues.LOCAL_BRIVENEX_PLAYER_SAVE_PATH, true, null, callBackStr);
                    }

                    // An id of "abc" gives OfflineWebUrl followed by "#/player/abc?page=0"; if no
                    // id was found, the id part is empty.
                    url = String.Format("{0}#/player/{1}?page=0", NbParameters.Instance.OfflineWebUrl, url);

                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // A cancel that arrives before this queued step runs stops the player from
                        // opening.
                        if (token.IsCancellationRequested)
                            return;
                        CefWindow.Instance.Owner = Application.Current.MainWindow;
                        CefWindow.Instance.SetMode(true);
                        CefWindow.Instance.NavigateToLocal(url);
                        this._ts.Dispose();
                        this.Close();

                    }));
                }
                catch (Exception ex)
                {
                    // Any failure is shown in a message box, and the finally block queues Close in
                    // both outcomes.
                    this.Dispatcher.BeginInvoke(new Action(() => System.Windows.MessageBox.Show(ex.Message)));
                }
                finally
                {
                    this.Dispatcher.BeginInvoke(new Action(() => this.Close()));
                }
            }, _ts.Token);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens unless the user confirms the question.
            if (!CustomMessageBox.Question("取消打开课件吗？", "确定", "取消", this, WindowStartupLocation.CenterOwner))
                return;
            try
            {
                _ts.Cancel();
                if (this.ExitClientCallback == null)
                    return;
                this.ExitClientCallback();
            }
            finally
            {
                // The finally block disposes the token source and closes the window even when
                // ExitClientCallback is absent or throws.
                this._ts.Dispose();
                this.Close();
            }

           
        }
    }
}
