/*
 * Pairs a cell's assigned Style with a separate runtime Style. style() creates the assigned one on
 * first use, while getStyle returns it as it is and may return null.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Form.Engine.X.Common.CSS;

namespace Kingdee.BOS.NotePrinting.ReportOne.Form.Engine.X.Common.XYGrid
{
    /** 单元格样式，包括cell line block中用到 */
    using Style = CSS.Style;

    public class StyleObj
    {
        private Style _style; // assigned style
        /// <summary>
        /// Only stored and returned; no runtime style is ever created inside this class.
        /// </summary>
        private Style runtimeStyle; // runtime style

        public StyleObj()
        {
        }

        public Style getRuntimeStyle()
        {
            return runtimeStyle;
        }

        public void setRuntimeStyle(Style runtimeStyle)
        {
            this.runtimeStyle = runtimeStyle;
        }

        /// <summary>
        /// Later calls return the same instance, so changes made to it persist on this object.
        /// </summary>
        public Style style()
        {
            if (_style == null)
                _style = new Style(); // lazy init
            return _style;
        }

        public Style getStyle()
        {
            return _style;
        }

        public void setStyle(Style style)
        {
            _style = style;
        }
    }
}
