/*
 * Describes a diagonal line drawn on a note printout inside a width-by-height box, with an
 * orientation and a stroke. Unset sizes fall back to 200 by 100 and a stroke of zero or below
 * falls back to 1. Position, width, height, orientation and stroke are added to the base JSON.
 */
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Mobile.NotePrinter
{
    public class NotePaintDiagonalElement : NotePrintElementBase
    {
        private double width;
        private double height;
        private double stroke;

        public override NotePrintElementType Type
        {
            get
            {
                return NotePrintElementType.diagonal;
            }
        }

        /// <summary>
        /// 宽度
        /// </summary>
        public double Width
        {
            get
            {
                // Exactly 0 means unset and reads as 200; negative widths pass through unchanged.
                if (this.width == 0)
                {
                    return 200;
                }
                return this.width;
            }
            set
            {
                this.width = value;
            }
        }

        /// <summary>
        /// 高度
        /// </summary>
        public double Height
        {
            get
            {
                // Exactly 0 means unset and reads as 100; negative heights pass through unchanged.
                if (this.height == 0)
                {
                    return 100;
                }
                return this.height;
            }
            set
            {
                this.height = value;
            }
        }

        /// <summary>
        /// 方向
        /// </summary>
        public int Orientation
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
                // Any value of zero or below reads as 1, so -2 and an unset 0 both give a stroke
                // of 1.
                if (this.stroke <= 0)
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
            // Values are read through the getters. A newly created diagonal is therefore written
            // as width 200, height 100, orientation 0 and stroke 1.
            pnt["width"] = this.Width;
            pnt["height"] = this.Height;
            pnt["orientation"] = this.Orientation;
            pnt["stroke"] = this.Stroke;
            return pnt;
        }
    }
}
