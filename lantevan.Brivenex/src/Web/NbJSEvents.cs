/*
 * Turns calls from page script into window messages: every method builds one text command and
 * passes it, with the window name held in SELMELIO_PRODUCT_NAME_TEACHER_NB, to
 * WindowMessages.SendMessage2WinByName, and does nothing else. A command is the method's own name,
 * followed by SEP_FUNC and the arguments joined by SEP_PARAM when there are any. Numbers become
 * text through string concatenation. No state is kept, so nothing here depends on the order of
 * calls.
 */
using System;
using System.Runtime.InteropServices;
using SELMELIO.Utilities;
using Newtonsoft.Json;
using lantevan.Brivenex.ViewModels;
using lantevan.sdk.utility;
using lantevan.sdk.utility.Common;
using lantevan.Brivenex.Windows;

namespace lantevan.Brivenex.Web
{
    /// <summary>
    /// ComVisible exposes the public instance methods through COM automation, which is how a hosted
    /// browser control lets script call them by name.
    /// </summary>
    [ComVisible(true)]
    public class NbJSEvents
    {
        

        /// <summary>
        /// The receiver has to split on these exact strings: SEP_FUNC ends the command name and
        /// SEP_PARAM sits between arguments. Argument text goes out unescaped, so it must not
        /// itself contain either string.
        /// </summary>
        public const string SEP_FUNC = "??<*>()??";
        public const string SEP_PARAM = "&&<*>&&";
        /// <summary>
        /// Every message in this class goes to the window found by this name.
        /// </summary>
        public const string SELMELIO_PRODUCT_NAME_TEACHER_NB = "CalbeVanware";

        

        public void exitBrivenex()
        {
            // Commands without arguments send only the bare name, with no SEP_FUNC.
            WindowMessages.SendMessage2WinByName("exitBrivenex", SELMELIO_PRODUCT_NAME_TEACHER_NB);
        }
        public void selectedChapterDialog()
        {
            WindowMessages.SendMessage2WinByName("selectedChapterDialog", SELMELIO_PRODUCT_NAME_TEACHER_NB);
        }

        public void lantevanShareResource(string data)
        {
            // The single argument follows SEP_FUNC as is: lantevanShareResource("x") sends
            // "lantevanShareResource" + SEP_FUNC + "x". The other *ShareResource methods differ
            // only in the name.
            WindowMessages.SendMessage2WinByName("lantevanShareResource" + SEP_FUNC + data, SELMELIO_PRODUCT_NAME_TEACHER_NB);
        }

        public void platformShareResource(string data)
        {
            WindowMessages.SendMessage2WinByName("platformShareResource" + SEP_FUNC + data, SELMELIO_PRODUCT_NAME_TEACHER_NB);
        }

        public void schoolShareResource(string data)
        {
            WindowMessages.SendMessage2WinByName("schoolShareResource" + SEP_FUNC + data, SELMELIO_PRODUCT_NAME_TEACHER_NB);
        }

        public void embeddedShareResource(string data)
        {
            WindowMessages.SendMessage2WinByName("embeddedShareResource" + SEP_FUNC + data, SELMELIO_PRODUCT_NAME_TEACHER_NB);
        }

        public void myShareResource(string data)
        {
            WindowMessages.SendMessage2WinByName("myShareResource" + SEP_FUNC + data, SELMELIO_PRODUCT_NAME_TEACHER_NB);
        }
        public void createNewMyResource()
        {
            WindowMessages.SendMessage2WinByName("createNewMyResource", SELMELIO_PRODUCT_NAME_TEACHER_NB);
        }
        public void playShareyResource(string data, string courseId, int type)
        {
            // Three arguments: playShareyResource("d", "c", 2) sends "playShareyResource" +
            // SEP_FUNC + "d" + SEP_PARAM + "c" + SEP_PARAM + "2", so the receiver must split on
            // SEP_PARAM into three parts in this order.
            WindowMessages.SendMessage2WinByName("playShareyResource" + SEP_FUNC + data + SEP_PARAM + courseId+SEP_PARAM+type, SELMELIO_PRODUCT_NAME_TEACHER_NB);
        }


