/*
 * Handles a left-button press on the mask window's drawing canvas and starts a new annotation
 * according to the current tool. For each tool it creates a VisualObjectModel, builds the matching
 * WPF element at the press point and adds it to both mainCanvas and UserPaintObjects. The Pencil
 * tool adds only a model, and Move or Eraser toggle a grey border on numbered mosaic rectangles.
 * The other handlers set the hover cursor, turn a click on an existing element into an InkCanvas
 * selection, and attach drag behaviour to new elements. The handlers share window state: the
 * visualObjectModel field, isSelected, isClearBg, tempDrawOperateType and userEditingMode.
 */
using SELMELIO.Enums;
using SELMELIO.Magnifier.SpotLight.ViewModels;
using SELMELIO.Models;
using SELMELIO.Models.Interface;
using SELMELIO.Utilities;
using SELMELIO.Windows.View;
using Microsoft.Expression.Interactivity.Layout;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace SELMELIO.Magnifier.SpotLight.View
{
	public partial class MaskWindow : FrameworkBaseWindow, ICardPlayer
	{
		/// <summary>
		/// Presses are ignored when ProcessPloygon consumes the event or when an object is already
		/// selected; isSelected is set in VisualObject_MouseLeftButtonDown, so a click while
		/// something is selected does not also start a new shape.
		/// </summary>
		private void MainCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (ProcessPloygon(e))
			{
				return;
			}
			if (isSelected)
			{
				return;
			}
			this.isClickInInkCanvas = true;
			try
			{
				this.isClickInInkCanvas = true;
				if (this.maskViewModel.IsShowMode)
				{
					return;
				}
                // The press must fall strictly inside drawRect, and a point on an edge counts as
                // outside. For example, with a rect 800 wide, X = 800 or X = 0 returns without
                // drawing.
                Point point = e.GetPosition(this.mainCanvas);
				if (point.X <= 0.0)
				{
					return;
				}
				if (point.X >= drawRect.Rect.Width)
				{
					return;
				}
				if (point.Y <= 0.0)
				{
					return;
				}
				if (point.Y >= drawRect.Rect.Height)
				{
					return;
				}
				// The end point is one unit right of and below the press, so each new shape starts
				// as a 1×1 element with distinct Start and End values.
				Point endPoint = new Point(point.X + 1.0, point.Y + 1.0);
				// The field is cleared first, so it stays null for Pencil, Move and Eraser, which
				// never assign it.
				this.visualObjectModel = null;
				bool isShapeAdded = false;
				switch (this.UserOperate)
				{
					case UserDrawOpreateType.Square:
						{
							this.visualObjectModel = new VisualObjectModel();
							// Non-mosaic shapes get Order -1, the same value the Mosaic case uses
							// when it draws no number label.
							this.visualObjectModel.Order = -1;
							this.visualObjectModel.UserOperate = UserDrawOpreateType.Square;
							this.visualObjectModel.UserHistoryOperate = UserHistoryOperateEnum.UserAdd;
							this.visualObjectModel.Start = point;
							this.visualObjectModel.End = new Point(endPoint.X, endPoint.Y);
							this.visualObjectModel.Brush = this.maskViewModel.SelectPenColor;
							this.visualObjectModel.TextSize = this.maskViewModel.LineWidth;
							Rectangle rectangle = new Rectangle();
							this.AddDragAction(rectangle);
							// The element Name and the model ID are two separate GUIDs. The
							// lookups in this file match a model to an element by
							// VisualObject.Name, not by ID.
							rectangle.Name = "Rect" + Guid.NewGuid().ToString("N");
							this.visualObjectModel.ID = Guid.NewGuid().ToString("N");
							rectangle.Width = 1.0;
							rectangle.Height = 1.0;
							rectangle.Opacity = 1.0;
							this.visualObjectModel.LineWidth = this.maskViewModel.LineWidth;
							// The as cast leaves Fill null if the window resource is missing or is
							// not a SolidColorBrush.
							rectangle.Fill = (Resources["ParentMainBackgroundMove"] as SolidColorBrush);
							rectangle.StrokeThickness = this.maskViewModel.LineWidth;
							rectangle.Stroke = this.maskViewModel.SelectPenColor;
							this.mainCanvas.Children.Add(rectangle);
							// Because endPoint is always point plus one, both ternaries select
							// point, so the element's top-left corner is the press position.
							rectangle.SetValue(InkCanvas.TopProperty, (point.Y > endPoint.Y) ? endPoint.Y : point.Y);
							rectangle.SetValue(InkCanvas.LeftProperty, (point.X > endPoint.X) ? endPoint.X : point.X);
							this.visualObjectModel.VisualObject = rectangle;
							this.UserPaintObjects.Add(this.visualObjectModel);
							isShapeAdded = true;
							break;
						}
					case UserDrawOpreateType.Ellipse:
						{
							this.visualObjectModel = new VisualObjectModel();
							this.visualObjectModel.Order = -1;
							this.visualObjectModel.UserHistoryOperate = UserHistoryOperateEnum.UserAdd;
							this.visualObjectModel.TextSize = this.maskViewModel.LineWidth;
							this.visualObjectModel.Brush = this.maskViewModel.SelectPenColor;
							this.visualObjectModel.Start = point;
							this.visualObjectModel.End = new Point(endPoint.X, endPoint.Y);
							this.visualObjectModel.UserOperate = UserDrawOpreateType.Ellipse;
							Ellipse ellipse = new Ellipse();
							this.visualObjectModel.LineWidth = this.maskViewModel.LineWidth;
							this.AddDragAction(ellipse);
							ellipse.Name = "E" + Guid.NewGuid().ToString("N");
							this.visualObjectModel.ID = Guid.NewGuid().ToString("N");
							ellipse.Width = 1.0;
							ellipse.Height = 1.0;
							ellipse.Opacity = 1.0;
							ellipse.Fill = (Resources["ParentMainBackgroundMove"] as SolidColorBrush);
							ellipse.Stroke = this.maskViewModel.SelectPenColor;
							ellipse.StrokeThickness = this.maskViewModel.LineWidth;
							this.mainCanvas.Children.Add(ellipse);
							ellipse.SetValue(InkCanvas.TopProperty, (point.Y > endPoint.Y) ? endPoint.Y : point.Y);
							ellipse.SetValue(InkCanvas.LeftProperty, (point.X > endPoint.X) ? endPoint.X : point.X);
							this.visualObjectModel.VisualObject = ellipse;
							this.UserPaintObjects.Add(this.visualObjectModel);
							isShapeAdded = true;
							break;
						}
					case UserDrawOpreateType.Arrow:
						{
							this.visualObjectModel = new VisualObjectModel();
							this.visualObjectModel.Order = -1;
							this.visualObjectModel.UserHistoryOperate = UserHistoryOperateEnum.UserAdd;
							this.visualObjectModel.Brush = this.maskViewModel.SelectPenColor;
							this.visualObjectModel.Start = point;
							this.visualObjectModel.End = new Point(endPoint.X, endPoint.Y);
							this.visualObjectModel.UserOperate = UserDrawOpreateType.Arrow;
							Path path = new Path();
							path.ClipToBounds = true;
							this.AddDragAction(path);
							path.Fill = this.maskViewModel.SelectPenColor;
							path.Stroke = this.maskViewModel.SelectPenColor;
							this.visualObjectModel.Brush = this.maskViewModel.SelectPenColor;
							// The arrow gets no Top or Left; its position comes from the geometry
							// DrawArrow builds from the two points. The angle argument equals
							// π/12, which is 15 degrees.
							path.Data = this.DrawArrow(point, endPoint, 0.2617993877991494, 20.0);
							path.IsManipulationEnabled = true;
							this.visualObjectModel.ID = Guid.NewGuid().ToString("N");
							path.Name = "P" + Guid.NewGuid().ToString("N");
							this.visualObjectModel.VisualObject = path;
							this.mainCanvas.Children.Add(path);
							this.UserPaintObjects.Add(this.visualObjectModel);
							isShapeAdded = true;
							break;
						}
					case UserDrawOpreateType.TextBox:
						{
							this.visualObjectModel = new VisualObjectModel();
							this.visualObjectModel.Order = -1;
							this.visualObjectModel.UserHistoryOperate = UserHistoryOperateEnum.UserAdd;
							this.visualObjectModel.Brush = this.maskViewModel.SelectedFontColor;
							this.visualObjectModel.Start = point;
							this.visualObjectModel.End = new Point(endPoint.X, endPoint.Y);
							this.visualObjectModel.UserOperate = UserDrawOpreateType.TextBox;
							TextBox text = new TextBox();
							text.MouseEnter += new MouseEventHandler(this.RectangleBlock_MouseEnter);
							text.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(this.TextBox_PreviewMouseLeftButtonDown);
							text.MouseLeave += new MouseEventHandler(this.VisualObject_MouseLeave);
							this.AddDragAction(text);
							text.Name = "T" + Guid.NewGuid().ToString("N");
							this.visualObjectModel.ID = Guid.NewGuid().ToString("N");
                            // The box may grow only into the space right of and below the press.
                            // For example, in an 800×600 rect a press at (650, 500) gives MaxWidth
                            // 150 and MaxHeight 100, while MinWidth stays 100.
                            text.MaxWidth = this.drawRect.Rect.Width - point.X;
							text.MaxHeight = Convert.ToDouble(this.drawRect.Rect.Height - point.Y);
							// Text boxes are the only elements here that get text, focus and
							// double-click handlers. They also get the hover and press handlers,
							// which make a click select them for dragging.
							text.TextChanged += new TextChangedEventHandler(this.TextBox_TextChanged);
							text.MouseDoubleClick += new MouseButtonEventHandler(this.TextBox_MouseDoubleClick);
							text.LostFocus += new RoutedEventHandler(this.TextBox_LostFocus);
							text.MinWidth = 100.0;
							text.MinHeight = 20.0;
							text.FontFamily = this.maskViewModel.TextFamily;
							this.visualObjectModel.TextFamily = this.maskViewModel.TextFamily;
							text.TextWrapping = TextWrapping.Wrap;
							// The on-screen size is scaled but the model keeps the unscaled size.
							// For example, FontSize 16 at scale 1.5 displays at 24 while TextSize
							// stores 16.
							text.FontSize = this.maskViewModel.FontSize * this.scale;
							this.visualObjectModel.TextSize = this.maskViewModel.FontSize;
							text.Foreground = this.maskViewModel.SelectedFontColor;
							text.Background = new SolidColorBrush(Colors.Transparent);
							text.BorderBrush = new SolidColorBrush(Colors.SkyBlue);
							text.BorderThickness = new Thickness(1.0);
							text.AcceptsReturn = true;
							text.SetValue(InkCanvas.TopProperty, (point.Y > endPoint.Y) ? endPoint.Y : point.Y);
							text.SetValue(InkCanvas.LeftProperty, (point.X > endPoint.X) ? endPoint.X : point.X);
							this.visualObjectModel.VisualObject = text;
							this.mainCanvas.Children.Add(text);
							this.UserPaintObjects.Add(this.visualObjectModel);
							// Only text boxes get the edit menu.
							this.AddEditMenu(this.visualObjectModel);
							isShapeAdded = true;
							break;
						}
					case UserDrawOpreateType.Pencil:
						{
							// A pencil press creates no element and uses a local model. It only
							// records a stroke entry with IsStroke set, leaving Order at its
							// default value.
							VisualObjectModel visualObjectModel = new VisualObjectModel();
							visualObjectModel.UserHistoryOperate = UserHistoryOperateEnum.UserAdd;
							visualObjectModel.Start = point;
							visualObjectModel.ID = Guid.NewGuid().ToString("N");
							visualObjectModel.Brush = this.maskViewModel.SelectPenColor;
							visualObjectModel.End = new Point(endPoint.X, endPoint.Y);
							visualObjectModel.UserOperate = UserDrawOpreateType.Pencil;
							visualObjectModel.IsStroke = true;
							this.UserPaintObjects.Add(visualObjectModel);
							isShapeAdded = true;
							break;
						}
					case UserDrawOpreateType.Line:
						{
							this.visualObjectModel = new VisualObjectModel();
							this.visualObjectModel.Order = -1;
							this.visualObjectModel.UserHistoryOperate = UserHistoryOperateEnum.UserAdd;
							this.visualObjectModel.TextSize = this.maskViewModel.LineWidth;
							this.visualObjectModel.ID = Guid.NewGuid().ToString("N");
							this.visualObjectModel.Start = point;
							this.visualObjectModel.Brush = this.maskViewModel.SelectPenColor;
							this.visualObjectModel.End = new Point(endPoint.X, endPoint.Y);
							this.visualObjectModel.UserOperate = UserDrawOpreateType.Line;
							Path linePath = new Path();
							this.AddDragAction(linePath);
							linePath.Fill = this.maskViewModel.SelectPenColor;
							linePath.Stroke = this.maskViewModel.SelectPenColor;
							this.visualObjectModel.LineWidth = this.maskViewModel.LineWidth;
							linePath.StrokeThickness = this.maskViewModel.LineWidth;
							this.visualObjectModel.Brush = this.maskViewModel.SelectPenColor;
							linePath.IsManipulationEnabled = true;
							linePath.Name = "L" + Guid.NewGuid().ToString("N");
							this.visualObjectModel.VisualObject = linePath;
							linePath.Data = this.DrawLine(point, endPoint, false);
							this.mainCanvas.Children.Add(linePath);
							this.UserPaintObjects.Add(this.visualObjectModel);
							// Unlike the other shape cases, this case leaves isShapeAdded false.
							break;
						}
					case UserDrawOpreateType.Dash:
						{
							this.visualObjectModel = new VisualObjectModel();
							this.visualObjectModel.Order = -1;
							this.visualObjectModel.UserHistoryOperate = UserHistoryOperateEnum.UserAdd;
							this.visualObjectModel.TextSize = this.maskViewModel.LineWidth;
							this.visualObjectModel.ID = Guid.NewGuid().ToString("N");
							this.visualObjectModel.Start = point;
							this.visualObjectModel.Brush = this.maskViewModel.SelectPenColor;
							this.visualObjectModel.End = new Point(endPoint.X, endPoint.Y);
							this.visualObjectModel.UserOperate = UserDrawOpreateType.Dash;
							Path dashPath = new Path();
							this.visualObjectModel.LineWidth = this.maskViewModel.LineWidth;
							this.AddDragAction(dashPath);
							dashPath.Fill = this.maskViewModel.SelectPenColor;
							dashPath.Stroke = this.maskViewModel.SelectPenColor;
							dashPath.StrokeThickness = this.maskViewModel.LineWidth;
							// Dash and gap lengths are multiples of StrokeThickness, so with a
							// line width of 4 the pattern is 8 units drawn and 12 units blank.
							dashPath.StrokeDashArray = new DoubleCollection
							{
								2.0,
								3.0
							};
							dashPath.StrokeDashCap = PenLineCap.Triangle;
							dashPath.StrokeEndLineCap = PenLineCap.Square;
							dashPath.StrokeStartLineCap = PenLineCap.Round;
							this.visualObjectModel.Brush = this.maskViewModel.SelectPenColor;
							dashPath.IsManipulationEnabled = true;
							dashPath.Name = "L" + Guid.NewGuid().ToString("N");
							this.visualObjectModel.VisualObject = dashPath;
							dashPath.Data = this.DrawLine(point, endPoint, true);
							this.mainCanvas.Children.Add(dashPath);
							this.UserPaintObjects.Add(this.visualObjectModel);
							isShapeAdded = true;
							break;
						}
					case UserDrawOpreateType.Mosaic:
						{
							this.visualObjectModel = new VisualObjectModel();
							this.visualObjectModel.UserHistoryOperate = UserHistoryOperateEnum.UserAdd;
							this.visualObjectModel.ID = Guid.NewGuid().ToString("N");
							// The count runs before the new model is added. With two visible,
							// unremoved numbered rectangles the count is 2, and without a clear
							// background the new mosaic becomes number 3.
							int order = this.UserPaintObjects.Where((VisualObjectModel v) => v.IsShowRect && v.IsVisivile && !v.IsRemoved).Count();
							if (!this.isClearBg)
							{
								order++;
							}
							this.visualObjectModel.Brush = this.maskViewModel.SelectedColor;
							this.visualObjectModel.Start = point;
							this.visualObjectModel.End = new Point(endPoint.X, endPoint.Y);
							// With a clear background the mosaic gets Order -1 and no label.
							// Otherwise it keeps the incremented count.
							this.visualObjectModel.Order = ((!this.isClearBg) ? order : (-1));
							this.visualObjectModel.UserOperate = UserDrawOpreateType.Mosaic;
							string id = Guid.NewGuid().ToString("N");
							Rectangle mosaicRect = new Rectangle();
							this.AddDragAction(mosaicRect);
							mosaicRect.Name = "rect_" + id;
							mosaicRect.Width = 1.0;
							mosaicRect.Height = 1.0;
							// Opacity is 1.0 in temp mode. Otherwise it is 0.95 for
							// clear-background mosaics and 0.7 for numbered ones.
							mosaicRect.Opacity = (this.maskViewModel.IsTempModel ? 1.0 : (this.isClearBg ? 0.95 : 0.7));
							mosaicRect.Fill = this.maskViewModel.SelectedColor;
							mosaicRect.StrokeThickness = this.maskViewModel.LineWidth;
							this.visualObjectModel.LineWidth = this.maskViewModel.LineWidth;
							mosaicRect.Stroke = this.maskViewModel.SelectedColor;
							this.mainCanvas.Children.Add(mosaicRect);
							mosaicRect.SetValue(InkCanvas.TopProperty, (point.Y > endPoint.Y) ? endPoint.Y : point.Y);
							mosaicRect.SetValue(InkCanvas.LeftProperty, (point.X > endPoint.X) ? endPoint.X : point.X);
							this.visualObjectModel.VisualObject = mosaicRect;
							this.UserPaintObjects.Add(this.visualObjectModel);
							if (!this.isClearBg)
							{
								// The label displays the order number on a red background and is
								// stored in ShowOrder, which ties it to the model.
								TextBlock textBlock = new TextBlock();
								textBlock.MinWidth = 20.0;
								textBlock.Background = new SolidColorBrush(Colors.Red);
								textBlock.FontWeight = FontWeight.FromOpenTypeWeight(2);
								textBlock.VerticalAlignment = VerticalAlignment.Center;
								textBlock.HorizontalAlignment = HorizontalAlignment.Center;
								textBlock.TextAlignment = TextAlignment.Center;
								textBlock.FontSize = this.FontSize;
								textBlock.Text = $"{this.visualObjectModel.Order}";
								this.visualObjectModel.ShowOrder = textBlock;
								this.mainCanvas.Children.Add(textBlock);
								// The label sits one unit inside the rectangle's top-left corner.
								// For a press at (100, 50) it is placed at (101, 51).
								textBlock.SetValue(InkCanvas.TopProperty, (point.Y > endPoint.Y) ? (endPoint.Y + 1.0) : (point.Y + 1.0));
								textBlock.SetValue(InkCanvas.LeftProperty, (point.X > endPoint.X) ? (endPoint.X + 1.0) : (point.X + 1.0));
								textBlock.Opacity = 0.9;
								isShapeAdded = true;
							}
							break;
						}
					case UserDrawOpreateType.Move:
					case UserDrawOpreateType.Eraser:
						{
							// Move and Eraser act only when the press lands directly on a
							// Rectangle, since OriginalSource is the element that was actually
							// hit.
							if (!(e.OriginalSource is Rectangle clickedRect))
							{
								return;
							}
							// The Pencil test comes first, so pencil models, which have no
							// VisualObject, are skipped before their Name is read.
							VisualObjectModel clickedModel = (from v in this.UserPaintObjects
							where v.UserOperate != UserDrawOpreateType.Pencil && v.VisualObject.Name == clickedRect.Name
							select v).FirstOrDefault();
							if (clickedModel == null)
							{
								return;
							}
							// Only mosaic rectangles that show their numbered border can be
							// toggled.
							if (!clickedModel.IsShowRect)
							{
								return;
							}
							// Every other selected bordered rectangle is deselected first. The
							// clicked one is passed by name, so its own state is kept for the
							// toggle below.
							this.ClearRectBorder(clickedRect.Name);
							if (!clickedModel.IsSelected)
							{
								clickedRect.StrokeThickness = 2.0;
								clickedRect.Stroke = new SolidColorBrush(Colors.DarkGray);
								clickedModel.IsSelected = true;
							}
							else
							{
								clickedRect.StrokeThickness = 0.0;
								clickedModel.IsSelected = false;
								clickedRect.Stroke = new SolidColorBrush(Colors.Transparent);
							}
							break;
						}
				}

			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// The cursor is left alone while the button is held, as during a drag, or while cropping.
		/// Otherwise leaving an element restores the arrow cursor.
		/// </summary>
		private void VisualObject_MouseLeave(object sender, MouseEventArgs e)
		{
			if (e.LeftButton == MouseButtonState.Pressed || this.UserOperate == UserDrawOpreateType.Crop)
			{
				return;
			}
			this.mainCanvas.Cursor = Cursors.Arrow;
		}

		/// <summary>
		/// In show mode, hovering clears any InkCanvas selection instead of changing the cursor.
		/// Outside a drag or crop, the SizeAll cursor marks the element as movable.
		/// </summary>
		private void RectangleBlock_MouseEnter(object sender, MouseEventArgs e)
		{
			if (this.maskViewModel.IsShowMode)
			{
				this.mainCanvas.Select(null, null);
				return;
			}
			if (e.LeftButton == MouseButtonState.Pressed || this.UserOperate == UserDrawOpreateType.Crop)
			{
				return;
			}
			this.mainCanvas.ForceCursor = true;
			this.mainCanvas.Cursor = Cursors.SizeAll;
		}

		/// <summary>
		/// This tunnelling handler runs before the TextBox's own mouse handling. It routes the
		/// press into the shared selection logic.
		/// </summary>
		private void TextBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (this.maskViewModel.IsShowMode)
			{
				this.mainCanvas.Select(null, null);
				return;
			}
			this.VisualObject_MouseLeftButtonDown(sender, e);
		}

		/// <summary>
		/// Selects the pressed element. Show mode and the Crop tool clear the selection instead.
		/// </summary>
		private void VisualObject_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (this.maskViewModel.IsShowMode || this.UserOperate == UserDrawOpreateType.Crop)
			{
				this.mainCanvas.Select(null, null);
				return;
			}
			// ReStorePath runs before any selection flags change.
			this.ReStorePath();
			if (sender is FrameworkElement frameworkElement)
			{
				if (this.mainCanvas.Children.Contains(frameworkElement))
				{
					// All models are deselected, so the pressed element ends up the only one with
					// IsSelected set.
					foreach (VisualObjectModel item in from v in UserPaintObjects
					where v.IsSelected
					select v)
					{
						item.IsSelected = false;
					}
					Console.WriteLine("选中对象名称：" + frameworkElement.Name);
					// The match is by element Name among visible, unremoved models that have an
					// element. A press on an element without such a model changes no further
					// state.
					VisualObjectModel visualObjectModel = (from m in UserPaintObjects
					where m.IsVisivile && m.VisualObject != null && !m.IsRemoved && m.VisualObject.Name == frameworkElement.Name
					select m).FirstOrDefault();
					if (visualObjectModel != null)
					{
						Console.WriteLine($"序号：{visualObjectModel.Order}");
						if (visualObjectModel.UserOperate == UserDrawOpreateType.Mosaic)
						{
							// Selecting a mosaic copies its mode into isClearBg, so the next new
							// mosaic uses the same numbered or clear style as the selected one.
							this.isClearBg = !visualObjectModel.IsShowRect;
						}
						visualObjectModel.IsSelected = true;
						this.mainCanvas.ResizeEnabled = true;
						// A crop region is selected with resizing turned off and the temporary
						// tool set to Move. It leaves isSelected unchanged.
						if (visualObjectModel.UserOperate == UserDrawOpreateType.Crop)
						{
							this.tempDrawOperateType = UserDrawOpreateType.Move;
							this.userEditingMode = InkCanvasEditingMode.None;
							this.mainCanvas.ResizeEnabled = false; 
							this.mainCanvas.Select(new List<FrameworkElement>
							{
								frameworkElement
							});
						}
						else
						{
							this.tempDrawOperateType = visualObjectModel.UserOperate;
							this.userEditingMode = InkCanvasEditingMode.None;
							// Setting isSelected makes MainCanvas_MouseLeftButtonDown ignore
							// presses while this selection stands. The element's own tool then
							// becomes the temporary tool via ReSetSelectOperate.
							this.isSelected = true;
							this.mainCanvas.Select(new List<FrameworkElement>
							{
								frameworkElement
							});
							this.ReSetSelectOperate(this.tempDrawOperateType);
						}
					}
				}
			}
		}

		/// <summary>
		/// Removes the grey selection border from selected mosaic rectangles that show their
		/// border, skipping Pencil and Eraser entries. A rectangle whose Name equals name keeps its
		/// border and its IsSelected flag.
		/// </summary>
		private void ClearRectBorder(string name = "")
		{
			foreach (VisualObjectModel item in this.UserPaintObjects)
			{
				if (item.UserOperate == UserDrawOpreateType.Pencil)
				{
					continue;
				}
				if (item.UserOperate == UserDrawOpreateType.Eraser)
				{
					continue;
				}
				if (item.IsShowRect && item.IsSelected)
				{
					// Only rectangle elements are changed; a selected model whose element is not a
					// Rectangle keeps IsSelected.
					Rectangle rectangle = item.VisualObject as Rectangle;
					if (rectangle != null && rectangle.Name != name)
					{
						rectangle.StrokeThickness = 0.0;
						item.IsSelected = false;
						rectangle.Stroke = new SolidColorBrush(Colors.Transparent);
					}
				}
			}
		}

		/// <summary>
		/// Attaches a mouse-drag behaviour whose start, move and finish events go to the
		/// ControlDragBehavior2 handlers. ConstrainToParentBounds is false, so an element can be
		/// dragged beyond the canvas edges.
		/// </summary>
		private void AddDragAction(FrameworkElement element)
		{
			MouseDragElementBehavior mouseDragElementBehavior = new MouseDragElementBehavior();
			mouseDragElementBehavior.DragFinished += new MouseEventHandler(this.ControlDragBehavior2_DragFinished);
			mouseDragElementBehavior.Dragging += new MouseEventHandler(this.ControlDragBehavior2_Dragging);
			mouseDragElementBehavior.DragBegun += new MouseEventHandler(this.ControlDragBehavior2_DragBegun);
			mouseDragElementBehavior.ConstrainToParentBounds = false;
			Interaction.GetBehaviors(element).Add(mouseDragElementBehavior);
		}
	}
}
