/*
 * Carries the input of one measurement: text, font, target rectangle and string format. Measurers
 * read it, and MoveDrawMeasurer also writes Rectangle back, so one instance can be reused for
 * successive measurements.
 */
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.Util
{
    // 测量参数
    internal class MeasureInfo
    {
        // 文本
        private string text;
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        // 字体
        private Font font;
        public Font Font
        {
            get { return font; }
            set { font = value; }
        }

        // 渲染区域
        private RectangleF rectangle;
        public RectangleF Rectangle
        {
            get { return rectangle; }
            set { rectangle = value; }
        }

        // 测量格式化
        private StringFormat format;
        public StringFormat Format
        {
            get { return format; }
            set { format = value; }
        }
    }
}
