/*
 * Describes a rectangle drawn on a note printout, with size, line width, corner rounding and
 * color. It writes the position, size, stroke and corners into the element's JSON, and a line
 * width of zero or below is replaced by 1.
 */
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Mobile.NotePrinter
{
    public class NotePaintBoxElement : NotePrintElementBase
    {
        private double stroke;

        public override NotePrintElementType Type
        {
            get
            {
                return NotePrintElementType.box;
            }
        }

        /// <summary>
        /// 宽度
        /// </summary>
        public double Width
        {
            get;
            set;
        }

        /// <summary>
        /// 高度
        /// </summary>
        public double Height
        {
            get;
            set;
        }

        /// <summary>
        /// 线宽
        /// </summary>
        public double Stroke
        {
            get
            {
                // Any stroke of zero or below reads as 1. For example, -3 or an unset 0 both
                // serialize as stroke 1.
                if (stroke <= 0)
                {
                    return 1;
                }

                return this.stroke;
            }
            set
            {
                this.stroke = value;
            }
        }

        /// <summary>
        /// 倒角弧度
        /// </summary>
        public double Corners
        {
            get;
            set;
        }

        /// <summary>
        /// 颜色
        /// </summary>
        public string Color
        {
            get;
            set;
        }

        public override JSONObject ToJSONObject()
        {
            JSONObject pnt = base.ToJSONObject();
            // Width and height have no fallback, so an unset box is written as 0 by 0, unlike the
            // diagonal element, which falls back to 200 by 100.
            pnt["width"] = this.Width;
            pnt["height"] = this.Height;
            pnt["stroke"] = this.Stroke;
            pnt["corners"] = this.Corners;
            return pnt;
        }
    }
}
