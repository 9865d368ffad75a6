/*
 * Creates the XML reader and writer used for templates.
 */
namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO
{
    public interface IR1XmlReaderWriterFactory
    {
        IR1XmlReader createXmlReader();
        IR1XmlWriter createXmlWriter();
    }
}
