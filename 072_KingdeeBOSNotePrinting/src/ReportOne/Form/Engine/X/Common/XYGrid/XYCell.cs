/*
 * Wraps one IXYBean as a named, styled grid cell. The bean's sizes are reported with the runtime
 * style's margins and padding added, and setBounds takes the same space off before passing the
 * inner rectangle to the bean. The grid therefore works in outer sizes and the bean in content
 * sizes. With no bean, every size is Size.Empty and setBounds does nothing.
 */
#region

using System;
using Kingdee.BOS.NotePrinting.ReportOne.Form.Engine.X.Common.CSS;

#endregion

namespace Kingdee.BOS.NotePrinting.ReportOne.Form.Engine.X.Common.XYGrid
{
    public class XYCell : StyleObj
    {
        public XYCell()
        {
        }


        public String getName()
        {
            return name;
        }

        public void setName(String name)
        {
            this.name = name;
        }

        public IXYBean getBean()
        {
            return bean;
        }

        public void setBean(IXYBean content)
        {
            this.bean = content;
        }

        /// <summary>
        /// Adds the runtime style's margins and padding to a bean size, so grid sizing sees the space the
        /// cell takes in its row and column.
        /// </summary>
        private void addMargin(ref System.Drawing.Size size)
        {
            // Without a runtime style the size passes through unchanged.
            var style = getRuntimeStyle();
            if (style != null)
            {
                size.Width = size.Width + style.getMarginLeft() + style.getMarginRight()
                    + style.getPaddingLeft() + style.getPaddingRight();
                size.Height = size.Height + style.getMarginTop() + style.getMarginBottom()
                    + style.getPaddingTop() + style.getPaddingBottom();
            }
        }

        public System.Drawing.Size getMaxSize()
        {
            if (bean == null) return System.Drawing.Size.Empty;

            // The size fields are overwritten on each call and only hold the latest result.
            maxSize = bean.getMaxBeanSize();
            addMargin(ref maxSize);
            return maxSize;
        }

        public System.Drawing.Size getMinSize()
        {
            if (bean == null) return System.Drawing.Size.Empty;

            minSize = bean.getMinBeanSize();
            addMargin(ref minSize);
            return minSize;
        }

        public System.Drawing.Size getPrefSize()
        {
            if (bean == null) return System.Drawing.Size.Empty;

            prefSize = bean.getPrefBeanSize();
            addMargin(ref prefSize);
            return prefSize;
        }

        /// <summary>
        /// Example: left margin 2 and padding 3, right margin 1 and padding 1, setBounds with x 10
        /// and width 100 gives the bean x 15 and width 93.
        /// </summary>
        public void setBounds(int x, int y, int width, int height)
        {
            if (bean == null) return;
            var style = getRuntimeStyle();
            if (style != null)
            {
                var lb = style.getMarginLeft() + style.getPaddingLeft();
                var ub = style.getMarginTop() + style.getPaddingTop();
                var rb = style.getMarginRight() + style.getPaddingRight();
                var db = style.getMarginBottom() + style.getPaddingBottom();
                x += lb;
                y += ub;
                width -= lb + rb;
                height -= ub + db;
            }

            bean.setBeanBounds(x, y, width, height);
        }

        private string name;
        private IXYBean bean;

        private System.Drawing.Size minSize;
        private System.Drawing.Size maxSize;
        private System.Drawing.Size prefSize;
    }
}
