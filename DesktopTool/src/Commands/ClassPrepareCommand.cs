/*
 * Opens and manages one lesson-preparation window and a companion preview window, driven by the
 * toolbar button and by hub messages. Execute and the "LessonCenterNav" message both go through
 * Navigate, which does one of three things. It creates the window on the default or supplied URL,
 * replaces it when a new URL arrives, or refreshes and restores the existing one. The
 * "OpenPreview" and "ClosePreview" messages rebuild or close a preview window. FrameWindow_Closed
 * also closes that preview whenever the main window closes.
 */
using DigiBook.DataTrack;
using Rostrum.Base;
using Rostrum.BusinessContext;
using Rostrum.Controls;
using Rostrum.Entity;
using Rostrum.Entity.DataTrack;
using MyMessageHub;
using Rostrum.Util;
using Rostrum.Util.HttpEngine;
using System;
using System.Linq;

namespace DesktopTool.Commands
{
    public class ClassPrepareCommand : BaseImageRadioButtonCommand
    {
        public event EventHandler CanExecuteChanged;
        System.Action ClassAction;
        ClassPrepareModule module;
        FrameWindow frameWindow;
        private FrameWindow previewframeWindow;
        string CurrentWinHnd;
        private FrameWindow frameWindowc;
        private PreviewModule previewModule;
        /// <summary>
        /// Registers the hub handlers for this instance; classAction, when given, runs after each
        /// Execute has navigated.
        /// </summary>
        public ClassPrepareCommand(System.Action classAction = null)
        {
            ClassAction = classAction;
            MessageHub.Register("LessonCenterNav", Navigate);
            // The lesson pages' preview, as ResourceCenterCommand opens its resources' one.
            MessageHub.Register("OpenPreview", o =>
            {
                // An empty argument list opens nothing but still reports success to the hub.
                if (o.Count() > 0)
                {
                    ShowPreviewToolWin(o[0].ToString());
                }
                return true;
            });
            MessageHub.Register("ClosePreview", o =>
            {
                if (previewframeWindow != null)
                {
                    previewframeWindow.Close();
                }
                return true;
            });
        }

        /// <summary>
        /// Ties the preview window's lifetime to the main window; any exception from closing the
        /// preview is caught and dropped, so it never escapes the Closed event.
        /// </summary>
        private void FrameWindow_Closed(object sender, EventArgs e)
        {
            try
            {
                if (previewframeWindow != null)
                {
                    previewframeWindow.Close();
                }
            }
            catch (Exception)
            { }
        }

        public override void Execute(object parameter)
        {
            // An empty string selects the default lesson URL without forcing a new window, so a
            // click on an open window only restores and activates it.
            Navigate(new object[] { "" });
            ClassAction?.Invoke();
            MessageHub.Execute("OpenBackGroundCanvas");
            // The click is tracked with a timestamp formatted down to hundredths of a second.
            TrackService.SingleTon.TrackDataOnce(new RecClikClassPrepare(), DateTime.Now.ToString("yyyyMMddHHmmssff"));
        }
        /// <summary>
        /// Reads p[0] as a URL (empty means the default) and optional p[1] as an action word, with
        /// p[2] carrying refresh data. It returns false only when p[0] is missing or not a string.
        /// </summary>
        bool Navigate(params object[] p)
        {
            if (p.Count() > 0 && p[0] is string)
            {

                bool bnew = false;
                string url = BusinessUrl.PrepareLesson;
                if (!string.IsNullOrEmpty(p[0].ToString()))
                {
                    bnew = true;
                    url = p[0].ToString();
                }


                // A window that has been closed is no longer loaded, so it is treated as absent
                // and rebuilt rather than reused.
                if (frameWindow == null || !frameWindow.IsLoaded)
                {
                    if (p.Count() > 1)
                    {
                        // A refresh request while no window is open does nothing instead of
                        // opening one.
                        if (p[1].ToString() == "Refresh")
                        {
                            return true;
                        }

                    }
                    module = new ClassPrepareModule(url);
                    frameWindow = new FrameWindow(module, "备课中心");
                    frameWindow.Show();
                    CurrentWinHnd = CommonHelper.GetCurrenthWnd(frameWindow).ToString();
                }
                else
                {
                    if (bnew)
                    {
                        // 关闭之前的页面，新建页面
                        frameWindow.Close();
                        module = new ClassPrepareModule(url);
                        frameWindow = new FrameWindow(module, "备课中心");
                        frameWindow.Show();
                        CurrentWinHnd = CommonHelper.GetCurrenthWnd(frameWindow).ToString();
                        // Only this replace path appends the new window handle as a state query
                        // parameter before navigating. For example, a URL ending in ?id=5 becomes
                        // ?id=5&state= followed by the handle digits. The first-open path hands
                        // the URL to the module unchanged.
                        url = url + "&state=" + CurrentWinHnd;
                        module.NavigateTo(url);
                        return true;
                    }

                    if (p.Count() > 1)
                    {
                        if (p[1].ToString() == "ToPrepareClass" || p[1].ToString() == "Refresh")
                        {
                            // Refresh and ToPrepareClass both pass the third argument to the
                            // module. Refresh then returns without bringing the window forward,
                            // while ToPrepareClass falls through to restore and focus it.
                            module.Refresh(p[2].ToString());
                        }
                        if (p[1].ToString() == "Refresh")
                        {
                            return true;
                        }
                        if (p[1].ToString() == "forceReloadWindow") {
                            //刷新地址重新加载
                            module.ForceReloadWindow(url);
                        }
                        
                    }
                    //have a preparation
                    if (GlobalData.IsOpenAIpreparation) {
                        MessageHub.Execute("SetAIpreparation");
                    }
                    frameWindow.ShowRestore();
                    frameWindow.Activate();
                    frameWindow.Focus();
                }

                // Removing before adding keeps exactly one handler attached even when the same
                // window passes through here on repeated calls.
                frameWindow.Closed -= FrameWindow_Closed;
                frameWindow.Closed += FrameWindow_Closed;
                return true;
            }

            return false;
        }

        /// <summary>
        /// 显示预执工具窗
        /// </summary>
        public void ShowPreviewToolWin(string url)
        {
            // Each call builds a new preview module and closes any existing preview window before
            // opening a new one for the URL, so earlier previews do not stay open.
            MessageHub.Execute("OpenBackGroundCanvas");

            //加载工具窗体
            if (previewModule != null)
            {
                previewModule = null;
                previewModule = new PreviewModule(url);
            }
            else
            {
                previewModule = new PreviewModule(url);
            }
            if (previewframeWindow == null)
            {
                previewframeWindow = new FrameWindow(previewModule, "预览");
            }
            else
            {
                previewframeWindow.Close();
                previewframeWindow = new FrameWindow(previewModule, "预览");
            }
            previewframeWindow.Show();
        }
    }
}
