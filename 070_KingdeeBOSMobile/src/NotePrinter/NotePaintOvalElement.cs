/*
 * Describes an oval or circle item on the canvas and serializes its size and pen thickness as JSON
 * on top of the base element's keys. Unset width, height and stroke read as defaults (200, 100 and
 * 2), so each of these three keys always carries a usable number.
 */
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Mobile.NotePrinter
{
    /// <summary>
    /// 圆形\椭圆
    /// </summary>
    public class NotePaintOvalElement : NotePrintElementBase
    {
        public override NotePrintElementType Type
        {
            get { return NotePrintElementType.oval; }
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
        /// 画笔的厚度
        /// </summary>
        public double Stroke
        {
            get
            {
                // A stroke of 0 reads back as 2, so a zero-thickness outline cannot be requested;
                // a new element serializes stroke 2.
                if (stroke == 0)
                    return 2;

                return stroke;
            }
            set { stroke = value; }
        }
        private double stroke;

        public string Color { get; set; }

        public override JSONObject ToJSONObject()
        {
            JSONObject returnVal = base.ToJSONObject();

            // Uses the getters, so unset sizes appear as 200 and 100 in the output.
            returnVal["width"] = Width;
            returnVal["height"] = Height;
            returnVal["stroke"] = Stroke;
            
            return returnVal;
        }
    }
}
