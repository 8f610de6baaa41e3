/*
 * Shows a slide deck inside an embedded Chromium browser and drives it only through named messages
 * sent with ReaderHelper.SendBrowserMessage. The constructor wires up the browser's load events,
 * the page buttons and the page combo box. The page combo box is filled when the start page loads,
 * and the file address is sent each time a frame finishes loading. The previous, next and
 * page-select controls send their messages straight away, with no check that loading has finished.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media.Effects;
using Xilium.CefGlue.WindowsForms;
using Xilium.CefGlue;
using System.Resources;
using SELMELIO.Logs;
using SELMELIO.Player.CefWebPlayer;
using Microsoft.Win32;
using SELMELIO.Controls;
using System.Windows.Interop;
using SELMELIO.Utilities;
using SELMELIO.HttpProxy;
using System.Windows.Markup;

namespace SELMELIO.Player.Players
{
	public partial class PPTPlayerWindow : PlayerBaseWindow
	{

		private int mTotalPageNum = 0;

		private string mPPtFile = "";

		public PPTPlayerWindow(string url, int pageNum, string pptFile)
		{
			InitializeComponent();
			InitOverLay();
			mPPtFile = pptFile;
			this.Title = "SELMELIO PPT 阅读器";
			MyStatusBar.IsEnabled = false;
			// The script runner is set up on every frame load, but the page list and start page
			// are set only when the main frame's address begins with the given url.
			cefBrowser.FrameLoadStart += (s, e) =>
			{
				ScriptRunner.InitScriptRunner(cefBrowser.GetBrowser().GetMainFrame(), url, "PPT");
				if (cefBrowser.GetMainFrame() != null && cefBrowser.GetMainFrame().Url.StartsWith(url))
				{
					ShowLoadingWaiting();
					ComboxPage.SetPageItems(pptFile);
					ComboxPage.SetCurPage(pageNum.ToString());
				}
			};

			// This handler runs on each frame load with no first-load check, so a non-empty file
			// address is sent again on every load.
			cefBrowser.FrameLoadEnd += (s, e) =>
			{
				if (mPPtFile != "")
				{
					ReaderHelper.SendBrowserMessage(cefBrowser, "ppt_file_url", mPPtFile);
				}
				HiddenLoadingWaiting();
				isLoadingFirstFrame = false;
			};

			btnPPPT.IsChecked = true;
			btnPrevPage.Click += btnPrevPage_Click;
			btnNextPage.Click += btnNextPage_Click;
			ComboxPage.SelectionChangedEvent += PageSelectionChanged;
		}

		protected override void InitOverLay()
		{
			base.InitOverLay();
		}

		private void PageSelectionChanged(int pageNum)
		{
			ReaderHelper.SendBrowserMessage(cefBrowser, "ppt_switch_page", pageNum.ToString(), false);
		}

		/// <summary>
		/// Previous and next both send a fixed "0" argument; the page itself is tracked on the
		/// browser side.
		/// </summary>
		private void btnPrevPage_Click(object sender, EventArgs e)
		{
			ReaderHelper.SendBrowserMessage(cefBrowser, "ppt_pre_page", "" + 0, false);
		}

		private void btnNextPage_Click(object sender, EventArgs e)
		{
			ReaderHelper.SendBrowserMessage(cefBrowser, "ppt_next_page", "" + 0, false);
		}
	}
}
