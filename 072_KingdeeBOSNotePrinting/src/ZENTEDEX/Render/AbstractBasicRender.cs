/*
 * Base class for renderers that keeps a black-and-white flag through setBlackWhite and
 * isBlackWhite. Preferred height and width default to 0, and draw throws NotImplementedException.
 * Each concrete renderer must therefore override draw, and override the size methods where it
 * needs real measurements.
 */
using System;
using System.Drawing;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;

namespace Kingdee.BOS.NotePrinting.ZENTEDEX.Render
{
    /// <summary>
    /// 渲染抽象基类
    /// </summary>
    public abstract class AbstractBasicRender : ISupportBlackWhiteRender, IBasicRender, IRenderRect
    {

        /// <summary>
        /// 是否转换成黑白
        /// </summary>
        protected Boolean bBlackWhite = false;
 
        protected AbstractBasicRender()
        {

        }

        #region IBasicRender 接口实现及扩展

        public virtual void setBlackWhite(Boolean isBlackWhite)
        {
            bBlackWhite = isBlackWhite;
        }

        public virtual Boolean isBlackWhite()
        {
            return bBlackWhite;
        }

        /// <summary>
        /// Returns 0 whatever the text, clip and style, unless a subclass overrides it;
        /// getPreferredWidth behaves the same way.
        /// </summary>
        public virtual float getPreferredHeight(Graphics g, RectangleF clip, String text, Style.Style style, Object extObj)
        {
            return 0;
        }

        public virtual float getPreferredWidth(Graphics g, RectangleF clip, String text, Style.Style style, Object extObj)
        {
            return 0;
        }
        #endregion

        #region IRenderRect 接口实现及扩展

        /// <summary>
        /// 渲染对象
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="clip"></param>
        /// <param name="obj"></param>
        /// <param name="cellStyle"></param>
        public virtual void draw(Graphics graphics, RectangleF clip, object obj, Style.Style cellStyle)
        {
            // Throws until a subclass supplies the drawing, so a caller reaching this base version
            // gets NotImplementedException.
            throw new NotImplementedException();
        }
        #endregion
    }
}
