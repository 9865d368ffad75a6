/*
 * Draws text by sending plain clipped styles to a simple renderer and all other styles to the
 * complex renderer. Both renderers are created on first use and receive the black-and-white mode
 * each time they are fetched. The simple one starts with keep-clip off, which setKeepClip can
 * change later. The shared instance from shareInstance also serves as ComplexTextRenderer's
 * fallback.
 */
using System.Drawing;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.Ctrl.Common.Util;

namespace Kingdee.BOS.NotePrinting.ZENTEDEX.Render
{
    /// <summary>
    /// 其他文件文字渲染器
    /// </summary>
    public class NoteTextRender : AbstractBasicRender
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
        private static NoteTextRender instance;

        public static NoteTextRender shareInstance()
        {
            if (instance == null)
                instance = new NoteTextRender();
            return instance;
        }

        public NoteTextRender()
        {

        }

        private TextRender getComplexRender()
        {
            if (complexRender == null)
            {
                complexRender = new TextRender();
            }
            complexRender.setBlackWhite(isBlackWhite());
            return complexRender;
        }

        private SimpleTextRender getSimpleRender()
        {
            if (simpleRender == null)
            {
                simpleRender = new SimpleTextRender();
                // Set only at creation, so fetching the renderer later does not undo a setKeepClip
                // call.
                simpleRender.setKeepClip(false);
            }
            simpleRender.setBlackWhite(isBlackWhite());
            return simpleRender;
        }

        /// <summary>
        /// Any one of wrapping, shrinking, rotation, no clipping, strike-through or underline makes
        /// the style non-simple.
        /// </summary>
        private bool isSimpleStyle(Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Style style)
        {
            if (style.isWrapText() || style.isShrinkText() || style.getRotation() != 0 || !style.isClip() ||
                style.isStrikeThrough() || style.isUnderline())
            {
                return false;
            }
            return true;
        }

        public void setIsClipString(bool isClipString)
        {
            getSimpleRender().setIsClipString(isClipString);
        }

        public void setKeepClip(bool b)
        {
            getSimpleRender().setKeepClip(b);
        }


        public override void draw(Graphics g, System.Drawing.RectangleF clip, object obj, Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Style style)
        {
            if (null == obj)
                return;
            // The object is converted to a string before getText, so getText here always receives
            // a string; empty text draws nothing.
            string text = getText(obj.ToString());
            if (StringUtil.IsEmpty(text)) return;
            if (isSimpleStyle(style))
            {
                getSimpleRender().draw(g, clip, text, style);
            }
            else
            {
                getComplexRender().draw(g, clip, text, style);
            }
        }


        public string getText(object text)
        {
            return text == null ? null : text.ToString();
        }
    }
}
