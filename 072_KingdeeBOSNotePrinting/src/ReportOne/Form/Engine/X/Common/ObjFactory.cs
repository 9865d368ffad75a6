/*
 * Maps type names to class names read from an XML configuration and creates instances on request.
 * Loading from a file path or a stream parses every Node element's type and class attributes into
 * a table, replacing any earlier table. newObject looks a name up, resolves the class name to a
 * Type once, keeps that Type in place of the string and instantiates it through Activator. isType
 * reports whether a name is known and returns false before any configuration has been parsed.
 */
using System.Collections;
using System.IO;
using System.Xml;
using System;

namespace Kingdee.BOS.NotePrinting.ReportOne.Form.Engine.X.Common
{
    /**
     * 类工厂
     */
    public class ObjFactory
    {
        /// <summary>
        /// These constants are the element and attribute names read from the configuration.
        /// </summary>
        private const string T_Node = "Node";
        private const string A_type = "type";
        private const string A_class = "class";

        /// <summary>
        /// Null until parseTypes runs. Values start as class-name strings and are replaced by Type
        /// objects as newObject resolves them.
        /// </summary>
        private IDictionary type2class;

        public ObjFactory()
        {
        }

        /// <summary>
        /// Setting XmlResolver to null keeps the loader from fetching external DTDs or entities.
        /// Exceptions are caught and dropped, so a failed load leaves the previous table in place,
        /// or a partly filled new table when parseTypes itself failed.
        /// </summary>
        public void loadTypesConfig(String filePath)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(filePath);
                XmlElement root = doc.DocumentElement;
                parseTypes(root);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Behaves like the path overload, except that a null stream throws before the try block.
        /// </summary>
        public void loadTypesConfig(Stream stream)
        {
            if (stream == null) throw new Exception("Types stream is null");
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(stream);
                XmlElement root = doc.DocumentElement;
                parseTypes(root);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reads every Node element anywhere below the root, not only direct children.
        /// Hashtable.Add throws on a repeated type, and a missing attribute fails on .Value; either
        /// one ends the parse, keeping the entries added so far.
        /// </summary>
        public void parseTypes(XmlElement xmlNodes)
        {
            type2class = new Hashtable();
            XmlNodeList nodes = xmlNodes.GetElementsByTagName(T_Node);
            for (int i = 0, size = nodes.Count; i < size; i++)
            {
                XmlElement element = (XmlElement)nodes[i];
                String t = element.Attributes[A_type].Value;
                String c = element.Attributes[A_class].Value;
                type2class.Add(t, c);
            }
        }

        /// <summary>
        /// Contains checks keys, so the result is true for a known name whether or not its class
        /// has been resolved yet.
        /// </summary>
        public Boolean isType(String type)
        {
            if (type2class == null)
                return false;
            return type2class.Contains(type);
        }

        /**
         * 根据type生成对应Class的新实例，首次使用时将类名解析为Type并缓存。
         * @throws Exception 如果配置未加载，或type未定义，或该Class实例化发生异常。
         */
        public object newObject(String type)
        {
            if (type2class == null)
                throw new Exception("Types config not loaded!");
            Object clazz = type2class[type];
            if (clazz == null)
                throw new Exception("Undefined type:" + type);
            // Type.GetType is called with throwOnError false and ignoreCase true. A name without
            // assembly qualification is searched only in the executing assembly and the core
            // library.
            try
            {
                Type realClazz;
                if (clazz is String)
                {
                    realClazz = Type.GetType((String)clazz, false, true);
                    type2class.Remove(type);
                    type2class.Add(type, realClazz);
                }
                else
                {
                    realClazz = (Type)clazz;
                }
                // The resolved type needs a public parameterless constructor.
                return Activator.CreateInstance(realClazz);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

    }
}
