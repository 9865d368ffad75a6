using System.Drawing;

namespace Kingdee.BOS.NotePrinting.Util
{
    // 测量接口
    internal abstract class AbstractMeasurer
    {
        // 获取测量Graphics
        public abstract Graphics GetMeasureGraphics();

        // 设置测量Graphics
        public abstract void SetMeasureGraphics(Graphics measureGraphics);

        // 测量文本大小
        public abstract SizeF Measure(MeasureInfo info);
    }
}
