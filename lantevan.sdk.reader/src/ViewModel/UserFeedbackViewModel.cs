/*
 * Backs a feedback form that holds text, up to five attached images and a submit command. The Text
 * setter recomputes TextLenLeft. The lazily created ImgList updates ImgCntLeft and IsAddImgEnabled
 * through its CollectionChanged handler whenever images are added or removed. AddImg lets the user
 * pick image files, skips ones already attached and stops at the count limit, while DeleteImg
 * removes one image. UpdFeedback builds a FeedbackUpdModel from the open book, current page, first
 * chapter entry, text and image paths, hands it to FeedbackUpdHelper and sends a success toast on
 * the message bus.
 */
using Microsoft.Practices.Prism.Commands;
using SELMELIO.Models;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using Microsoft.Win32;
using lantevan.sdk.models;
using lantevan.sdk.reader.Common;
using lantevan.sdk.reader.Helpers;
using lantevan.sdk.reader.View;
using lantevan.sdk.reader.View.Textbook;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using SELMELIO.LantevanUtility;

namespace lantevan.sdk.reader.ViewModel
{
    public class UserFeedbackViewModel : BaseModel
    {
        /// <summary>
        /// 反馈问题文本内容最大长度
        /// </summary>
        public const int TEXT_LENGTH = 200;
        /// <summary>
        /// 反馈问题提交最多图片数量
        /// </summary>
        public const int MULTI_FILE_COUNT = 5;
        /// <summary>
        /// 反馈问题提交图片最大大小
        /// </summary>
        public const int SINGLE_FILE_SIZE = 1024 * 1024;

        #region Field
        private string mText;
        private int mTextLenLeft = TEXT_LENGTH; // 剩余可输入文本长度
        private int mImgCntLeft = MULTI_FILE_COUNT; // 剩余可插入图片数量
        private bool mIsAddImgEnabled = true; // 剩余可插入图片数量大于0
        private ObservableCollection<FeedbackImg> mImgList;
        private ICommand mDeleteImgCmd;
        private ICommand mUpdFeedback;
        private ICommand mAddImgCmd;
        #endregion Field
        #region PropertyNotify
        /// <summary>
        /// 反馈文本内容
        /// </summary>
        public string Text
        {
            get
            {
                return mText;
            }

            set
            {
                mText = value;
                OnPropertyChanged(() => Text);
                // Length counts UTF-16 chars and the result is not clamped, so 205 characters give
                // a TextLenLeft of -5.
                if (string.IsNullOrEmpty(mText))
                {
                    TextLenLeft = TEXT_LENGTH;
                }
                else
                {
                    TextLenLeft = TEXT_LENGTH - mText.Length;
                }
            }
        }
        /// <summary>
        /// 反馈文本内容还可输入字长度
        /// </summary>
        public int TextLenLeft
        {
            get
            {
                return mTextLenLeft;
            }
            set
            {
                mTextLenLeft = value;
                OnPropertyChanged(() => TextLenLeft);
            }
        }
        /// <summary>
        /// 反馈文本内容剩余可插入图片数量
        /// </summary>
        public int ImgCntLeft
        {
            get
            {
                return mImgCntLeft;
            }
            set
            {
                mImgCntLeft = value;
                OnPropertyChanged(() => ImgCntLeft);
            }
        }
        /// <summary>
        /// 是否可以添加图片
        /// </summary>
        public bool IsAddImgEnabled
        {
            get
            {
                return mIsAddImgEnabled;
            }
            set
            {
                mIsAddImgEnabled = value;
                OnPropertyChanged(() => IsAddImgEnabled);
            }
        }
        /// <summary>
        /// 反馈图片列表
        /// </summary>
        public ObservableCollection<FeedbackImg> ImgList
        {
            get
            {
                // The collection and its handler are created together, so every change to ImgList
                // updates the counters. Only this getter assigns mImgList.
                if (mImgList == null)
                {
                    mImgList = new ObservableCollection<FeedbackImg>();
                    mImgList.CollectionChanged += MImgList_CollectionChanged;
                }
                return mImgList;
            }
        }

