/*
 * Gathers XML loading helpers that all configure the reader the same way. DTD processing is
 * prohibited and no XmlResolver is set, so input containing a DOCTYPE declaration makes the reader
 * throw XmlException instead of loading. Helpers returning XmlDocument or XPathDocument read the
 * whole input into memory and dispose their reader before returning. The two helpers returning an
 * XmlReader hand the open reader to the caller. The settings are built separately in each method,
 * so a change must be repeated in every one.
 */
using System.IO;
using System.Resources;
using System.Xml;
using System.Xml.XPath;
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// 对外通用的处理Xml方法，防止出现Xml漏洞
    /// 基类帮助文档：http://msdn.microsoft.com/zh-cn/library/system.xml(vs.80).aspx
    /// </summary>
    public static class XmlUtils
    {
        /// <summary>
        /// 从数据流中安全的加载XML文档
        /// </summary>
        /// <param name="reader">数据流</param>
        /// <returns></returns>
        public static XmlDocument LoadSecureXmlDocByReader(StreamReader reader)
        {
            XmlDocument xmlDoc = null;//xml文档
            XmlReaderSettings settings = new XmlReaderSettings();
            // Prohibit stops parsing with an XmlException as soon as a DTD is met, rather than
            // silently skipping it.
            settings.DtdProcessing = DtdProcessing.Prohibit;//禁止处理DTD
            // With no resolver, references to external resources are not fetched.
            settings.XmlResolver = null;//禁用默认解析器，防止使用DTD
            // Disposing the XmlReader leaves the caller's StreamReader open, because
            // XmlReaderSettings.CloseInput defaults to false.
            using (XmlReader xmlReader = XmlReader.Create(reader, settings))
            {
                xmlDoc = new XmlDocument();
                // Load consumes the whole reader, so the document is complete before the reader is
                // disposed.
                xmlDoc.Load(xmlReader);
            }
            return xmlDoc;
        }
        /// <summary>
        /// 从数据流中安全的加载XML文档
        /// </summary>
        /// <param name="stream">数据流</param>
        /// <returns></returns>
        public static XmlDocument LoadSecureXmlDocByStream(Stream stream)
        {
            XmlDocument xmlDoc = null;//xml文档
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Prohibit;//禁止处理DTD
            settings.XmlResolver = null;//禁用默认解析器，防止使用DTD
            // The stream is read from its current position and is not closed when the reader is
            // disposed; the caller still owns it.
            using (XmlReader xmlReader = XmlReader.Create(stream, settings))
            {
                xmlDoc = new XmlDocument();
                xmlDoc.Load(xmlReader);
            }
            return xmlDoc;
        }
        /// <summary>
        /// 从字符串中安全的加载XML文档
        /// </summary>
        /// <param name="dataStr">xml字符串</param>
        /// <returns></returns>
        public static XmlDocument LoadSecureXmlDocByStr(string dataStr)
        {
            XmlDocument xmlDoc = null;//xml文档
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Prohibit;//禁止处理DTD
            settings.XmlResolver = null;//禁用默认解析器，防止使用DTD
            // A null dataStr makes the StringReader constructor throw ArgumentNullException.
            using (StringReader sr = new StringReader(dataStr))
            {
                using (XmlReader xmlReader = XmlReader.Create(sr, settings))
                {
                    xmlDoc = new XmlDocument();
                    xmlDoc.Load(xmlReader);
                }
            }
            return xmlDoc;
        }
        /// <summary>
        /// 安全的加载XML文档
        /// </summary>
        /// <param name="fileName">路径</param>
        /// <returns></returns>
        public static XPathDocument LoadSecureXPathDocByFile(string fileName)
        {
            XPathDocument xpathDoc = null;//可循环访问权的迭代器
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Prohibit;//禁止处理DTD
            settings.XmlResolver = null;//禁用默认解析器，防止使用DTD
            // Given a file name, the reader opens the file itself and closes it when disposed.
            using(XmlReader xmlReader = XmlReader.Create(fileName, settings))
            {
                // XPathDocument copies the content into a read-only in-memory tree, so it stays
                // usable after the reader is closed.
                xpathDoc = new XPathDocument(xmlReader);
            }
            return xpathDoc;
        }
        /// <summary>
        /// 安全的加载XML文档
        /// </summary>
        /// <param name="fileName">路径</param>
        /// <returns></returns>
        public static XmlDocument LoadSecureXmlDocByFile(string fileName)
        {
            XmlDocument xmlDoc = null;//xml文档
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Prohibit;//禁止处理DTD
            settings.XmlResolver = null;//禁用默认解析器，防止使用DTD
            using (XmlReader xmlReader = XmlReader.Create(fileName, settings))
            {
                xmlDoc = new XmlDocument();
                xmlDoc.Load(xmlReader);
            }
            return xmlDoc;
        }
        /// <summary>
        /// 安全的加载XML文档
        /// </summary>
        /// <param name="fileName">路径</param>
        /// <returns></returns>
        public static XmlReader LoadSecureXmlReaderByFile(string fileName)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Prohibit;//禁止处理DTD
            settings.XmlResolver = null;//禁用默认解析器，防止使用DTD
            // The reader and the file it opened stay open; the caller must dispose the returned
            // reader to release the file.
            XmlReader xmlReader = XmlReader.Create(fileName, settings);
            return xmlReader;
        }
        /// <summary>
        /// 安全的加载XML文档
        /// </summary>
        /// <param name="stream">文件流</param>
        /// <returns></returns>
        public static XmlReader LoadSecureXmlReaderByStream(Stream stream)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Prohibit;//禁止处理DTD
            settings.XmlResolver = null;//禁用默认解析器，防止使用DTD
            // The caller must dispose the returned reader. Because CloseInput is false, the stream
            // stays open after that and must be closed separately.
            XmlReader xmlReader = XmlReader.Create(stream, settings);
            return xmlReader;
        }
    }
}
