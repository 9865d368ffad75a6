/*
 * Turns a list of XAML page strings into PageInfo models. Each string is loaded as XML, its root
 * element's attributes go through RootParser, and then every descendant is visited depth-first;
 * elements whose names match a registered parser are handed to it, filling the page's position,
 * styles, strings, borders and lines. After parsing, BorderToLines runs with the stored PDFParam
 * and the page is appended, so output order follows input order.
 */
using Kingdee.BOS.NotePrinting.Export.ToPDF.Interface;
using Kingdee.BOS.NotePrinting.Export.ToPDF.Model;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Kingdee.BOS.NotePrinting.Export.ToPDF.Parser
{
    /// <summary>
    /// Parser管理器
    /// </summary>
    internal class ParserManager
    {
        /// <summary>
        /// PDF参数信息
        /// </summary>
        private PDFParam _pdfParam;

        /// <summary>
        ///  Parser字典
        /// </summary>
        private readonly Dictionary<string, IParser> _parserDic = new Dictionary<string, IParser>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// 构造函数
        /// </summary>
        public ParserManager()
        {
            // Keys are matched against XmlNode.Name ignoring case, so a prefixed name such as
            // system:String must match including its prefix.
            _parserDic.Add("canvas", new CanvasParser());
            _parserDic.Add("style", new StyleParser());
            _parserDic.Add("system:String", new Base64StrParser());
            _parserDic.Add("Border", new BorderParser());
            _parserDic.Add("Line", new KDLineParser());
        }

        /// <summary>
        /// 设置PDF参数信息
        /// </summary>
        /// <param name="pdfParam">PDFParam</param>
        internal void SetPDFParam(PDFParam pdfParam)
        {
            // Kept only for BorderToLines; if this is never called, null is passed there.
            _pdfParam = pdfParam;
        }

        /// <summary>
        /// Xaml转过渡模型
        /// </summary>
        /// <param name="xamls">Xaml集合</param>
        /// <param name="pageInfoList">过度模型集合</param>
        internal void XamlToModel(List<string> xamls, List<PageInfo> pageInfoList)
        {
            PageInfo pageInfo = null;
            foreach (string xaml in xamls)
            {
                // A fresh PageInfo per string, so nothing carries over between pages.
                pageInfo = new PageInfo();

                using (XmlReader reader = XmlReader.Create(new System.IO.StringReader(xaml)))
                {
                    XmlDocument doc = new XmlDocument();
                    // Malformed XAML throws here; pages already converted stay in the list and the
                    // remaining strings are not processed.
                    doc.Load(reader);
                    XmlElement root = doc.DocumentElement;
                    RootParser parser = new RootParser();
                    // The root goes through RootParser only; RecursiveXmlNode starts with its
                    // children, so the root is never dispatched through the dictionary.
                    parser.Parser(root, pageInfo);
                    RecursiveXmlNode(root, pageInfo);
                }

                // 边线转线
                pageInfo.BorderToLines(_pdfParam);
                pageInfoList.Add(pageInfo);
            }
        }

        #region Helper

        /// <summary>
        /// 递归查找Xml节点
        /// </summary>
        /// <param name="node">Xml节点</param>
        /// <param name="pageInfo">PageInfo</param>
        private void RecursiveXmlNode(XmlNode node, PageInfo pageInfo)
        {
            if (node.HasChildNodes)
            {
                foreach (XmlNode childNode in node.ChildNodes)
                {
                    // Text and comment nodes carry names such as #text that are not registered, so
                    // only elements reach the cast below.
                    if (_parserDic.ContainsKey(childNode.Name))
                    {
                        IParser parser = _parserDic[childNode.Name];
                        parser.Parser((XmlElement)childNode, pageInfo);
                    }
                    // Recursion continues into handled elements too, so a parser's own children,
                    // such as a Border's TextBlock, are also checked against the dictionary;
                    // unregistered names are only walked.
                    RecursiveXmlNode(childNode, pageInfo);
                }
            }
        }

        #endregion
    }
}