        public void insertTextbook()
        {
            WindowMessages.SendMessage2WinByName("insertTextbook", SELMELIO_PRODUCT_NAME_TEACHER_NB);
        }
        public void insertChineseCard(String characterName)
        {
            // A null characterName concatenates as an empty string, so the command still ends with
            // SEP_FUNC.
            WindowMessages.SendMessage2WinByName("insertChineseCard" + SEP_FUNC + characterName, SELMELIO_PRODUCT_NAME_TEACHER_NB);
        }
        public void nbPlayerWindowMin()
        {
            WindowMessages.SendMessage2WinByName("nbPlayerWindowMin", SELMELIO_PRODUCT_NAME_TEACHER_NB);
        }

        public void nbEditorWindowClose()
        {
            WindowMessages.SendMessage2WinByName("nbEditorWindowClose", SELMELIO_PRODUCT_NAME_TEACHER_NB);
        }
        //打开二维码工具
        public void lantevanQrcode()
        {
            WindowMessages.SendMessage2WinByName("lantevanQrcode", SELMELIO_PRODUCT_NAME_TEACHER_NB);
        }
        //播放编辑的资源content
        public void playEditHtml(string data,string courseId,int type)
        {
            // Uses the same three-part layout as playShareyResource, so one parser can serve both
            // commands.
            WindowMessages.SendMessage2WinByName("playEditHtml" + SEP_FUNC + data + SEP_PARAM + courseId + SEP_PARAM + type, SELMELIO_PRODUCT_NAME_TEACHER_NB);
        }
        //搜索练习列表
        public void searchExerciseList(string data)
        {
            WindowMessages.SendMessage2WinByName("searchExerciseList" + SEP_FUNC + data, SELMELIO_PRODUCT_NAME_TEACHER_NB);
        }
        //选择练习资源章节
        public void selectedExerciseChapterDialog()
        {
            WindowMessages.SendMessage2WinByName("selectedExerciseChapterDialog", SELMELIO_PRODUCT_NAME_TEACHER_NB);
        }

        //投送练习到班级
        public void startSendExercise(string data)
        {
            WindowMessages.SendMessage2WinByName("startSendExercise" + SEP_FUNC + data, SELMELIO_PRODUCT_NAME_TEACHER_NB);
        }

        //查看投送练习详细信息
        public void sendExerciseInfo(string guid)
        {
            // The guid is sent as plain text after SEP_FUNC; it is not checked for format.
            WindowMessages.SendMessage2WinByName("sendExerciseInfo" + SEP_FUNC + guid, SELMELIO_PRODUCT_NAME_TEACHER_NB);
        }
        //搜索练习分类
        public void searchExerciseType(string data)
        {
            WindowMessages.SendMessage2WinByName("searchExerciseType" + SEP_FUNC + data, SELMELIO_PRODUCT_NAME_TEACHER_NB);
        }
        //查看请求的资源 分享端系统
        public void myResourceMindWindow(string resType)
        {
            WindowMessages.SendMessage2WinByName("myResourceMindWindow"+ SEP_FUNC+resType, SELMELIO_PRODUCT_NAME_TEACHER_NB);
        }

        public void playerCurrentPage(int page)
        {
            // For an int, ToString() gives the same text as the implicit concatenation used
            // elsewhere, for example 5 becomes "5".
            WindowMessages.SendMessage2WinByName("playerCurrentPage" + SEP_FUNC + page.ToString(), SELMELIO_PRODUCT_NAME_TEACHER_NB);
        }

        //展示工具集模块面板
        public void showLantevanTools(int toolsType)
        {
            WindowMessages.SendMessage2WinByName("showLantevanTools" + SEP_FUNC + toolsType.ToString(), SELMELIO_PRODUCT_NAME_TEACHER_NB);
        }

