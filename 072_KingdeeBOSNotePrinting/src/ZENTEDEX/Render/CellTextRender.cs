/*
 * Draws a cell's text by choosing, from the style, one of two renderers created on first use. The
 * simple renderer takes plain clipped text. The complex one takes shrink, rotation,
 * strike-through, underline, wrapped or unclipped text. Both are instance fields and get the
 * current black-and-white mode copied in each time they are fetched. The simple one also receives
 * the clip settings forwarded by setIsClipString and setKeepClip.
 */
using System.Drawing;
using Kingdee.BOS.NotePrinting.ZENTEDEX;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;

namespace Kingdee.BOS.NotePrinting.ZENTEDEX.Render
{
    /// <summary>
    /// Style 文字渲染器
    /// </summary>
    public class CellTextRender : AbstractBasicRender
    {
        /// <summary>
        /// 1+1+1=5类型，旋转、缩小字体填充、删除线、下划线
        /// </summary>
        protected TextRender complexRender;
        /// <summary>
        /// 1+1=2类型，自动换行、截取显示
        /// </summary>
        protected SimpleTextRender simpleRender;
        /// <summary>
        /// 简单渲染器
        /// </summary>
        private static CellTextRender instance;

        /// <summary>
        /// Creates the shared instance on the first call and returns that same object afterwards.
        /// </summary>
        public static CellTextRender shareInstance()
        {
            if (instance == null)
                instance = new CellTextRender();
            return instance;
        }

        public CellTextRender()
        {

        }

        /// <summary>
        /// isBlackWhite is applied again on every fetch, so a mode change made after creation still
        /// reaches the inner renderer.
        /// </summary>
        private TextRender getComplexRender()
        {
            if (complexRender == null)
                complexRender = new TextRender();
            complexRender.setBlackWhite(isBlackWhite());
            return complexRender;
        }

        private SimpleTextRender getSimpleRender()
        {
            if (simpleRender == null)
                simpleRender = new SimpleTextRender();
            simpleRender.setBlackWhite(isBlackWhite());
            return simpleRender;
        }

        /// <summary>
        /// Returns 2 for shrink, rotation, strike-through or underline, which are checked first; 1
        /// for wrapped or unclipped text; 0 otherwise. draw only separates 0 from the rest.
        /// </summary>
        private int getStyleType(Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Style style)
        {
            if (style.isShrinkText() || style.getRotation() != 0 || style.isStrikeThrough() || style.isUnderline())
            {
                return 2;
            }
            else if (style.isWrapText() || !style.isClip())
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Fetching the simple renderer here creates it if needed, so the setting holds for later
        /// draws.
        /// </summary>
        public void setIsClipString(bool isClipString)
        {
            getSimpleRender().setIsClipString(isClipString);
        }

        public void setKeepClip(bool b)
        {
            getSimpleRender().setKeepClip(b);
        }

        public void draw(Graphics g, System.Drawing.Rectangle clip, object obj, Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Style style)
        {
            if (null == obj)
                return;
            string text = getText(obj);
            if (string.IsNullOrEmpty(text))
                return;
            // Types 1 and 2 both go to the complex renderer; only type 0 uses the simple one.
            int styleType = getStyleType(style);
            if (styleType == 0) //1+1=2类型
            {
                getSimpleRender().draw(g, clip, text, style);
            }
            else   //非1+1=2类型
            {
                getComplexRender().draw(g, clip, text, style);
            }
        }

        public string getText(object text)
        {
            return text == null ? null : text.ToString();
        }

        /// <summary>
        /// Returns 0 for any input.
        /// </summary>
        public override float getPreferredHeight(Graphics g, System.Drawing.RectangleF clip, string text, Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Style style, object extObj)
        {
            return 0;
        }
    }
}
