/*
 * Shows a document inside an embedded Chromium browser and controls it through named messages sent
 * with ReaderHelper.SendBrowserMessage. The constructor attaches the load handlers, and the first
 * completed frame load attaches the toolbar and combo box handlers and the Ctrl+wheel zoom. The
 * page, zoom and catalog actions call CheckWordIsNotSupport, which reads the shared
 * isLoadingFirstFrame flag and shows a toast while the document is still loading.
 */
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Interop;
using Xilium.CefGlue;
using Xilium.CefGlue.WindowsForms;
using SELMELIO.Controls;
using SELMELIO.Log;
using SELMELIO.Logs;
using SELMELIO.Player.CefWebPlayer;
using SELMELIO.WinAPI;
using SELMELIO.HttpProxy;
using SELMELIO.Utilities;
using System.Windows.Markup;

namespace SELMELIO.Player.Players
{
	public partial class WordPlayerWindow : PlayerBaseWindow
	{
		private int mTotalPageNum = 0;

		private System.Windows.Controls.Primitives.Popup m_popToolsGroup;

		/// <summary>
		/// The hosted browser, whose wheel events reach the zoom.
		/// </summary>
		private System.Windows.Forms.Control mForm
		{
			get { return cefBrowser; }
		}

		public WordPlayerWindow(string url, int pageNum)
		{
			InitializeComponent();
			InitOverLay();
			this.Title = "SELMELIO Word 阅读器";
			MyStatusBar.IsEnabled = false;
			// Keeps its own reference to the XAML tools popup.
			m_popToolsGroup = popToolsGroup;
			cefBrowser.FrameLoadStart += (s, e) =>
			{
				ScriptRunner.InitScriptRunner(cefBrowser.GetBrowser().GetMainFrame(), url, "WORD");

				// The loading indicator and start page are set only when the main frame's address
				// begins with the given url, not when a sub-page or other address loads.
				if (cefBrowser.GetMainFrame() != null && cefBrowser.GetMainFrame().Url.StartsWith(url))
				{
					ShowLoadingWaiting();
					ComboxPage.SetCurPage(pageNum.ToString());
				}
			};

			// Every handler below is attached inside FrameLoadEnd on the first frame load only,
			// so a single click sends its message once.
			cefBrowser.FrameLoadEnd += (s, e) =>
			{
				HiddenLoadingWaiting();

				// Later frame loads still hide the loading indicator but return here, because the
				// first load clears the flag before any handler is attached.
				if (!isLoadingFirstFrame)
					return;
				isLoadingFirstFrame = false;

				btnRotateRight.IsChecked = true;
				btnRotateLeft.IsChecked = true;
				btnRotateRight.Click += (SS, EE) =>
				{
					IsRotatePage = true;
					ReaderHelper.SendBrowserMessage(cefBrowser, "word_msg_rotate_right", "1", false);
				};
				btnRotateLeft.Click += (SS, EE) =>
				{
					IsRotatePage = false;
					ReaderHelper.SendBrowserMessage(cefBrowser, "word_msg_rotate_right", "1", false);
				};

				btnPrevPage.Click += btnPrevPage_Click;
				btnNextPage.Click += btnNextPage_Click;
				btnZoomout.Click += btnZoomout_Click;
				btnZoomin.Click += btnZoomin_Click;
				btnFullScreen.Click += BtnFullScreen_Click;
				btnShowCataLog.Click += btnShowCataLog_Click;
				ComboxPage.SelectionChangedEvent += ComboxPage_SelectionChanged;

				// The wheel hook is attached to the WinForms browser control, because the browser
				// receives the wheel events and the WPF window does not.
				mForm.MouseWheel += new System.Windows.Forms.MouseEventHandler(SetZoomStep);
			};
		}

		protected override void InitOverLay()
		{
			base.InitOverLay();
		}

		private void ComboxPage_SelectionChanged(int pageNum)
		{
			ReaderHelper.SendBrowserMessage(cefBrowser, "word_msg_set_page", pageNum.ToString(), false);

			CheckWordIsNotSupport();
		}

		private void btnPrevPage_Click(object sender, EventArgs e)
		{
			ReaderHelper.SendBrowserMessage(cefBrowser, "word_msg_set_page", "" + 1, false);
			CheckWordIsNotSupport();
		}

		private void btnNextPage_Click(object sender, EventArgs e)
		{
			ReaderHelper.SendBrowserMessage(cefBrowser, "word_msg_set_page", "" + 2, false);
			CheckWordIsNotSupport();
		}

		private void btnZoomout_Click(object sender, EventArgs e)
		{
			ReaderHelper.SendBrowserMessage(cefBrowser, "word_msg_zoomout", "" + 4, false);
			CheckWordIsNotSupport();
		}

		private void btnZoomin_Click(object sender, EventArgs e)
		{
			ReaderHelper.SendBrowserMessage(cefBrowser, "word_msg_zoomin", "" + 5, false);
			CheckWordIsNotSupport();
		}

		private void btnRotateRight_Click(object sender, RoutedEventArgs e)
		{
			IsRotatePage = true;
			ReaderHelper.SendBrowserMessage(cefBrowser, "word_msg_rotate_right", "1", false);
		}

		private void btnRotateLeft_Click(object sender, RoutedEventArgs e)
		{
			IsRotatePage = false;
			ReaderHelper.SendBrowserMessage(cefBrowser, "word_msg_rotate_right", "1", false);
		}

		/// <summary>
		/// Ctrl with the wheel zooms the document in or out.
		/// </summary>
		private void SetZoomStep(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Control.ModifierKeys reads the live keyboard state, so a plain wheel scroll with no
			// Ctrl held returns here and the page scrolls as usual.
			if ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control) == 0)
			{
				return;
			}
			// Sign of Delta chooses the direction: one notch up (Delta 120) zooms in, one notch
			// down (-120) zooms out, and 0 does nothing.
			if (e.Delta > 0)
			{
				btnZoomin_Click(sender, e);
			}
			else if (e.Delta < 0)
			{
				btnZoomout_Click(sender, e);
			}
		}

		/// <summary>
		/// Tells the user when the document has not come up, so the command could not reach it.
		/// </summary>
		private void CheckWordIsNotSupport()
		{
			if (isLoadingFirstFrame)
			{
				SELMELIO.Windows.MsgToast.Show("文档尚未加载完成，暂不支持此操作");
			}
		}

		private void BtnFullScreen_Click(object sender, RoutedEventArgs e)
		{
			// Full screen is counted only when the window is both maximized and borderless. A
			// window that is maximized with a border therefore goes to borderless maximized
			// instead of being restored.
			if (this.WindowState == WindowState.Maximized && this.WindowStyle == WindowStyle.None)
			{
				this.WindowStyle = WindowStyle.SingleBorderWindow;
				this.WindowState = WindowState.Normal;
			}
			else
			{
				this.WindowStyle = WindowStyle.None;
				this.WindowState = WindowState.Maximized;
			}
		}

		private void btnShowCataLog_Click(object sender, RoutedEventArgs e)
		{
			// Toggles the catalog and always closes the catalog list and bookmark popups, so
			// opening the catalog never leaves them on top.
			popCatalog.IsOpen = !popCatalog.IsOpen;
			popCatalogList.IsOpen = false;
			popBookmark.IsOpen = false;
			CheckWordIsNotSupport();
		}
	}
}
