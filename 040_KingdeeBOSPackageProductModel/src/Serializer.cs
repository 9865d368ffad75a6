/*
 * XML helpers built on XmlSerializer and XmlDocument. The read, save and (de)serialize methods map
 * objects to files or strings, and SerializeToXml goes through Utf8StringWriter so the text
 * declares UTF-8. MergeXml applies edits from one XML file to another: GetItems reads
 * MergeItemInfor instructions written as comments in the source file, and each instruction is
 * applied through XPath lookups in FindNode. An instruction either copies a source node
 * (AddOrUpdateNode, MergeNodeAttribute) or removes a target node (DeleteNode), and the target is
 * saved only when some instruction changed it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Kingdee.BOS.Package.ProductModel
{
    public class Serializer
    {
        [Obsolete("Not working")]
        public static T ReadXmlToObject<T>(Stream stream) where T : class
        {
            return (ReadXmlToObject(typeof(T), stream) as T);
        }

        /// <summary>
        /// The file is checked first so that a missing path raises FileNotFoundException naming
        /// that path.
        /// </summary>
        public static T ReadXmlToObject<T>(string file) where T : class
        {
            if (!System.IO.File.Exists(file))
            {
                throw new FileNotFoundException(file);
            }
            using (XmlReader reader = XmlReader.Create(file))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                return (serializer.Deserialize(reader) as T);
            }
        }

        public static T ReadXmlTextToObject<T>(string xml) where T : class
        {
            using (StringReader reader = new StringReader(xml))
            {

                using (XmlReader xmlReader = XmlReader.Create(reader, new XmlReaderSettings()))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(T));
                    return (serializer.Deserialize(xmlReader) as T);
                }
            }
        }

        /// <summary>
        /// Creates the folder of file when absent, then writes value as indented XML using its
        /// runtime type, so a derived class is written with its own members. The writer is disposed
        /// even when serialization fails, which releases the file.
        /// </summary>
        public static void SaveObjectToXml(string file, object value)
        {
            string directoryName = Path.GetDirectoryName(file);
            if (!string.IsNullOrEmpty(directoryName) && !Directory.Exists(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }
            var settings = new XmlWriterSettings { Indent = true };
            XmlWriter writer = XmlWriter.Create(file, settings);
            try
            {
                XmlSerializer serializer = new XmlSerializer(value.GetType());
                serializer.Serialize(writer, value);
            }
            finally
            {
                if (writer != null)
                {
                    writer.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns null for a null object. The StringWriter subclass reports UTF-8, so the XML
        /// declaration reads utf-8 and not the utf-16 of a plain StringWriter; the writer is
        /// disposed before the builder is read, so all output has been flushed.
        /// </summary>
        public static string SerializeToXml(object obj)
        {
            if (obj == null)
            {
                return null;
            }
            StringBuilder builder = new StringBuilder();
            using (Utf8StringWriter writer = new Utf8StringWriter(builder))
            {
                XmlWriter xmlWriter = XmlWriter.Create(writer, new XmlWriterSettings { Indent = true, Encoding = Encoding.UTF8 });
                try
                {
                    XmlSerializer serializer = new XmlSerializer(obj.GetType());
                    serializer.Serialize(xmlWriter, obj);
                }
                finally
                {
                    if (xmlWriter != null)
                    {
                        xmlWriter.Dispose();
                    }
                }
            }
            return builder.ToString();
        }

        public static T DeserializeFromXml<T>(string value) where T : class
        {
            using (StringReader reader = new StringReader(value))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                return (serializer.Deserialize(reader) as T);
            }
        }

        /// <summary>
        /// Deserializes as type and then casts to T; the result is null when the object read is not
        /// a T.
        /// </summary>
        public static T DeserializeFromXml<T>(Type type, string value) where T : class
        {
            using (StringReader reader = new StringReader(value))
            {
                XmlSerializer serializer = new XmlSerializer(type);
                return (serializer.Deserialize(reader) as T);
            }
        }

        public static object ReadXmlToObject(Type type, string xmlfile)
        {
            object loadedObject = null;
            XmlSerializer serializer = new XmlSerializer(type);
            using (XmlReader reader = XmlReader.Create(xmlfile))
            {
                loadedObject = serializer.Deserialize(reader);
            }
            return loadedObject;
        }

        public static object ReadXmlToObject(Type type, Stream stream)
        {
            object readObject = null;
            XmlSerializer serializer = new XmlSerializer(type);
            using (XmlReader reader = XmlReader.Create(stream))
            {
                readObject = serializer.Deserialize(reader);
            }
            return readObject;
        }

        public static bool MergeXml(string source, string target)
        {
            return MergeXml(source, target, null);
        }

        /// <summary>
        /// Returns true whenever both files load; a failing single instruction is only logged in
        /// result as an "Error:" line, and the loop goes on. result receives one line per
        /// instruction plus one per change; a null result gets a private builder, so the log is
        /// then discarded.
        /// </summary>
        public static bool MergeXml(string source, string target, StringBuilder result)
        {
            try
            {
                if (result == null)
                {
                    result = new StringBuilder();
                }
                XmlDocument sDoc = new XmlDocument();
                // With no resolver set, DTDs and external entities referenced by either file are
                // not fetched.
                sDoc.XmlResolver = null;
                sDoc.Load(source);
                XmlDocument tDoc = new XmlDocument();
                tDoc.XmlResolver = null;
                tDoc.Load(target);
                // Instructions come from the raw source text in file order, so later instructions
                // see the target as already changed by earlier ones.
                List<MergeItemInfor> items = GetItems(source);
                bool targetChanged = false;
                foreach (MergeItemInfor infor in items)
                {
                    result.AppendLine(string.Format("Begin to merge node:{0}", infor.Condition));
                    try
                    {
                        bool nodeMerged;
                        bool nodeDeleted;
                        // Add and AddOrUpdate copy from the source; any other action type removes
                        // the node matched by Condition in the target.
                        if ((infor.OpeType == ActionType.AddOrUpdate) || (infor.OpeType == ActionType.Add))
                        {
                            nodeMerged = AddOrUpdateNode(sDoc, tDoc, infor);
                            targetChanged = nodeMerged || targetChanged;
                            if (nodeMerged && (result != null))
                            {
                                result.AppendLine(string.Format("{0} node:{1}", infor.OpeType, infor.Condition));
                            }
                        }
                        else
                        {
                            nodeDeleted = DeleteNode(tDoc, infor);
                            targetChanged = nodeDeleted || targetChanged;
                            if (nodeDeleted && (result != null))
                            {
                                result.AppendLine(string.Format("{0} node:{1}", infor.OpeType, infor.Condition));
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        result.AppendLine(string.Format("Error:Fail to merge node, {0}", exception.Message));
                    }
                }
                // An unchanged target is not rewritten, so its file stays byte for byte as it was.
                if (targetChanged)
                {
                    tDoc.Save(target);
                }
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Removes the first node matched by the XPath; returns false when nothing matches.
        /// </summary>
        private static bool DeleteNode(XmlDocument dest, MergeItemInfor item)
        {
            XmlNode node = FindNode(dest, item.Condition);
            if (node != null)
            {
                node.ParentNode.RemoveChild(node);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true when the target changed. The source node must exist; a missing target node
        /// is created as an empty element of the same name and namespace under the node found by
        /// ParentNode, and either lookup failing throws. For an existing node a non-empty
        /// OpeCondition must match something in the target, otherwise nothing is done. Add leaves
        /// an existing node as it is, while AddOrUpdate and newly created nodes receive the
        /// source's attributes and inner XML.
        /// </summary>
        private static bool AddOrUpdateNode(XmlDocument source, XmlDocument dest, MergeItemInfor item)
        {
            bool sameNode = false;
            XmlNode node = FindNode(source, item.Condition);
            if (node == null)
            {
                throw new Exception(string.Format("Can't find out the source node {0}", item.Condition));
            }
            XmlNode destNode = FindNode(dest, item.Condition);
            bool nodeAppended = false;
            if (destNode == null)
            {
                XmlNode parentNode = FindNode(dest, item.ParentNode);
                if (parentNode == null)
                {
                    throw new Exception(string.Format("Can't find out the parent node {0}", item.ParentNode));
                }
                destNode = parentNode.AppendChild(dest.CreateNode(XmlNodeType.Element, node.Name, node.NamespaceURI));
                sameNode = true;
                nodeAppended = true;
            }
            if (!nodeAppended && !string.IsNullOrWhiteSpace(item.OpeCondition))
            {
                XmlNode conditionNode = FindNode(dest, item.OpeCondition);
                if (conditionNode == null)
                {
                    return sameNode;
                }
            }
            if (nodeAppended || (item.OpeType == ActionType.AddOrUpdate))
            {
                sameNode = MergeNodeAttribute(node, destNode, dest) || sameNode;
                // Inner XML is compared ignoring case under the current culture, so content that
                // differs only in letter case is not copied.
                if (!string.Equals(destNode.InnerXml, node.InnerXml, StringComparison.CurrentCultureIgnoreCase))
                {
                    destNode.InnerXml = node.InnerXml;
                    sameNode = true;
                }
            }
            return sameNode;
        }

        /// <summary>
        /// condition is an XPath expression; the first match or null is returned, and invalid
        /// syntax throws XPathException.
        /// </summary>
        private static XmlNode FindNode(XmlDocument doc, string condition)
        {
            return doc.SelectSingleNode(condition);
        }

        /// <summary>
        /// Reads the source line by line; a line holding "&lt;!--MergeItemInfor" yields one
        /// instruction from its first comment. For example, &lt;!--MergeItemInfor x="1"--&gt;
        /// becomes the text &lt;MergeItemInfor x="1"/&gt;, which is handed to MergeItemInfor.Parse.
        /// An instruction whose comment spans several lines is not found.
        /// </summary>
        private static List<MergeItemInfor> GetItems(string source)
        {
            List<MergeItemInfor> list = new List<MergeItemInfor>();
            using (StreamReader reader = new StreamReader(System.IO.File.OpenRead(source)))
            {
                string input = reader.ReadLine();
                while (input != null)
                {
                    if (input != null)
                    {
                        System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(input.Trim(), @"<!--MergeItemInfor",
                            System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                        if (match.Success)
                        {
                            System.Text.RegularExpressions.Match commentMatch = System.Text.RegularExpressions.Regex.Match(input.Trim(), @"<!--(?<val>.*?)-->",
                                System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                            list.Add(MergeItemInfor.Parse("<" + commentMatch.Groups["val"].Value + "/>"));
                        }
                    }
                    input = reader.ReadLine();
                }
            }
            return list;
        }

        /// <summary>
        /// Replaces all target attributes with copies of the source ones; each copy is created by
        /// tdoc because a node cannot be moved between documents. It always returns true, so any
        /// attribute merge counts as a change.
        /// </summary>
        private static bool MergeNodeAttribute(XmlNode s, XmlNode t, XmlDocument tdoc)
        {
            bool sameNode = true;
            t.Attributes.RemoveAll();
            foreach (XmlAttribute attribute in s.Attributes)
            {
                XmlAttribute newAttr = (XmlAttribute)tdoc.CreateNode(attribute.NodeType, attribute.Name, attribute.NamespaceURI);
                newAttr.Value = attribute.Value;
                t.Attributes.Append(newAttr);
            }
            return sameNode;
        }

        /// <summary>
        /// StringWriter whose Encoding reports UTF-8, which XmlWriter uses when writing the
        /// declaration.
        /// </summary>
        public sealed class Utf8StringWriter : StringWriter
        {
            public Utf8StringWriter(StringBuilder sb) : base(sb)
            {
            }

            public override Encoding Encoding
            {
                get
                {
                    return Encoding.UTF8;
                }
            }
        }
    }
}
