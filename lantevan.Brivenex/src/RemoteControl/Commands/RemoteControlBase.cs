/*
 * Shared base for the remote-control front ends: it turns incoming remote packets into UI actions
 * and prepares the InitialRemoteData that a remote client receives. Switch matches the packet's
 * command, either by equality or by enum ranges, and runs the matching RemoteMediaCommand call on
 * the WPF dispatcher. InitialInfo picks or asks for a group, resolves the local network address,
 * and then fills InitialData from the courseware; SetNookbInfo later rebuilds the player URL for
 * the current page. SendData and the two start methods are virtual and do no work here.
 */
using Newtonsoft.Json;
using lantevan.Brivenex.RemoteControl.Data;
using lantevan.Brivenex.Windows;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using SELMELIO.Networks;
using SELMELIO.Models;
using System.Diagnostics;
using selmelio.NetBasis;


using Application = System.Windows.Application;
using KeyEventHandler = System.Windows.Input.KeyEventHandler;
using Keys = System.Windows.Forms.Keys;
using lantevan.Brivenex.Commands;
using SELMELIO.LantevanUtility;
using SELMELIO.Enums;
using SELMELIO.SelvaRa.Paramter;

namespace lantevan.Brivenex.RemoteControl.Commands;

public abstract class RemoteControlBase
{
    public bool IsUsed { get; set; }

