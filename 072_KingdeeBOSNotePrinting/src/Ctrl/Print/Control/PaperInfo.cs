/*
 * Paper geometry for a print layout: paper size, page, header and footer rectangles, scale and the
 * paintable area. In frugal mode it tracks how much height the last page has used, so
 * getPaintableSize can hand out only the remainder. addLastPageHeight, setLastPageHeight and
 * resetLastPageHeight drive that counter, and getPaintableSize may itself reset it. Dynamic paper
 * reports a height of 9999999.
 */
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.Control
{
    /// <summary>
    /// <p>PrintJob只能告诉控件打印类关于纸张的有关信息。</p>
    /// </summary>
    public class PaperInfo
    {
        private Size paperSize = new Size();
        private RectangleF pageRect = new RectangleF();
        private RectangleF pageHeadRect = new RectangleF();
        private RectangleF pageFootRect = new RectangleF();

        private double scale = 1;

        private SizeF paintableSize = new SizeF();

        private SizeF paintableSize2 = new SizeF();

        /// <summary>
        /// Smallest remaining height still used on the current page, 60 by default. A smaller
        /// remainder makes counting restart from tableSpace.
        /// </summary>
        private int minUnitHeight = 60;

        private int blockSpace = 0;

        private int tableSpace = 0;

        private bool isUseFruPaint = false;

        private bool isDynamicPaper = false;

        /// <summary>
        /// Height used on the current last page. -1 turns the frugal remainder off in
        /// getPaintableSize.
        /// </summary>
        private float lastPagHeight = -1;

        public PaperInfo()
        {
        }

        public void setIsDynamicPaper(bool flag)
        {
            isDynamicPaper = flag;
        }

        public void setPaperSize(int width, int height)
        {
            paperSize = new Size(width, height);
        }

        public void setPaperSize(Size dim)
        {
            paperSize = dim;
        }

        /// <summary>
        /// Width and height are divided by the current scale and truncated (800 at scale 2 gives
        /// 400), while X and Y are kept as given. setScale changes only bounds set after it, so set
        /// the scale first.
        /// </summary>
        public void setPageBounds(int x, int y, int width, int height)
        {
            pageRect.X = x;
            pageRect.Y = y;
            pageRect.Width = (int)(width / scale);
            pageRect.Height = (int)(height / scale);

            updatePaintableSize();
        }

        public void setPageHeadBounds(int x, int y, int width, int height)
        {
            pageHeadRect.X = x;
            pageHeadRect.Y = y;
            pageHeadRect.Width = (int)(width / scale);
            pageHeadRect.Height = (int)(height / scale);
        }

        public void setPageFootBounds(int x, int y, int width, int height)
        {
            pageFootRect.X = x;
            pageFootRect.Y = y;
            pageFootRect.Width = (int)(width / scale);
            pageFootRect.Height = (int)(height / scale);
        }

        public Size getPaperSize()
        {
            return paperSize;
        }

        public RectangleF getPageBounds()
        {
            return pageRect;
        }

        public bool isPaintableSizeEquals(PaperInfo info)
        {
            if (info == null)
            {
                return false;
            }
            SizeF info_ta = info.getPaintableSize();
            SizeF ta1 = getPaintableSize();
            // Compares through getPaintableSize, so frugal remainders and dynamic heights count.
            // The call can also reset either object's last-page counter.
            return (info_ta.Width == ta1.Width && info_ta.Height == ta1.Height);
        }

        public SizeF getPaintableSize()
        {
            // With paintable height 1000 and 900 used, the remainder 100 exceeds minUnitHeight 60
            // and is returned as the height. With 960 used, 40 is too small, so the counter
            // restarts at tableSpace and the full size is returned.
            if (isUseFrugalPaintable() && lastPagHeight > -1)
            {
                float tempH = paintableSize.Height - lastPagHeight;
                if (tempH > minUnitHeight)
                {
                    paintableSize2.Height = tempH;
                    return paintableSize2;
                }
                else
                {
                    lastPagHeight = tableSpace;
                }
            }
            if (isDynamicPaper)
            {
                // Dynamic paper keeps the paintable width with a height of 9999999. This also
                // applies when the frugal branch above falls through.
                return new SizeF(paintableSize.Width, 9999999);
            }
            return paintableSize;
        }

        /// <summary>
        /// Same as getPaintableSize without the frugal remainder, so it never changes the counter.
        /// </summary>
        public SizeF getPaintableSize2()
        {
            if (isDynamicPaper)
            {
                return new SizeF(paintableSize.Width, 9999999);
            }
            return paintableSize;
        }

        public void setMinUnitHeight(int height)
        {
            minUnitHeight = height;
        }

        public RectangleF getPageHeadBounds()
        {
            return pageHeadRect;
        }

        public RectangleF getPageFootBounds()
        {
            return pageFootRect;
        }

        public string toString()
        {
            return "Page bounds[" + pageRect.ToString() + "] PageHead bounds[" + pageHeadRect.ToString() + "] PageFoot bounds" + pageFootRect.ToString() + "]";
        }

        public void setScale(double scale)
        {
            this.scale = scale;
            updatePaintableSize();
        }

        public double getScale()
        {
            return scale;
        }

        private void updatePaintableSize()
        {
        }
        /// <summary>
        /// 累计最后一页的高度
        /// </summary>
        /// <param name="height"></param>
        public void addLastPageHeight(float height, bool isLastPage)
        {
            // The gap before a block is tableSpace for the last block and blockSpace otherwise.
            // From the reset value -1, a 200-high block with blockSpace 10 gives 209. If
            // minUnitHeight or less remains, counting restarts at tableSpace.
            int space = isLastPage ? tableSpace : blockSpace;
            lastPagHeight = lastPagHeight + space + height;
            float temp = paintableSize.Height - lastPagHeight;
            if (temp <= minUnitHeight)
            {
                lastPagHeight = tableSpace;
            }
        }

        public void setLastPageHeight(float height)
        {
            lastPagHeight = height;
        }

        public void resetLastPageHeight()
        {
            lastPagHeight = -1;
        }

        public void setUseFrugalPaintable(bool flag)
        {
            isUseFruPaint = flag;
        }

        public bool isUseFrugalPaintable()
        {
            return isUseFruPaint;
        }

        /// <summary>
        /// 分配块之间的空隙
        /// </summary>
        /// <returns></returns>
        public int getBlockSpace()
        {
            return blockSpace;
        }

        public void setBlockSpace(int blockSpace)
        {
            this.blockSpace = blockSpace;
        }

        /// <summary>
        /// 表尾块与分配块之间的空隙
        /// </summary>
        /// <returns></returns>
        public int getTableSpace()
        {
            return tableSpace;
        }

        public void setTableSpace(int tableSpace)
        {
            this.tableSpace = tableSpace;
        }
    }
}
