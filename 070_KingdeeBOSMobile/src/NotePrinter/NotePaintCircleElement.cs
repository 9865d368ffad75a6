/*
 * Describes a circle drawn on a note printout. A radius of exactly 0 becomes 100 and a stroke of
 * exactly 0 becomes 2, and the radius and stroke are added to the base position JSON.
 */
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Mobile.NotePrinter
{
    public class NotePaintCircleElement : NotePrintElementBase
    {
        private double radius;
        private double stroke;

        public override NotePrintElementType Type
        {
            get
            {
                return NotePrintElementType.circle;
            }
        }

        /// <summary>
        /// 半径
        /// </summary>
        public double Radius
        {
            get
            {
                // Only exactly 0 is treated as unset and read as 100; negative radii are returned
                // unchanged.
                if (this.radius == 0)
                {
                    return 100;
                }
                return this.radius;
            }
            set
            {
                this.radius = value;
            }
        }
        /// <summary>
        /// 线宽
        /// </summary>
        public double Stroke
        {
            get
            {
                // Only exactly 0 falls back, and the fallback here is 2. Negative strokes are
                // returned as they are, unlike the box element, which maps them to 1.
                if (this.stroke == 0)
                {
                    return 2;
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
            // Both values are read through the getters, so a fresh circle is written as radius 100
            // and stroke 2.
            pnt["radius"] = this.Radius;
            pnt["stroke"] = this.Stroke;
            return pnt;
        }
    }
}
