/*
 * Runs the resource center as one main window, opened by the button or the "ResCenterNav" message,
 * plus a resource preview window driven by "OpenResPreview" and "CloseResPreview". Navigate opens
 * the window on the default or supplied URL, replaces it when a new URL arrives, or refreshes and
 * restores the existing one. Every main window it creates closes the preview when it closes.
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
using System.Windows.Controls;

namespace DesktopTool.Commands
{
    public class ResourceCenterCommand : BaseImageRadioButtonCommand
    {
        System.Action ClassAction;
        ResourceCenterModule module;
        FrameWindow frameWindow;
        string CurrentWinHnd;
        private FrameWindow previewframeWindow;
        private PreviewModule previewModule;
        public event EventHandler CanExecuteChanged;
        /// <summary>
        /// Registers the hub handlers for this instance; classAction, when given, runs after each
        /// Execute.
        /// </summary>
        public ResourceCenterCommand(System.Action classAction = null)
        {
            ClassAction = classAction;
            MessageHub.Register("ResCenterNav", Navigate);
            //打开预览资源预览
            MessageHub.Register("OpenResPreview", (OP) =>
            {
                if (OP.Count() > 0)
                {
                    ShowPreviewToolWin(OP[0].ToString());
                }
                return true;
            });
            //关闭预览资源预览
            MessageHub.Register("CloseResPreview", (OP) =>
            {
                if (previewframeWindow != null)
                {
                    previewframeWindow.Close();
                }
                return true;
            });
        }

        /// <summary>
        /// Closing the main window closes the preview too; exceptions from that close are caught
        /// and dropped.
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
            // An empty URL opens the default center or restores an existing window without
            // replacing it.
            Navigate(new object[] { "" });
            ClassAction?.Invoke();
            MessageHub.Execute("OpenBackGroundCanvas");
            // The click is tracked with a timestamp formatted down to hundredths of a second.
            TrackService.SingleTon.TrackDataOnce(new RecClikResourceCenter(), DateTime.Now.ToString("yyyyMMddHHmmssff"));
        }
        /// <summary>
        /// p[0] must be a string, empty for the default URL, and p[1] is an optional action word;
        /// any other first argument returns false.
        /// </summary>
        bool Navigate(params object[] p)
        {
            if (p.Count() > 0 && p[0] is string)
            {
                bool bnew = false;
                string url = BusinessUrl.ResourceCenter;
                if (!string.IsNullOrEmpty(p[0].ToString()))
                {
                    bnew = true;
                    url = p[0].ToString();
                }
                    

                if (frameWindow == null || !frameWindow.IsLoaded)
                {
                    // Both action words return early when no window is loaded, so they never
                    // create one.
                    if (p.Count() > 1)
                    {
                        if (p[1].ToString() == "ToPrepareClass" || p[1].ToString() == "Refresh")
                        {
                            //备课中心下，点资源中心按钮时，资源中心窗口已关闭，直接return，不再新建窗体
                            return true;
                        }
                    }
                    module = new ResourceCenterModule(url);
                    frameWindow = new FrameWindow(module, "资源中心");
                    frameWindow.Show();
                    CurrentWinHnd = CommonHelper.GetCurrenthWnd(frameWindow).ToString();
                }
                else
                {
                    if (bnew)
                    {
                        // 关闭之前的页面，新建页面
                        frameWindow.Close();
                        module = new ResourceCenterModule(url);
                        frameWindow = new FrameWindow(module, "资源中心");
                        frameWindow.Show();
                        CurrentWinHnd = CommonHelper.GetCurrenthWnd(frameWindow).ToString();
                        // The replaced window navigates to the module's own Url, with no window
                        // handle appended.
                        module.NavigateTo(module.Url);
                        return true;
                    }

                    if (p.Count() > 1)
                    {
                        if (p[1].ToString() == "ToPrepareClass" || p[1].ToString() == "Refresh")
                        {
                            // ToPrepareClass and Refresh both reload without arguments and then
                            // still restore and focus the window, since no return follows.
                            module.Refresh();
                        }
                        if (p[1].ToString() == "forceReloadWindow")
                        {
                            //刷新地址重新加载
                            module.ForceReloadWindow(url);
                        }

                    }

                    frameWindow.ShowRestore();
                    frameWindow.Activate();
                    frameWindow.Focus();
                }
                // Removing before adding keeps a single Closed handler on a window that passes
                // through here repeatedly.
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
            // showing a new one for the URL.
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
                previewframeWindow = new FrameWindow(previewModule, "资源预览");
            }
            else
            {
                previewframeWindow.Close();
                previewframeWindow = new FrameWindow(previewModule, "资源预览");
            }
            previewframeWindow.Show();
        }
    }
}
