/*
 * Copies the root element's Background, Width and Height attributes onto the PageInfo;
 * ParserManager runs it once per page before walking the children.
 */
using Kingdee.BOS.NotePrinting.Export.ToPDF.Interface;
using Kingdee.BOS.NotePrinting.Export.ToPDF.Model;
using Kingdee.BOS.NotePrinting.Export.ToPDF.Utils;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Kingdee.BOS.NotePrinting.Export.ToPDF.Parser
{
    internal class RootParser : IParser
    {
        /// <summary>
        /// 允许属性
        /// </summary>
        private HashSet<string> _arrs = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// 目标类型
        /// </summary>
        private Type _type = typeof(PageInfo);

        /// <summary>
        /// 构造函数
        /// </summary>
        public RootParser()
        {
            _arrs.Add("Background");
            _arrs.Add("Width");
            _arrs.Add("Height");
        }

        /// <summary>
        /// 解析器
        /// </summary>
        /// <param name="element">XmlElement</param>
        /// <param name="pageInfo">PageInfo</param>
        public void Parser(XmlElement element, PageInfo pageInfo)
        {
            // Width and Height set here are what ToFile later converts from DIPs to points for the
            // page size; absent attributes leave the PageInfo defaults.
            ParserUtils.AttributesHandle(element, _arrs, pageInfo, _type);
        }
    }
}
