using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
using Kingdee.BOS.NotePrinting.Framework;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Exporter.Impl
{
    /// <summary>
    /// </summary>
    /// <remarks>文本转换器</remarks>
    public class R1PText_W2V : StringNode_W2V
    {
    }
}
