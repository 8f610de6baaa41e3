/*
 * Flood-fills a region of a WPF bitmap from a seed pixel and shows the result as a grid
 * background. The image is encoded to BMP, loaded as a GDI+ bitmap, and its locked 32bpp ARGB
 * bytes are copied into a managed array, recoloured there and copied back. The bitmap is then
 * saved as PNG into a stream and decoded on the UI dispatcher. The other two methods copy a
 * displayed WPF image into a GDI+ bitmap and compare two colors channel by channel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Point = System.Drawing.Point;

namespace SELMELIO.Magnifier.Common
{
	class FloodFillHelper
	{
		public static void FloodFill(Grid grid, BitmapImage imageSource, Point location, System.Windows.Media.Color fillColor, int threshould = 10)
		{
			if (imageSource == null)
			{
				return;
			}
			// Pixel data is taken from a writeable copy, so the caller's image is not modified.
			var ImageBmpSource = new WriteableBitmap(imageSource);

			Bitmap bm;
			using (var outStream = new MemoryStream())
			{
				BitmapEncoder enc = new BmpBitmapEncoder();
				enc.Frames.Add(BitmapFrame.Create(ImageBmpSource));
				enc.Save(outStream);
				bm = new Bitmap(outStream);
			}

			if (bm == null)
			{
				return;
			}

			int width = bm.Width;
			int height = bm.Height;
			try
			{
				// Used last-in first-out, so the fill spreads depth-first from the seed.
				var queue = new Stack<Point>(width * height);

				// Locking as Format32bppArgb gives 4 bytes per pixel in B, G, R, A order, which
				// the index arithmetic below relies on.
				var bmData = bm.LockBits(new System.Drawing.Rectangle(0, 0, bm.Width, bm.Height), ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
				var scan0 = bmData.Scan0;
				var stride = bmData.Stride;

				var size = bmData.Stride * bm.Height;
				var data = new byte[size];

				System.Runtime.InteropServices.Marshal.Copy(scan0, data, 0, size);

				var copydata = (byte[])data.Clone();

				// Reads the seed pixel's channels from offset X*4 + Y*stride, with A at +3 and B
				// at +0.
				var color = System.Drawing.Color.FromArgb(copydata[location.X * 4 + 3 + location.Y * stride], copydata[location.X * 4 + 2 + location.Y * stride], copydata[location.X * 4 + 1 + location.Y * stride], copydata[location.X * 4 + location.Y * stride]);
				// The seed is reduced to the mean of its four channels, for example R200 G100 B50
				// A255 gives 605/4 = 151.
				var srcPixel = (color.R + color.G + color.B + color.A) / 4;

				if (location.X < 0 || location.X >= width || location.Y < 0 || location.Y >= height)
				{
					return;
				}

				queue.Push(new Point(location.X, location.Y));

				// Marks pixels already filled, so none is pushed twice.
				int[,] checkArray = new int[width, height];
				// Marks non-matching neighbours already counted, so each one updates the bounding
				// values only once.
				int[,] rightCheckArray = new int[width + 1, height + 1];

				var matchPixels = new List<Point>();
				int rightPoint = location.X;
				int bottomPoint = location.Y;
				int minX = location.X;
				int minY = location.Y;

				while (queue.Count > 0)
				{
					var point = queue.Pop();
					checkArray[point.X, point.Y] = 1;

					copydata[4 * point.X + point.Y * stride] = fillColor.B;
					copydata[4 * point.X + 1 + point.Y * stride] = fillColor.G;
					copydata[4 * point.X + 2 + point.Y * stride] = fillColor.R;
					// Popped pixels get alpha 80, while newly matched neighbours first get alpha
					// 50 and are raised to 80 when popped.
					copydata[4 * point.X + 3 + point.Y * stride] = 80;

					// Lists the eight surrounding pixels, including diagonals.
					matchPixels = new List<Point>();
					matchPixels.Add(new Point(point.X - 1, point.Y));
					matchPixels.Add(new Point(point.X - 1, point.Y - 1));
					matchPixels.Add(new Point(point.X, point.Y - 1));
					matchPixels.Add(new Point(point.X + 1, point.Y - 1));
					matchPixels.Add(new Point(point.X + 1, point.Y));
					matchPixels.Add(new Point(point.X + 1, point.Y + 1));
					matchPixels.Add(new Point(point.X, point.Y + 1));
					matchPixels.Add(new Point(point.X - 1, point.Y + 1));
					for (int i = 0; i < matchPixels.Count; i++)
					{
						var matpoint = matchPixels[i];

						// Only neighbours with X and Y from 1 up to width-1 and height-1 are
						// tested, so row 0 and column 0 are never filled from a neighbour.
						if (matpoint.X > 0 && matpoint.X < width && matpoint.Y > 0 && matpoint.Y < height)
						{
							// A neighbour matches when its channel mean is within the threshold of
							// the seed mean, for example a sum of 620 gives 155, which is 4 from
							// 151 and passes the default of 10.
							if (matpoint.X > 0 && matpoint.X < width
								&& matpoint.Y > 0 && matpoint.Y < height
								&& Math.Abs(srcPixel - (copydata[4 * matpoint.X + matpoint.Y * stride] + copydata[4 * matpoint.X + 1 + matpoint.Y * stride] + copydata[4 * matpoint.X + 2 + matpoint.Y * stride] + copydata[4 * matpoint.X + 3 + matpoint.Y * stride]) / 4) < threshould
								&& checkArray[matpoint.X, matpoint.Y] != 1)
							{
								copydata[4 * matpoint.X + matpoint.Y * stride] = fillColor.B;
								copydata[4 * matpoint.X + 1 + matpoint.Y * stride] = fillColor.G;
								copydata[4 * matpoint.X + 2 + matpoint.Y * stride] = fillColor.R;
								copydata[4 * matpoint.X + 3 + matpoint.Y * stride] = 50;
								queue.Push(new Point(matpoint.X, matpoint.Y));
								checkArray[matpoint.X, matpoint.Y] = 1;
								continue;
							}
							else if (matpoint.X > 0 && matpoint.X < width
								   && matpoint.Y > 0 && matpoint.Y < height
								   && rightCheckArray[matpoint.X, matpoint.Y] != 1)
							{
								rightCheckArray[matpoint.X, matpoint.Y] = 1;

								// The bounds grow from the popped pixel whenever it has an
								// unmatched neighbour, so they follow the edge of the filled
								// region.
								rightPoint = rightPoint < point.X ? point.X : rightPoint;
								minX = minX > point.X ? point.X : minX;

								bottomPoint = bottomPoint < point.Y ? point.Y : bottomPoint;
								minY = minY > point.Y ? point.Y : minY;
							}
						}
					}
				}

				queue.Clear();
				data = (byte[])copydata.Clone();

				// Writes the edited bytes back into the locked bitmap before it is unlocked and
				// saved.
				System.Runtime.InteropServices.Marshal.Copy(data, 0, scan0, size);

				bm.UnlockBits(bmData);

				var ms = new MemoryStream();
				bm.Save(ms, ImageFormat.Png);
				// The stream is rewound so that decoding starts at the first PNG byte.
				ms.Position = 0;

				Application.Current.Dispatcher.Invoke(new Action(() =>
				{
					try
					{
						System.Windows.Controls.Image fillImage = new System.Windows.Controls.Image();
						BitmapImage bitimg = new BitmapImage();
						bitimg.BeginInit();
						bitimg.StreamSource = ms;
						// With OnLoad the image is decoded fully during EndInit, and Freeze makes
						// it usable outside the dispatcher thread.
						bitimg.CacheOption = BitmapCacheOption.OnLoad;
						bitimg.EndInit();
						bitimg.Freeze();

						fillImage.Source = bitimg;
						grid.Background = new ImageBrush(bitimg);
						fillImage.SnapsToDevicePixels = true;
						fillImage.SetValue(InkCanvas.TopProperty, (double)minY);
						fillImage.SetValue(InkCanvas.LeftProperty, (double)minX);
					}
					catch
					{

					}

					return;
				}));


			}
			catch (Exception)
			{
			}
			finally
			{
				if (bm != null)
				{
					bm.Dispose();
				}
			}
		}

		/// <summary>
		/// Copies the displayed pixels tightly packed into a new premultiplied 32bpp ARGB bitmap,
		/// which assumes a 32-bit source format.
		/// </summary>
		public static Bitmap GetBitmap(System.Windows.Controls.Image image)
		{
			System.Windows.Media.Imaging.BitmapSource source = image.Source as System.Windows.Media.Imaging.BitmapSource;
			int width = source.PixelWidth;
			int height = source.PixelHeight;
			// Bytes per pixel are rounded up from bits, so a 100-pixel-wide 32bpp source gives 4 *
			// 100 = 400 bytes per row.
			int Stride = width * ((source.Format.BitsPerPixel + 7) / 8);
			byte[] bits = new byte[height * Stride];

			source.CopyPixels(bits, Stride, 0);

			var btmp = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
			var bd = btmp.LockBits(new System.Drawing.Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
			for (int y = 0; y < height; y++)
			{
				// Each row is copied on its own because the bitmap's stride may be padded, and
				// only the shorter of the two row lengths is copied.
				Marshal.Copy(bits, y * Stride, bd.Scan0 + y * bd.Stride, Math.Min(Stride, bd.Stride));
			}
			btmp.UnlockBits(bd);
			return btmp;
		}

		public static bool AreColorsSimilar(System.Drawing.Color color1, System.Drawing.Color color2)
		{
			// Each channel may differ by at most 3, so A255 R10 G10 B10 matches A255 R13 G7 B10
			// but not R14.
			int threshold = 3;
			if (Math.Abs(color1.A - color2.A) <= threshold &&
				Math.Abs(color1.R - color2.R) <= threshold &&
				Math.Abs(color1.G - color2.G) <= threshold &&
				Math.Abs(color1.B - color2.B) <= threshold)
			{
				return true;
			}

			return false;
		}
	}
}
