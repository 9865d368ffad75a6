using System.Drawing;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
#if NETFRAMEWORK
using System.Drawing.Drawing2D;
#else
#endif
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Renderer
{
    public class RendererUtil
    {
        public static string ErrorResult = Kingdee.BOS.Resource.ResManager.LoadKDString("未绑定字段", "002024030007159", Kingdee.BOS.Resource.SubSystemType.BOS, new object[0]);
        public static string getDrawingText(AbstractTextObject obj)
        {
            if (obj.isBindData())
            {
                if (obj.GetBindField().GetField() != null)
                {
                    return obj.GetBindField().GetField().ToDrawString();
                }

                return ErrorResult;
            }
            else
            {
                return obj.getText();
            }
        }
		public static void drawDashBorder(Graphics g, Rectangle rect)
        {
            int span = 0;           // 指的是覆盖该边的 "大横线 + 空白" 的宽度
            int step = 0;           // 指的是一条大横线的宽度
            if (rect.Width < rect.Height)
            {
                span = 4;           // 10个px时显示4个px
                step = 6;           // 乘以1.5得到 10个px => 6个px
            }
            else
            {
                span = 6;
                step = 4;
            }

            int left = rect.X;
            int top = rect.Y;
            int right = rect.X + rect.Width - 1;
            int bottom = rect.Y + rect.Height - 1;

            System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.Gray);
            pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;      // 总是会多绘一点点, 所以得减去
            g.DrawLine(pen, left, top, left + span, top);           // left-top
            g.DrawLine(pen, left, top, left, top + step);
            g.DrawLine(pen, right, top, right - span, top);         // right-top
            g.DrawLine(pen, right, top, right, top + step);
            g.DrawLine(pen, left, bottom, left, bottom - step);     // left-bottom
            g.DrawLine(pen, left, bottom, left + span, bottom);
            g.DrawLine(pen, right, bottom, right - span, bottom);   // right-bottom
            g.DrawLine(pen, right, bottom, right, bottom - step);

            int centerX = left + (rect.Width - span - 1) / 2;
            int centerY = top + (rect.Height - step - 1) / 2;
            g.DrawLine(pen, centerX, top, centerX + span, top);     // center-top
            g.DrawLine(pen, centerX, bottom, centerX + span, bottom);  // center-bottom
            g.DrawLine(pen, left, centerY, left, centerY + step);      // left-center边
            g.DrawLine(pen, right, centerY, right, centerY + step);  // right-center边

            pen.Dispose();
        }

        public static void initBorder(StyleAttributes sa, Position pos, LineStyle lineStyle, PenStyle penStyle, System.Drawing.Color color)
        {
            sa.setBorderLineStyle(pos, lineStyle);
            sa.setBorderPenStyle(pos, penStyle);
            sa.setBorderColor(pos, color);
        }

        public static void initBorder(StyleAttributes sa, LineStyle lineStyle, PenStyle penStyle, System.Drawing.Color color)
        {
            initBorder(sa, Position.LEFT, lineStyle, penStyle, color);
            initBorder(sa, Position.RIGHT, lineStyle, penStyle, color);
            initBorder(sa, Position.TOP, lineStyle, penStyle, color);
            initBorder(sa, Position.BOTTOM, lineStyle, penStyle, color);
        }

        public static void aa()
        {
        }
	}
}
