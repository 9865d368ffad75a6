/*
 * Describes a text item on the canvas, meaning the message, its box size, font size, orientation
 * and horizontal alignment, and writes them as JSON on top of the base element's keys. The numeric
 * sizes treat zero as unset and substitute defaults, and the alignment falls back to left when
 * blank. ToJSONObject reads everything through the properties, so those defaults are what the
 * payload carries.
 */
using Kingdee.BOS;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Mobile.NotePrinter
{
    /// <summary>
    /// 文本
    /// </summary>
    public class NotePaintTextElement : NotePrintElementBase
    {
        public override NotePrintElementType Type
        {
            get { return NotePrintElementType.text; }
        }

        /// <summary>
        /// 宽度
        /// </summary>
        public double Width
        {
            get
            {
                if (width == 0)
                    return 200;

                return width;
            }
            set { width = value; }
        }
        private double width;

        /// <summary>
        /// 高度
        /// </summary>
        public double Height
        {
            get
            {
                if (height == 0)
                    return 100;

                return height;
            }
            set { height = value; }
        }
        private double height;

        /// <summary>
        /// 文字的方向
        /// </summary>
        public int Orientation { get; set; }

        /// <summary>
        /// 字体，可不取此项
        /// </summary>
        public string FontFamily { get; set; }

        /// <summary>
        /// 字体宽
        /// </summary>
        public double FontWidth
        {
            get
            {
                // Zero means unset and reads as 31.6314. FontHeight uses the same default, so an
                // untouched element has equal font width and height.
                if (frontWidth == 0)
                    return 31.6314;
                return frontWidth;
            }
            set { frontWidth = value; }
        }
        private double frontWidth;


        /// <summary>
        /// 字体高
        /// </summary>
        public double FontHeight
        {
            get
            {
                if (fontHeight == 0)
                    return 31.6314;
                return fontHeight;
            }
            set
            {
                fontHeight = value;
            }
        }
        private double fontHeight;

        /// <summary>
        /// 要打印的文字内容
        /// </summary>
        public string Msg { get; set; }

        /// <summary>
        /// 横向布局 取HorizontalAlignmentType中的范围
        /// </summary>
        public string HorizontalAlignment
        {
            get
            {
                // A null or blank alignment yields the enum member name of
                // HorizontalAlignmentType.left via ToString. Any other string is returned as set,
                // even one that matches no member of that enum.
                if (string.IsNullOrWhiteSpace(horizontalAlignment))
                    return HorizontalAlignmentType.left.ToString();

                return horizontalAlignment;
            }
            set
            {
                horizontalAlignment = value;
            }
        }
        private string horizontalAlignment;

        public override JSONObject ToJSONObject()
        {
            // The text keys are added after the base keys and replace any base key with the same
            // name.
            JSONObject returnVal = base.ToJSONObject();

            returnVal["width"] = Width;
            returnVal["height"] = Height;
            returnVal["fontWidth"] = FontWidth;
            returnVal["fontHeight"] = FontHeight;
            // Orientation and Msg get no defaults: an unset Orientation goes out as 0, and Msg is
            // passed exactly as set.
            returnVal["orientation"] = Orientation;
            returnVal["msg"] = Msg;
            returnVal["horizontalAlignment"] = HorizontalAlignment;
            
            return returnVal;
        }
    }
}
