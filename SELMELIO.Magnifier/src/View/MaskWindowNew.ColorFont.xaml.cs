/*
 * Handles editing and playback of the annotation items (InkCanvasChildItem objects in
 * UserPaintObjects) on the mask window. It scrolls a long capture so that a shown item is in view,
 * and steps playback back by one item. It also deletes or nudges the selected item from the
 * keyboard and applies colour, line width and font choices to it. Most editing handlers find a
 * selected, not-removed item, call AddHistory on it, then update both the item's own properties
 * and its Content element (Shape, Path, Rectangle or TextBox). Playback state is shared through
 * indexPlay and storyDic, which holds fade storyboards keyed by item ID; ShowStoryStart adds
 * entries and PlayShowModelBack stops and clears them.
 */
using SELMELIO.Controls;
using SELMELIO.Controls.Adorners;
using SELMELIO.Enums;
using SELMELIO.Magnifier.SpotLight.UserControls;
using SELMELIO.Magnifier.SpotLight.ViewModels;
using SELMELIO.Models;
using SELMELIO.Models.Interface;
using SELMELIO.Utilities;
using SELMELIO.Windows.ScreenColorPicker;
using SELMELIO.Windows.View;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace SELMELIO.Magnifier.SpotLight.View
{
	public partial class MaskWindowNew : FrameworkBaseWindow, IDisposable, ICardPlayer, System.Windows.Markup.IComponentConnector
	{
		/// <summary>
		/// Acts only when a long capture is shown in show mode. If the item lies wholly inside the
		/// work area it does nothing; otherwise it moves mainCanvas and backgroundGrid by the same
		/// Top so they stay aligned, then syncs the scroll bar.
		/// </summary>
		private void RefreshElementPosition(InkCanvasChildItem v)
		{
			if (!isLongShoot || !maskViewModel.IsShowMode)
			{
				return;
			}
			// M22 of this matrix is used as the vertical scale factor between the item's height
			// and screen coordinates.
			System.Windows.Media.Matrix transformFromDevice = VisualHelper.GetTransformFromDevice(rootCanvas);
			System.Windows.Point topPoint = v.PointToScreen(new System.Windows.Point(0.0, 0.0));
			System.Windows.Point bottomPoint = v.PointToScreen(new System.Windows.Point(0.0, v.ActualHeight * transformFromDevice.M22));
			// Both the top and bottom edges fall between 0 and the work-area height, so the item
			// is already fully visible.
			if (0.0 < topPoint.Y && topPoint.Y < SystemParameters.WorkArea.Height && bottomPoint.Y > 0.0 && bottomPoint.Y < SystemParameters.WorkArea.Height)
			{
				return;
			}
			// An item at least as tall as the work area cannot be centred, so the canvas is
			// scrolled to put the item's Start.Y at the top.
			if (bottomPoint.Y - topPoint.Y >= SystemParameters.WorkArea.Height)
			{
				mainCanvas.SetValue(Canvas.TopProperty, 0.0 - v.Start.Y);
				backgroundGrid.SetValue(Canvas.TopProperty, 0.0 - v.Start.Y);
			}
			else
			{
				// The first value is the top margin that would centre the item; the second is how
				// far the item's current top sits below that margin. Example: work area 1000, item
				// 200 gives margin 400; with the item top at screen 1300 and scale 1, the shift is
				// 900 and the canvas Top drops by 900, bringing the item top to 400.
				double shift = (SystemParameters.WorkArea.Height - v.ActualHeight) / 2.0;
				shift = topPoint.Y * transformFromDevice.M22 - shift;
				double newTop = (double)mainCanvas.GetValue(Canvas.TopProperty) - shift;
				mainCanvas.SetValue(Canvas.TopProperty, newTop);
				backgroundGrid.SetValue(Canvas.TopProperty, newTop);
			}
			double canvasTop = (double)mainCanvas.GetValue(Canvas.TopProperty);
			// The handler is detached so that this programmatic update does not run
			// longImageScrollBar_ValueChanged and move the canvas again. The value is the scrolled
			// fraction of the image; for example a Top of -500 over a height of 5000 gives 0.1.
			longImageScrollBar.ValueChanged -= longImageScrollBar_ValueChanged;
			longImageScrollBar.Value = (0.0 - canvasTop) / longImageHeight;
			longImageScrollBar.ValueChanged += longImageScrollBar_ValueChanged;
		}

		/// <summary>
		/// Steps playback back one item. Returns 0 in the temp model, when nothing is playable, or
		/// when indexPlay is already 0 or less. Otherwise it stops and hides every running fade and
		/// shows the item whose Order equals indexPlay, then decrements indexPlay. Example: 5
		/// playable items and indexPlay 3 shows Order 3, leaves indexPlay at 2 and returns 3.
		/// </summary>
		private int PlayShowModelBack()
		{
			if (maskViewModel.IsTempModel)
			{
				return 0;
			}
			// Playable items are shown rectangles that are not removed and have an Order other
			// than -1.
			int playableCount = (from v in UserPaintObjects.Where(delegate(InkCanvasChildItem v)
			{
				if (v.IsShowRect && !v.IsRemoved && v.Order != -1)
				{
					return v != null;
				}
				return false;
			})
				select v).Count();
			if (playableCount == 0 || indexPlay <= 0)
			{
				return 0;
			}
			// Invoke runs synchronously on the UI thread, so the display is updated before
			// indexPlay is decremented below.
			Dispatcher.Invoke((Delegate)(Action)delegate
			{
				using (IEnumerator<string> enumerator = storyDic.Keys.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						string current = enumerator.Current;
						storyDic[current]?.Stop();
						InkCanvasChildItem inkCanvasChildItem = (from el in UserPaintObjects.Where((InkCanvasChildItem el) => el != null).Where((InkCanvasChildItem el) => el.ID == current)
							select el).FirstOrDefault();
						if (inkCanvasChildItem != null)
						{
							inkCanvasChildItem.SetValue(UIElement.OpacityProperty, 0.0);
						}
					}
				}
				// The dictionary is emptied because ShowStoryStart adds with TryAdd, which leaves
				// an existing key untouched; a stale entry would keep a later storyboard for the
				// same ID from being recorded.
				storyDic.Clear();
				if (maskViewModel.IsTempModel)
				{
					return;
				}
				// Only the first item with the matching Order is shown. It is fully opaque in show
				// mode and 0.7 otherwise.
				foreach (InkCanvasChildItem item in UserPaintObjects)
				{
					if (item != null && item.IsShowRect && !item.IsRemoved && item.Order == indexPlay)
					{
						RefreshElementPosition(item);
						item.SetValue(UIElement.OpacityProperty, maskViewModel.IsShowMode ? 1.0 : 0.7);
						item.Visibility = Visibility.Visible;
						break;
					}
				}
			});
			indexPlay--;
			return playableCount - indexPlay;
		}

		/// <summary>
		/// In a scaled temp model this unchecks the operate option and runs the play action;
		/// otherwise it calls btn_MoHu_Click with null arguments and reselects the current
		/// UserOperate tool.
		/// </summary>
		private void btn_operate_Click(object sender, RoutedEventArgs e)
		{
			if (isScaled && maskViewModel.IsTempModel)
			{
				maskViewModel.IsOperateChecked = false;
				btn_Play_Click(sender, e);
			}
			else
			{
				btn_MoHu_Click(null, null);
				ReSetSelectOperate(UserOperate, null);
			}
		}

		/// <summary>
		/// Refreshes the drawing attributes, then applies the new width to the first selected item.
		/// Solid arrows, freeline mosaics and vertical text are left unchanged.
		/// </summary>
		private void slider_LineWidth_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			SetDrawingAttributes();
			InkCanvasChildItem inkCanvasChildItem = (from m in UserPaintObjects.Where((InkCanvasChildItem m) => m != null && m.IsUserSelected && !m.IsRemoved)
				select m).FirstOrDefault();
			if (inkCanvasChildItem == null || inkCanvasChildItem.UserOperate == UserDrawOpreateType.SolidArrow || inkCanvasChildItem.UserOperate == UserDrawOpreateType.FreelineMosaic || inkCanvasChildItem.UserOperate == UserDrawOpreateType.VerticalText)
			{
				return;
			}
			// History is recorded only when the content is not a Path, so width changes on Path
			// content are not added to history here.
			if (inkCanvasChildItem.Content == null || !(inkCanvasChildItem.Content is Path))
			{
				inkCanvasChildItem.AddHistory();
			}
			inkCanvasChildItem.LineWidth = maskViewModel.LineWidth;
			// Only Shape content has a stroke to resize; other content keeps just the LineWidth
			// value.
			if (!(inkCanvasChildItem.Content is Shape shape))
			{
				return;
			}
			shape.StrokeThickness = maskViewModel.LineWidth;
		}

		private void toolBar_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
		}

		/// <summary>
		/// The menu has a single entry whose DataContext is the item, which is how MenuItem_Click
		/// later finds the element to edit.
		/// </summary>
		private void AddEditMenu(InkCanvasChildItem visualObjectModel)
		{
			ContextMenu contextMenu = new ContextMenu();
			MenuItem menuItem = new MenuItem();
			menuItem.Header = "编辑";
			menuItem.DataContext = visualObjectModel;
			menuItem.Click += new RoutedEventHandler(MenuItem_Click);
			contextMenu.Items.Add(menuItem);
			((FrameworkElement)visualObjectModel).ContextMenu = contextMenu;
		}

		/// <summary>
		/// Turns the item's TextBox editable by making it hit-testable and writable; items whose
		/// content is not a TextBox are ignored.
		/// </summary>
		private void MenuItem_Click(object sender, RoutedEventArgs e)
		{
			MenuItem menuItem = sender as MenuItem;
			if (menuItem == null || menuItem.DataContext == null)
			{
				return;
			}
			InkCanvasChildItem inkCanvasChildItem = menuItem.DataContext as InkCanvasChildItem;
			if (inkCanvasChildItem == null || inkCanvasChildItem.Content == null || !(inkCanvasChildItem.Content is TextBox))
			{
				return;
			}
			TextBox textBox = inkCanvasChildItem.Content as TextBox;
			if (textBox == null)
			{
				return;
			}
			textBox.IsHitTestVisible = true;
			textBox.IsReadOnly = false;
		}

		/// <summary>
		/// Keys are left alone while an editable TextBox has them, so typing is not taken as a
		/// command. Insert makes a read-only TextBox writable. The remaining keys are marked
		/// handled so that controls do not process them further.
		/// </summary>
		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			TextBox textBox = e.OriginalSource as TextBox;
			if (textBox != null && !textBox.IsReadOnly)
			{
				return;
			}
			if (e.Key == Key.Insert)
			{
				if (textBox != null)
				{
					textBox.IsReadOnly = false;
				}
				return;
			}
			// Right and Down use the positive step; Left and Up negate it. The move type passed on
			// is 0 for left, 1 for up, 2 for right and 3 for down.
			int moveStep = moveStepLength;
			switch (e.Key)
			{
			case Key.Delete:
			{
				e.Handled = true;
				// Delete acts on the last selected item. It is marked removed before the history
				// entry is added with the true flag, is hidden along with its order label, and
				// ResetOrder is then called with its Order.
				InkCanvasChildItem inkCanvasChildItem = (from m in UserPaintObjects.Where((InkCanvasChildItem m) => m != null && m.IsUserSelected && !m.IsRemoved)
					select m).LastOrDefault();
				if (inkCanvasChildItem != null)
				{
					inkCanvasChildItem.IsRemoved = true;
					inkCanvasChildItem.AddHistory(true);
					inkCanvasChildItem.IsUserSelected = false;
					inkCanvasChildItem.Visibility = Visibility.Hidden;
					inkCanvasChildItem.OrderVisibility = Visibility.Hidden;
					ResetOrder(inkCanvasChildItem.Order, true);
				}
				break;
			}
			case Key.Left:
				e.Handled = true;
				moveStep = -moveStepLength;
				AddMoveHistory(moveStep, 0);
				break;
			case Key.Up:
				e.Handled = true;
				moveStep = -moveStepLength;
				AddMoveHistory(moveStep, 1);
				break;
			case Key.Right:
				e.Handled = true;
				AddMoveHistory(moveStep, 2);
				break;
			case Key.Down:
				e.Handled = true;
				AddMoveHistory(moveStep, 3);
				break;
			}
		}

		/// <summary>
		/// Moves the last selected item by moveStep along X (types 0 and 2) or Y (types 1 and 3),
		/// shifting both Start and End. It records history first and clears IsPagePointHasValue.
		/// Example: Start (100,50) with a Left step of 5 becomes (95,50), and the item is placed at
		/// Left 95.
		/// </summary>
		private void AddMoveHistory(int moveStep, int moveType)
		{
			InkCanvasChildItem inkCanvasChildItem = (from m in UserPaintObjects.Where((InkCanvasChildItem m) => m != null && m.IsUserSelected && !m.IsRemoved)
				select m).LastOrDefault();
			if (inkCanvasChildItem == null)
			{
				return;
			}
			inkCanvasChildItem.AddHistory();
			inkCanvasChildItem.IsPagePointHasValue = false;
			switch (moveType)
			{
			case 0:
			case 2:
				inkCanvasChildItem.Start = new System.Windows.Point(inkCanvasChildItem.Start.X + moveStep, inkCanvasChildItem.Start.Y);
				inkCanvasChildItem.End = new System.Windows.Point(inkCanvasChildItem.End.X + moveStep, inkCanvasChildItem.End.Y);
				// Area-pen items also shift every polygon point and clear each point's cached
				// flag, then are placed at the new Start and the method returns.
				if (inkCanvasChildItem.UserOperate == UserDrawOpreateType.AreaPen || inkCanvasChildItem.OriUserOperate == UserDrawOpreateType.AreaPen)
				{
					inkCanvasChildItem.IsVisivile = true;
					{
						foreach (PolygonPointModel pagePoint in inkCanvasChildItem.PagePoint)
						{
							pagePoint.PointX += moveStep;
							pagePoint.IsPagePointHasValue = false;
						}
						inkCanvasChildItem.SetValue(InkCanvas.LeftProperty, inkCanvasChildItem.Start.X);
						inkCanvasChildItem.SetValue(InkCanvas.TopProperty, inkCanvasChildItem.Start.Y);
						return;
					}
				}
				// Lines, arrows and images move their current InkCanvas Left by the step instead
				// of being placed at Start.
				if (inkCanvasChildItem.UserOperate == UserDrawOpreateType.SolidArrow || inkCanvasChildItem.UserOperate == UserDrawOpreateType.Line || inkCanvasChildItem.UserOperate == UserDrawOpreateType.DashLine || inkCanvasChildItem.UserOperate == UserDrawOpreateType.Arrow || inkCanvasChildItem.UserOperate == UserDrawOpreateType.DoubleArrow || inkCanvasChildItem.UserOperate == UserDrawOpreateType.Image)
				{
					double left = (double)inkCanvasChildItem.GetValue(InkCanvas.LeftProperty);
					inkCanvasChildItem.SetValue(InkCanvas.LeftProperty, left + moveStep);
					return;
				}
				break;
			case 1:
			case 3:
				inkCanvasChildItem.Start = new System.Windows.Point(inkCanvasChildItem.Start.X, inkCanvasChildItem.Start.Y + moveStep);
				inkCanvasChildItem.End = new System.Windows.Point(inkCanvasChildItem.End.X, inkCanvasChildItem.End.Y + moveStep);
				// Same area-pen handling as the horizontal case, applied to Y.
				if (inkCanvasChildItem.UserOperate == UserDrawOpreateType.AreaPen || inkCanvasChildItem.OriUserOperate == UserDrawOpreateType.AreaPen)
				{
					inkCanvasChildItem.IsVisivile = true;
					{
						foreach (PolygonPointModel pagePoint in inkCanvasChildItem.PagePoint)
						{
							pagePoint.PointY += moveStep;
							pagePoint.IsPagePointHasValue = false;
						}
						inkCanvasChildItem.SetValue(InkCanvas.LeftProperty, inkCanvasChildItem.Start.X);
						inkCanvasChildItem.SetValue(InkCanvas.TopProperty, inkCanvasChildItem.Start.Y);
						return;
					}
				}
				// Same as the horizontal case, moving InkCanvas Top instead of Left.
				if (inkCanvasChildItem.UserOperate == UserDrawOpreateType.SolidArrow || inkCanvasChildItem.UserOperate == UserDrawOpreateType.Line || inkCanvasChildItem.UserOperate == UserDrawOpreateType.DashLine || inkCanvasChildItem.UserOperate == UserDrawOpreateType.Arrow || inkCanvasChildItem.UserOperate == UserDrawOpreateType.DoubleArrow || inkCanvasChildItem.UserOperate == UserDrawOpreateType.Image)
				{
					double top = (double)inkCanvasChildItem.GetValue(InkCanvas.TopProperty);
					inkCanvasChildItem.SetValue(InkCanvas.TopProperty, top + moveStep);
					return;
				}
				break;
			}
			// All other item types are placed at their updated Start.
			inkCanvasChildItem.SetValue(InkCanvas.LeftProperty, inkCanvasChildItem.Start.X);
			inkCanvasChildItem.SetValue(InkCanvas.TopProperty, inkCanvasChildItem.Start.Y);
		}

		/// <summary>
		/// Opens the screen colour picker seeded with the current fill colour. When the dialog
		/// returns true, the picked colour becomes both the fill and the stroke brush.
		/// </summary>
		private void btn_color_Click(object sender, RoutedEventArgs e)
		{
			string colorstr = ((SolidColorBrush)maskViewModel.SelectedColor).Color.ToString();
			ScreenColorPickerDialog screenColorPickerDialog = new ScreenColorPickerDialog();
			screenColorPickerDialog.SelectedColor = (Color)ColorConverter.ConvertFromString(colorstr);
			if (!(screenColorPickerDialog.ShowDialog() ?? false))
			{
				return;
			}
			maskViewModel.SelectedColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString(screenColorPickerDialog.SelectedColorHex));
			maskViewModel.StrokeBrush = maskViewModel.SelectedColor;
			// Only the first selected item is recoloured. Area-pen items update their Path,
			// Rectangles update their fill and stroke, and for other content only the item's
			// brushes change.
			InkCanvasChildItem inkCanvasChildItem = (from m in UserPaintObjects.Where((InkCanvasChildItem m) => m.IsUserSelected && !m.IsRemoved)
				select m).FirstOrDefault();
			if (inkCanvasChildItem == null)
			{
				return;
			}
			inkCanvasChildItem.AddHistory();
			inkCanvasChildItem.Brush = maskViewModel.SelectedColor;
			inkCanvasChildItem.StrokeBrush = maskViewModel.StrokeBrush;
			if (inkCanvasChildItem.UserOperate == UserDrawOpreateType.AreaPen || inkCanvasChildItem.OriUserOperate == UserDrawOpreateType.AreaPen)
			{
				Path path = inkCanvasChildItem.Content as Path;
				path.Fill = maskViewModel.SelectedColor;
				path.Stroke = maskViewModel.StrokeBrush;
			}
			else if (inkCanvasChildItem.Content is Rectangle)
			{
				Rectangle rectangle = inkCanvasChildItem.Content as Rectangle;
				rectangle.Fill = maskViewModel.SelectedColor;
				rectangle.Stroke = maskViewModel.StrokeBrush;
			}
		}

		/// <summary>
		/// A swatch click takes the Border's background as the font colour. Any selected item gets
		/// it as Brush, and TextBox content also gets it as Foreground.
		/// </summary>
		private void color1_MouseLeftButtonDown2(object sender, MouseButtonEventArgs e)
		{
			if (!(sender is Border border))
			{
				return;
			}
			maskViewModel.SelectedFontColor = border.Background as SolidColorBrush;
			InkCanvasChildItem inkCanvasChildItem = (from m in UserPaintObjects.Where((InkCanvasChildItem m) => m.IsUserSelected && !m.IsRemoved)
				select m).FirstOrDefault();
			if (inkCanvasChildItem == null)
			{
				return;
			}
			inkCanvasChildItem.AddHistory();
			inkCanvasChildItem.Brush = maskViewModel.SelectedFontColor;
			inkCanvasChildItem.StrokeBrush = maskViewModel.StrokeBrush;
			if (!(inkCanvasChildItem.Content is TextBox textBox))
			{
				return;
			}
			textBox.Foreground = inkCanvasChildItem.Brush;
		}

		/// <summary>
		/// Picks the font colour with the screen colour picker, seeded with the current font
		/// colour, and applies it the same way as a swatch click.
		/// </summary>
		private void btn_color2_Click(object sender, RoutedEventArgs e)
		{
			string colorstr = string.Empty;
			if (string.IsNullOrEmpty(colorstr))
			{
				colorstr = ((SolidColorBrush)maskViewModel.SelectedFontColor).Color.ToString();
			}
			ScreenColorPickerDialog screenColorPickerDialog = new ScreenColorPickerDialog();
			screenColorPickerDialog.SelectedColor = (Color)ColorConverter.ConvertFromString(colorstr);
			if (!(screenColorPickerDialog.ShowDialog() ?? false))
			{
				return;
			}
			maskViewModel.SelectedFontColor = new SolidColorBrush(screenColorPickerDialog.SelectedColor);
			InkCanvasChildItem inkCanvasChildItem = (from m in UserPaintObjects.Where((InkCanvasChildItem m) => m.IsUserSelected && !m.IsRemoved)
				select m).FirstOrDefault();
			if (inkCanvasChildItem == null)
			{
				return;
			}
			inkCanvasChildItem.AddHistory();
			inkCanvasChildItem.Brush = maskViewModel.SelectedFontColor;
			inkCanvasChildItem.StrokeBrush = maskViewModel.StrokeBrush;
			if (!(inkCanvasChildItem.Content is TextBox textBox))
			{
				return;
			}
			textBox.Foreground = inkCanvasChildItem.Brush;
		}

		/// <summary>
		/// Picks the pen colour and uses it as the stroke brush as well, then refreshes the drawing
		/// attributes so that new strokes use it.
		/// </summary>
		private void btn_color3_Click(object sender, RoutedEventArgs e)
		{
			string text = string.Empty;
			if (string.IsNullOrEmpty(text))
			{
				System.Windows.Media.Color color = ((SolidColorBrush)maskViewModel.SelectPenColor).Color;
				text = color.ToString();
			}
			ScreenColorPickerDialog screenColorPickerDialog = new ScreenColorPickerDialog();
			screenColorPickerDialog.SelectedColor = (Color)ColorConverter.ConvertFromString(text);
			bool? isPicked = screenColorPickerDialog.ShowDialog();
			if (!(isPicked ?? false))
			{
				return;
			}
			maskViewModel.SelectPenColor = new SolidColorBrush(screenColorPickerDialog.SelectedColor);
			maskViewModel.StrokeBrush = maskViewModel.SelectPenColor;
			SetDrawingAttributes();
			// Only items whose UserOperate and OriUserOperate are both AreaPen are skipped; the
			// item must also have Shape content to be updated.
			InkCanvasChildItem inkCanvasChildItem = (from m in UserPaintObjects.Where((InkCanvasChildItem m) => m.IsUserSelected && !m.IsRemoved && (m.UserOperate != UserDrawOpreateType.AreaPen || m.OriUserOperate != UserDrawOpreateType.AreaPen))
				select m).FirstOrDefault();
			if (inkCanvasChildItem == null || !(inkCanvasChildItem.Content is Shape))
			{
				return;
			}
			inkCanvasChildItem.AddHistory();
			inkCanvasChildItem.Brush = maskViewModel.SelectPenColor;
			inkCanvasChildItem.StrokeBrush = maskViewModel.StrokeBrush;
			Shape shape = inkCanvasChildItem.Content as Shape;
			if (shape == null)
			{
				return;
			}
			// Highlight shapes and mosaic masks keep a fill from the ParentMainBackgroundMove
			// resource with the new colour as stroke. Arrows use the colour for both stroke and
			// fill. Other shapes only get the new brushes on the item.
			switch (inkCanvasChildItem.UserOperate)
			{
			case UserDrawOpreateType.HighLightShape:
			case UserDrawOpreateType.MosaicMask:
				inkCanvasChildItem.Brush = ((FrameworkElement)this).Resources["ParentMainBackgroundMove"] as SolidColorBrush;
				shape.Stroke = inkCanvasChildItem.StrokeBrush;
				shape.Fill = inkCanvasChildItem.Brush;
				break;
			case UserDrawOpreateType.SolidArrow:
			case UserDrawOpreateType.Arrow:
			case UserDrawOpreateType.DoubleArrow:
				shape.Stroke = inkCanvasChildItem.StrokeBrush;
				shape.Fill = inkCanvasChildItem.StrokeBrush;
				break;
			}
		}

		/// <summary>
		/// Stores the chosen font family and applies it to the first selected item and to its
		/// TextBox, if it has one.
		/// </summary>
		private void cb_FontName_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			maskViewModel.TextFamily = (cb_FontName.SelectedItem as FontFamily);
			InkCanvasChildItem inkCanvasChildItem = (from m in UserPaintObjects.Where((InkCanvasChildItem m) => m.IsUserSelected && !m.IsRemoved)
				select m).FirstOrDefault();
			if (inkCanvasChildItem == null)
			{
				return;
			}
			inkCanvasChildItem.AddHistory();
			inkCanvasChildItem.TextFamily = maskViewModel.TextFamily;
			TextBox textBox = inkCanvasChildItem.Content as TextBox;
			if (textBox != null)
			{
				textBox.FontFamily = inkCanvasChildItem.TextFamily;
			}
		}

		/// <summary>
		/// Shows the view model's current font family in the combo box when it loads.
		/// </summary>
		private void cb_FontName_Loaded(object sender, RoutedEventArgs e)
		{
			cb_FontName.SelectedItem = maskViewModel.TextFamily;
		}

		/// <summary>
		/// The selected item is cast to double, so the list must hold double values. After the size
		/// changes, RefreshTextBox is called on the text box.
		/// </summary>
		private void cmb_fontSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			maskViewModel.FontSize = (double)cmb_fontSize.SelectedItem;
			InkCanvasChildItem inkCanvasChildItem = (from m in UserPaintObjects.Where((InkCanvasChildItem m) => m.IsUserSelected && !m.IsRemoved)
				select m).FirstOrDefault();
			if (inkCanvasChildItem == null)
			{
				return;
			}
			inkCanvasChildItem.AddHistory();
			inkCanvasChildItem.TextSize = maskViewModel.FontSize;
			if (inkCanvasChildItem.Content is TextBox textBox)
			{
				textBox.FontSize = inkCanvasChildItem.TextSize;
				RefreshTextBox(textBox);
			}
		}

		/// <summary>
		/// Fades the element's opacity from fromValue to 0 over two seconds with a cubic ease-out
		/// and holds the final value. The storyboard is stored under the element ID so
		/// PlayShowModelBack can stop it; if that ID is already stored, the new storyboard still
		/// runs but is not recorded.
		/// </summary>
		internal void ShowStoryStart(InkCanvasChildItem element, double fromValue = 1.0)
		{
			Dispatcher.Invoke((Delegate)(Action)delegate
			{
				if (element != null)
				{
					DoubleAnimation timeline = new DoubleAnimation(fromValue, 0.0, new Duration(TimeSpan.FromSeconds(2.0)))
					{
						AutoReverse = false,
						EasingFunction = new CubicEase
						{
							EasingMode = EasingMode.EaseOut
						},
						FillBehavior = FillBehavior.HoldEnd
					};
					Storyboard storyboard = new Storyboard();
					storyboard.Children.Add((Timeline)timeline);
					storyboard.AccelerationRatio = 0.2;
					storyboard.DecelerationRatio = 0.1;
					Storyboard.SetTarget(timeline, (DependencyObject)element);
					Storyboard.SetTargetProperty(timeline, new PropertyPath(UIElement.OpacityProperty));
					storyDic.TryAdd(element.ID, storyboard);
					storyboard.Begin();
				}
			});
		}

		/// <summary>
		/// Switches to the vertical text tool with the arrow cursor and no ink editing.
		/// </summary>
		private void IconVerticalTextRadioButton_Click(object sender, RoutedEventArgs e)
		{
			SetModel(false, false, Cursors.Arrow, UserDrawOpreateType.VerticalText, InkCanvasEditingMode.None, false);
		}

		/// <summary>
		/// Drawing attributes are refreshed before ink mode starts, so freehand strokes use the
		/// current pen settings.
		/// </summary>
		private void btn_DrawFreelineStyle_Click(object sender, RoutedEventArgs e)
		{
			SetDrawingAttributes();
			userEditingMode = InkCanvasEditingMode.Ink;
			SetModel(false, false, Cursors.Pen, UserDrawOpreateType.Freeline, InkCanvasEditingMode.Ink, true);
		}
	}
}
