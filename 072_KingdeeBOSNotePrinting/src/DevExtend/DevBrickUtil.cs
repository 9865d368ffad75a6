/*
 * Renders a DevExpress watermark image into a bitmap sized from page dimensions in document units.
 * Both entry points deflate the page by its margins, allocate a bitmap whose pixel size is rounded
 * up, and pass a document-unit graphics surface to DrawPageWaterMark. That method fades the image
 * through an alpha color matrix and re-encodes it as PNG for DevExpress drawing. It then places
 * the image by view mode: clipped and aligned or tiled, stretched to the area, or zoomed with its
 * aspect ratio kept.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using DevExpress.Drawing;
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraPrinting.Native;
using Kingdee.BOS.NotePrinting.Native;
using Kingdee.BOS.NotePrinting.Util;

namespace Kingdee.BOS.NotePrinting.DevExtend
{
	/// <summary>
	/// 系统水印脚印组件的工具类
	/// </summary>
	internal static class DevBrickUtil
	{

		#region 复制XtraPrinting，FooterPrintController，FormWatermarkHelper 针对找出的一些问题进行修改，完善重构兼容
		/// <summary>
		/// 适配XtraPrinting兼容代码，修改源Xtra代码生成单行页眉页脚异常质量问题
		/// 生成报表设置的水印
		/// </summary>
		/// <param name="devWaterMark"></param>
		/// <returns></returns>
		internal static Image CreateWaterMarkImageWithPageSize(DevWaterMarkInfo devWaterMark)
		{
			// Returns null when there is no watermark. Otherwise the bitmap covers the whole page,
			// while the image is drawn at OffsetX/OffsetY with the size of the page minus its
			// paddings.
			if (devWaterMark == null || devWaterMark.WaterMark == null) return null;

			MarginsF pageMargin = new MarginsF(devWaterMark.PaddingLeft, devWaterMark.PaddingRight, devWaterMark.PaddingTop, devWaterMark.PaddingBottom);
			RectangleF pageRect = RectF.DeflateRect(new RectangleF(PointF.Empty, devWaterMark.PageSize), pageMargin);
			Bitmap bmp = new Bitmap(DocToCeiledPixel(devWaterMark.PageSize.Width), DocToCeiledPixel(devWaterMark.PageSize.Height));
			using (ImageGraphics gr = new ImageGraphics(bmp, new PrintingSystem()))
			{
				gr.PageUnit = GraphicsUnit.Document;
				DrawPageWaterMark(gr, devWaterMark.WaterMark, new RectangleF(new PointF(devWaterMark.OffsetX, devWaterMark.OffsetY), pageRect.Size));
			}
			return bmp;
		}

		internal static Image GetWaterMarkImage(SizeF pageSize, MarginsF pageMargin, Watermark devWaterMark)
		{
			// Unlike the page-size variant, this bitmap is only as large as the area inside the
			// margins, and the image starts at its top-left corner.
			if (pageMargin == null || devWaterMark == null) return null;

			RectangleF rect = RectF.DeflateRect(new RectangleF(PointF.Empty, pageSize), pageMargin);
			Bitmap bmp = new Bitmap(DocToCeiledPixel(rect.Width), DocToCeiledPixel(rect.Height));
			using (ImageGraphics gr = new ImageGraphics(bmp, new PrintingSystem()))
			{
				gr.PageUnit = GraphicsUnit.Document;
				DrawPageWaterMark(gr, devWaterMark, new RectangleF(PointF.Empty, rect.Size));
			}
			return bmp;
		}

		private static int DocToCeiledPixel(float value)
		{
			// Rounding up keeps a fractional pixel edge inside the bitmap rather than cutting it
			// off.
			return (int)System.Math.Ceiling(GraphicsUnitUtils.Convert(value, GraphicsUnit.Document, GraphicsUnit.Pixel));
		}

		private static void DrawPageWaterMark(IGraphics gr, Watermark devWaterMark, RectangleF rect)
		{
			// A watermark without an image draws nothing here.
			if (devWaterMark.Image == null) return;
			// Transparency runs from 0 to 255 and becomes an alpha factor: 0 gives 1 (opaque), 255
			// gives 0 (invisible), and 51 gives 0.8.
			using (System.Drawing.Image image = CreateTransparentBitmap(devWaterMark.Image, 1 - (float)devWaterMark.ImageTransparency / byte.MaxValue))
			{
				using (var stream = new MemoryStream())
				{
					image.Save(stream, ImageFormat.Png);
					using (var dxImage = DXImage.Create(stream))
					{
						// The image's pixel size is converted to document units, giving its
						// natural drawn size at the origin of rect.
						Rectangle actualImageSize = new Rectangle(Point.Round(rect.Location), Size.Round(GraphicsUnitConverter.PixelToDoc(image.Size)));
						switch (devWaterMark.ImageViewMode)
						{
							case ImageViewMode.Clip:
								// The previous clip is restored in finally, so later drawing on
								// this surface is not confined to the watermark area.
								RectangleF oldClipBounds = gr.ClipBounds;
								gr.ClipBounds = rect;
								try
								{
									if (!devWaterMark.ImageTiling)
									{
										gr.DrawImage(dxImage, RectHelper.AlignRectangleF(actualImageSize, rect, (devWaterMark.ImageAlign)));
									}
									else
									{
										// In clip mode, tiling uses the ratio of document units
										// per pixel, so each tile keeps its natural size.
										DrawTileImage(gr, dxImage, 300f / GraphicsDpi.Pixel, rect);
									}
								}
								finally
								{
									gr.ClipBounds = oldClipBounds;
								}
								break;
							case ImageViewMode.Stretch:
								gr.DrawImage(dxImage, rect);
								break;
							case ImageViewMode.Zoom:
								if (devWaterMark.ImageTiling)
								{
									// Zoom with tiling scales every tile by the fit factor. For a
									// 3000×2000 area and a 1000×1000 image, that factor is min(3,
									// 2) = 2 before the pixel conversion.
									float adjustedScale = GetAdjustedScale(rect.Size, actualImageSize.Size) * 300f / GraphicsDpi.Pixel;
									DrawTileImage(gr, dxImage, adjustedScale, rect);
								}
								else
								{
									// Without tiling, the image is fitted inside the area with its
									// aspect ratio kept and then centered, so ImageAlign is not
									// applied in this mode.
									Size adjustedSize = GetAdjustedSize(rect.Size, actualImageSize.Size);
									gr.DrawImage(dxImage, RectHelper.AlignRectangleF(new Rectangle(Point.Empty, adjustedSize), rect, ContentAlignment.MiddleCenter));
								}
								break;
						}
					}
				}
			}
		}

		private static System.Drawing.Bitmap CreateTransparentBitmap(System.Drawing.Image original, float tpVal)
		{
			if (original == null) return null;
			// The matrix is the identity except for the alpha row, so colors stay the same and
			// only opacity is multiplied by tpVal.
			float[][] colorMatrixElements = new float[][] {
				new float[]{1, 0, 0, 0, 0},
				new float[]{0, 1, 0, 0, 0},
				new float[]{0, 0, 1, 0, 0},
				new float[]{0, 0, 0, tpVal, 0},
				new float[]{0, 0, 0, 0, 1}};
			ImageAttributes imageAttributes = new ImageAttributes();
			imageAttributes.SetColorMatrix(new ColorMatrix(colorMatrixElements), ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
			System.Drawing.Bitmap bitmap;
			try
			{
				bitmap = new System.Drawing.Bitmap(original.Width, original.Height);
			}
			catch
			{
				// If direct allocation throws, the size is recomputed from the image's own
				// resolution to the pixel DPI, and the new bitmap is given that DPI.
				int width = GraphicsUnitConverter.Convert(original.Width, original.HorizontalResolution, GraphicsDpi.Pixel);
				int height = GraphicsUnitConverter.Convert(original.Height, original.VerticalResolution, GraphicsDpi.Pixel);
				bitmap = new System.Drawing.Bitmap(width, height);
				bitmap.SetResolution(GraphicsDpi.Pixel, GraphicsDpi.Pixel);
			}
			System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bitmap);

			// Clearing to transparent lets the faded pixels keep their reduced alpha instead of
			// covering a filled background.
			g.Clear(Color.Transparent);
			g.DrawImage(original, new Rectangle(Point.Empty, bitmap.Size), 0, 0, original.Width, original.Height, GraphicsUnit.Pixel, imageAttributes);
			g.Dispose();
			return bitmap;
		}

		private static void DrawTileImage(IGraphics gr, DXImage image, float scale, RectangleF dstRect)
		{
			RectangleF oldClipBounds = gr.ClipBounds;
			gr.ClipBounds = dstRect;
			Size size = image.Size;
			// Scaling the surface and dividing the target rect by the same factor lets tiles be
			// placed in unscaled image coordinates.
			gr.ScaleTransform(scale, scale, System.Drawing.Drawing2D.MatrixOrder.Prepend);
			dstRect.X /= scale;
			dstRect.Y /= scale;
			dstRect.Width /= scale;
			dstRect.Height /= scale;
			try
			{
				int x = (int)dstRect.Left;
				int y = (int)dstRect.Top;

				while (x < dstRect.Right)
				{
					y = (int)dstRect.Top;
					while (y < dstRect.Bottom)
					{
						gr.DrawImage(image, new RectangleF((float)x, (float)y, (float)size.Width, (float)size.Height));
						// Each step is one less than the tile size, so neighbouring tiles overlap
						// by one unit. A 100-unit tile is placed at 0, 99, 198 and so on until it
						// passes the area's bottom or right edge.
						y += size.Height - 1;
					}
					x += size.Width - 1;
				}
			}
			finally
			{
				// Resetting the transform and restoring the clip in finally undoes the scaling
				// even if a draw call throws.
				gr.ResetTransform();
				gr.ClipBounds = oldClipBounds;
			}
		}

		private static float GetAdjustedScale(SizeF baseSize, SizeF size)
		{
			// The smaller of the two ratios makes the scaled size fit both dimensions; base
			// 200×100 and size 50×50 give min(4, 2) = 2.
			return System.Math.Min(baseSize.Width / size.Width, baseSize.Height / size.Height);
		}

		private static Size GetAdjustedSize(SizeF baseSize, SizeF size)
		{
			float adjustedScale = GetAdjustedScale(baseSize, size);
			// Continuing that example, the fitted size is 100×100.
			return Size.Round(new SizeF(adjustedScale * size.Width, adjustedScale * size.Height));
		}

		static readonly PageWatermark DefaultWatermark = new Watermark();
	    #endregion
    }
}
