/*
 * Draws two thick dark-gray reversible screen frames: redrawing the old rectangle reverses its
 * earlier frame, then the new one appears.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer.Operation
{
	public class OperatingRenderer
	{
		static Color operRectColor = Color.DarkGray;
		public void draw(Graphics g, Rectangle oldRect, Rectangle newRect)
		{
			//加宽看的更清楚
			ControlPaint.DrawReversibleFrame(oldRect, operRectColor, FrameStyle.Thick);
			
			//加宽看的更清楚
			ControlPaint.DrawReversibleFrame(newRect, operRectColor, FrameStyle.Thick);
		}
	}
}
