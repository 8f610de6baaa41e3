/*
 * Drives three interactive-tool web windows, each hosting an InteractiveModule browser: a main
 * browsing window (frameWindow), a tool viewer (interactiveToolFrameWindow) and a teacher edit
 * window (the static interactiveFrameWindowForEdit). The constructor wires an SDK preview event
 * and a set of hub messages that open, hide, close and switch between these windows, while Execute
 * and Navigate open the main window or bring it forward. The fields module and site follow
 * whichever main or edit page was opened last, and CurrentWinHnd holds the handle of the last
 * window shown. Closing the viewer falls back to the edit window, to nothing, or to the main
 * window, depending on flags set when the viewer was opened.
 */
using DesktopTool.Controls;
using Rostrum.Base;
using Rostrum.Controls;
using MyMessageHub;
using Rostrum.Util;
using Rostrum.Entity;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Xilium.CefGlue.WindowsForms;

namespace DesktopTool.Commands
{
    class TeachToolCommand : ICommand
    {
        private InteractiveModule module;
        public InteractiveFrameWindow frameWindow;
        /// <summary>
        /// Static, so every instance of this command shares one edit window; its Closed handler
        /// resets the field to null.
        /// </summary>
        public static InteractiveFrameWindowForEdit interactiveFrameWindowForEdit;
        public InteractiveToolFrameWindow interactiveToolFrameWindow;
        string site;
        string CurrentWinHnd;
        InteractiveModule interactiveToolModule;
        public event EventHandler CanExecuteChanged;

