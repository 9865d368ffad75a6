/*
 * Parses XML from a string or a stream into an XmlDocument through an XmlReader that prohibits
 * DTDs and has no resolver, so any DOCTYPE raises an XmlException and no external resources are
 * fetched.
 */
using System.IO;
using System.Xml;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.MeldaRo.Util
{
    public class XmlUtil
    {
        public static XmlDocument LoadXmlSafely(string strXml)
        {
            XmlReaderSettings setting = new XmlReaderSettings();
            setting.DtdProcessing = DtdProcessing.Prohibit;
            setting.XmlResolver = null;

            // The StringReader is disposed after Load; the stream overload leaves its stream open
            // for the caller.
            using (StringReader sr = new StringReader(strXml))
            {
                XmlReader sfreader = XmlReader.Create(sr, setting);
                XmlDocument doc = new XmlDocument();
                doc.Load(sfreader);
                return doc;
            }
        }

        public static XmlDocument LoadXmlSafely(Stream stream)
        {
            XmlReaderSettings setting = new XmlReaderSettings();
            setting.DtdProcessing = DtdProcessing.Prohibit;
            setting.XmlResolver = null;

            XmlReader sfreader = XmlReader.Create(stream, setting);
            XmlDocument doc = new XmlDocument();
            doc.Load(sfreader);
            return doc;
        }
    }
}
