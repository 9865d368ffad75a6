/*
 * Draws eight resize handles around a selected report object, and maps a page point back to the
 * handle under it. drawSelected looks at the last component of an element path. A report object
 * gets its handles drawn here, while an element inside a composite root goes to that root's inner
 * renderer. drawSelectedObject and getDirectionByPoint compute the same handle positions from
 * getRectAtPage, so hit testing lines up with what was drawn.
 */
using System;
using System.Drawing;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer.Selection
{
    public class SelectionRenderer
    {
        /// <summary>
        /// Handle size in pixels. HALF_BLOCK_WIDTH is computed once from the initial value, giving
        /// 3, and places the cross lines in drawCrossBlock.
        /// </summary>
        public static int BLOCK_WIDTH = 6;
        public static int HALF_BLOCK_WIDTH = BLOCK_WIDTH / 2;

        public void drawSelected(Graphics g, ElementPath elePath, bool isCurrent)
        {
            Object wmObj = elePath.getLastPathComponent();
            // The root is cast before any type check, so the path's root must be an IReportObject
            // even when the selected component is an element.
            IReportObject rootRo = (IReportObject)elePath.getRootPathComponent();
            if (wmObj is IReportObject)
            {
                drawSelectedObject(g, (IReportObject)wmObj, isCurrent);
            }
            else if (wmObj is IElement)
            {
                //对对于一般选中对象，只会选中一个元素（容器暂无例外，但需升级），过滤重复绘制
                if (rootRo is ICompositeObject)
                {
                    ((ICompositeObject)rootRo).getInnerSelectionRenderer().drawSelected(g, elePath, isCurrent);
                }
            }
        }

        private void drawSelectedObject(Graphics g, IReportObject ro, bool isCurrent)
        {
            Rectangle rect = ro.getRectAtPage();

            //-1相对头辖区大（向左偏移一个像素绘制）的问题
            int x1 = rect.X - BLOCK_WIDTH - 1;
            // Handles sit just outside the rectangle: left/top ones end one pixel before its edge,
            // and right/bottom ones start on it. For X=100, Width=50: x1=93, x2=150,
            // xm=(150-93)/2+93=121.
            int x2 = rect.X + rect.Width;
            int xm = (x2 - x1) / 2 + x1;

            int y1 = rect.Y - BLOCK_WIDTH - 1;
            int y2 = rect.Y + rect.Height;
            int ym = (y2 - y1) / 2 + y1;

            bool isLocked = ro.isLocked();

            //对于R1页始终是按10绘制；
            //其它模式可调整，以前可动态调整是因为有右下角的头辖区溢出的设置，存在互斥的方位箭头，所以可动态处理；
            //考虑到R1页固定为左对齐顶格的情况，因此用10方式进行绘制；
            if (ro is IR1Page)
            {
                // On an R1 page the top-left cross and the top and left handles are always grey;
                // only bottom-middle, right-middle and bottom-right follow the lock state.
                drawCrossBlock(g, x1, y1, isCurrent, true);
                drawBlock(g, x2, y1, isCurrent, true);
                drawBlock(g, xm, y1, isCurrent, true);
                drawBlock(g, x1, ym, isCurrent, true);
                drawBlock(g, x1, y2, isCurrent, true);
                drawBlock(g, xm, y2, isCurrent, isLocked);
                drawBlock(g, x2, ym, isCurrent, isLocked);
                drawBlock(g, x2, y2, isCurrent, isLocked);
                return;
            }

            bool isHeight = !ro.isHorizontalResizable();
            bool isVeight = !ro.isVerticalResizable();
            bool isHF = ro.isHorizontalFill();
            bool isVF = ro.isVerticalFill();

            // The top-left cross stays active unless the object is locked or fills in both
            // directions.
            drawCrossBlock(g, x1, y1, isCurrent, isLocked || (isHF && isVF));

            // The other three corners resize both ways, so a lock, either non-resizable axis or a
            // fill on either axis greys them.
            bool is2 = isLocked || isVeight || isHeight || isHF ? true : isVF;
            drawBlock(g, x2, y1, isCurrent, is2);
            drawBlock(g, x1, y2, isCurrent, is2);
            drawBlock(g, x2, y2, isCurrent, is2);

            // Middle handles follow one axis: top/bottom ones grey for vertical limits here, and
            // left/right ones grey for horizontal limits below.
            bool is3 = isLocked || isVeight ? true : isVF;
            drawBlock(g, xm, y1, isCurrent, is3);
            drawBlock(g, xm, y2, isCurrent, is3);

            bool is4 = isLocked || isHeight ? true : isHF;
            drawBlock(g, x1, ym, isCurrent, is4);
            drawBlock(g, x2, ym, isCurrent, is4);

        }
  
        /// <summary>
        /// 绘制方块
        /// </summary>
        private void drawBlock(Graphics g, int x, int y, bool isCurrent, bool isLocked)
        {
            Color c;

            // The current selection gets hollow handles (white fill, coloured outline), and other
            // selections get the reverse. The colour is grey when isLocked, else blue.
            if (isCurrent)
                c = Color.White;
            else
                c = isLocked ? Color.Gray : Color.Blue;

            using (Brush brush = new SolidBrush(c))
            {
                g.FillRectangle(brush, x, y, BLOCK_WIDTH, BLOCK_WIDTH);
            }

            if (isCurrent)
                c = isLocked ? Color.Gray : Color.Blue;
            else
                c = Color.White;

            using (Pen pen = new Pen(c))
            {
                g.DrawRectangle(pen, x, y, BLOCK_WIDTH, BLOCK_WIDTH);
            }
        }

        private void drawCrossBlock(Graphics g, int x, int y, bool isCurrent, bool isLocked)
        {
            drawBlock(g, x, y, isCurrent, isLocked);

            // Draws a plus through the block's centre, only for the current selection and only
            // when the handle is not greyed.
            if (isCurrent && !isLocked)
            {
                g.DrawLine(Pens.Blue, x + HALF_BLOCK_WIDTH, y, x + HALF_BLOCK_WIDTH, y + BLOCK_WIDTH);
                g.DrawLine(Pens.Blue, x, y + HALF_BLOCK_WIDTH, x + BLOCK_WIDTH, y + HALF_BLOCK_WIDTH);
            }
        }

        /// <param name="ptAtPage">页面内容的磅转position时，左上角坐标会调整为原大1个像素，即绘制时也向左上偏移了1个像素，因此判定时仍按原1个像素判断可避免边框问题</param>
        public static int getDirectionByPoint(IReportObject ro, Point ptAtPage)
        {
            // Repeats drawSelectedObject's geometry so the tested areas match the drawn handles.
            Rectangle rect = ro.getRectAtPage();

            //-1相对头辖区大（向左偏移一个像素绘制）的问题
            int x1 = rect.X - BLOCK_WIDTH - 1;
            int x2 = rect.X + rect.Width;
            int xm = (x2 - x1) / 2 + x1;

            int y1 = rect.Y - BLOCK_WIDTH - 1;
            int y2 = rect.Y + rect.Height;
            int ym = (y2 - y1) / 2 + y1;
            
            int direction = -1;

            bool b3 = ptAtPage.Y >= y1 && ptAtPage.Y <= y2 + BLOCK_WIDTH;
            if (ptAtPage.X < x1 || ptAtPage.X > x2 + BLOCK_WIDTH || !b3)
            {
                return direction;
            }
            
            // Left and top bands run from x1/y1 to the rectangle edge, so they also include the
            // one-pixel gap beside the block.
            bool isLeft = ptAtPage.X >= x1 && ptAtPage.X <= rect.X;
            bool isMid = ptAtPage.X >= xm && ptAtPage.X <= xm + BLOCK_WIDTH;
            bool isRight = ptAtPage.X >= x2 && ptAtPage.X <= x2 + BLOCK_WIDTH;

            bool isTop = ptAtPage.Y >= y1 && ptAtPage.Y <= rect.Y;
            bool isMid2 = ptAtPage.Y >= ym && ptAtPage.Y <= ym + BLOCK_WIDTH;
            bool isBottom = ptAtPage.Y >= y2 && ptAtPage.Y <= y2 + BLOCK_WIDTH;

            if (isLeft)
            {
                // Codes add per side: 2 left, 1 right, 8 top, 4 bottom. Left-top gives 10 and
                // right-bottom gives 5, and a side band beside no handle drops to 0.
                direction = 2;

                if (isTop)
                    direction += 8;
                else if (isBottom)
                    direction += 4;
                else if (isMid2)
                    direction += 0;
                else
                    direction -= 2;
            }
            else if (isRight && b3)
            {
                direction = 1;

                if (isTop)
                    direction += 8;
                else if (isBottom)
                    direction += 4;
                else if (isMid2)
                    direction += 0;
                else
                    direction -= 1;
            }
            else if (isMid)
            {
                // In the middle column only the top (8) and bottom (4) handles count.
                if (isTop)
                    direction = 8;
                else if (isBottom)
                    direction = 4;
                else
                    direction = -1;
            }
            else if (isTop || isBottom)
            {
                // A top or bottom band away from any handle returns 0, like the unmatched side
                // bands.
                direction = 0;
            }

            return direction;
        }

    }
}
