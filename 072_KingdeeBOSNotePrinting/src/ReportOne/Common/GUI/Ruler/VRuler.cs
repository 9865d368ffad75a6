/*
 * Paints the vertical ruler. The graphics are shifted so that y = 0 is the page's zero, ticks are
 * drawn upward from zero over a gray band and then downward to the bottom of the control, and the
 * current mark's start and end are drawn as blue lines. Every tenth unit gets a long tick and a
 * label, every fifth a medium tick, and the rest short ticks.
 */
using Kingdee.BOS.NotePrinting.ZENTEDEX.Render;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Ruler
{
	public class VRuler : AbstractRuler, IR1Ruler
	{
		private Style style;

		/// <summary>
		/// Builds a fresh style from the default attributes turned by the drawing rotation; it is
		/// called once per label.
		/// </summary>
		private Style getStyle()
		{
			StyleAttributes defaultSA = Styles.getDefaultSA();
			defaultSA.setRotation(getDrawingRotation());
			style = Styles.getStyle(defaultSA);
			return style;
		}

		public override void drawGraduation(Graphics g)
		{
			Pen pen = null;
			try
			{
				Graphics graphics = g;
				graphics.TranslateTransform(0f, getZeroOfmark() + getZeroOffset() - getScrollOffset());
				// Pixels available above zero; if this is negative, zero lies above the visible
				// area and the gray band gets no height.
				int scrollOffset = getZeroOfmark() - getScrollOffset() - 1;
				int width = getCtrl().Width;
				float unitCount = pixelToUnit(scrollOffset + 1);
				int extent = ((scrollOffset < 0) ? 0 : unitToPixel(unitCount));
				// Ticks run from these x positions to the right edge, so short, medium and long
				// ticks are 3, 5 and 7 pixels long.
				int shortTickX = width - 3;
				int midTickX = width - 5;
				int longTickX = width - 7;
				pen = new Pen(Color.Black);
				graphics.DrawLine(pen, width - 1, 30, width - 1, 0 - extent);
				graphics.FillRectangle(Brushes.Gray, longTickX, 0 - extent, 7, extent);
				for (int i = 0; i <= (int)unitCount; i++)
				{
					int y = unitToPixel(-i);
					int remainder = i % 10;
					int tickX;
					if (remainder == 0)
					{
						tickX = longTickX;
						// With a ten-unit value of 10, tick 20 is labelled 20; the label is
						// centred on its tick in a box ten units high.
						string s = System.Convert.ToString(i * getDrawingTenUnit() / 10);
						int labelHeight = unitToPixel(10f);
						Rectangle rect = new Rectangle(0, y - labelHeight / 2, longTickX - 1, labelHeight);
						TextRender.sharedInstance().draw(graphics, rect, s, getStyle());
					}
					else
					{
						tickX = ((remainder != 5) ? shortTickX : midTickX);
					}
					graphics.DrawLine(pen, tickX, y, width, y);
				}
				float scrollOffset2 = pixelToUnit(scrollOffset);
				scrollOffset = getCtrl().Height - scrollOffset;
				unitCount = pixelToUnit(scrollOffset);
				// When zero is scrolled off the top, counting starts at the first unit still in
				// view; a value of -12.5 units gives a start of 12.
				extent = ((!(scrollOffset2 > 0f)) ? (-(int)scrollOffset2) : 0);
				graphics.DrawLine(pen, width - 1, 30, width - 1, scrollOffset);
				for (int j = extent; (float)j < unitCount; j++)
				{
					int y2 = unitToPixel(j);
					int remainder2 = j % 10;
					int tickX2;
					if (remainder2 == 0)
					{
						tickX2 = longTickX;
						string s2 = System.Convert.ToString(j * getDrawingTenUnit() / 10);
						int labelHeight2 = unitToPixel(10f);
						Rectangle rect2 = new Rectangle(0, y2 - labelHeight2 / 2, longTickX - 1, labelHeight2);
						TextRender.sharedInstance().draw(graphics, rect2, s2, getStyle());
					}
					else
					{
						tickX2 = ((remainder2 != 5) ? shortTickX : midTickX);
					}
					graphics.DrawLine(pen, tickX2, y2, width, y2);
				}
				RulerMark markPosition = getMarkPosition();
				if (markPosition != null)
				{
					using (Pen markPen = new Pen(Color.Blue))
					{
						int markStart = markPosition.Start + getZeroOffset() + getZeroOfmark() - getScrollOffset();
						int markEnd = markPosition.End + getZeroOffset() + getZeroOfmark() - getScrollOffset();
						g.DrawLine(markPen, 0, markStart, width, markStart);
						g.DrawLine(markPen, 0, markEnd, width, markEnd);
					}
				}
			}
			finally
			{
				pen?.Dispose();
			}
		}
	}
}
