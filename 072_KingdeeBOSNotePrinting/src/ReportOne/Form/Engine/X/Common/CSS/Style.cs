/*
 * Holds layout settings for a cell or block: horizontal and vertical alignment, two fill switches,
 * and four-sided margin and padding. Each property is paired with a bit in flags that records
 * whether it has been set. Setters store the value and set the bit, clear methods drop only the
 * bit, and has methods test it. Reading an unset alignment or fill throws through checkFlag, while
 * unset margins and paddings read as 0. CssUtil relies on these bits to overlay only properties
 * that were explicitly set.
 */
using System;
namespace Kingdee.BOS.NotePrinting.ReportOne.Form.Engine.X.Common.CSS
{
    public class Style
    {
        /// <summary>
        /// Each constant is a bit mask into flags for one property. F_MARGIN combines the four
        /// margin sides into 0x00F0, and F_PADDING combines the four padding sides into 0x0F00.
        /// </summary>
        public static int F_NONE = 0;
        public static int F_HALIGN = 0x0001;
        public static int F_VALIGN = 0x0002;
        public static int F_HFILL = 0x0004;
        public static int F_VFILL = 0x0008;
        public static int F_MARGIN_LEFT = 0x0010;
        public static int F_MARGIN_TOP = 0x0020;
        public static int F_MARGIN_RIGHT = 0x0040;
        public static int F_MARGIN_BOTTOM = 0x0080;
        private static int F_MARGIN = F_MARGIN_LEFT | F_MARGIN_TOP | F_MARGIN_RIGHT | F_MARGIN_BOTTOM;
        public static int F_PADDING_LEFT = 0x0100;
        public static int F_PADDING_TOP = 0x0200;
        public static int F_PADDING_RIGHT = 0x0400;
        public static int F_PADDING_BOTTOM = 0x0800;
        private static int F_PADDING = F_PADDING_LEFT | F_PADDING_TOP | F_PADDING_RIGHT | F_PADDING_BOTTOM;
        /// <summary>
        /// Horizontal and vertical constants share the codes -1, -2 and -3, so a stored number
        /// alone does not tell which axis it was meant for.
        /// </summary>
        public static int ALIGN_LEFT = -1;
        public static int ALIGN_MIDDLE = -2;
        public static int ALING_RIGHT = -3;
        public static int ALIGN_TOP = -1;
        public static int ALIGN_CENTER = -2;
        public static int ALING_BOTTOM = -3;

        private int hAlign;
        private int vAlign;
        private bool hFill;
        private bool vFill;
        private int marginLeft;
        private int marginTop;
        private int marginRight;
        private int marginBottom;
        private int paddingLeft;
        private int paddingTop;
        private int paddingRight;
        private int paddingBottom;
        /// <summary>
        /// Starts empty, so every has method returns false on a new Style.
        /// </summary>
        private int flags = F_NONE;

        public Style()
        {
        }

        /// <summary>
        /// Requires every bit of flag to be set. The message shows the mask in hexadecimal; for
        /// F_HFILL it prints 4.
        /// </summary>
        private void checkFlag(int flag)
        {
            if ((flags & flag) != flag)
                throw new Exception("Flag not be setted: " + String.Format("{0:X}", flag));
        }

        public Boolean hasHAlign()
        {
            return (flags & F_HALIGN) == F_HALIGN;
        }

        /// <summary>
        /// Clears only the bit. The old value stays in the field, but getHAlign throws until
        /// setHAlign is called again.
        /// </summary>
        public void clearHAlign()
        {
            flags &= ~F_HALIGN;
        }

        /// <summary>
        /// Throws if hAlign was never set or has been cleared, so callers test hasHAlign first, as
        /// CssUtil.addStyle does.
        /// </summary>
        public int getHAlign()
        {
            checkFlag(F_HALIGN);
            return this.hAlign;
        }

        public void setHAlign(int x)
        {
            flags |= F_HALIGN;
            hAlign = x;
        }

        public Boolean hasVAlign()
        {
            return (flags & F_VALIGN) == F_VALIGN;
        }

        public void clearVAlign()
        {
            flags &= ~F_VALIGN;
        }

        /// <summary>
        /// Throws while the vertical alignment bit is unset, in the same way as getHAlign.
        /// </summary>
        public int getVAlign()
        {
            checkFlag(F_VALIGN);
            return vAlign;
        }

