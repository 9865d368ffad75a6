/*
 * Copies Canvas.Left and Canvas.Top from a canvas element onto the page as Left and Top; any other
 * attribute is ignored.
 */
using Kingdee.BOS.NotePrinting.Export.ToPDF.Interface;
using Kingdee.BOS.NotePrinting.Export.ToPDF.Model;
using Kingdee.BOS.NotePrinting.Export.ToPDF.Utils;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Kingdee.BOS.NotePrinting.Export.ToPDF.Parser
{
    internal class CanvasParser : IParser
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
        public CanvasParser()
        {
            _arrs.Add("Canvas.Left");
            _arrs.Add("Canvas.Top");
        }

        /// <summary>
        /// 解析器
        /// </summary>
        /// <param name="element">XmlElement</param>
        /// <param name="pageInfo">PageInfo</param>
        public void Parser(XmlElement element, PageInfo pageInfo)
        {
            // ParserManager calls this for each element named canvas at any depth, so when several
            // exist the last one in document order leaves its values on the page.
            ParserUtils.AttributesHandle(element, _arrs, pageInfo, _type);
        }
    }
}
