/*
 * Pairs creating an IReportObject with supplying an IObjectXmlTrans for its XML translation.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.XmlTrans;
namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Factory
{
    public interface IAnObjectFactory
    {
        IReportObject create();
        IObjectXmlTrans getXmlTrans();
    }
}
