/*
 * Converts a report object to and from XML; each direction receives the recursive writer or reader
 * and a StyleCache.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using System.Xml;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Model.XmlTrans
{
    public interface IObjectXmlTrans
    {
        XmlElement toXml(IR1XmlRecursiveWriter writer, IReportObject ro, StyleCache styleCache, XmlElement xml);
        IReportObject fromXml(IR1XmlRecursiveReader reader, XmlElement node, StyleCache styleCache);
    }
}
