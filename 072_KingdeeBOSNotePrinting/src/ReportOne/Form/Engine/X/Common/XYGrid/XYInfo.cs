/*
 * Holds the layout data of one grid row or column: a level used by XYArrange, preferred, min and
 * max sizes, and margins and padding from its runtime style. After arrangement it also holds its
 * offset and size. Size getters add the margins, and flags record which sizes were set explicitly,
 * which XYGrid.initLayout then leaves alone. Content getters give the area inside margins and
 * padding where cells go.
 */
#region

using Kingdee.BOS.NotePrinting.ReportOne.Form.Engine.X.Common.CSS;

#endregion

namespace Kingdee.BOS.NotePrinting.ReportOne.Form.Engine.X.Common.XYGrid
{
    public class XYInfo : StyleObj
    {
        public XYInfo()
        {
        }

        /// <summary>
        /// Bit values combined in flags.
        /// </summary>
        private static int F_NONE = 0, F_PREF_CXY = 1, F_MIN_CXY = 2, F_MAX_CXY = 4;
        private int xy, cxy;
        private int flags = F_NONE;
        private int level = 0;

        /// <summary>
        /// Internal so XYGrid can grow them directly without setting a flag; they exclude margins.
        /// </summary>
        internal int prefCxy = 0, minCxy = 0, maxCxy = 0;
        private int marginBefore = 0, marginAfter = 0;
        private int paddingBefore = 0, paddingAfter = 0;

        public int getLevel()
        {
            return level;
        }

        public void setLevel(int level)
        {
            this.level = level;
        }

        public bool isMaxCxy()
        {
            return (flags & F_MAX_CXY) == F_MAX_CXY;
        }

        public int getMaxCxy()
        {
            // A non-positive total means no upper bound and is reported as int.MaxValue, as with
            // max 0 and no margins.
            var c = marginBefore + maxCxy + marginAfter;
            return c > 0 ? c : int.MaxValue;
        }

        public void setMaxCxy(int maxCxy)
        {
            flags |= F_MAX_CXY;
            this.maxCxy = maxCxy;
        }

        public bool isMinCxy()
        {
            return (flags & F_MIN_CXY) == F_MIN_CXY;
        }

        public int getMinCxy()
        {
            return marginBefore + minCxy + marginAfter;
        }

        public void setMinCxy(int minCxy)
        {
            // This ORs the flag in, so any other flag set before is kept. setPrefCxy
            // behaves the same way.
            flags |= F_MIN_CXY;
            this.minCxy = minCxy;
        }

        public bool isPrefCxy()
        {
            return (flags & F_PREF_CXY) == F_PREF_CXY;
        }

        public int getPrefCxy()
        {
            return marginBefore + prefCxy + marginAfter;
        }

        public void setPrefCxy(int prefCxy)
        {
            flags |= F_PREF_CXY;
            this.prefCxy = prefCxy;
        }

        /// <summary>
        /// Margins and padding are not copied; XYGrid.initLayout sets them from the runtime style.
        /// </summary>
        public void copy(XYInfo src)
        {
            this.flags = src.flags;
            this.xy = src.xy;
            this.cxy = src.cxy;
            this.level = src.level;
            this.prefCxy = src.prefCxy;
            this.minCxy = src.minCxy;
            this.maxCxy = src.maxCxy;
            setStyle(src.getStyle());
        }

        internal void setMarginBefore(int x)
        {
            marginBefore = x;
        }

        internal void setMarginAfter(int x)
        {
            marginAfter = x;
        }

        internal void setPaddingBefore(int x)
        {
            paddingBefore = x;
        }

        internal void setPaddingAfter(int x)
        {
            paddingAfter = x;
        }

        public int getXY()
        {
            return xy;
        }

        internal void setXY(int xy)
        {
            this.xy = xy;
        }

        public int getCxy()
        {
            return cxy;
        }

        internal void setCxy(int cxy)
        {
            this.cxy = cxy;
        }

        internal int getBeforeContent()
        {
            return marginBefore + paddingBefore;
        }

        internal int getAfterContent()
        {
            return paddingAfter + marginAfter;
        }

        internal int getContentXY()
        {
            return xy + getBeforeContent();
        }

        /// <summary>
        /// Example: xy 10, cxy 50, margin 2 and padding 3 before, padding 4 and margin 1 after:
        /// content starts at 15 with size 40.
        /// </summary>
        internal int getContentCxy()
        {
            return cxy - getBeforeContent() - getAfterContent();
        }

        private int getBoundsXY()
        {
            return xy + marginBefore;
        }

        private int getBoundsCxy()
        {
            return cxy - marginBefore - marginAfter;
        }
    }
}
