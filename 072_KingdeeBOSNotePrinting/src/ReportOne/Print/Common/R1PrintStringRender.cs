/*
 * Draws a text string into a rectangle, choosing among three renderers by what the target object
 * supports. There are two lazily created shared instances, which differ only in the final
 * complex-text renderer: the second one wraps a NoteTextRender set to keep its clip.
 */
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Render;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Render.R1Print;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Common
{
    public class R1PrintStringRender : IRender
    {
        /// <summary>
        /// Each shared instance is created on its first request and reused afterwards; shareInst2
        /// is the keep-clip one.
        /// </summary>
        private static R1PrintStringRender shareInst;
        private static R1PrintStringRender shareInst2;
        private ComplexTextRenderer _complexTextRenderer;

        public static R1PrintStringRender GetInstance()
        {
            if (shareInst == null)
            {
                shareInst = new R1PrintStringRender();
                shareInst._complexTextRenderer = new ComplexTextRenderer();
            }
            return shareInst;
        }

        /// <summary>
        /// The keep-clip setting affects only the fallback complex-text path. The adjust-height and
        /// per-character paths in DrawText do not use it.
        /// </summary>
        public static R1PrintStringRender GetKeepClipInstance()
        {
            if (shareInst2 == null)
            {
                shareInst2 = new R1PrintStringRender();
                NoteTextRender textRender = new NoteTextRender();
                textRender.setKeepClip(true);
                shareInst2._complexTextRenderer = new ComplexTextRenderer(textRender);
            }
            return shareInst2;
        }

        public void DrawText(Graphics g, Rectangle rect, string text, Style style, object targetObj)
        {
            // Null or empty text draws nothing, not even through the special renderers.
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            // Adjust-height rendering takes priority over the other paths when the target both
            // implements the interface and enables it.
            if (targetObj is IAdjustHeightRenderSupport)
            {
                if (((IAdjustHeightRenderSupport)targetObj).IsUseAdjustHeightRender())
                {
                    AdjustHeightRenderer.Draw(g, rect, text, style);
                    return;
                }
            }

            //如果目标对象是一个一个字符的，交给专门的文本渲染器处理
            int divideCharNums = -1;
            if (targetObj is IDivideCharacterSupport)
            {
                divideCharNums = ((IDivideCharacterSupport)targetObj).GetDivideCharNums();
            }
            // A zero or negative count, or a target without the interface, falls through to the
            // complex-text renderer.
            if (divideCharNums > 0)
            {
                bool hasLeftLine = false;
                // Without a style, the left border is treated as absent.
                if (style != null)
                {
                    hasLeftLine = !style.getBorderLineStyle(Position.LEFT).isNullBorder();
                }
                DivideCharacterRenderer right = DivideCharacterRenderer.shareInstance(divideCharNums, hasLeftLine);
                right.draw(g, rect, text, style, targetObj);
            }
            else
            {
                _complexTextRenderer.draw(g, (RectangleF)rect, text, style);
            }
        }
    }
}
