using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Threading.Tasks;
using System.Threading;
using System.Diagnostics;
using System.IO;
using ZenlaNix.SpotLight.ViewModel;
using SELMELIO.Controls.Adorners;
using SELMELIO.Enums;
using SELMELIO.HttpProxy;
using SELMELIO.Models;
using SELMELIO.Utilities;
namespace SELMELIO.Magnifier.SpotLight.View
{
    /// <summary>
    /// MaskWindowNew.xaml 的交互逻辑
    /// </summary>
    public partial class MaskWindowNew
    {
        private System.Drawing.Bitmap CopyBitmapFromScreenSnapshot(Rect region)
        {
            if (region.IsEmpty)
                return null;
            // Only drawRectStartPoint/drawRectEndPoint are used. The region argument decides only
            // the empty check, which returns null, and the caller then dereferences the result.
            Point startPoint = rootCanvas.PointToScreen(drawRectStartPoint);
            Point endPoint = rootCanvas.PointToScreen(drawRectEndPoint);
            System.Drawing.Rectangle dest_rectangle = new System.Drawing.Rectangle(
                       (int)startPoint.X, (int)startPoint.Y,
                             (int)Math.Abs(endPoint.X - startPoint.X),
                             (int)Math.Abs(endPoint.Y - startPoint.Y));

            // The bitmap size uses screen pixels from PointToScreen, so it is DPI-scaled relative
            // to the DIP rect. Example: a 400×300 rect at 150% becomes 600×450.
            var bitmap = new System.Drawing.Bitmap(dest_rectangle.Width, dest_rectangle.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bitmap))
            {
                g.Clear(System.Drawing.Color.Transparent);
                g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                // SourceCopy copies raw screen pixels. Anything still on screen over the area,
                // such as an unrepainted toolbar, ends up in the image.
                g.CopyFromScreen((int)startPoint.X, (int)startPoint.Y,
                                  0, 0, dest_rectangle.Size,
                                  System.Drawing.CopyPixelOperation.SourceCopy);
            }
            return bitmap;
        }

        private void btn_Play_Click(object sender, RoutedEventArgs e)
        {
            #region 播放

            if (maskViewModel.IsTempModel)
            {
                #region 缩放遮罩播放
                // In temp-model mode, playback steps by Order from 1 up to the count of visible
                // shapes. Once indexPlay reaches that count, the next click stops all stories,
                // reveals every shape at full opacity and resets to -1.
                var maxplayorder = UserPaintObjects.Where(v =>
              {
                  return v.IsShowRect && !v.IsRemoved && v != null;
              }).Count();
                if (indexPlay >= maxplayorder)
                {
                    foreach (var key in storyDic.Keys)
                    {
                        storyDic[key]?.Stop();
                    }
                    storyDic.Clear();
                    //判断有几个形状
                    var myItems = UserPaintObjects.Where(m =>
                    {
                        return m != null && !m.IsRemoved && m.IsShowRect;
                    }).ToList();
                    foreach (var item in myItems)
                    {
                        item.SetValue(InkCanvas.OpacityProperty, 1.0);
                        item.OrderVisibility = Visibility.Visible;
                    }
                    indexPlay = -1;
                    return;
                }

                // -1 means not started, so the first click shows Order 1. Orders are assumed to be
                // consecutive from 1. A gap shows nothing for that step.
                indexPlay = indexPlay == -1 ? 1 : indexPlay + 1;
                this.Dispatcher.Invoke(new Action(() =>
                {
                    //给item赋值  
                    var myItem = UserPaintObjects.FirstOrDefault(x =>
                    {
                        return x != null && !x.IsRemoved && x.IsShowRect && x.Order == indexPlay;
                    });
                    if (myItem != null)
                    {
                        myItem.OrderVisibility = Visibility.Collapsed;
                        ShowStoryStart(myItem, 1);
                    }
                }));
                #endregion
            }
            else
            {
                PlayShowModel();
            }


            #endregion
        }
        private int PlayShowModel()
        {
            #region 银幕仿真

            if (maskViewModel.IsTempModel)
            {
                return 0;
            }
            var didDrawItemCount = UserPaintObjects.Where(v =>
            {
                // Shapes with Order -1 are excluded from the count, so they are never stepped
                // through.
                return v.IsShowRect && !v.IsRemoved && v.Order != -1 && v != null;
            }).Count();

            if (didDrawItemCount == 0)
            {
                return 0;
            }

            // Past the last shape, everything is reset: full opacity in show mode, 0.7 otherwise.
            // The method returns 0, meaning no steps remain.
            if (indexPlay >= didDrawItemCount)
            {
                #region 最后重新播放


                foreach (var key in storyDic.Keys)
                {
                    storyDic[key]?.Stop();
                }
                storyDic.Clear();
                //判断有几个形状
                var myItems = UserPaintObjects.Where(m =>
                {
                    return m != null && !m.IsRemoved && m.IsShowRect;
                }).ToList();
                foreach (var item in myItems)
                {
                    if (maskViewModel.IsShowMode)
                    {
                        item.SetValue(InkCanvas.OpacityProperty, 1.0);
                    }
                    else
                    {
                        item.SetValue(InkCanvas.OpacityProperty, 0.7);
                    }
                }
                indexPlay = -1;
                return 0;
                #endregion
            }

            indexPlay = indexPlay == -1 ? 1 : indexPlay + 1;
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (!maskViewModel.IsTempModel)
                {
                    //给item赋值
                    var item = UserPaintObjects.FirstOrDefault(x =>
                    {
                        return x != null && x.IsShowRect && !x.IsRemoved && x.Order == indexPlay;
                    });
                    if (item != null)
                    {
                        RefreshElementPosition(item);
                        ShowStoryStart(item, 1);
                    }
                }
            }));

            // The return value is the number of shapes still to show. Example: 5 shapes at index 2
            // returns 3.
            return didDrawItemCount - indexPlay;

            #endregion
        }
    }
}