        public void setVAlign(int x)
        {
            flags |= F_VALIGN;
            vAlign = x;
        }

        public Boolean hasHFill()
        {
            return (flags & F_HFILL) == F_HFILL;
        }

        public void clearHFill()
        {
            flags &= ~F_HFILL;
        }

        /// <summary>
        /// Throws while unset, so callers test hasHFill first.
        /// </summary>
        public Boolean isHFill()
        {
            checkFlag(F_HFILL);
            return hFill;
        }

        public void setHFill(Boolean x)
        {
            flags |= F_HFILL;
            hFill = x;
        }

        public Boolean hasVFill()
        {
            return (flags & F_VFILL) == F_VFILL;
        }

        public void clearVFill()
        {
            flags &= ~F_VFILL;
        }

        /// <summary>
        /// Throws while unset, so callers test hasVFill first.
        /// </summary>
        public Boolean isVFill()
        {
            checkFlag(F_VFILL);
            return vFill;
        }

        public void setVFill(Boolean x)
        {
            flags |= F_VFILL;
            vFill = x;
        }

        public Boolean hasMarginLeft()
        {
            return (flags & F_MARGIN_LEFT) == F_MARGIN_LEFT;
        }

        public void clearMarginLeft()
        {
            flags &= ~F_MARGIN_LEFT;
        }

        /// <summary>
        /// Unlike the alignment and fill getters, an unset margin reads as 0 instead of throwing. A
        /// cleared margin also reads as 0, even though the field still keeps its old value.
        /// </summary>
        public int getMarginLeft()
        {
            return (flags & F_MARGIN_LEFT) == F_MARGIN_LEFT ? marginLeft : 0;
        }

        public void setMarginLeft(int x)
        {
            flags |= F_MARGIN_LEFT;
            marginLeft = x;
        }

        public Boolean hasMarginTop()
        {
            return (flags & F_MARGIN_TOP) == F_MARGIN_TOP;
        }

        public void clearMarginTop()
        {
            flags &= ~F_MARGIN_TOP;
        }

        public int getMarginTop()
        {
            return (flags & F_MARGIN_TOP) == F_MARGIN_TOP ? marginTop : 0;
        }

        public void setMarginTop(int x)
        {
            flags |= F_MARGIN_TOP;
            marginTop = x;
        }

        public Boolean hasMarginRight()
        {
            return (flags & F_MARGIN_RIGHT) == F_MARGIN_RIGHT;
        }

        public void clearMarginRight()
        {
            flags &= ~F_MARGIN_RIGHT;
        }

        public int getMarginRight()
        {
            return (flags & F_MARGIN_RIGHT) == F_MARGIN_RIGHT ? marginRight : 0;
        }

        public void setMarginRight(int x)
        {
            flags |= F_MARGIN_RIGHT;
            marginRight = x;
        }

        public Boolean hasMarginBottom()
        {
            return (flags & F_MARGIN_BOTTOM) == F_MARGIN_BOTTOM;
        }

        public void clearMarginBottom()
        {
            flags &= ~F_MARGIN_BOTTOM;
        }

        public int getMarginBottom()
        {
            return (flags & F_MARGIN_BOTTOM) == F_MARGIN_BOTTOM ? marginBottom : 0;
        }

        public void setMarginBottom(int x)
        {
            flags |= F_MARGIN_BOTTOM;
            marginBottom = x;
        }

        /// <summary>
        /// Clears all four margin bits at once through the F_MARGIN mask.
        /// </summary>
        public void clearMargin()
        {
            flags &= ~F_MARGIN;
        }

        /// <summary>
        /// Sets all four margin bits, 0x00F0, and gives each side the value x.
        /// </summary>
        public void setMargin(int x)
        {
            flags |= F_MARGIN;
            marginLeft = x;
            marginTop = x;
            marginRight = x;
            marginBottom = x;
        }

        /// <summary>
        /// Sets left and right only: flags gains 0x0050, and top and bottom are untouched.
        /// </summary>
        public void setMarginX(int x)
        {
            flags |= F_MARGIN_LEFT | F_MARGIN_RIGHT;
            marginLeft = x;
            marginRight = x;
        }

