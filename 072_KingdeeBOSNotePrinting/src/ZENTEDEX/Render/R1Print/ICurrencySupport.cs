using Kingdee.BOS.NotePrinting.ZENTEDEX.Render.R1Print;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Editor;
using System.Drawing;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer;
using System.Xml;
using Kingdee.BOS.NotePrinting.Ctrl.Print;
using Kingdee.BOS.NotePrinting.Ctrl.Print.Config;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;

namespace Kingdee.BOS.NotePrinting.ZENTEDEX.Render.R1Print
{
    /// <summary>
    /// An element that can print its number in currency columns.
    /// </summary>
    public interface ICurrencySupport
    {
        bool IsCurrencyColumnSupport();
    }
}
