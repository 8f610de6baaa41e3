using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SELMELIO.LantevanUtility;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Paramter;
using lantevan.sdk.reader.View.Textbook;

namespace lantevan.sdk.reader.View.TextbookAnswer
{
    /// <summary>
    /// 填空题手写板: the answer to a fill-in blank written by hand. The writing is saved as a PNG in
    /// the user's answer folder and stored as a handwritten answer (SetAnswerDataCallBack); the
    /// reader then shows the picture in place of the blank's text field
    /// (ShowTextFieldOrImageCallBack false). A cleared pad removes the handwritten answer and the
    /// text field shows again (true).
    /// </summary>
    public partial class HandwritingBoardWindow : Window
    {
        private bool mCleared;

        public HandwritingBoardWindow()
        {
            InitializeComponent();
            Loaded += (s, e) =>
            {
                txtInit.Text = InitTextValue ?? string.Empty;
                txtInit.Visibility = string.IsNullOrEmpty(InitTextValue) ? Visibility.Collapsed : Visibility.Visible;
                if (!string.IsNullOrEmpty(InitImgPath) && File.Exists(InitImgPath))
                {
                    imgInit.Source = SELMELIO.Utilities.ImageHelper.CreateBitmapImage(InitImgPath);
                }
            };
        }

        public InputTopicHandwritingModel HandwritingData { get; set; }

        /// <summary>The text typed in the blank so far (shown above the pad).</summary>
        public string InitTextValue { get; set; }

        /// <summary>The earlier handwritten answer's picture.</summary>
        public string InitImgPath { get; set; }

        public SetAnswerData SetAnswerDataCallBack { get; set; }

        /// <summary>Shows the blank's text field (true) or the handwritten picture (false).</summary>
        public Action<InputTopicHandwritingModel, bool> ShowTextFieldOrImageCallBack { get; set; }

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
                var data = HandwritingData;
                if (data == null || (!mCleared && inkCanvas.Strokes.Count == 0))
                {
                    return;
                }
                string userFolder = LantevanPathHelper.GetUserPageAnswerFolder(CommonParamter.Instance.LoginUserId, data.Tbid);
                Directory.CreateDirectory(userFolder);
                // AnnotPos keeps left, top, right and bottom of the picture, as the reader reads
                // them back (AnswerDataConvertToHandwritingData).
                var answerData = new TopicAnswerModel
                {
                    UserId = CommonParamter.Instance.LoginUserId,
                    TopicId = data.TopicId,
                    TopicGroupId = data.TopicGroupId,
                    TopicType = data.TopicType,
                    PageNum = data.PageNum,
                    Tbid = data.Tbid,
                    AnnotArea = data.AnnotArea,
                    AnnotName = data.TextFieldName,
                    AnnotPos = string.Format("{0},{1},{2},{3}", data.FinishImageAnnotLeft, data.FinishImageAnnotTop, data.FinishImageAnnotRight, data.FinishImageAnnotBottom),
                    FillInTheBlankAnswerType = (int)FillInTheBlankTopicAnswerType.SchoolNetFillInTheBlank,
                    ModifyTime = UtilityHelper.GetDateTimeNow()
                };
                var result = new AnswerDataTempResult
                {
                    TopicAnswerData = answerData,
                    CloudPath = string.Format("/my_cloud/{0}/{1}/{2}/{3}", CommonParamter.Instance.OrgsPath.Trim('/'),
                        CommonParamter.Instance.LoginUserId.Trim('/'), "sys/annot", data.Tbid)
                };
                if (inkCanvas.Strokes.Count == 0 && imgInit.Source == null)
                {
                    result.IsDelete = true;
                    answerData.AnswerText = string.Empty;
                    SetAnswerDataCallBack?.Invoke(data.TopicId, result);
                    ShowTextFieldOrImageCallBack?.Invoke(data, true);
                    return;
                }
                string imagePath = Path.Combine(userFolder, Guid.NewGuid().ToString("N") + ".png");
                var bitmap = new RenderTargetBitmap((int)paper.ActualWidth, (int)paper.ActualHeight, 96, 96, PixelFormats.Pbgra32);
                bitmap.Render(paper);
                var encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(bitmap));
                using (var stream = File.Create(imagePath))
                {
                    encoder.Save(stream);
                }
                data.AnswerImagePath = imagePath;
                result.LocalPath = imagePath;
                answerData.AnswerText = Path.GetFileName(imagePath);
                SetAnswerDataCallBack?.Invoke(data.TopicId, result);
                ShowTextFieldOrImageCallBack?.Invoke(data, false);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(string.Format("填空题手写答案保存失败：[{0}]。", ex));
            }
            finally
            {
                Close();
            }
        }
    }
}