        /// <summary>
        /// Sets top and bottom only: flags gains 0x00A0, and left and right are untouched.
        /// </summary>
        public void setMarginY(int x)
        {
            flags |= F_MARGIN_TOP | F_MARGIN_BOTTOM;
            marginTop = x;
            marginBottom = x;
        }

        public Boolean hasPaddingLeft()
        {
            return (flags & F_PADDING_LEFT) == F_PADDING_LEFT;
        }

        public void clearPaddingLeft()
        {
            flags &= ~F_PADDING_LEFT;
        }

        /// <summary>
        /// Padding getters follow the margin rule and return 0 when their bit is unset.
        /// </summary>
        public int getPaddingLeft()
        {
            return (flags & F_PADDING_LEFT) == F_PADDING_LEFT ? paddingLeft : 0;
        }

        public void setPaddingLeft(int x)
        {
            flags |= F_PADDING_LEFT;
            paddingLeft = x;
        }

        public Boolean hasPaddingTop()
        {
            return (flags & F_PADDING_TOP) == F_PADDING_TOP;
        }

        public void clearPaddingTop()
        {
            flags &= ~F_PADDING_TOP;
        }

        public int getPaddingTop()
        {
            return (flags & F_PADDING_TOP) == F_PADDING_TOP ? paddingTop : 0;
        }

        public void setPaddingTop(int x)
        {
            flags |= F_PADDING_TOP;
            paddingTop = x;
        }

        public Boolean hasPaddingRight()
        {
            return (flags & F_PADDING_RIGHT) == F_PADDING_RIGHT;
        }

        public void clearPaddingRight()
        {
            flags &= ~F_PADDING_RIGHT;
        }

        public int getPaddingRight()
        {
            return (flags & F_PADDING_RIGHT) == F_PADDING_RIGHT ? paddingRight : 0;
        }

        public void setPaddingRight(int x)
        {
            flags |= F_PADDING_RIGHT;
            paddingRight = x;
        }

        public Boolean hasPaddingBottom()
        {
            return (flags & F_PADDING_BOTTOM) == F_PADDING_BOTTOM;
        }

        public void clearPaddingBottom()
        {
            flags &= ~F_PADDING_BOTTOM;
        }

        public int getPaddingBottom()
        {
            return (flags & F_PADDING_BOTTOM) == F_PADDING_BOTTOM ? paddingBottom : 0;
        }

        public void setPaddingBottom(int x)
        {
            flags |= F_PADDING_BOTTOM;
            paddingBottom = x;
        }

        /// <summary>
        /// Clears the four padding bits, 0x0F00, and keeps the stored values in their fields.
        /// </summary>
        public void clearPadding()
        {
            flags &= ~F_PADDING;
        }

        /// <summary>
        /// Sets all four padding bits and gives each side the value x.
        /// </summary>
        public void setPadding(int x)
        {
            flags |= F_PADDING;
            paddingLeft = x;
            paddingTop = x;
            paddingRight = x;
            paddingBottom = x;
        }

        /// <summary>
        /// Sets left and right padding only: flags gains 0x0500.
        /// </summary>
        public void setPaddingX(int x)
        {
            flags |= F_PADDING_LEFT | F_PADDING_RIGHT;
            paddingLeft = x;
            paddingRight = x;
        }

        /// <summary>
        /// Sets top and bottom padding only: flags gains 0x0A00.
        /// </summary>
        public void setPaddingY(int x)
        {
            flags |= F_PADDING_TOP | F_PADDING_BOTTOM;
            paddingTop = x;
            paddingBottom = x;
        }

        /// <summary>
        /// Overwrites every field, including flags, so this style takes src's set and unset state
        /// exactly rather than merging as CssUtil.addStyle does. Values behind cleared bits are
        /// copied too. src must not be null.
        /// </summary>
        public void copy(Style src)
        {
            this.flags = src.flags;
            this.hAlign = src.hAlign;
            this.vAlign = src.vAlign;
            this.hFill = src.hFill;
            this.vFill = src.vFill;
            this.marginLeft = src.marginLeft;
            this.marginTop = src.marginTop;
            this.marginRight = src.marginRight;
            this.marginBottom = src.marginBottom;
            this.paddingLeft = src.paddingLeft;
            this.paddingTop = src.paddingTop;
            this.paddingRight = src.paddingRight;
            this.paddingBottom = src.paddingBottom;
        }
    }
}
