/*
 * Writes containers and report objects into XML, passing a writer into each call; parseObject
 * returns an XmlElement.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using System.Xml;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO
{
    /// <summary>
    /// xml存储
    /// </summary>
    public interface IR1XmlRecursiveWriter
    {
        void saveContainer(IR1XmlRecursiveWriter writer, IContainer container, XmlElement node);

        XmlElement parseObject(IR1XmlRecursiveWriter writer, IReportObject ro, StyleCache styleCache, XmlElement node);
    }
}
