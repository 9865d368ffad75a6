/*
 * Shows the frame dragged while a grid line is adjusted, using reversible screen frames: redrawing
 * the earlier old rectangle reverses it, then the new rectangle appears.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer.Operation
{
	public class GridLineAdjustRenderer
	{
		static Color operRectColor = Color.DarkGray;
		/// <summary>
		/// 重画调度线和操作框，用于界面的刷新
		/// </summary>
		/// <param name="g"></param>
		/// <param name="oldRect"></param>
		/// <param name="newRect"></param>
		/// <param name="isHorizontalAdjust"></param>
		/// <param name="objMax"></param>
		public void draw(Graphics g,Rectangle oldRect, Rectangle newRect, bool isHorizontalAdjust, int objMax)
		{
			drawing(g,oldRect, isHorizontalAdjust, objMax);
			drawing(g,newRect, isHorizontalAdjust, objMax);
		}

		private void drawing(Graphics g, Rectangle rect, bool isHorizontalAdjust, int objMax)
		{
			// A zero width or height is raised to 1 so that a line-thin rectangle still shows a
			// frame.
			if (rect.Width == 0) {
				rect.Width = 1;
			}
			if (rect.Height == 0) {
				rect.Height = 1;
			}
			//加宽看的更清楚
			ControlPaint.DrawReversibleFrame(rect, operRectColor, FrameStyle.Thick);
		}
	}
}
