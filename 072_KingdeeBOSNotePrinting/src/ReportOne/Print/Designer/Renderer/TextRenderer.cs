/*
 * Draws a text object in the designer. It resolves the object's style or the default, fills the
 * background, draws a dashed outline and the styled border, then draws the display text inside the
 * border. The text rectangle is inset by half of each border width. For a rotation of exactly 90,
 * 180 or 270 degrees, when the parent's path does not end at a print page, the graphics transform
 * is rotated about the rectangle's center for the text draw and then rotated back.
 */
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Renderer
{
	public class TextRenderer : AbstractObjectRenderer
	{
		/// <summary>
		/// Set by setReportObject; draw requires it.
		/// </summary>
		private TextObject _objText;
		public override void setReportObject(IReportObject obj)
		{
			_objText = (TextObject)obj;
		}

		public override void draw(Graphics graphics, PageContainer c)
		{
			Rectangle rec = new Rectangle(_objText.getX(), _objText.getY(), _objText.getWidth(), _objText.getHeight());

			StyleAttributes sa;
			if (_objText.GetStyleAttribute() == null)
			{
				sa = Styles.getDefaultSA();
			}
			else
			{
				sa = Styles.getSA(_objText.GetStyleAttribute());
			}
			string text = RendererUtil.getDrawingText(_objText);
			Style style = Styles.getStyle(sa);

			drawBackground(graphics, rec, style);
			RendererUtil.drawDashBorder(graphics, rec);
			drawBorder(graphics, rec, style);

			//处理显示范围
			R1PrintStringRender render = R1PrintStringRender.GetKeepClipInstance();
			rec = new Rectangle(rec.X + 1, rec.Y + 1, rec.Width - 2, rec.Height - 3);

			int leftBorderWidth = style.getBorderLineStyle(Position.LEFT).getWidth();
			int rightBorderWidth = style.getBorderLineStyle(Position.RIGHT).getWidth();
			int topBorderWidth = style.getBorderLineStyle(Position.TOP).getWidth();
			int bottomBorderWidth = style.getBorderLineStyle(Position.BOTTOM).getWidth();
			// Uses integer halves of the border widths. A 2-unit left and right border shifts X by
			// 1 and shrinks the width by 2, while a 1-unit border halves to 0 and gives no inset.
			rec = new Rectangle(_objText.getX() + (leftBorderWidth / 2), _objText.getY() + (topBorderWidth / 2),
					   _objText.getWidth() - ((leftBorderWidth + rightBorderWidth) / 2), _objText.getHeight()
					   - ((topBorderWidth + bottomBorderWidth) / 2));
			float angle = style.getRotationAngleF();
			if (!(_objText.getParent().getLastPathComponent() is R1PrintPage)
		 && (angle == 90f || angle == 180f || angle == 270f))
			{
				// 进行及时方向变换
				PointF p0 = new PointF(rec.X + rec.Width / 2, rec.Y + rec.Height / 2);
				// For quarter turns, the rectangle's width and height are swapped about its center
				// so the text lays out along the rotated axis. Example: 100 by 40 at (0,0) becomes
				// 40 by 100 at (30,-30), keeping the center at (50,20).
				if (angle == 90f || angle == 270f)
				{
					rec = new Rectangle(rec.X + (rec.Width - rec.Height) / 2, rec.Y + (rec.Height - rec.Width) / 2, rec.Height, rec.Width);
				}
				// Graphics.Transform returns a copy, so the rotated matrix must be assigned back.
				// Rotating by -angle afterwards and assigning again restores the prior transform
				// for later drawing.
				Matrix matrix = graphics.Transform;
				matrix.RotateAt(angle, p0);
				graphics.Transform = matrix;
				render.DrawText(graphics, rec, text, style, _objText);
				matrix.RotateAt(-angle, p0);
				graphics.Transform = matrix;
			}
			else
			{
				render.DrawText(graphics, rec, text, style, _objText);
			}
		}
	}
}
