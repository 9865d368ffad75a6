/*
 * Unit of laid-out text: each Block holds one piece of text or a non-text element, with its type,
 * measured width, font family, draw flag and drawing position. The setters are internal, so layout
 * code in this assembly can adjust width, text, type and draw state after construction. The
 * debugger shows each block through ShowDebugInfo.
 */
using System;
using System.Diagnostics;
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.Model
{
    /// <summary>
    /// 块模型
    /// </summary>
    [DebuggerDisplay("{ShowDebugInfo()}")]
    internal class Block
    {
        #region 属性

        /// <summary>
        /// 块所存储的文本信息；存储结构要么是不可拆分的单块（图片、打勾方块、空格），要么单块内全部是字符['a'~'z']或全部是汉字。
        /// 一块中的文本字符都有相同的字体（style），因此存储规则为：
        /// [1]单块内全部是字符['a'~'z']
        /// [2]单块内全部是汉字
        /// [3]单块内除英文字符和汉字，无其他文字,如果块为换行且是原生数据的换行回车则文本值为string.Empty
        /// </summary>
        public string Text { get; protected set; } = default(string);

        /// <summary>
        /// 表示块是何种存储类型
        /// </summary>
        public BlockType Type { get; protected set; } = default(BlockType);

        /// <summary>
        /// 该块的宽度
        /// </summary>
        public double Width { get; protected set; } = default(double);

        /// <summary>
        /// 是否绘制
        /// </summary>
        public bool IsDraw { get; protected set; } = default(bool);

        /// <summary>
        /// 绘制字体
        /// </summary>
        public string FontFamily { get; set; }
        #endregion

        #region ctor
        /// <summary>
        /// 构造函数
        /// </summary>
        public Block(BlockType type)
        {
            // Leaves Text null, Width 0 and FontFamily null.
            this.Type = type;
            // Every new block starts out drawn; SetDrawStatus is the shown way to hide it.
            IsDraw = true;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public Block(string text, BlockType type, double width, string fontFamily)
        {
            this.Text = text;
            this.Type = type;
            this.Width = width;
            FontFamily = fontFamily;
            IsDraw = true;
        }
        #endregion

        #region method
        /// <summary>
        /// 设置该块的宽度
        /// </summary>
        internal void SetWidth(double width)
        {
            this.Width = width;
        }

        /// <summary>
        /// 设置块的绘制状态
        /// </summary>
        internal void SetDrawStatus(bool isDraw)
        {
            IsDraw = isDraw;
        }

        /// <summary>
        /// 设置块的类型
        /// </summary>
        internal virtual void SetType(BlockType blockType)
        {
            this.Type = blockType;
            // Both line-break types carry no content: text and font become empty, width becomes 0
            // and the block is drawn, whatever they were before. Other types keep their existing
            // text, width and font.
            if (blockType == BlockType.LineBreak || blockType == BlockType.OriginalLineBreak)
            {
                Text = string.Empty;
                Width = 0;
                IsDraw = true;
                FontFamily = string.Empty;
            }
        }

        /// <summary>
        /// 设置文本
        /// </summary>
        internal void SetText(string text)
        {
            this.Text = text;
        }

        /// <summary>
        /// 在DEBUG模式可以查看的调试信息
        /// </summary>
        protected virtual string ShowDebugInfo()
        {
            // Text blocks show text, width and location to four decimals, e.g.
            // Text:abc,Width:12.5,Location:(3.0000,4.5000); other types show only the type name.
            if (this.Type == BlockType.Text)
            {
                return string.Format("Text:{0},Width:{1},Location:({2:0.0000},{3:0.0000})", this.Text, this.Width, this.Location.X, this.Location.Y);
            }
            else
            {
                return string.Format(this.Type.ToString());
            }
        }

        /// <summary>
        /// 块绘图坐标
        /// </summary>
        public PointF Location;
        #endregion
    }
}
