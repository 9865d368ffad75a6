using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using System.Windows.Forms;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Actions.Operate
{
    /// <summary>
    /// A designer operation (copy, cut, paste, delete, style...) run on the page container.
    /// </summary>
    public interface IOperation
    {
        bool Operate();
        void SetCore(PageContainer core);
    }
}
