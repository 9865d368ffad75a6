/*
 * Base for measurers that wrap another measurer. It keeps the wrapped instance and forwards
 * graphics get and set to it, so subclasses only override Measure and call the inner one.
 */
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.Util
{
    // 装饰基类
    internal abstract class BindMeasurer : AbstractMeasurer
    {
        protected readonly AbstractMeasurer innerMeasurer;

        public BindMeasurer(AbstractMeasurer measurer)
        {
            this.innerMeasurer = measurer;
        }

        public override Graphics GetMeasureGraphics()
        {
            return innerMeasurer.GetMeasureGraphics();
        }

        public override void SetMeasureGraphics(Graphics measureGraphics)
        {
            innerMeasurer.SetMeasureGraphics(measureGraphics);
        }
    }
}