        /// <summary>
        /// 游戏数据提交
        /// </summary>
        /// <param name="json"></param>
        public static void gameDataSubmit(string json)
        {
            // The JSON is passed through unchanged and is not parsed here, so a SEP_PARAM inside
            // it reaches the receiver untouched.
            WindowMessages.SendMessage2WinByName("gameDataSubmit" + SEP_FUNC + json, SELMELIO_PRODUCT_NAME_TEACHER_NB);

        }

        //关闭同屏
        public static void endCoursewareSameScreen()
        {
            // The static methods send exactly like the instance ones; they just need no NbJSEvents
            // object.
            WindowMessages.SendMessage2WinByName("endCoursewareSameScreen", SELMELIO_PRODUCT_NAME_TEACHER_NB);
        }


        public static void keyPoint(String type)
        {
            WindowMessages.SendMessage2WinByName("keyPoint" + SEP_FUNC + type, SELMELIO_PRODUCT_NAME_TEACHER_NB);
        }

        public static void begainCoursewareSameScreen(String type)
        {
            WindowMessages.SendMessage2WinByName("begainCoursewareSameScreen" + SEP_FUNC + type, SELMELIO_PRODUCT_NAME_TEACHER_NB);
        }

        /// <summary>
        /// 触屏switch翻页
        /// </summary>
        /// <param name="type"></param>
        /// <param name="page"></param>
        public static void sildeBy(int type,int page)
        {
            // Two numbers: sildeBy(1, 3) sends "sildeBy" + SEP_FUNC + "1" + SEP_PARAM + "3".
            WindowMessages.SendMessage2WinByName("sildeBy" + SEP_FUNC + type + SEP_PARAM + page, SELMELIO_PRODUCT_NAME_TEACHER_NB);
        }

        /// <summary>
        /// 工具栏翻页
        /// </summary>
        /// <param name="type"></param>
        public static void sildeByBtn(int type)
        {
            WindowMessages.SendMessage2WinByName("sildeByBtn" + SEP_FUNC + type, SELMELIO_PRODUCT_NAME_TEACHER_NB);
        }

        /// <summary>
        /// 退出nobook同步关闭瀑布流
        /// </summary>
        /// <param name="page"></param>
        public static void playerCurrentPageNow(int page)
        {
            // Unlike playerCurrentPage, the page is concatenated directly, which gives the same
            // digits.
            WindowMessages.SendMessage2WinByName("playerCurrentPageNow" + SEP_FUNC + page, SELMELIO_PRODUCT_NAME_TEACHER_NB);
        }

        /// <summary>
        /// 改变瀑布类状态
        /// </summary>
        /// <param name="state"></param>
        public static void changeState(string state)
        {
            WindowMessages.SendMessage2WinByName("changeState" + SEP_FUNC + state, SELMELIO_PRODUCT_NAME_TEACHER_NB);
        }

        public static void nbReady(int state)
        {
            // The state number is sent as text, for example nbReady(0) ends in SEP_FUNC + "0".
            WindowMessages.SendMessage2WinByName("nbReady" + SEP_FUNC + state, SELMELIO_PRODUCT_NAME_TEACHER_NB);
        }
        ///帮助JS在C#展现一个手写对象
        public static void pushPenData(string type, string arg)
        {
            // The type comes first and arg second, joined by SEP_PARAM, so the receiver must read
            // them in that order.
            WindowMessages.SendMessage2WinByName("pushPenData" + SEP_FUNC + type + SEP_PARAM + arg, SELMELIO_PRODUCT_NAME_TEACHER_NB);
        }

        /// <summary>
        /// 单机模块，当点击JS方法时，调起手写工具插入alert
        /// </summary>
        /// <param name="data"></param>
        public static void openBrush(String data)
        {
            // The data text follows SEP_FUNC unchanged, like the other single-argument commands.
            WindowMessages.SendMessage2WinByName("openBrush" + SEP_FUNC + data, SELMELIO_PRODUCT_NAME_TEACHER_NB);
        }
    }
}
