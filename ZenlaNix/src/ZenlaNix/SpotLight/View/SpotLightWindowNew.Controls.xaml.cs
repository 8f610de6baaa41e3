/*
 * Part of the spotlight window's class: it builds the window's whole control tree in code and
 * handles the toolbar actions around it. InitializeComponent creates the canvases, toolbars,
 * pickers and color swatches and hooks the buttons, swatches, pickers, slider and scroll bar to
 * their handlers. The font pickers edit the first selected painted object and record its history
 * first, and the drawing buttons switch modes through SetModel. The save handler hides the editing
 * chrome, serializes the ink, captures or reuses a cover image and passes a FillRectDataRoot to
 * SaveAsAction. For long images, the mouse wheel and the scroll bar both move mainCanvas and
 * backgroundGrid through Canvas.Top and keep each other in step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using SELMELIO.Logs;
using SELMELIO.Windows.View;

using SELMELIO.Controls;
using SELMELIO.Controls.Adorners;
using SELMELIO.Controls.CustomControl;
using SELMELIO.Controls.UserControls;
using SELMELIO.CaptureLib.CustomControl;
using SELMELIO.Enums;
using SELMELIO.Models;
using SELMELIO.Utilities;

using ZenlaNix.SpotLight.UserControls;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.DataAnalytics;
using SELMELIO.SpotLightLib.SpotLight.UserControls;
using UserDrawOpreateType = SELMELIO.Enums.UserDrawOpreateType;

namespace ZenlaNix.SpotLight.View
{
    /// <summary>
    /// SpotLightWindowNew.xaml 的交互逻辑  课堂聚光灯
    /// </summary>
    public partial class SpotLightWindowNew : FrameworkBaseWindow
    {
        /// <summary>
        /// Static, so one lock object is shared by every window instance, while orderLocker below
        /// belongs to each window.
        /// </summary>
        static object PolygonLocker = new object();
        object orderLocker = new object();

        // 选区的八个控制点
        PointControl pointControlLeftTop, pointControlTop, pointControlRightTop, pointControlRight, pointControlBottomRight, pointControlBottom, pointControlBottomLeft, pointControlLeft;
        // 加载的遮罩数据是否以演示模式显示，加载完成后的回调
        private bool isShowModel;
        private Action loadCompleted;
        public bool IsLoadComplete { get; set; }
        public bool RefreshTooBarPosionWhenMove { get; set; } = true;
        private OperationRecordTimeConsume ortc;

        /// <summary>
        /// 当前选区
        /// </summary>
        public Rect DrawRect => drawRect.Rect;

        // 加载遮罩数据（IniData）时的窗体、遮罩区域、封面图大小和缩放
        private Window mainWindow => this;
        /// <summary>
        /// Alias: the buttons and the mask share the same root canvas.
        /// </summary>
        private Canvas buttonCanvas => rootCanvas;
        private Rect mainRect;
        private double attachOffsetX;
        private double attachOffsetY;
        private Size ImageRealSize;
        private double dpiW;
        private double dpiH;
        /// <summary>
        /// Uniform scale used by DrawSvgToCanvas; the default of 1 leaves the canvas at its natural
        /// size.
        /// </summary>
        private double svgScale = 1;

        /// <summary>
        /// 发给宿主的消息（例如 isnotshowsaveprocess：加载完成，不显示保存进度）
        /// </summary>
        public Action<object, ReciveMsgEventArgs> SendAction;

        /// <summary>
        /// 运行环境：临时文件目录
        /// </summary>
        private static class env
        {
            internal static class AgentInfo
            {
                /// <summary>
                /// Read on every access, so it follows the current user's temp folder rather than a
                /// cached value.
                /// </summary>
                internal static string TmpPath => Path.GetTempPath();
            }
        }

        /// <summary>
        /// 按封面图适配窗口的比例缩放画布
        /// </summary>
        private void DrawSvgToCanvas()
        {
            // No center is given, so the scale is applied from the canvas's top-left corner; a
            // render transform also leaves the layout size unchanged. With svgScale 0.5, content
            // drawn at (400, 200) appears at (200, 100).
            mainCanvas.RenderTransform = new ScaleTransform(svgScale, svgScale);
        }

        /// <summary>
        /// 还原保存的墨迹和图形
        /// </summary>
        private void ShowUserPaintObject(FillRectDataRoot fillRectData)
        {
            maskViewModel.FillRectData = fillRectData;
            SetFillData();
        }

        /// <summary>
        /// 在后台写日志，写日志出错不影响界面
        /// </summary>
        private static void WriteLogInfo(Action write)
        {
            // The delegate runs on a pool thread, not the UI thread, and any exception it throws
            // is only logged, so it never reaches the caller.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    write();
                }
                catch (Exception ex)
                {
                    LogHelper.Instance.Error(ex);
                }
            });
        }

        internal Canvas rootCanvas;
        internal System.Windows.Shapes.Path mainPath;
        internal Grid backgroundGrid;
        internal LANTEVANInkCanvas mainCanvas;
        internal StackPanel toolBar;
        internal IconHorizontalTextCheckBox btn_operate;
        internal IconHorizontalTextCheckBox btn_Rubber;
        internal IconHorizontalTextCheckBox btn_Text;
        internal IconHorizontalTextCheckBox btn_Draw;
        internal IconHorizontalTextCheckBox btn_Revert;
        internal IconHorizontalTextCheckBox btn_DragPdfMove;
        internal IconHorizontalTextCheckBox btn_Scale;
        internal IconHorizontalTextCheckBox btn_Close;
        internal Border optionBorder;
        internal IconHorizontalTextCheckBox btn_MoHu;
        internal IconHorizontalTextCheckBox btn_MoHu2;
        internal IconHorizontalTextCheckBox btn_DrawPolygon;
        internal IconHorizontalTextCheckBox btn_SelectMode;
        internal IconHorizontalTextCheckBox btn_orderFont;
        internal IconHorizontalTextCheckBox btn_orderBack;
        internal IconHorizontalTextCheckBox btn_Play;
        internal IconHorizontalTextCheckBox btn_Play2;
        internal Border color11;
        internal Border color22;
        internal Border color33;
        internal Border color44;
        internal Border color55;
        internal Border color66;
        internal Border color77;
        internal Border color88;
        internal Border color99;
        internal IconHorizontalTextCheckBox btn_color;
        internal Border optionTextBorder;
        internal FontPicker cb_FontName;
        internal ComboBox cmb_fontSize;
        internal Border color111;
        internal IconHorizontalTextCheckBox btn_color2;
        internal Border optionDrawBorder;
        internal StackPanel sp_slider;
        internal IconHorizontalTextCheckBox btn_DrawFreelineStyle;
        internal IconHorizontalTextCheckBox btn_lineStyle;
        internal IconHorizontalTextCheckBox btn_spotline;
        internal IconHorizontalTextCheckBox btn_drawRect;
        internal IconHorizontalTextCheckBox btn_drawEllp;
        internal IconHorizontalTextCheckBox btn_drawArrow;
        internal Slider slider_LineWidth;
        internal StackPanel colorSp;
        internal Border color1;
        internal Border color2;
        internal Border color3;
        internal Border color4;
        internal Border color5;
        internal Border color6;
        internal Border color7;
        internal Border color8;
        internal Border color9;
        internal LoadingSplash coverUc;
        internal System.Windows.Controls.Primitives.ScrollBar longImageScrollBar;


        private void cb_FontName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // A selection that is not a FontFamily stores null as the view model's font.
            maskViewModel.TextFamily = cb_FontName.SelectedItem as FontFamily;

            // Only the first object that is both selected and not removed is changed; with no
            // selection the new font only becomes the default for later text.
            var lastUserdrawObj = UserPaintObjects.Where(m => m.IsUserSelected && !m.IsRemoved).FirstOrDefault();

            if (lastUserdrawObj == null)
            {
                return;
            }

            // History is recorded before the font changes, so a revert restores the previous font.
            lastUserdrawObj.AddHistory();

            lastUserdrawObj.TextFamily = maskViewModel.TextFamily;


            // Objects whose content is not a TextBox keep the new family on the object only, with
            // nothing to restyle on screen.
            TextBox iTextBox = lastUserdrawObj.Content as TextBox;
            if (iTextBox == null)
            {
                return;
            }
            iTextBox.FontFamily = lastUserdrawObj.TextFamily;
        }

        private void cb_FontName_Loaded(object sender, RoutedEventArgs e)
        {
            cb_FontName.SelectedItem = maskViewModel.TextFamily;
        }


        private void cmb_fontSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The list items must be boxed double values; a null selection or an item of another
            // type makes this unboxing cast throw.
            maskViewModel.FontSize = (double)(cmb_fontSize.SelectedItem);

            var lastUserdrawObj = UserPaintObjects.Where(m => m.IsUserSelected && !m.IsRemoved).FirstOrDefault();
            if (lastUserdrawObj == null)
            {
                return;
            }

            // Same order as the font handler: history first, then the new size.
            lastUserdrawObj.AddHistory();

            lastUserdrawObj.TextSize = maskViewModel.FontSize;


            TextBox iTextBox = lastUserdrawObj.Content as TextBox;
            if (iTextBox == null)
            {
                return;
            }
            iTextBox.FontSize = lastUserdrawObj.TextSize;
            // Refreshed after the size change, presumably because the box's space depends on the
            // font size.
            RefreshTextBox(iTextBox);

        }


        internal void ShowStoryStart(InkCanvasChildItem element, double fromValue = 1.0)
        {
            // Invoke marshals to the UI thread, so callers on any thread may start the fade; the
            // null check sits inside the delegate and runs there too.
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (element == null) return;

                // Fades opacity from fromValue (default fully opaque) to 0 over two seconds;
                // HoldEnd keeps the element invisible once the animation ends.
                DoubleAnimation doubleAnimation = new DoubleAnimation(fromValue, 0.0, new Duration(TimeSpan.FromSeconds(2)));

                doubleAnimation.AutoReverse = false;

                var easeFunction = new CubicEase();
                easeFunction.EasingMode = EasingMode.EaseOut;
                doubleAnimation.EasingFunction = easeFunction;
                doubleAnimation.FillBehavior = System.Windows.Media.Animation.FillBehavior.HoldEnd;

                Storyboard storyboard = new Storyboard();
                storyboard.Children.Add(doubleAnimation);
                storyboard.AccelerationRatio = 0.2;
                storyboard.DecelerationRatio = 0.1;


                Storyboard.SetTarget(doubleAnimation, element);
                Storyboard.SetTargetProperty(doubleAnimation, new PropertyPath(UIElement.OpacityProperty));

                // Keyed by the element's ID; if that ID is already present TryAdd keeps the old
                // storyboard, yet this new one still starts.
                storyDic.TryAdd(element.ID, storyboard);
                storyboard.Begin();
            }));
        }



        private void IconVerticalTextRadioButton_Click(object sender, RoutedEventArgs e)
        {
            SetModel(false, false, Cursors.Arrow, UserDrawOpreateType.IconText, InkCanvasEditingMode.None, false);
        }

        private void btn_DrawFreelineStyle_Click(object sender, RoutedEventArgs e)
        {
            SetDrawingAttributes();
            // The user's chosen editing mode is recorded separately from the mode SetModel
            // applies.
            userEditingMode = InkCanvasEditingMode.Ink;
            SetModel(false, false, Cursors.Pen, UserDrawOpreateType.FreePen, InkCanvasEditingMode.Ink, true);
        }

        private void btn_SaveAs_Click(object sender, RoutedEventArgs e)
        {
            // Hidden rather than collapsed, so the toolbar keeps its place in the layout while it
            // stays out of the capture.
            toolBar.Visibility = Visibility.Hidden;

            ShowOrHidePointControl(Visibility.Collapsed);

            var fillRectData = new FillRectDataRoot();

            fillRectData.CourseId = courseId;

            var matrix = VisualHelper.GetTransformFromDevice(rootCanvas);


            // Painted objects are hidden before the image is taken; the ink is serialized below
            // instead.
            foreach (var item in UserPaintObjects)
            {
                if (item.IsVisivile && item != null)
                {
                    item.Visibility = Visibility.Hidden;
                }
            }

            if (mainCanvas.Strokes.Count > 0)
            {
                using (var stream = new MemoryStream())
                {
                    // StrokeCollection.Save writes the strokes in ink serialized format; the bytes
                    // are then stored as Base64 text.
                    mainCanvas.Strokes.Save(stream);
                    stream.Position = 0;
                    byte[] data = new byte[stream.Length];

                    stream.Read(data, 0, (int)stream.Length);
                    var strBase64 = Convert.ToBase64String(data);
                    fillRectData.Strokes = strBase64;
                }
            }


            // Cleared only after serialization, so the strokes survive in fillRectData but leave
            // the canvas.
            mainCanvas.Strokes.Clear();
            this.UpdateLayout();
            mainCanvas.InvalidateVisual();
            // The half-second pause on a pool thread, followed by a Render-priority dispatch,
            // gives the hidden toolbar, handles, objects and cleared ink time to be redrawn before
            // the image is taken.
            Task task = Task.Factory.StartNew(() =>
            {
                Thread.Sleep(500);

                mainCanvas.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (string.IsNullOrEmpty(imageFilePath))
                    {
                        // With no source image file, the selected area itself becomes the cover
                        // image.
                        System.Drawing.Bitmap copyBitmap = CopyBitmapFromScreenSnapshot(drawRect.Rect);

                        try
                        {
                            System.Windows.Forms.Clipboard.Clear();
                            // Up to two attempts; the first success breaks out, and each failure
                            // is logged with its attempt index.
                            for (int i = 0; i < 2; i++)
                            {
                                try
                                {
                                    System.Windows.Forms.Clipboard.SetImage(copyBitmap);
                                    break;
                                }
                                catch (Exception ec)
                                {
                                    LogHelper.Instance.Error($"截图复制剪切板失败{i}次数。" + ec);
                                }

                            }
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Instance.Error("截图复制剪切板失败。" + ex);
                        }


                        fillRectData.ImageRealHeight = copyBitmap.Height;
                        fillRectData.ImageRealWidth = copyBitmap.Width;
                        // Pixel width over selection width, computed as a double: a 1500-pixel
                        // capture of a 1000-unit-wide selection gives 1.5.
                        fillRectData.Scale = copyBitmap.Width / drawRect.Rect.Width;


                        // GetTempFileName creates an empty .tmp file; ChangeExtension only renames
                        // the path string, so the image is written to a separate .jpg path next to
                        // it.
                        var dest = Path.GetTempFileName();
                        dest = Path.ChangeExtension(dest, ".jpg");
                        copyBitmap.Save(dest);
                        copyBitmap.Dispose();
                        copyBitmap = null;


                        fillRectData.CoverImage = dest;
                    }
                    else
                    {
                        // An existing image is reused as the cover with its stored dimensions, and
                        // Scale is not set on this path.
                        fillRectData.CoverImage = imageFilePath;
                        fillRectData.ImageRealHeight = this.imageHTemp;
                        fillRectData.ImageRealWidth = this.imageWTemp;
                    }



                    if (!string.IsNullOrEmpty(backgroundColor))
                    {
                        fillRectData.BackgroundColor = backgroundColor;
                    }

                    // The selection's start and end points are saved as given, besides the image,
                    // so the area can be rebuilt later.
                    fillRectData.LeftPointX = DrawRectStartPoint.X;
                    fillRectData.LeftPointY = DrawRectStartPoint.Y;
                    fillRectData.RightPointX = DrawRectEndPoint.X;
                    fillRectData.RightPointY = DrawRectEndPoint.Y;
                    SaveAsAction?.Invoke(this, fillRectData);
                }), DispatcherPriority.Render);
            });


            // Recorded immediately, before the deferred capture and SaveAsAction have run.
            TrackerManager.Tracker.OnEvent(new EventActivity
            {
                ActionId = "jx210018",
                Passive = "",
                FromPos = "MaskWindowNew.btn_SaveAs_Click"
            });
        }

        private void btn_DrawPolygon_Click(object sender, RoutedEventArgs e)
        {
            
            isClearBg = false;
            SetModel(false, false, Cursors.Arrow, UserDrawOpreateType.ImageTexture, InkCanvasEditingMode.None, true);
            TrackerManager.Tracker.OnEvent(new EventActivity
            {
                ActionId = "jx210014",
                Passive = "",
                FromPos = "MaskWindowNew.btn_MoHu_Click"
            });
        }

        private void longImageScrollBar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {

            // The value is a fraction of longImageHeight: 0.25 with a height of 4000 moves both
            // layers to Top -1000. The ink and background move together, so strokes stay over the
            // same part of the image.
            mainCanvas.SetValue(Canvas.TopProperty, -e.NewValue * longImageHeight);
            backgroundGrid.SetValue(Canvas.TopProperty, -e.NewValue * longImageHeight);

        }

        private void MaskWindowNew_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (isLongShoot)
            {
                // Long-image scrolling by wheel only works in show mode; otherwise the wheel event
                // passes through untouched.
                if (maskViewModel.IsShowMode)
                {
                    e.Handled = true;
                    var matrix = VisualHelper.GetTransformFromDevice(rootCanvas);

                    var mousePoint = e.GetPosition(rootCanvas);
                    // Canvas corners are taken in screen pixels and converted with the matrix into
                    // rootCanvas units, so they can be compared with the work area.
                    var topLeft = matrix.Transform(mainCanvas.PointToScreen(new Point(0, 0)));
                    var bottomLeft = matrix.Transform(mainCanvas.PointToScreen(new Point(0, mainCanvas.ActualHeight)));


                    // Scrolling up stops once the top edge is already below the window top;
                    // scrolling down stops once the bottom edge is inside the work area height.
                    if (e.Delta > 0 && topLeft.Y > 0)
                    {
                        return;
                    }
                    if (e.Delta < 0)
                    {
                        if (bottomLeft.Y <= SystemParameters.WorkArea.Height)
                        {
                            return;
                        }
                    }
                    var gap = e.Delta;

                    // Moves by the raw wheel delta: a Top of -240 and a delta of 120 give -120.
                    // Canvas.Top defaults to NaN when never set, so the check below skips the move
                    // until a Top has been assigned.
                    var finalH = (double)(mainCanvas.GetValue(Canvas.TopProperty)) + gap;


                    if (double.IsNaN(finalH))
                    {
                        return;
                    }
                    if (double.IsNaN(longImageHeight))
                    {
                        return;
                    }
                    mainCanvas.SetValue(Canvas.TopProperty, finalH);
                    backgroundGrid.SetValue(Canvas.TopProperty, finalH);

                    // Unhooked while syncing, so setting Value does not re-enter
                    // longImageScrollBar_ValueChanged and move the canvases a second time; with a
                    // Top of -120 and a height of 4000 the bar shows 0.03.
                    longImageScrollBar.ValueChanged -= longImageScrollBar_ValueChanged;
                    longImageScrollBar.Value = -finalH / longImageHeight;
                    longImageScrollBar.ValueChanged += longImageScrollBar_ValueChanged;


                }

            }
        }

        private void btn_Play2_Click(object sender, RoutedEventArgs e)
        {
            PlayShowModelBack();
        }

        /// <summary>
        /// Builds the window's tree in code instead of markup. Children are added to rootCanvas in
        /// order, so later ones are drawn on top: path, background, ink canvas, toolbars, loading
        /// cover, scroll bar. The first toolbar button and btn_Play share btn_Play_Click. The eight
        /// extra text swatches are not stored in fields, and the three swatch groups use different
        /// handlers: mask colors, text colors and pen colors.
        /// </summary>
        public void InitializeComponent()
        {
            PreviewKeyDown += Window_PreviewKeyDown;

            rootCanvas = new Canvas();

            mainPath = new System.Windows.Shapes.Path();
            mainPath.MouseMove += mainPath_MouseMove;
            mainPath.MouseLeftButtonDown += mainPath_MouseLeftButtonDown;
            rootCanvas.Children.Add(mainPath);

            backgroundGrid = new Grid();
            rootCanvas.Children.Add(backgroundGrid);

            mainCanvas = new LANTEVANInkCanvas();
            rootCanvas.Children.Add(mainCanvas);

            // 主工具栏
            toolBar = new StackPanel { Orientation = Orientation.Horizontal };
            toolBar.Children.Add(NewToolCheckBox(btn_Play_Click));
            btn_operate = NewToolCheckBox(btn_operate_Click);
            toolBar.Children.Add(btn_operate);
            btn_Rubber = NewToolCheckBox(btn_Rubber_Click);
            toolBar.Children.Add(btn_Rubber);
            btn_Text = NewToolCheckBox(btn_Text_Click);
            toolBar.Children.Add(btn_Text);
            btn_Draw = NewToolCheckBox(btn_Draw_Click);
            toolBar.Children.Add(btn_Draw);
            btn_Revert = NewToolCheckBox(btn_Revert_Click);
            toolBar.Children.Add(btn_Revert);
            btn_DragPdfMove = NewToolCheckBox(btn_DragPdfMove_Click);
            toolBar.Children.Add(btn_DragPdfMove);
            btn_Scale = NewToolCheckBox(btn_Scale_Click);
            toolBar.Children.Add(btn_Scale);
            btn_Close = NewToolCheckBox(btn_Close_Click);
            toolBar.Children.Add(btn_Close);
            rootCanvas.Children.Add(toolBar);

            // 遮罩选项
            var optionPanel = new StackPanel { Orientation = Orientation.Horizontal };
            btn_MoHu = NewToolCheckBox(btn_MoHu_Click);
            optionPanel.Children.Add(btn_MoHu);
            btn_MoHu2 = NewToolCheckBox(btn_MoHu2_Click);
            optionPanel.Children.Add(btn_MoHu2);
            btn_DrawPolygon = NewToolCheckBox(btn_DrawPolygon_Click);
            optionPanel.Children.Add(btn_DrawPolygon);
            btn_SelectMode = NewToolCheckBox(btn_SelectMode_Click);
            optionPanel.Children.Add(btn_SelectMode);
            btn_orderFont = NewToolCheckBox(btn_orderFont_Click);
            optionPanel.Children.Add(btn_orderFont);
            btn_orderBack = NewToolCheckBox(btn_orderBack_Click);
            optionPanel.Children.Add(btn_orderBack);
            btn_Play = NewToolCheckBox(btn_Play_Click);
            optionPanel.Children.Add(btn_Play);
            btn_Play2 = NewToolCheckBox(btn_Play2_Click);
            optionPanel.Children.Add(btn_Play2);
            color11 = NewColorBorder(color1_MouseLeftButtonDown);
            optionPanel.Children.Add(color11);
            color22 = NewColorBorder(color1_MouseLeftButtonDown);
            optionPanel.Children.Add(color22);
            color33 = NewColorBorder(color1_MouseLeftButtonDown);
            optionPanel.Children.Add(color33);
            color44 = NewColorBorder(color1_MouseLeftButtonDown);
            optionPanel.Children.Add(color44);
            color55 = NewColorBorder(color1_MouseLeftButtonDown);
            optionPanel.Children.Add(color55);
            color66 = NewColorBorder(color1_MouseLeftButtonDown);
            optionPanel.Children.Add(color66);
            color77 = NewColorBorder(color1_MouseLeftButtonDown);
            optionPanel.Children.Add(color77);
            color88 = NewColorBorder(color1_MouseLeftButtonDown);
            optionPanel.Children.Add(color88);
            color99 = NewColorBorder(color1_MouseLeftButtonDown);
            optionPanel.Children.Add(color99);
            btn_color = NewToolCheckBox(btn_color_Click);
            optionPanel.Children.Add(btn_color);
            optionBorder = new Border { Child = optionPanel };
            rootCanvas.Children.Add(optionBorder);

            // 文字选项
            var optionTextPanel = new StackPanel { Orientation = Orientation.Horizontal };
            optionTextPanel.Children.Add(NewToolCheckBox(IconVerticalTextRadioButton_Click));
            cb_FontName = new FontPicker();
            cb_FontName.Loaded += cb_FontName_Loaded;
            cb_FontName.SelectionChanged += cb_FontName_SelectionChanged;
            optionTextPanel.Children.Add(cb_FontName);
            cmb_fontSize = new ComboBox();
            cmb_fontSize.SelectionChanged += cmb_fontSize_SelectionChanged;
            optionTextPanel.Children.Add(cmb_fontSize);
            color111 = NewColorBorder(color1_MouseLeftButtonDown2);
            optionTextPanel.Children.Add(color111);
            for (int i = 0; i < 8; i++)
            {
                optionTextPanel.Children.Add(NewColorBorder(color1_MouseLeftButtonDown2));
            }
            btn_color2 = NewToolCheckBox(btn_color2_Click);
            optionTextPanel.Children.Add(btn_color2);
            optionTextBorder = new Border { Child = optionTextPanel };
            rootCanvas.Children.Add(optionTextBorder);

            // 画笔选项
            var optionDrawPanel = new StackPanel { Orientation = Orientation.Horizontal };
            sp_slider = new StackPanel { Orientation = Orientation.Horizontal };
            btn_DrawFreelineStyle = NewToolCheckBox(btn_DrawFreelineStyle_Click);
            sp_slider.Children.Add(btn_DrawFreelineStyle);
            btn_lineStyle = NewToolCheckBox(btn_lineStyle_Click);
            sp_slider.Children.Add(btn_lineStyle);
            btn_spotline = NewToolCheckBox(btn_spotline_Click);
            sp_slider.Children.Add(btn_spotline);
            btn_drawRect = NewToolCheckBox(btn_drawRect_Click);
            sp_slider.Children.Add(btn_drawRect);
            btn_drawEllp = NewToolCheckBox(btn_drawEllp_Click);
            sp_slider.Children.Add(btn_drawEllp);
            btn_drawArrow = NewToolCheckBox(btn_drawArrow_Click);
            sp_slider.Children.Add(btn_drawArrow);
            slider_LineWidth = new Slider();
            slider_LineWidth.ValueChanged += slider_LineWidth_ValueChanged;
            sp_slider.Children.Add(slider_LineWidth);
            optionDrawPanel.Children.Add(sp_slider);
            colorSp = new StackPanel { Orientation = Orientation.Horizontal };
            color1 = NewColorBorder(color2_MouseLeftButtonDown);
            colorSp.Children.Add(color1);
            color2 = NewColorBorder(color2_MouseLeftButtonDown);
            colorSp.Children.Add(color2);
            color3 = NewColorBorder(color2_MouseLeftButtonDown);
            colorSp.Children.Add(color3);
            color4 = NewColorBorder(color2_MouseLeftButtonDown);
            colorSp.Children.Add(color4);
            color5 = NewColorBorder(color2_MouseLeftButtonDown);
            colorSp.Children.Add(color5);
            color6 = NewColorBorder(color2_MouseLeftButtonDown);
            colorSp.Children.Add(color6);
            color7 = NewColorBorder(color2_MouseLeftButtonDown);
            colorSp.Children.Add(color7);
            color8 = NewColorBorder(color2_MouseLeftButtonDown);
            colorSp.Children.Add(color8);
            color9 = NewColorBorder(color2_MouseLeftButtonDown);
            colorSp.Children.Add(color9);
            optionDrawPanel.Children.Add(colorSp);
            optionDrawPanel.Children.Add(NewToolCheckBox(btn_color3_Click));
            optionDrawBorder = new Border { Child = optionDrawPanel };
            rootCanvas.Children.Add(optionDrawBorder);

            coverUc = new LoadingSplash();
            rootCanvas.Children.Add(coverUc);

            longImageScrollBar = new System.Windows.Controls.Primitives.ScrollBar();
            longImageScrollBar.ValueChanged += longImageScrollBar_ValueChanged;
            rootCanvas.Children.Add(longImageScrollBar);

            Content = rootCanvas;
        }

        /// <summary>
        /// Every toolbar button is created the same way: an icon check box with one Click handler
        /// attached.
        /// </summary>
        private static IconHorizontalTextCheckBox NewToolCheckBox(RoutedEventHandler click)
        {
            var checkBox = new IconHorizontalTextCheckBox();
            checkBox.Click += click;
            return checkBox;
        }

        /// <summary>
        /// Swatches react only to a left-button press; the border's look comes from elsewhere.
        /// </summary>
        private static Border NewColorBorder(MouseButtonEventHandler mouseLeftButtonDown)
        {
            var border = new Border();
            border.MouseLeftButtonDown += mouseLeftButtonDown;
            return border;
        }
    }
}
