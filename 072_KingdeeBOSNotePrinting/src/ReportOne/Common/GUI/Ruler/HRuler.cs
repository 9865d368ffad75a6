/*
 * Draws the horizontal ruler's scale on the RulerPanel after shifting the Graphics so that the
 * ruler's coordinate zero sits at zeroOfmark plus zeroOffset minus scrollOffset. The left pass
 * draws ticks at negative unit positions over a gray band. The right pass draws ticks from zero to
 * the panel's right edge. A tick is long every 10 units, medium every 5 and short otherwise. Long
 * ticks carry labels of i times drawingTenUnit divided by 10, computed in integers. An optional
 * mark is drawn as two blue vertical lines.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Font = System.Drawing.Font;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Ruler
{
	/// <summary>
	/// The Horizontal ruler
	/// </summary>
	public class HRuler : AbstractRuler , IR1Ruler
	{
		/// <summary>
		/// 绘制标尺
		/// </summary>
		/// <param name="g">标尺显示容器</param>
		public override void drawGraduation(Graphics g) 
		{
			Pen pen = null;
            try
            {
                // This is an alias, not a copy, so the translation changes the caller's Graphics,
                // and that includes the mark lines drawn through g below.
                Graphics save = g;

                save.TranslateTransform((getZeroOfmark() + getZeroOffset() - getScrollOffset()), 0);

                // This is the pixel distance from the ruler start to zero before zeroOffset is
                // applied. For example, zeroOfmark 40, scroll 0 and 4 pixels per unit give 40,
                // drawingEnd 41/4 = 10.25 units, left ticks for i from 0 to 10, and a gray band of
                // unitToPixel(10.25) = 41 pixels.
                int drawingOrigin = getZeroOfmark() - getScrollOffset(); // 标尺0点坐标，本方法该坐标是一维的
                double drawingEnd = this.pixelToUnit(drawingOrigin + 1); // 刻度标尺刻度条数

                int height = getCtrl().Height - 1;
                // When zero is scrolled past the left edge (origin < 0), the left band has zero
                // width.
                int zeroOffset = (drawingOrigin < 0) ? 0 : unitToPixel((float)drawingEnd);
                int small = height - 3;
                int middle = height - 5;
                int big = height - 7;

                pen = new Pen(Color.Black);
          
                // 画左边刻度线
                save.DrawLine(pen, 0, height, -zeroOffset - 1, height);

                // The gray band spans from the band's left end up to zero and covers the 7-pixel
                // height of the long ticks.
                save.FillRectangle(Brushes.Gray, -zeroOffset, big, zeroOffset, 7);

                // When the origin is negative, drawingEnd is negative: a scroll of 60 with
                // zeroOfmark 40 gives pixelToUnit(-19) = -4.75, the condition fails at i = 0, and
                // no left ticks are drawn.
                for (int pixel, i = 0, k, unit; i <= (int)drawingEnd; i++)
                {
                    pixel = unitToPixel(-i);
                    //k决定刻度条的长度(index)
                    k = i % 10;
                    if (k == 0)
                    {
                        //每10(COMPONENT_UNIT)个刻度画第一个
                        unit = big;
                        //画文字
                        String label = Convert.ToString(i * getDrawingTenUnit() / 10);
                        //计算文字的偏移量
                        int labelOffset = Convert.ToInt32(getCtrl().Font.Size);
                        // Zero is left unlabeled here because the right-hand pass labels it.
                        if (!label.Equals("0"))
                        {
                            using (SolidBrush brush = new SolidBrush(Color.Black))
                            {
                                save.DrawString(label, getCtrl().Font, brush, pixel - labelOffset / 2, unit - 13);
                            }
                        }
                    }
                    else if (k == 5)
                    {
                        //每五(COMPONENT_UNIT)个刻度画第二个
                        unit = middle;
                    }
                    else
                    {
                        //其余则画最小的那个
                        unit = small;
                    }
                    //绘制刻度条
                    save.DrawLine(pen, pixel, unit, pixel, height);
                }

                // 画右边的刻度线
                float end = pixelToUnit(drawingOrigin);
                // The variable is reused to hold the pixel span from zero to the panel's right
                // edge; for example, width 200 and origin 40 give 160, which is 40 units at 4
                // pixels per unit.
                drawingOrigin = getCtrl().Width - drawingOrigin;
                drawingEnd = this.pixelToUnit(drawingOrigin);
                // When zero lies left of the visible area, the loop starts at the first unit that
                // is not hidden: an origin of -20 at 4 pixels per unit gives end -5, so i starts
                // at 5.
                zeroOffset = (end > 0) ? 0 : -(int)end;
                save.DrawLine(pen, -getZeroOffset(), height, (drawingOrigin - 1), height);
                for (int pixel, i = zeroOffset, k, unit; i <= (int)drawingEnd; i++)
                {
                    pixel = unitToPixel(i);
                    k = i % 10;
                    if (k == 0)
                    {
                        unit = big;
                        String label = Convert.ToString(i * getDrawingTenUnit() / 10);
                        int labelOffset = Convert.ToInt32(getCtrl().Font.Size);
                        using (SolidBrush brush = new SolidBrush(Color.Black))
                        {
                            save.DrawString(label, getCtrl().Font, brush, pixel - labelOffset / 2, unit - 13);
                        }
                    }
                    else if (k == 5)
                    {
                        unit = middle;
                    }
                    else
                    {
                        unit = small;
                    }
                    save.DrawLine(pen, pixel, unit, pixel, height);
                }
                // 画刻度标尺上的特殊标记
                RulerMark pos = getMarkPosition();
                // A null mark draws nothing; otherwise the blue lines span the full ruler height
                // at the mark's start and end.
                if (pos != null)
                {
                    using (Pen markpen = new Pen(Color.Blue))
                    {
                        int start = pos.Start + getZeroOffset() + getZeroOfmark() - getScrollOffset();
                        int end1 = pos.End + getZeroOffset() + getZeroOfmark() - getScrollOffset();
                        // 画左边界线
                        g.DrawLine(markpen, start, 0, start, height);
                        // 画右边界线
                        g.DrawLine(markpen, end1, 0, end1, height);
                    }
                }
            }
            finally
            {
                // The pen is disposed in finally so that it is released even if a draw call
                // throws; the gray brush is a shared system brush and is not disposed.
                if (pen != null) pen.Dispose();
            }
		}
	}
}