    /// <summary>
    /// Each branch uses Dispatcher.Invoke, so the calling thread waits until the UI action
    /// finishes. A command that matches no branch is ignored. JsonData is dereferenced with ! and
    /// passed on as it is.
    /// </summary>
    public void Switch(TcpUdpMessagePacket e, string ip)
    {
        if (e.Command == TcpUdpCommand.CMD_Compare_Show)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                RemoteMediaCommand.ShowCompareImage(e.JsonData!, e.RawData);
            });
        }
        else if (e.Command == TcpUdpCommand.CMD_Compare_Show_Json)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                RemoteMediaCommand.ShowCompareImage(e.JsonData!);
            });
        }
        else if (e.Command == TcpUdpCommand.CMD_Compare_Scale_Rotate)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                RemoteMediaCommand.ScaleCompareImageRotate(e.JsonData!);
            });
        }
        else if (e.Command == TcpUdpCommand.CMD_Compare_Rotate)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                RemoteMediaCommand.RotateCompareImage(e.JsonData!);
            });
        }
        else if (e.Command == TcpUdpCommand.CMD_Compare_Select)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                RemoteMediaCommand.SelectCompareImage(e.JsonData!);
            });
        }
        else if (e.Command == TcpUdpCommand.CMD_Compare_Marking)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                RemoteMediaCommand.ViewedCompareImage();
            });
        }
        else if (e.Command == TcpUdpCommand.CMD_Compare_Draw_Ink)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                RemoteMediaCommand.DrawInkCompareImage(e.JsonData!);
            });
        }
        else if (e.Command == TcpUdpCommand.CMD_Compare_Clean_Ink)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                RemoteMediaCommand.CleanInkCompareImage();
            });
        }
        else if (e.Command == TcpUdpCommand.CMD_Compare_Hide)
        {
            Application.Current.Dispatcher.Invoke(RemoteMediaCommand.ExitCompareImage);
        }


        else if (e.Command == TcpUdpCommand.CMD_Live_Video)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                // The live video is requested from the sender's address, which the caller passes
                // in, not from the packet.
                RemoteMediaCommand.ShowLiveVideo(ip);
            });
        }
        else if (e.Command == TcpUdpCommand.CMD_Live_Orientation)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                RemoteMediaCommand.RotateLiveVideo(e.JsonData!);
            });
        }
        else if (e.Command == TcpUdpCommand.CMD_Live_Pause)
        {
            Application.Current.Dispatcher.Invoke(RemoteMediaCommand.PauseLiveVideo);
        }
        else if (e.Command == TcpUdpCommand.CMD_Live_Exit)
        {
            Application.Current.Dispatcher.Invoke(RemoteMediaCommand.ExitLiveVideo);
        }


        else if (e.Command == TcpUdpCommand.CMD_Live_CloseQrcode)
        {
            Application.Current.Dispatcher.Invoke(RemoteMediaCommand.CloseQrcode);

        }


        else if (e.Command == TcpUdpCommand.CMD_ATHLETIC_START)
        {
            Application.Current.Dispatcher.Invoke(RemoteMediaCommand.ShowTimerWindow);
        }
        else if (e.Command >= TcpUdpCommand.CMD_ATHLETIC_RESUME && e.Command <= TcpUdpCommand.CMD_ATHLETIC_STOP)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                RemoteMediaCommand.ControlTimerWindow(e.Command);
            });
        }

        else if (e.Command >= TcpUdpCommand.CMD_ANIMATION_RETURN && e.Command <= TcpUdpCommand.CMD_ANIMATION_DETAIL)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                RemoteMediaCommand.ToCourseOrNoteBook(e.Command);
            });
        }
        else if (e.Command >= TcpUdpCommand.CMD_ANIMATION_SPOTLIGHT && e.Command <= TcpUdpCommand.CMD_ANIMATION_SPOTLIGHT_RECTANGLE_OFF)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                RemoteMediaCommand.SplotLight(e.Command, e.JsonData!);
            });
        }
        else if (e.Command >= TcpUdpCommand.CMD_RAY_PEN_BEGIN && e.Command <= TcpUdpCommand.CMD_RAY_PEN_EXIT)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                RemoteMediaCommand.RayPen(e.Command, e.JsonData!);
            });
        }
        else if (e.Command == TcpUdpCommand.CMD_MOUSE_EVENT)
        {
            // Mouse events are carried in the raw bytes, not in the JSON field.
            Application.Current.Dispatcher.Invoke(() =>
            {
                RemoteMediaCommand.MouseEvent(e.Command, e.RawData!);
            });
        }
        else if (e.Command == TcpUdpCommand.CMD_KEY_BACKWARD)
        {
            // Backward and forward are replayed as PageUp and PageDown key presses.
            Application.Current.Dispatcher.Invoke(() =>
            {
                RemoteMediaCommand.KeyEvent(Keys.PageUp);
            });
        }
        else if (e.Command == TcpUdpCommand.CMD_KEY_FORWARD)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                RemoteMediaCommand.KeyEvent(Keys.PageDown);
            });
        }
        else if (e.Command is
                        TcpUdpCommand.CMD_REMOTE_BRIVENEX_PREV or
                        TcpUdpCommand.CMD_REMOTE_BRIVENEX_NEXT
                    )
        {
            // Previous and next need no payload, so an empty string is passed; GOTO below forwards
            // the JSON.
            Application.Current.Dispatcher.Invoke(() =>
            {
                RemoteMediaCommand.BrivenexSilder(e.Command, string.Empty);
            });
        }
        else if (e.Command == TcpUdpCommand.CMD_REMOTE_BRIVENEX_GOTO)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                RemoteMediaCommand.BrivenexSilder(e.Command, e.JsonData!);
            });
        }
        else if (e.Command == TcpUdpCommand.CMD_REMOTE_BRIVENEX_CURRENT)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                RemoteMediaCommand.NotifyCurrentSilder();
            });
        }
        else if (e.Command == TcpUdpCommand.CMD_REMOTE_BRIVENEX_PEN_INFO)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                RemoteMediaCommand.BriveNexPenState(e.JsonData!);
            });
        }
        else if (e.Command == TcpUdpCommand.CMD_REMOTE_BRIVENEX_PEN_LOCUS)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                RemoteMediaCommand.BriveNexPenLocus(e.JsonData!);
            });
        }
    }

    public GroupInfoModel? SelectedGroup { get; set; }

    /// <summary>
    /// Moves the active flag from other to this instance. If this instance itself is passed, IsUsed
    /// ends up false, because the second assignment wins.
    /// </summary>
    public void UseCurrent(RemoteControlBase other)
    {
        IsUsed = true;
        other.IsUsed = false;
    }

    /// <summary>
    /// Returns early, with no signal to the caller, when the group dialog is cancelled, when a
    /// Lantevan class is started instead, or when the local address can't be resolved. In each of
    /// those cases InitialData keeps its previous values.
    /// </summary>
    protected virtual void InitialInfo(PhysicsCoursewareResponse courseInfo, GroupInfoModel? groupInfo, RemoteFrom from)
    {
        // Runs first so that WifiName is ready for the group dialog and for InitialData.
        WifiHelper.Instance.Init();


        SelectedGroup = groupInfo;
        if (groupInfo is null)
        {
            // On the F2, BriveNex and CG branches, or without IsAllPower, no dialog is shown and a
            // placeholder group marked non-empty is used.
            if(SdkConstants.PROJECT_BRANCH_TYPE == ProjectBranchEnum.F2 || SdkConstants.PROJECT_BRANCH_TYPE == ProjectBranchEnum.BriveNex || !CommonParamter.Instance.IsAllPower || SdkConstants.PROJECT_BRANCH_TYPE == ProjectBranchEnum.CG) 
            {
                SelectedGroup = new GroupInfoModel
                {
                    IsEmpty = false,
                };
            }
            else
            {
                var wd = new SelectGroupWindow
                {
                    WifiTb = { Text = "已加入WIFI:" + WifiHelper.Instance.WifiName }
                };
                // Cancelling leaves SelectedGroup null, since it was set from the null groupInfo
                // above.
                if (wd.ShowDialog() != true)
                {
                    return;
                }
                SelectedGroup = wd.Selected;
                SelectedGroup.IsEmpty = false;
                // Starting a class hands the course, group, student info and screen-sharing choice
                // to InteractiveMainWindow and skips the remote setup below.
                if (wd.IsStartLantevanClass)
                {
                    InteractiveMainWindow.StartLantevanClass(courseInfo, SelectedGroup, wd.StudentInfo, wd.IsSharedScreen);
                    return;
                }
            }
          
        }


        // 需要优先初始化客户端IP和Mac
        if (!NetManager.RemoteControl.InitializeNetAddress())
        {
            return;
        }

        InitialData.IP = NetManager.RemoteControl.LocalIPAddress.ToString();
        InitialData.NbAuth.LoginInfo = BrivenexService.Login();

        // The first URL points to page 0, step 0, with mobile=true appended. For example, with
        // resource URL R and player path P the value is R#P&mobile=true.
        InitialData.NbAuth.PlayerUrl = ConstValues.BrivenexResourceUrl + "#" + BrivenexService.PlayerUrl(courseInfo.Id, false,0,  0) + "&mobile=true";

        InitialData.NbAuth.CourseTitle = courseInfo.Title;

        InitialData.ChaptersInfo = courseInfo.CoursesInfo;

        // SelectedGroup is non-null here, because every path that leaves it null has already
        // returned.
        InitialData.GroupInfo = SelectedGroup;

        InitialData.NbAuth.Pages = courseInfo.PageNum;

        InitialData.WifiName = WifiHelper.Instance.WifiName;

        InitialData.RemoteFrom = from;

        InitialData.CoursewareInfo = courseInfo;

        // Only a Brivenex launch keeps the player URL; other sources send an empty one.
        if (from != RemoteFrom.Brivenex)
        {
            InitialData.NbAuth.PlayerUrl = string.Empty;
        }
    }

    /// <summary>
    /// Needs CoursewareInfo, which InitialInfo sets; before that, reading its Id throws. The page
    /// comes from BriveNexJsCommand.CurrentPage and the step from StateObj.State.Indexf. Unlike
    /// InitialInfo, this does not empty the URL for sources other than Brivenex.
    /// </summary>
    protected void SetNookbInfo()
    {
        InitialData.NbAuth.CurrentPage = BriveNexJsCommand.CurrentPage;
        InitialData.NbAuth.PlayerUrl = ConstValues.BrivenexResourceUrl + "#" + BrivenexService.PlayerUrl(InitialData.CoursewareInfo.Id, false, InitialData.NbAuth.CurrentPage, InitialData.StateObj.State.Indexf) + "&mobile=true";
    }

    /// <summary>
    /// 初始遥控数据
    /// </summary>
    public InitialRemoteData InitialData { get; set; } = new InitialRemoteData();

    /// <summary>
    /// Empty here, so sending through a type that doesn't override it drops the message.
    /// </summary>
    public virtual void SendData(TcpUdpMessagePacket msg)
    {
    }

    /// <summary>
    /// 启动遥控
    /// </summary>
    /// <param name="courseInfo">课件数据</param>
    /// <param name="from">执行来源</param>
    /// <param name="owner">所属对话窗口</param>
    /// <returns></returns>
    public virtual Task StartRemoteControl(PhysicsCoursewareResponse? courseInfo, RemoteFrom from, Window owner = null)
    {
        // The TaskCompletionSource is never completed, so awaiting this base version never
        // returns; an override has to supply its own task.
        return new TaskCompletionSource<object>().Task;
    }

    public virtual Task StartRemoteWithCourse(Window owner, RemoteFrom from)
    {
        // Returns the same kind of never-completing task as StartRemoteControl.
        return new TaskCompletionSource<object>().Task;
    }
}
