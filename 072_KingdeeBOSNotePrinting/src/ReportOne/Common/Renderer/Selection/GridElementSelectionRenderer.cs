/*
 * Marks a selected grid cell with a frame: blue for the current cell, light violet for others.
 * drawSelected shifts the Graphics to the grid's page position less one pixel, draws the cell
 * frame, then shifts back by the same amount.
 */
using System.Drawing;

using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer.Selection
{
	/// <summary>
	/// 表格内元素的选取
	/// 选中的方式是只绘制一条线
	/// </summary>
	public class GridElementSelectionRenderer : ICompositeSelectionRenderer
	{
		static Color ColorNotCurrent = Color.FromArgb(153, 153, 255);
		
		protected AbstractGrid _grid;
		public void setCompositeObject(ICompositeObject co)
		{
			_grid = (AbstractGrid)co;
		}
		
		public void drawSelected(Graphics g, ElementPath elePath, bool isCurrent)
		{
			// clip returns the same Graphics it translated, so the reverse translation at the end
			// must match its offset.
			Graphics g2 = clip(g);
			IElement ele = (IElement)elePath.getLastPathComponent(); 
			drawCell(g2, ele, isCurrent);
			Rectangle rect = _grid.getRectAtPage();
			g.TranslateTransform(- (rect.X - this.ext()), - (rect.Y - this.ext()));
		}
		
		protected Graphics clip(Graphics g)
		{
			Rectangle rect = _grid.getRectAtPage();
			g.TranslateTransform(rect.X - this.ext(), rect.Y - this.ext());
			return g;
		}
		
		protected int ext()
		{
			return 1;
		}
	
		private void drawCell(Graphics g, IElement cell, bool isCurrent)
		{
			Rectangle rect = _grid.getSubElementRectangle(cell); 
			Color color;
			if (isCurrent) {
				color = Color.Blue;
			} else {
				color = ColorNotCurrent;
			}
			Pen pen = new Pen(color);
			using (pen) {
				// With the one-pixel shift, x + ext() - 1 and width + 2 place the frame one pixel
				// outside the cell on every side.
				g.DrawRectangle(pen, rect.X + this.ext() - 1, rect.Y + this.ext() - 1, rect.Width + 2, rect.Height + 2);
			}
		}
	}
}
