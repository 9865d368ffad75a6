/*
 * Builds a Style from a style element: x:Key and TargetType come from attributes, each Setter
 * child contributes one property through its Property and Value attributes, Analysis is run on the
 * filled style, and the style is stored in the page's StyleDic under its key.
 */
using Kingdee.BOS.NotePrinting.Export.ToPDF.Interface;
using Kingdee.BOS.NotePrinting.Export.ToPDF.Model;
using Kingdee.BOS.NotePrinting.Export.ToPDF.Utils;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Kingdee.BOS.NotePrinting.Export.ToPDF.Parser
{
    internal class StyleParser : IParser
    {
        /// <summary>
        /// 允许属性
        /// </summary>
        private HashSet<string> _arrs = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// 允许节点
        /// </summary>
        private HashSet<string> _nodes = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// 特性Key
        /// </summary>
        private Dictionary<string, string> _kvDic = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// 目标类型
        /// </summary>
        private Type _type = typeof(Style);

        /// <summary>
        /// 构造函数
        /// </summary>
        public StyleParser()
        {
            _arrs.Add("x:Key");
            _arrs.Add("TargetType");
            _nodes.Add("Setter");
            // One pair: the Property attribute names the Style property, the Value attribute
            // supplies its text.
            _kvDic.Add("Property", "Value");
        }

        /// <summary>
        /// 解析器
        /// </summary>
        /// <param name="element">XmlElement</param>
        /// <param name="pageInfo">PageInfo</param>
        public void Parser(XmlElement element, PageInfo pageInfo)
        {
            Style style = new Style();
            ParserUtils.AttributesHandle(element, _arrs, style, _type);
            // Setters are applied in document order, so a property set twice keeps the last value.
            ParserUtils.ChildNodesHandle(element, _nodes, _kvDic, style, _type);
            style.Analysis();
            // Stored only after Analysis, so any later lookup gets the analysed style.
            pageInfo.StyleDic[style.Key] = style;
        }
    }
}
