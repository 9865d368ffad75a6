/*
 * Hands out two measurers by returning each class's Instance member rather than constructing one
 * here: the default measurer, used for plain shrinking, and the GDI measurer, used for
 * shrink-and-wrap.
 */
using System.Drawing.Text;
using ThoughtWorks.QRCode.Codec.Data;

namespace Kingdee.BOS.NotePrinting.Util
{
    /// <summary>
    /// 测量器工厂
    /// </summary>
    internal class MeasurerFactory
    {
        /// <summary>
        /// 获取使用DefaultMeasurer测量器
        /// </summary>
        /// <returns></returns>
        public static AbstractMeasurer GetDefaultMeasurer()
        {
            return DefaultMeasurer.Instance;
        }

        /// <summary>
        /// 获取使用GdiMeasurer测量器
        /// </summary>
        /// <returns></returns>
        public static AbstractMeasurer GetFixedWidthMeasurer()
        {
            return GdiMeasurer.Instance;
        }
    }
}
