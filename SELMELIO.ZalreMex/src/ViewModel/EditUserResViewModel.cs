/*
 * Backs a WPF dialog that edits one user resource. It loads the resource type and format choice
 * lists, fills five keyword slots from the model, lets the user add and remove keywords, and on
 * save writes the edited fields back to the local store. The caller must assign UserResModel
 * before Init, and the selection and keyword properties only hold the model's values after Init
 * has run. When the save happens online with sharing chosen, the resource is handed to a shared
 * upload list with this object's methods as callbacks, and the finish callback then publishes the
 * record to the web server. NotifyResetCallBack hears true when an upload starts and false when it
 * ends or fails, and DoWorkAgrs carries a failure message back to a background worker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SELMELIO.Models;
using SELMELIO.CalveNix;
using System.Windows;
using System.Windows.Threading;
using System.ComponentModel;
using SELMELIO.ZalreMex.Model;
using SELMELIO.Logs;
using System.Runtime.CompilerServices;
using SELMELIO.Utilities;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZaldeNix;

namespace SELMELIO.ZalreMex.ViewModel
{
    /// <summary>
    /// 编辑资源属性的viewmodel
    /// </summary>
    public class EditUserResViewModel : Models.BaseModel
    {
        #region Properties:
        /// <summary>
        /// Created in the constructor and kept for the object's lifetime. SetResInfo uses it to
        /// update the record, and ResUploadIsFinished uses it to update the stored position after a
        /// successful publish.
        /// </summary>
        private UserResourceDataAccess userResDA;

        /// <summary>
        /// 资源上传完成回调函数
        /// </summary>
        private NotifyReset mNotifyResetCallBack;

        /// <summary>
        /// Optional and may stay null. It is invoked with true just before an upload is queued, and
        /// with false after the finish callback completes or a failure is reported.
        /// </summary>
        public NotifyReset NotifyResetCallBack
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.mNotifyResetCallBack; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.mNotifyResetCallBack = value; }
        }

        /// <summary>
        /// 后台线程
        /// </summary>
        private DoWorkEventArgs mDoWorkArgs;

        /// <summary>
        /// Set by a caller that runs SaveResInfo inside a BackgroundWorker. ResUploadFailed writes
        /// a message into its Result, which reaches the worker's completion handler only if it is
        /// written before the DoWork handler returns.
        /// </summary>
        public DoWorkEventArgs DoWorkAgrs
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.mDoWorkArgs; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.mDoWorkArgs = value; }
        }


        //文件
        private UserResourceModel mUserResModel = null;

        //文件路径
        private string mSelectFilePath = null;

        //文件信息是否显示
        private Visibility mFileInfoVisibility = Visibility.Visible;

        //文件路径显示
        private Visibility mFilePathVisibility = Visibility.Collapsed;

        //关键字显示
        private Visibility mKeywordVisibility = Visibility.Visible;

        //关键字1显示
        private Visibility mKeyword1Visibility = Visibility.Collapsed;

        //关键字2显示
        private Visibility mKeyword2Visibility = Visibility.Collapsed;

        //关键字3显示
        private Visibility mKeyword3Visibility = Visibility.Collapsed;

        //关键字4显示
        private Visibility mKeyword4Visibility = Visibility.Collapsed;

        //关键字5显示
        private Visibility mKeyword5Visibility = Visibility.Collapsed;

        //关键字
        private string mKeyword = null;

        //关键字1
        private string mKeyword1 = null;

        //关键字2
        private string mKeyword2 = null;

        //关键字3
        private string mKeyword3 = null;

        //关键字4
        private string mKeyword4 = null;

        //关键字5
        private string mKeyword5 = null;

        //不共享
        private bool mNotShareRes = true;

        //全部共享
        private bool mShareAllRes = false;

        //本校共享
        private bool mShareSameSchoolRes = false;

        //本校某些组共享
        private bool mShareGroupRes = false;

        //资源类型列表
        private MetaList mZylxLst;

        //当前资源类型
        private MetaModel mSelectZylx = null;

        //资源格式列表
        private MetaList mZyFormat;

        //当前资源格式
        private MetaModel mSelectZyFormat = null;

        //文件
        public UserResourceModel UserResModel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mUserResModel; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Assign this before calling Init. InitResData, SetResInfo, CheckResInfo and
                // CheckKeywordIsChanged all dereference this model without a null check.
                this.mUserResModel = value;
                base.OnPropertyChanged(() => this.UserResModel);
            }
        }
        //文件路径
        public string SelectFilePath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mSelectFilePath; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.mSelectFilePath = value;
                base.OnPropertyChanged(() => this.SelectFilePath);
            }
        }


        //文件信息是否显示
        public Visibility FileInfoVisibility
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mFileInfoVisibility; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.mFileInfoVisibility = value;
                base.OnPropertyChanged(() => this.FileInfoVisibility);
            }
        }


        //文件路径显示
        public Visibility FilePathVisibility
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mFilePathVisibility; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.mFilePathVisibility = value;
                base.OnPropertyChanged(() => this.FilePathVisibility);
            }
        }


        //关键字显示
        public Visibility KeywordVisibility
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mKeywordVisibility; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // KeywordVisibility controls the entry box bound to Keyword. The methods below
                // collapse it only when slot 5 is filled and show it again when a slot is freed,
                // which is how the view caps the list at five keywords.
                this.mKeywordVisibility = value;
                base.OnPropertyChanged(() => this.KeywordVisibility);
            }
        }


        //关键字1显示
        public Visibility Keyword1Visibility
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mKeyword1Visibility; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // SetKeywordData, SetKeyword and ClrarKeyword keep the visible slots as a run that
                // starts at slot 1 with no gaps, and they shift values down on removal. As a
                // result, the highest visible slot holds the last keyword.
                this.mKeyword1Visibility = value;
                base.OnPropertyChanged(() => this.Keyword1Visibility);
            }
        }


        //关键字2显示
        public Visibility Keyword2Visibility
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mKeyword2Visibility; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.mKeyword2Visibility = value;
                base.OnPropertyChanged(() => this.Keyword2Visibility);
            }
        }


        //关键字3显示
        public Visibility Keyword3Visibility
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mKeyword3Visibility; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.mKeyword3Visibility = value;
                base.OnPropertyChanged(() => this.Keyword3Visibility);
            }
        }


        //关键字4显示
        public Visibility Keyword4Visibility
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mKeyword4Visibility; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.mKeyword4Visibility = value;
                base.OnPropertyChanged(() => this.Keyword4Visibility);
            }
        }


        //关键字5显示
        public Visibility Keyword5Visibility
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mKeyword5Visibility; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.mKeyword5Visibility = value;
                base.OnPropertyChanged(() => this.Keyword5Visibility);
            }
        }


        //关键字
        public string Keyword
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mKeyword; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.mKeyword = value;
                base.OnPropertyChanged(() => this.Keyword);
            }
        }


        //关键字1
        public string Keyword1
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mKeyword1; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.mKeyword1 = value;
                base.OnPropertyChanged(() => this.Keyword1);
            }
        }


        //关键字2
        public string Keyword2
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mKeyword2; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.mKeyword2 = value;
                base.OnPropertyChanged(() => this.Keyword2);
            }
        }


        //关键字3
        public string Keyword3
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mKeyword3; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.mKeyword3 = value;
                base.OnPropertyChanged(() => this.Keyword3);
            }
        }


        //关键字4
        public string Keyword4
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mKeyword4; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.mKeyword4 = value;
                base.OnPropertyChanged(() => this.Keyword4);
            }
        }


        //关键字5
        public string Keyword5
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mKeyword5; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.mKeyword5 = value;
                base.OnPropertyChanged(() => this.Keyword5);
            }
        }


        //不共享
        public bool NotShareRes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mNotShareRes; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The four sharing flags are independent booleans, and nothing here clears the
                // others when one is set. SetResInfo tests only NotShareRes to decide whether to
                // upload, while GetShareRanngeType reads the other three in a fixed priority.
                this.mNotShareRes = value;
                base.OnPropertyChanged(() => this.NotShareRes);
            }
        }


        //全部共享
        public bool ShareAllRes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mShareAllRes; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.mShareAllRes = value;
                base.OnPropertyChanged(() => this.ShareAllRes);
            }
        }


        //本校共享
        public bool ShareSameSchoolRes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mShareSameSchoolRes; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.mShareSameSchoolRes = value;
                base.OnPropertyChanged(() => this.ShareSameSchoolRes);
            }
        }


        //本校某些组共享
        public bool ShareGroupRes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mShareGroupRes; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.mShareGroupRes = value;
                base.OnPropertyChanged(() => this.ShareGroupRes);
            }
        }


        //资源类型列表
        public MetaList ZylxLst
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mZylxLst; }
            // Filled by Init before InitResData searches it for the saved type. This setter raises
            // no change notification.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.mZylxLst = value; }
        }
        //当前资源类型
        public MetaModel SelectZylx
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mSelectZylx; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.mSelectZylx = value;
                base.OnPropertyChanged(() => this.SelectZylx);
            }
        }


        //资源格式列表
        public MetaList ZyFormatLst
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mZyFormat; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.mZyFormat = value; }
        }
        //当前资源格式
        public MetaModel SelectZyFormat
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mSelectZyFormat; }
            // Set from the model's Dzwjlx in InitResData. Like the list setters, this setter
            // raises no change notification.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.mSelectZyFormat = value; }
        }


        #endregion

        /// <summary>
        /// 构造
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public EditUserResViewModel()
        {
            userResDA = new UserResourceDataAccess();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Init()
        {
            // Both lists must be loaded before InitResData, which searches them for the ids saved
            // in the model.
            ZylxLst = InitLstData(1020);
            ZyFormatLst = InitLstData(1014);
            InitResData();
        }

        /// <summary>
        /// 根据ID获取关键字列表
        /// </summary>
        /// <param name="constId">常量ID</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private MetaList InitLstData(int constId)
        {
            MetaList lstConstants = new MetaList();

            // A missing constant or empty content yields an empty list rather than null, so the
            // later LINQ lookups find nothing instead of throwing.
            ConstantsModel constModel = new ConstantsDataAccess().GetConstantsByID(constId);
            if (constModel == null || string.IsNullOrEmpty(constModel.Content))
            {
                return lstConstants;
            }
            // Content is read as a bracketed, pipe-separated list of id-value pairs. For example,
            // "[01-A|02-B]" loses its brackets, splits into "01-A" and "02-B", and gives the items
            // (01, A) and (02, B). Empty segments between pipes are skipped.
            string[] zylxArray = constModel.Content.TrimStart('[').TrimEnd(']').Split('|');
            foreach (string strZyType in zylxArray)
            {
                if (!string.IsNullOrEmpty(strZyType))
                {
                    // Only the first two dash-separated parts are used, so "03-X-Y" becomes (03,
                    // X). A segment without a dash, such as "04", is dropped.
                    string[] typeArray = strZyType.Split('-');
                    if (typeArray != null && typeArray.Length >= 2)
                    {
                        lstConstants.Add(new MetaModel() { Id = typeArray[0], Value = typeArray[1] });
                    }
                }
            }
            return lstConstants;
        }

        /// <summary>
        /// 初始化资源列表
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitResData()
        {
            //取出保存在数据库中的资源类型和格式

            string strZylx = this.UserResModel.ExZynrlID;
            // Matching is by exact string equality on Id. When the saved id is not in the list,
            // SelectZylx keeps its previous value, which is null on a fresh object.
            var tempZylx = from a in mZylxLst
                           where a.Id == strZylx
                           select a;
            if (tempZylx != null && tempZylx.Count() > 0)
            {
                SelectZylx = tempZylx.First();
            }
            // The format selection is found the same way, from the model's Dzwjlx field.
            string strZyformate = this.UserResModel.Dzwjlx;
            var tempZyFormat = from a in mZyFormat
                               where a.Id == strZyformate
                               select a;

            if (tempZyFormat != null && tempZyFormat.Count() > 0)
            {
                SelectZyFormat = tempZyFormat.First();
            }
            // Keywords are loaded last, so the slot properties reflect the model's stored keyword
            // string once Init returns.
            SetKeywordData(this.UserResModel.Keywords);
        }

        /// <summary>
        /// 设置关键字
        /// </summary>
        /// <param name="strKeywords"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetKeywordData(string strKeywords)
        {
            // Null is treated as no keywords, so every slot ends collapsed and empty and the entry
            // box is shown.
            if (strKeywords == null)
            {
                strKeywords = string.Empty;
            }
            // Empty entries are removed, so "a,,b," gives two keywords. Entries beyond the fifth
            // are ignored because only indexes 0 to 4 are read.
            string[] keywordArr = strKeywords.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            // Each of the five steps fills slot n when there are at least n keywords; otherwise it
            // hides and empties slot n and every later slot. For example, "a,b" fills slots 1 and
            // 2, and steps 3 to 5 collapse and empty slots 3 to 5. Some resets repeat across
            // steps, and each repeat raises the change notification again.
            if (keywordArr.Length > 0)
            {
                this.Keyword1 = keywordArr[0];
                this.Keyword1Visibility = Visibility.Visible;
            }
            else
            {
                this.Keyword1Visibility = Visibility.Collapsed;
                this.Keyword2Visibility = Visibility.Collapsed;
                this.Keyword3Visibility = Visibility.Collapsed;
                this.Keyword4Visibility = Visibility.Collapsed;
                this.Keyword5Visibility = Visibility.Collapsed;
                this.Keyword1 = string.Empty;
                this.Keyword2 = string.Empty;
                this.Keyword3 = string.Empty;
                this.Keyword4 = string.Empty;
                this.Keyword5 = string.Empty;
            }

            if (keywordArr.Length > 1)
            {
                this.Keyword2 = keywordArr[1];
                this.Keyword2Visibility = Visibility.Visible;
            }
            else
            {
                this.Keyword2Visibility = Visibility.Collapsed;
                this.Keyword3Visibility = Visibility.Collapsed;
                this.Keyword4Visibility = Visibility.Collapsed;
                this.Keyword5Visibility = Visibility.Collapsed;
                this.Keyword2 = string.Empty;
                this.Keyword3 = string.Empty;
                this.Keyword4 = string.Empty;
                this.Keyword5 = string.Empty;
            }

            if (keywordArr.Length > 2)
            {
                this.Keyword3 = keywordArr[2];
                this.Keyword3Visibility = Visibility.Visible;
            }
            else
            {
                this.Keyword3Visibility = Visibility.Collapsed;
                this.Keyword4Visibility = Visibility.Collapsed;
                this.Keyword5Visibility = Visibility.Collapsed;
                this.Keyword3 = string.Empty;
                this.Keyword4 = string.Empty;
                this.Keyword5 = string.Empty;
            }

            if (keywordArr.Length > 3)
            {
                this.Keyword4 = keywordArr[3];
                this.Keyword4Visibility = Visibility.Visible;
            }
            else
            {
                this.Keyword4Visibility = Visibility.Collapsed;
                this.Keyword5Visibility = Visibility.Collapsed;
                this.Keyword4 = string.Empty;
                this.Keyword5 = string.Empty;
            }

            // The entry box is hidden only when all five slots are filled, so the user cannot type
            // a sixth keyword. Whatever text is already in Keyword is left as it was.
            if (keywordArr.Length > 4)
            {
                this.Keyword5 = keywordArr[4];
                this.Keyword5Visibility = Visibility.Visible;
                this.KeywordVisibility = Visibility.Collapsed;
            }
            else
            {
                this.Keyword5Visibility = Visibility.Collapsed;
                this.Keyword5 = string.Empty;
                this.KeywordVisibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 清空按钮
        /// </summary>
        /// <param name="strName">按钮名称</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClrarKeyword(string strName)
        {
            // strName is compared with five configured strings; in order, the branches remove slot
            // 5, 4, 3, 2 and 1. Any other name matches no branch and changes nothing.
            if (strName == MagicStringHepler.Instance.GetString(567))
            {
                // Slot 5 is the last slot, so removing it needs no shifting. Since a full list is
                // no longer full, the entry box is shown again and cleared.
                this.Keyword5Visibility = Visibility.Collapsed;
                this.Keyword5 = string.Empty;
                this.KeywordVisibility = Visibility.Visible;
                this.Keyword = string.Empty;
            }
            else if (strName == MagicStringHepler.Instance.GetString(568))
            {
                // Removing slot n moves each later visible value down one place, then hides and
                // empties the highest visible slot, which keeps the visible slots contiguous. The
                // highest visible slot is found by testing visibility from slot 5 downward.
                if (this.Keyword5Visibility == Visibility.Visible)
                {
                    this.Keyword4 = this.Keyword5;
                    this.Keyword5Visibility = Visibility.Collapsed;
                    this.Keyword5 = string.Empty;
                    this.KeywordVisibility = Visibility.Visible;
                    this.Keyword = string.Empty;
                }
                else
                {
                    this.Keyword4Visibility = Visibility.Collapsed;
                    this.Keyword4 = string.Empty;
                }
            }
            else if (strName == MagicStringHepler.Instance.GetString(569))
            {
                if (this.Keyword5Visibility == Visibility.Visible)
                {
                    this.Keyword3 = this.Keyword4;
                    this.Keyword4 = this.Keyword5;
                    this.Keyword5Visibility = Visibility.Collapsed;
                    this.Keyword5 = string.Empty;
                    this.KeywordVisibility = Visibility.Visible;
                    this.Keyword = string.Empty;
                }
                else if (this.Keyword4Visibility == Visibility.Visible)
                {
                    this.Keyword3 = this.Keyword4;
                    this.Keyword4Visibility = Visibility.Collapsed;
                    this.Keyword4 = string.Empty;
                }
                else
                {
                    this.Keyword3Visibility = Visibility.Collapsed;
                    this.Keyword3 = string.Empty;
                }
            }
            else if (strName == MagicStringHepler.Instance.GetString(570))
            {
                // Example: with a, b, c and d shown and slot 2 removed, slot 5 is hidden and slot
                // 4 is visible. So slot 2 takes c, slot 3 takes d, and slot 4 is hidden and
                // emptied, leaving a, c, d.
                if (this.Keyword5Visibility == Visibility.Visible)
                {
                    this.Keyword2 = this.Keyword3;
                    this.Keyword3 = this.Keyword4;
                    this.Keyword4 = this.Keyword5;
                    this.Keyword5Visibility = Visibility.Collapsed;
                    this.Keyword5 = string.Empty;
                    this.KeywordVisibility = Visibility.Visible;
                    this.Keyword = string.Empty;
                }
                else if (this.Keyword4Visibility == Visibility.Visible)
                {
                    this.Keyword2 = this.Keyword3;
                    this.Keyword3 = this.Keyword4;
                    this.Keyword4Visibility = Visibility.Collapsed;
                    this.Keyword4 = string.Empty;
                }
                else if (this.Keyword3Visibility == Visibility.Visible)
                {
                    this.Keyword2 = this.Keyword3;
                    this.Keyword3Visibility = Visibility.Collapsed;
                    this.Keyword3 = string.Empty;
                }
                else
                {
                    this.Keyword2Visibility = Visibility.Collapsed;
                    this.Keyword2 = string.Empty;
                }
            }
            else if (strName == MagicStringHepler.Instance.GetString(571))
            {
                // Whenever slot 5 was visible before a removal, the list drops from five keywords
                // to four, so the entry box is reopened and its text cleared.
                if (this.Keyword5Visibility == Visibility.Visible)
                {
                    this.Keyword1 = this.Keyword2;
                    this.Keyword2 = this.Keyword3;
                    this.Keyword3 = this.Keyword4;
                    this.Keyword4 = this.Keyword5;
                    this.Keyword5Visibility = Visibility.Collapsed;
                    this.Keyword5 = string.Empty;
                    this.KeywordVisibility = Visibility.Visible;
                    this.Keyword = string.Empty;
                }
                else if (this.Keyword4Visibility == Visibility.Visible)
                {
                    this.Keyword1 = this.Keyword2;
                    this.Keyword2 = this.Keyword3;
                    this.Keyword3 = this.Keyword4;
                    this.Keyword4Visibility = Visibility.Collapsed;
                    this.Keyword4 = string.Empty;
                }
                else if (this.Keyword3Visibility == Visibility.Visible)
                {
                    this.Keyword1 = this.Keyword2;
                    this.Keyword2 = this.Keyword3;
                    this.Keyword3Visibility = Visibility.Collapsed;
                    this.Keyword3 = string.Empty;
                }
                else if (this.Keyword2Visibility == Visibility.Visible)
                {
                    this.Keyword1 = this.Keyword2;
                    this.Keyword2Visibility = Visibility.Collapsed;
                    this.Keyword2 = string.Empty;
                }
                else
                {
                    // Reached when slots 2 to 5 are all hidden, so only slot 1 can hold a value.
                    this.Keyword1Visibility = Visibility.Collapsed;
                    this.Keyword1 = string.Empty;
                }
            }
        }

        /// <summary>
        /// 设置按钮
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetKeyword()
        {
            // Moves the entry box text into the first hidden slot. Because the visible slots start
            // at 1 and have no gaps, that is the slot right after the last keyword. The text is
            // not checked, so an empty entry shows an empty slot, which GetKeyworlds later skips.
            if (this.Keyword1Visibility != Visibility.Visible)
            {
                this.Keyword1Visibility = Visibility.Visible;
                this.Keyword1 = this.Keyword;
                this.Keyword = string.Empty;
            }
            else if (this.Keyword2Visibility != Visibility.Visible)
            {
                this.Keyword2Visibility = Visibility.Visible;
                this.Keyword2 = this.Keyword;
                this.Keyword = string.Empty;
            }
            else if (this.Keyword3Visibility != Visibility.Visible)
            {
                this.Keyword3Visibility = Visibility.Visible;
                this.Keyword3 = this.Keyword;
                this.Keyword = string.Empty;
            }
            else if (this.Keyword4Visibility != Visibility.Visible)
            {
                this.Keyword4Visibility = Visibility.Visible;
                this.Keyword4 = this.Keyword;
                this.Keyword = string.Empty;
            }
            else
            {
                // Reached when slots 1 to 4 are all visible. Slot 5 is written even if it was
                // already visible, and the entry box is hidden so the list stops at five.
                this.Keyword5Visibility = Visibility.Visible;
                this.Keyword5 = this.Keyword;
                this.Keyword = string.Empty;
                this.KeywordVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 获取关键字
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetKeyworlds()
        {
            // Joins the non-empty slots 1 to 5 with commas, in slot order. The hide paths above
            // always empty the slot as well, so visibility need not be checked. Example: a, empty,
            // c builds "a,c," and the final TrimEnd turns it into "a,c". With no keywords the
            // result is the empty string.
            string strKeyword = string.Empty;

            if (!string.IsNullOrEmpty(this.Keyword1))
            {
                strKeyword = strKeyword + this.Keyword1 + ",";
            }
            if (!string.IsNullOrEmpty(this.Keyword2))
            {
                strKeyword = strKeyword + this.Keyword2 + ",";
            }
            if (!string.IsNullOrEmpty(this.Keyword3))
            {
                strKeyword = strKeyword + this.Keyword3 + ",";
            }
            if (!string.IsNullOrEmpty(this.Keyword4))
            {
                strKeyword = strKeyword + this.Keyword4 + ",";
            }
            if (!string.IsNullOrEmpty(this.Keyword5))
            {
                strKeyword = strKeyword + this.Keyword5 + ",";
            }

            return strKeyword.TrimEnd(',');
        }

        /// <summary>
        /// 保存资源基本信息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveResInfo(bool bInternetState)
        {
            // Runs synchronously on the calling thread. Any upload it starts finishes later
            // through the callbacks that SetResInfo registers.
            SetResInfo(bInternetState);
        }

        /// <summary>
        /// 设置资源内容
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetResInfo(bool bInternetState)
        {
            //获取关键子
            this.UserResModel.Keywords = GetKeyworlds();
            // The type is copied only when one is selected, so with no selection the stored id and
            // name stay unchanged.
            if (this.SelectZylx != null)
            {
                this.mUserResModel.ExZynrlID = SelectZylx.Id;
                this.mUserResModel.ExZynrlName = SelectZylx.Value;
            }
            // The range code comes from the three share flags; GetShareRanngeType decides their
            // priority.
            this.mUserResModel.RangeType = GetShareRanngeType();
            // Size and MD5 are recomputed from the file at the converted path on every save, so
            // the file must be readable at this point.
            this.mUserResModel.FileSize = UtilityHelper.GetFileSize(PathHelper.GetConvertPath(UserResModel.FullPath));
            Md5Helper md5Helper = new Md5Helper();
            this.mUserResModel.FileMd5 = md5Helper.GetFileMd5Value(PathHelper.GetConvertPath(UserResModel.FullPath));
            // The editor's identity comes from the shared login parameters, and the time is
            // formatted with the application-wide format string.
            this.mUserResModel.Modifier = ZalreMex.Paramter.CommonParamter.Instance.LoginUserId;
            this.mUserResModel.ModifierName = ZalreMex.Paramter.CommonParamter.Instance.UserShowName;
            this.mUserResModel.ModifyTime = DateTime.Now.ToString(ApplicationConsts.DATE_TIME_FORMATE);
            // The local record is written before any upload decision, so the edits persist whether
            // or not an upload follows or succeeds.
            userResDA.UpdateUserRes(this.UserResModel);

            // An upload happens only when online and NotShareRes is false. Every other case,
            // including online but private or offline with sharing chosen, goes to the else branch
            // and only records an analytics event.
            if (bInternetState && NotShareRes == false)
            {
                // If the resource is already being uploaded, the save is reported as failed
                // through ResUploadFailed instead of being queued twice. NotifyResetCallBack then
                // receives false without a preceding true.
                bool bIsUploading = CommonHandle.CheckIsUploading(UserResModel.ID);//检查资源在消息中心是否已存在
                if (bIsUploading)
                {
                    ResUploadFailed(null);
                    return;
                }
                else
                {
                    //开始上传资源
                    if (NotifyResetCallBack != null)
                    {
                        NotifyResetCallBack(true);
                    }
                    //资源上传回调事件
                    SyncResourcesManager.Instance.LstUploadUserRes.TransferList.SingleIsFinishedCallBack = ResUploadIsFinished;
                    // The callbacks live on the upload list of a singleton manager, so each save
                    // replaces the handlers an earlier save registered. They are set before
                    // UpLoadFile so that a quick completion still reaches this object.
                    SyncResourcesManager.Instance.LstUploadUserRes.TransferList.AllIsFinishedCallBack = null;
                    SyncResourcesManager.Instance.LstUploadUserRes.TransferList.SingleFailedCallback = ResUploadFailed;
                    // The server directory is derived from the model's FilePath, while the local
                    // source is its FullPath after path conversion.
                    string serverPath = PathHelper.GetServerSaveDir(UserResModel.FilePath);
                    string selectedPath = PathHelper.GetConvertPath(UserResModel.FullPath);
                    SyncResourcesManager.Instance.LstUploadUserRes.UpLoadFile(selectedPath,
                                            serverPath, UserResModel, true);
                    // The event is recorded as soon as the upload is queued, not when it finishes.
                    // Its parameters include the range type and the group ids.
                    DataAnalytics.Bootstrap.TrackerManager.Tracker.OnEvent(new DataAnalytics.Activity.EventActivity()
                    {
                        ActionId = MagicStringHepler.Instance.GetString(625),
                        Passive = UserResModel.ID,
                        FromPos = MagicStringHepler.Instance.GetString(627),
                        Params = string.Format(MagicStringHepler.Instance.GetString(682), UserResModel.RangeType, UserResModel.GroupIds),
                    });
                }
            }
            else
            {                
                //私享资源没有共享行为
                DataAnalytics.Bootstrap.TrackerManager.Tracker.OnEvent(new DataAnalytics.Activity.EventActivity()
                {
                    ActionId = MagicStringHepler.Instance.GetString(628),
                    Passive = UserResModel.ID,
                    FromPos = MagicStringHepler.Instance.GetString(627),
                    Params = MagicStringHepler.Instance.GetString(629),
                });
            }
        }

        /// <summary>
        /// 资源上传已结束
        /// </summary>
        /// <param name="transFile"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResUploadIsFinished(TransferFileModel transFile)
        {
            // Runs as the shared list's single-file finish callback. It notifies the download
            // window, posts the record to the web server to publish it, and on success sets
            // PosType to 3 locally.
            try
            {
                //当传入的数据不正确时，直接终止
                if (transFile == null || transFile.UserRm == null)
                {
                    // Invalid input ends the call early, but the finally block still sends false
                    // to NotifyResetCallBack.
                    return;
                }

                //发布资源
                Application.Current.Dispatcher.BeginInvoke(new Action(delegate()
                {
                    // BeginInvoke queues the window update on the WPF dispatcher and returns at
                    // once. So the window is told the upload finished before the publish request
                    // below is made or its result is known.
                    ZalreMex.View.DownloadResourcesWindow.GetInstance().NotifyUploadIsFinished(transFile);
                }));


                //直接发布该资源,如果发布失败，则状态设置回原来的状态
                int nRecordState = transFile.UserRm.State;
                // The previous state is kept in nRecordState so it can be restored if publishing
                // does not succeed. The in-memory model object itself is changed here.
                transFile.UserRm.State = 100; //正式发布
                JsonHelper jHelper = new JsonHelper();
                HttpHelper proxy = new HttpHelper();
                List<UserResourceModel> rmList = new List<UserResourceModel>();
                rmList.Add(transFile.UserRm);
                // The server receives a JSON array holding this one record, sent as a single form
                // field.
                string postValue = jHelper.ListToJson(rmList);
                Dictionary<string, string> Params = new Dictionary<string, string>()
                {
                    {MagicStringHepler.Instance.GetString(621),postValue}
                };
                string sjsonResult = proxy.HttpPost(ConfigHelper.WebServerUrl + MagicStringHepler.Instance.GetString((622)), Params);
                ZalreMex.Model.ReturnJsonUserResourcesModel resModelResult
                    = jHelper.JsonsDeserialize<ZalreMex.Model.ReturnJsonUserResourcesModel>(sjsonResult);
                // Success is judged only by the Result field matching a configured string. A null
                // deserialized result, or any other Result, restores the old state.
                if (resModelResult != null && resModelResult.Result == MagicStringHepler.Instance.GetString(623))
                {
                    // The local position update is skipped when PosType is already 3, so a
                    // repeated publish does not write it again.
                    if (transFile.UserRm.PosType != 3)
                    {
                        transFile.UserRm.PosType = 3;
                        userResDA.UpdateResourcesPosition(transFile.UserRm.ID,MagicStringHepler.Instance.GetString(630));
                    }
                }
                else
                {
                    transFile.UserRm.State = nRecordState;
                }

            }
            catch (Exception ex)
            {
                // An exception is logged and reported through ResUploadFailed, which sends false
                // to NotifyResetCallBack. The finally block then sends false a second time.
                LogHelper.Instance.Error(MagicStringHepler.Instance.GetString(631) + ex.ToString());
                ResUploadFailed(null);
            }
            finally
            {
                // Runs on every path, including the early return and the exception path, so the
                // caller always hears that the upload has ended.
                if (NotifyResetCallBack != null)
                {
                    NotifyResetCallBack(false);
                }
            }
        }

        /// <summary>
        /// 资源上传失败
        /// </summary>
        /// <param name="transFile"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResUploadFailed(TransferFileModel transFile)
        {
            // The transFile argument is not read. The same message is reported for every failure,
            // including the already-uploading case in SetResInfo, where the argument is null.
            if (DoWorkAgrs != null)
            {
                this.DoWorkAgrs.Result = MagicStringHepler.Instance.GetString((368));
            }
            if (NotifyResetCallBack != null)
            {
                NotifyResetCallBack(false);
            }
        }

        /// <summary>
        /// 检查数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string CheckResInfo()
        {
            //获取关键子
            this.UserResModel.Keywords = GetKeyworlds();

            // The joined keywords have already been stored into the model as a side effect. An
            // empty return means the check passed; any other value is the message to show.
            if (string.IsNullOrEmpty(this.UserResModel.Keywords))
            {
                return MagicStringHepler.Instance.GetString((632));
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 获取资源分享范围
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetShareRanngeType()
        {
            // Starts from a default code, which is returned when none of the three sharing flags
            // is set, including when NotShareRes is true.
            string strZyfxfw = MagicStringHepler.Instance.GetString((566));
            // The flags are checked in the order all, same school, group, so if several are true
            // only the first one counts.
            if (ShareAllRes == true)
            {
                strZyfxfw = MagicStringHepler.Instance.GetString((623));
            }
            else if (ShareSameSchoolRes == true)
            {
                strZyfxfw = MagicStringHepler.Instance.GetString((681));
            }
            else if (ShareGroupRes == true)
            {
                strZyfxfw = MagicStringHepler.Instance.GetString((630));
            }

            return strZyfxfw;
        }



        /// <summary>
        /// 查看关键字是否有修改
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CheckKeywordIsChanged()
        {
            // Without an OriTreeCode there is nothing to compare against, so the keywords count as
            // unchanged.
            if (string.IsNullOrEmpty(UserResModel.OriTreeCode))
            {
                return false;
            }
            //获取关键子
            string strOriKeywords = GetKeyworlds();
            // Reads the keywords stored for the originating tree code through a new data access
            // object.
            string strKeyWords = new ChaptersDataAccess().GetKeywords(UserResModel.OriTreeCode);

            // This is an ordinal string comparison of the joined lists, so the same keywords in a
            // different order, such as "a,b" against "b,a", count as a change.
            if (strOriKeywords != strKeyWords)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
