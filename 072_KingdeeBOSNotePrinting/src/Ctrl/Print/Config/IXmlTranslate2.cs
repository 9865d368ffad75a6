using System.Drawing;
using System.Xml;
using Kingdee.BOS.NotePrinting.Ctrl.Print;
using Kingdee.BOS.NotePrinting.Ctrl.Print.Config;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Render.R1Print;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.Config
{
    /// <summary>
    /// An IXmlTranslate that is told the Xml2Painter that uses it.
    /// </summary>
    public interface IXmlTranslate2 : IXmlTranslate
    {
        void setXml2Painter(Xml2Painter handle);
    }
}