        private void MImgList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Remaining slots are 5 minus the current count, floored at 0. For example, 3 images
            // leave 2 and keep adding enabled, while 5 images leave 0 and disable it.
            var cnt = MULTI_FILE_COUNT - ImgList.Count;
            if (cnt < 0) cnt = 0;
            ImgCntLeft = cnt;
            IsAddImgEnabled = cnt > 0;
        }
        #endregion PropertyNotify
        #region Command
        /// <summary>
        /// 删除图片命令
        /// </summary>
        public ICommand DeleteImgCmd
        {
            get
            {
                if (mDeleteImgCmd == null)
                {
                    // Each command is created on first access and reused. DeleteImgCmd takes the
                    // FeedbackImg to remove as its parameter.
                    mDeleteImgCmd = new DelegateCommand<FeedbackImg>(DeleteImg);
                }
                return mDeleteImgCmd;
            }
        }
        /// <summary>
        /// 反馈提交命令
        /// </summary>
        public ICommand UpdFeedbackCmd
        {
            get
            {
                if (mUpdFeedback == null)
                {
                    mUpdFeedback = new DelegateCommand(UpdFeedback);
                }
                return mUpdFeedback;
            }
        }
        /// <summary>
        /// 添加图片命令
        /// </summary>
        public ICommand AddImgCmd
        {
            get
            {
                if (mAddImgCmd == null)
                {
                    mAddImgCmd = new DelegateCommand(AddImg);
                }
                return mAddImgCmd;
            }
        }
        #endregion Command
        #region Method
        /// <summary>
        /// 添加反馈图片
        /// </summary>
        private void AddImg()
        {
            var dia = new OpenFileDialog();
            dia.CheckPathExists = true;
            dia.CheckFileExists = true;
            dia.Multiselect = true;
            dia.Filter = "图片 (*.jpg, *.jpeg, *.png) | *.jpg; *.jpeg; *.png";
            // 向上遍历窗体
            var vm = Application.Current.Windows.OfType<UserFeedbackWindow>().FirstOrDefault();
            if (dia.ShowDialog(vm) != true) return;
            // 判断添加图片是否已存在
            var fileList = new List<string>();
            foreach (var file in dia.FileNames)
            {
                // 判断反馈图片是否已经存在，存在则不添加
                bool isExist = ImgList.Any(item => string.Compare(file, item.ImgPath, StringComparison.OrdinalIgnoreCase) == 0);
                if (!isExist)
                {
                    fileList.Add(file);
                }
            }

            // The notice appears when at least one picked file was already attached.
            if (fileList.Count != dia.FileNames.Length)
            {
                CustomMessageBox.Info("已自动去除重复图片", "确定", "", vm, WindowStartupLocation.CenterOwner);
            }

            foreach (var file in fileList)
            {
                // Files past the limit are dropped without notice. With 3 attached and 4 new
                // picks, only the first 2 are added.
                if (ImgList.Count >= MULTI_FILE_COUNT) break;
                ImgList.Add(new FeedbackImg() { ImgPath = file });
            }
        }
        /// <summary>
        /// 删除反馈中图片
        /// </summary>
        /// <param name="imgData"></param>
        private void DeleteImg(FeedbackImg imgData)
        {
            // Removal fires CollectionChanged, which frees a slot and enables adding again.
            ImgList.Remove(imgData);
        }
        /// <summary>
        /// 反馈
        /// </summary>
        private void UpdFeedback()
        {
            FeedbackUpdModel reqModel = new FeedbackUpdModel();
            // 获取页码
            reqModel.BookId = BaseBookReader.Instance.TextbookID;
            reqModel.PageNum = BaseBookReader.Instance.TextbookHelper.GetCurPageNum();
            var chapterInfoList = ChapterInfoHelpers.GetChapterInfo(reqModel.BookId);
            // Only the first entry from ChapterInfoHelpers is used, and an empty result sends an
            // empty ChapterId.
            reqModel.ChapterId = chapterInfoList.Count>0 ? chapterInfoList[0].ChapterID : string.Empty;
            reqModel.Content = Text;
            reqModel.LocalImgs = ImgList.Select(item => item.ImgPath).ToList();
            // The toast below is sent once Upload returns, without checking any outcome.
            FeedbackUpdHelper.Instance.Upload(reqModel);

            // 显示Toast窗
            MessageBus.Default.Send(new ToastInfo() 
            {
                Content = "反馈内容已提交",
                IconType = ToastMessageIconType.Success
            }, SdkConstants.MESSAGEBUS_TOKEN_INNERBOOK);
        }
        #endregion Method
    }

    /// <summary>
    /// One attached image, whose ImgPath raises change notifications for binding.
    /// </summary>
    public class FeedbackImg : BaseModel
    {
        private string mImgPath;

        public FeedbackImg()
        {
            // Each instance gets a new GUID in "N" format, 32 hex digits without hyphens, so two
            // images with the same path still have distinct ids.
            Id = Guid.NewGuid().ToString("N");
        }

        public string Id { get; set; }
        public string ImgPath
        {
            get
            {
                return mImgPath;
            }

            set
            {
                mImgPath = value;
                OnPropertyChanged(() => ImgPath);
            }
        }
    }
}
