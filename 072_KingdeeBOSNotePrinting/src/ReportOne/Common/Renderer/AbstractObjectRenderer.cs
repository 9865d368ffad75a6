using System.Drawing;

using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Render;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer
{
	/// <summary>
	/// 绘制图形对象的类,处理显示/编辑/打印的逻辑
	/// </summary>
	public abstract class AbstractObjectRenderer : IReportObjectRenderer
	{
		/// <summary>
		/// Value 15 selects all four borders, one bit per side.
		/// </summary>
		protected static BorderRender.BorderInfo BORDER_INFO = new BorderRender.BorderInfo(15); // 15:4个边框都绘制

		/// <summary>
		/// 此方法仅供内部调用
		/// </summary>
		/// <param name="g"></param>
		/// <param name="rect"></param>
		/// <param name="style"></param>
		protected void drawBorder(Graphics g, Rectangle rect, Style style)
		{
			this.drawBorder(g, rect, style, null);
		}

		/// <summary>
		/// Shared by every renderer; the holder is set just before each draw, so drawing from more
		/// than one thread at a time would mix holders.
		/// </summary>
		static BorderRender borderRender = new BorderRender();
		/// <summary>
		/// 此方法仅供内部调用
		/// </summary>
		/// <param name="g"></param>
		/// <param name="rect"></param>
		/// <param name="style"></param>
		/// <param name="borderHolder"></param>
		protected void drawBorder(Graphics g, Rectangle rect, Style style, IBorderHolder borderHolder)
		{
			// Passing null clears any holder left over from an earlier call.
			borderRender.setHolder(borderHolder);
			borderRender.draw(g, rect, BORDER_INFO, style);
		}
		/// <summary>
		/// 此方法仅供内部调用
		/// </summary>
		/// <param name="g"></param>
		/// <param name="rect"></param>
		/// <param name="style"></param>
		protected void drawBackground(Graphics g, Rectangle rect, Style style)
		{
			// A null style draws no background at all.
			if (style != null) {
				Color c = style.getBackground();
				drawBackground(g, rect,c); 
			}
			

		}
		
		/// <summary>
		/// 此方法仅供内部调用
		/// </summary>
		/// <param name="g"></param>
		/// <param name="rect"></param>
		/// <param name="color"></param>
		protected void drawBackground(Graphics g, Rectangle rect, Color color)
		{
			Brush brush = new SolidBrush(color);
			using (brush) {
				// Inset by one pixel on every side so the fill does not cover the border line; a
				// 10x10 rect fills 8x8 at (x+1, y+1).
				g.FillRectangle(brush, rect.X+1, rect.Y+1, rect.Width-2, rect.Height-2);
			}
		}

		public abstract void setReportObject(IReportObject obj);
		
		public abstract void draw(Graphics graphics, PageContainer c);

		internal virtual void SetContainer(IContainer containerObj)
		{
			// no use
		}
	}
}
