using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SELMELIO.LantevanUtility;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Paramter;

namespace lantevan.sdk.reader.View.TextbookAnswer
{
    /// <summary>
    /// 书写题: a writing pad the size of the page's writing area. What is written (over the earlier
    /// answer, if any) is saved as a PNG in the user's answer folder, shown in the area
    /// (SetAnnotImageCallBack) and stored as the answer (SetAnswerDataCallBack); a cleared pad
    /// removes the answer.
    /// </summary>
    public partial class WriteWindow : Window
    {
        private bool mCleared;

        public WriteWindow()
        {
            InitializeComponent();
            Loaded += (s, e) => LoadInitImage();
        }

        /// <summary>The earlier answer's picture; empty when there is none.</summary>
        public string InitImgPath { get; set; }

        public TopicResourceModel TopicRes { get; set; }

        public SetAnnotImage SetAnnotImageCallBack { get; set; }

        public SetAnswerData SetAnswerDataCallBack { get; set; }

        /// <summary>Sizes the pad as the writing area (page units, at least 200 by 100).</summary>
        public void InitUI(double width, double height)
        {
            paper.Width = Math.Max(200, width);
            paper.Height = Math.Max(100, height);
        }

        private void LoadInitImage()
        {
            if (!string.IsNullOrEmpty(InitImgPath) && File.Exists(InitImgPath))
            {
                imgInit.Source = SELMELIO.Utilities.ImageHelper.CreateBitmapImage(InitImgPath);
            }
        }

        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            inkCanvas.Strokes.Clear();
            imgInit.Source = null;
            mCleared = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (TopicRes == null)
                {
                    return;
                }
                // Nothing changed: the answer stays as it was.
                if (!mCleared && inkCanvas.Strokes.Count == 0)
                {
                    return;
                }
                string userFolder = LantevanPathHelper.GetUserPageAnswerFolder(CommonParamter.Instance.LoginUserId, TopicRes.TextbookId);
                Directory.CreateDirectory(userFolder);
                var answerData = new TopicAnswerModel
                {
                    UserId = CommonParamter.Instance.LoginUserId,
                    TopicId = TopicRes.TopicId,
                    TopicGroupId = TopicRes.TopicGroupId,
                    TopicType = TopicRes.TopicType,
                    PageNum = TopicRes.PageNum,
                    Tbid = TopicRes.TextbookId,
                    AnnotArea = TopicRes.AnnotArea,
                    AnnotPos = TopicRes.AnnotPos,
                    AnnotName = TopicRes.AnnotName,
                    AnswerKindType = TopicRes.AnswerKindType,
                    ModifyTime = UtilityHelper.GetDateTimeNow()
                };
                var result = new AnswerDataTempResult
                {
                    TopicAnswerData = answerData,
                    CloudPath = string.Format("/my_cloud/{0}/{1}/{2}/{3}", CommonParamter.Instance.OrgsPath.Trim('/'),
                        CommonParamter.Instance.LoginUserId.Trim('/'), "sys/annot", TopicRes.TextbookId)
                };
                string imagePath = null;
                if (inkCanvas.Strokes.Count == 0 && imgInit.Source == null)
                {
                    result.IsDelete = true;
                    answerData.AnswerText = string.Empty;
                }
                else
                {
                    imagePath = Path.Combine(userFolder, Guid.NewGuid().ToString("N") + ".png");
                    SavePaper(imagePath);
                    result.LocalPath = imagePath;
                    // Only the file name is stored; it is joined back onto the answer folder.
                    answerData.AnswerText = Path.GetFileName(imagePath);
                }
                SetAnnotImageCallBack?.Invoke(TopicRes, imagePath, null);
                SetAnswerDataCallBack?.Invoke(TopicRes.TopicId, result);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(string.Format("书写题答案保存失败：[{0}]。", ex));
            }
            finally
            {
                Close();
            }
        }

        private void SavePaper(string path)
        {
            var bitmap = new RenderTargetBitmap((int)paper.ActualWidth, (int)paper.ActualHeight, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(paper);
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using (var stream = File.Create(path))
            {
                encoder.Save(stream);
            }
        }
    }
}
