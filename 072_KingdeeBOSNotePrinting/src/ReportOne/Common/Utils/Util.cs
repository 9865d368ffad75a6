/*
 * Shared drawing helpers. They convert lometric lengths to pixels and back using the DevExpress
 * GraphicsDpi.Pixel resolution, fetch or create an XML child element, test whether a value is
 * within a radius of a target, and copy a container's initial fill flags onto a child.
 */
using DevExpress.XtraPrinting;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Properties;
using System;
using System.Drawing;
using System.Xml;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Utils
{
    public class Util
    {
        public static Color COLOR_INSETS_BACKGROUND = Color.FromArgb(234, 234, 234);
        public static Color COLOR_INSETS_LINE = COLOR_INSETS_BACKGROUND;

        /// <summary>
        /// Pixels per lometric unit, used in both conversion directions.
        /// </summary>
        private readonly static float PIXEL_PER_LOMETRIC = GraphicsDpi.Pixel / 254.3f;

        public static XmlElement getXmlChildNode(XmlElement parent, String childStr)
        {
            // The indexer finds the first child element with this name. If there is none, one is
            // created and appended, so repeated calls return the same element.
            XmlElement ret = parent[childStr];
            if (ret == null)
            {
                ret = parent.OwnerDocument.CreateElement(childStr);
                parent.AppendChild(ret);
            }
            return ret;
        }

        public static int lom2Pixel(int lom)
        {
            // Adding 0.5 before the int cast rounds non-negative values half up. Negative results
            // are truncated toward zero instead.
            return (int)(lom * PIXEL_PER_LOMETRIC + 0.5);
        }

        public static int pixel2Lom(int pixel)
        {
            return (int)(pixel / PIXEL_PER_LOMETRIC + 0.5);
        }

        public static void lom2Pixel(Point pt)
        {
            pt.X=lom2Pixel(pt.X);
            pt.Y=lom2Pixel(pt.Y);
        }

        public static void lom2Pixel(ref Rectangle rect)
        {
            // Because the rectangle is passed by ref, the caller's value is converted in place.
            rect.X = lom2Pixel(rect.X);
            rect.Y = lom2Pixel(rect.Y);
            rect.Width = lom2Pixel(rect.Width);
            rect.Height = lom2Pixel(rect.Height);
        }

        //判读数值是否在目标值指定范围
        public static bool isNearEnough(int value, int target, int radii)
        {
            // Both bounds are exclusive: target 10 with radii 3 accepts 8 through 12, and a radii
            // of 0 never matches.
            return value > target - radii && value < target + radii;
        }

        //判断块是否填充块
        public static void addingRequestFill(IContainer ctn, IReportObject childObj)
        {

            // Only IRequestFill containers set fill flags. A flag changes only when the container
            // allows editing it and the child is resizable in that direction.
            if (ctn is IRequestFill)
            {
                IRequestFill rf = (IRequestFill)ctn;

                //如果容器允许自动填充，子元素是可重制大小的，那么设置自动填充标识
                if (rf.isHFillEditable() && childObj.isHorizontalResizable())
                {
                    childObj.setHorizontalFill(rf.isInitHFill());
                }

                if (rf.isVFillEditable() && childObj.isVerticalResizable())
                {
                    childObj.setVerticalFill(rf.isInitVFill());
                }
            }
        }

    }
}