        public TeachToolCommand()
        {
          
                // SDK preview requests go through the same message as other callers, with true
                // marking a viewer that should not reopen the main window when closed.
                DigiBook.SDK.Context.DigiSDKContext.PreViewInteractionEvent += (s, e) =>
                {
                    MessageHub.Execute("OpenInteractiveTool", s.ToString(), true);
                };
            
            // Hides the main window rather than closing it, so it can be restored later, and
            // closes any edit window. The arguments are a URL and an optional flag; any other
            // count opens nothing, but the hide and close above still happen.
            MessageHub.Register("OpenInteractiveTool", o =>
            {
                //跳出数字教研资源frameWindow
                if (frameWindow != null)
                {
                    frameWindow.Hide();
                }

                //关闭教师编辑工具interactiveFrameWindowForEdit
                if (interactiveFrameWindowForEdit != null)
                {
                    interactiveFrameWindowForEdit.Close();
                }

                if (o.Count() == 1)
                {
                    ShowInteractiveToolWin(o[0].ToString());
                }
                else if (o.Count() == 2)
                {
                    // The second argument must be a bool; it becomes the viewer's IsCloseFrameWin
                    // flag.
                    ShowInteractiveToolWin(o[0].ToString(), (bool)o[1]);
                }
                return true;
            });

            // Opens a viewer from the edit window, hiding both the edit window and any older
            // viewer. IsEditFrameWin makes closing this viewer show the edit window again.
            MessageHub.Register("OpenInteractiveToolFromEdit", o =>
            {
                //隐藏教师编辑工具interactiveFrameWindowForEdit
                if (interactiveFrameWindowForEdit != null)
                {
                    interactiveFrameWindowForEdit.Hide();
                }

                if(interactiveToolFrameWindow != null)
                {
                    interactiveToolFrameWindow.Hide();
                }

                interactiveToolModule = new InteractiveModule(o[0].ToString());
                // The handler is attached to module's browser, the main or edit page, and copies
                // that page's title onto whichever viewer is current each time the page finishes
                // loading.
                if (module != null)
                {
                    module.browser.LoadEnd += (s, e) =>
                    {
                        if (interactiveToolFrameWindow != null)
                        {
                            interactiveToolFrameWindow.LeftTitle = module.browser.Title;
                        }
                    };
                }
                interactiveToolFrameWindow = new InteractiveToolFrameWindow(interactiveToolModule, "数字互动工具");
                interactiveToolFrameWindow.IsEditFrameWin = true;
                interactiveToolFrameWindow.Show();
                CurrentWinHnd = CommonHelper.GetCurrenthWnd(interactiveToolFrameWindow).ToString();
                return true;
            });

            // Closes the viewer, then decides what to show next: the edit window if the viewer
            // came from it; nothing if any argument is passed or the viewer was opened with
            // IsCloseFrameWin; otherwise the main window, through Navigate with the default
            // address. The field is read after Close, so the flags still come from the closed
            // viewer.
            MessageHub.Register("CloseInteractiveToolFrameWindow", o =>
            {
                interactiveToolFrameWindow.Close();
                if (interactiveToolFrameWindow.IsEditFrameWin)
                {
                    interactiveFrameWindowForEdit?.Show();
                    return true;
                }
                if (o.Count() > 0 || interactiveToolFrameWindow.IsCloseFrameWin)
                {
                    interactiveToolFrameWindow = null;
                    return true;
                }
                interactiveToolFrameWindow = null;
                Navigate("");
                return true;
            });

            // Switching to edit mode closes and clears both the viewer and the main window, then
            // builds a new module for the first argument and points module at it, so later title
            // handlers act on the edit page.
            MessageHub.Register("OpenEditWin", o =>
            {
                //关闭观看资源窗口
                if (interactiveToolFrameWindow != null)
                {
                    interactiveToolFrameWindow.Close();
                    interactiveToolFrameWindow = null;
                }

                //关闭数字教研资源frameWindow
                if (frameWindow != null)
                {
                    frameWindow.Close();
                    frameWindow = null;
                }
                module = new InteractiveModule(o[0].ToString());
                // The address is given both to the module and to the window.
                interactiveFrameWindowForEdit = new InteractiveFrameWindowForEdit(module, "数字互动工具", o[0].ToString());
                module.browser.LoadEnd += (s, e) =>
                {
                    interactiveFrameWindowForEdit.CenterTitle = module.browser.Title;
                };

                // Clearing the static field on close lets the null checks elsewhere treat the edit
                // window as gone.
                interactiveFrameWindowForEdit.Closed += (s, e) =>
                {
                    interactiveFrameWindowForEdit = null;
                };
                interactiveFrameWindowForEdit.Show();
                CurrentWinHnd = CommonHelper.GetCurrenthWnd(interactiveFrameWindowForEdit).ToString();
                return true;
            });

            // Closing triggers the Closed handler above, which clears the static field.
            MessageHub.Register("CloseEditWin", o =>
            {
                if (interactiveFrameWindowForEdit != null)
                {
                    interactiveFrameWindowForEdit.Close();
                }
                return true;
            });

            MessageHub.Register("MinimizeInteractiveToolFrameWindow", o =>
            {
                interactiveToolFrameWindow.WindowState = WindowState.Minimized;
                return true;
            });

            // Back navigation for the main window. On the three editing pages, picked by title,
            // the user first confirms losing edits; an address containing "editGame" then returns
            // to the home site, and any other goes back one page. The resource-list title always
            // returns home, and all other pages just go back.
            MessageHub.Register("ReturnCasesHome", o =>
            {
                if (frameWindow.CenterTitle == "趣味分类" || frameWindow.CenterTitle == "趣味连线（知识配对）" || frameWindow.CenterTitle == "趣味选择")
                {
                    var color = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                    // The dialog is about 36% of the main window's width wide and 97% of that
                    // tall; for a window 1100 pixels wide that is about 400 by 388 pixels.
                    if (MessageBoxWindowFixScale.DgShow(new Size(frameWindow.Width * 0.363636, frameWindow.Width * 0.363636 * 0.97), "是否确认返回？", "返回后当前所编辑内容将不被保存。", null, DialogMode.OKCancel,"确定返回","暂不返回","",DialogType.Delete,color, true))
                    {
                        if (module.browser.Address.Contains("editGame"))
                        {
                            // Passing "Home" makes Navigate reload site in the existing module
                            // instead of opening a window.
                            Navigate(site, "Home");
                        }
                        else
                        {
                            module.browser.Browser?.GoBack();
                        }
                
                    }
                }
                else if (frameWindow.CenterTitle == "我的互动资源")
                {
                    Navigate(site, "Home");
                }
                else
                {
                    module.browser.Browser?.GoBack();
                }

                return true;
            });

            // With an argument, Navigate treats it as a site only if it is a string; without one,
            // the stored site is reloaded as home.
            MessageHub.Register("ToCreateInteractiveTool", o =>
            {
                if (o.Count() > 0)
                {
                    Navigate(o[0]);
                }
                else
                {
                    Navigate(site, "Home");
                }
                return true;
            });
        }



        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {

            // An empty site makes Navigate use the default tool address.
            Navigate("");
            MessageHub.Execute("HideBlackboardList");
            MessageHub.Execute("OpenBackGroundCanvas");

            //埋数据
            DigiBook.DataTrack.TrackService.SingleTon.TrackDataOnce(new DigiBook.Entity.DataTrack.RecTechTool(), DateTime.Now.ToString("yyyyMMddHHmmssff"));
        }
        /// <summary>
        /// Closes any open edit window first, then returns false if the first argument is missing
        /// or not a string. A new main window is built only when neither the main window nor the
        /// viewer is loaded. Otherwise a second argument of "Home" reloads site in the current
        /// module, and a non-empty site is loaded with the current window handle appended as a
        /// state parameter before the viewer or the main window is brought forward.
        /// </summary>
        private bool Navigate(params object[] p)
        {
           
            if (interactiveFrameWindowForEdit != null)
            {
                interactiveFrameWindowForEdit.Close();
            }
            if (p.Count() > 0 && p[0] is string)
            {
               
                bool isSit = false;
                // site is reset on every call that gets this far, so after Navigate("") it holds
                // the default address that "Home" later returns to.
                site = Rostrum.BusinessContext.BusinessUrl.InteractiveToolApi;
                if (!string.IsNullOrEmpty(p[0].ToString()))
                {
                    isSit = true;
                    site = p[0].ToString();
                }
               

                if ((frameWindow == null || !frameWindow.IsLoaded) && (interactiveToolFrameWindow == null || !interactiveToolFrameWindow.IsLoaded))
                {
                    module = new InteractiveModule(site);
                    frameWindow = new InteractiveFrameWindow(module, "数字互动工具", site);
                    module.browser.LoadEnd += (s, e) =>
                    {
                        frameWindow.LeftTitle = module.browser.Title;

                    };
                    // Title changes switch between the centred and the left title; see
                    // Browser_TitleChanged.
                    module.browser.TitleChanged += Browser_TitleChanged;
                    // Clearing the field on close lets the next Navigate build a fresh window
                    // instead of reusing a closed one.
                    frameWindow.Closed += (s, e) =>
                    {
                        frameWindow = null;
                    };
                    frameWindow.Show();
                    CurrentWinHnd = CommonHelper.GetCurrenthWnd(frameWindow).ToString();
                    
                    
                   
                }
                else
                {
                    // Home uses the module's browser directly and hides the centred title, so the
                    // page title shows on the left.
                    if (p.Count() > 1 && p[1].ToString() == "Home")
                    {
                        //返回首页

                        module.browser.NavigateTo(site);

                        if (frameWindow != null)
                        {
                            frameWindow.CenterTitleVisible = false;
                            frameWindow.LeftTitle = module.browser.Title;
                        }
                    }
                    else if(interactiveToolFrameWindow != null && interactiveToolFrameWindow.IsLoaded || frameWindow != null)
                    {
                        if (isSit)
                        {
                            // The handle of the last window shown is appended: with CurrentWinHnd
                            // 1234 the address gains "&state=1234", and the longer value is also
                            // kept in site.
                            site = site + "&state=" + CurrentWinHnd;
                            module.NavigateTo(site);
                        }

                        //用interactiveToolFrameWindow检测是否是弹出窗口
                        if (interactiveToolFrameWindow == null || !interactiveToolFrameWindow.IsLoaded)
                        {
                            frameWindow.ShowRestore();
                            frameWindow.Activate();
                            frameWindow.Focus();
                           
                        }
                        else
                        {

                            if (interactiveToolFrameWindow.WindowState == WindowState.Minimized)
                            {
                                interactiveToolFrameWindow.WindowState = WindowState.Maximized;
                            }

                            interactiveToolFrameWindow.Activate();
                            interactiveToolFrameWindow.Focus();
                        }

                    }
                   
                    
                    
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns early until the underlying browser exists. While the main browser can go back
        /// and the title differs from the tool's home title, the title is shown in the centre;
        /// otherwise the centre title is hidden and the title goes on the left.
        /// </summary>
        private void Browser_TitleChanged(object sender, TitleChangedEventArgs e)
        {
            if(module.browser.Browser == null)
            {
                return;
            }

            
                if (module.browser.Browser.CanGoBack && module.browser.Title != "教学互动工具")
                {
                    frameWindow.CenterTitleVisible = true;
                    frameWindow.CenterTitle = module.browser.Title;
                }
                else
                {
                    frameWindow.CenterTitleVisible = false;
                    frameWindow.LeftTitle = module.browser.Title;
                }
            
          
            
            
        }

        /// <summary>
        /// Replaces any previous viewer with one for url. IsCloseFrameWin is stored on the viewer
        /// so that closing it does not reopen the main window, and such viewers open maximized.
        /// </summary>
        public void ShowInteractiveToolWin(string url,bool IsCloseFrameWin = false)
        {
            if (interactiveToolFrameWindow != null)
            {
                interactiveToolFrameWindow.Close();
            }

            interactiveToolModule = new InteractiveModule(url);
            if (module != null)
            {
                module.browser.LoadEnd += (s, e) =>
                {
                    if (interactiveToolFrameWindow != null)
                    {
                        interactiveToolFrameWindow.LeftTitle = module.browser.Title;
                    }
                };
            }
            interactiveToolFrameWindow = new InteractiveToolFrameWindow(interactiveToolModule, "数字互动工具");
            interactiveToolFrameWindow.IsCloseFrameWin = IsCloseFrameWin;
            if (IsCloseFrameWin)
            {
                interactiveToolFrameWindow.WindowState = WindowState.Maximized;
            }
            interactiveToolFrameWindow.Show();
            // Records the viewer's handle so that a later Navigate appends it as the state
            // parameter.
            CurrentWinHnd = CommonHelper.GetCurrenthWnd(interactiveToolFrameWindow).ToString();
        }
    }
}
