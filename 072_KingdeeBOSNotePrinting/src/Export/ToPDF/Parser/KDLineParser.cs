/*
 * Converts a Line element into a KDLine: stroke, endpoints, thickness, dash pattern and name are
 * copied by reflection into properties of the same names, Analysis is run on the filled object,
 * and the line is handed to the page through AddKDLine.
 */
using Kingdee.BOS.NotePrinting.Export.ToPDF.Interface;
using Kingdee.BOS.NotePrinting.Export.ToPDF.Model;
using Kingdee.BOS.NotePrinting.Export.ToPDF.Utils;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Kingdee.BOS.NotePrinting.Export.ToPDF.Parser
{
    internal class KDLineParser : IParser
    {

        /// <summary>
        /// 允许属性
        /// </summary>
        private readonly HashSet<string> _arrs = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// 目标类型
        /// </summary>
        private readonly Type _type = typeof(KDLine);

        /// <summary>
        /// 构造函数
        /// </summary>
        public KDLineParser()
        {
            _arrs.Add("Stroke");
            _arrs.Add("X1");
            _arrs.Add("Y1");
            _arrs.Add("X2");
            _arrs.Add("Y2");
            _arrs.Add("StrokeThickness");
            _arrs.Add("StrokeDashArray");
            _arrs.Add("Name");
        }

        /// <summary>
        /// 解析器
        /// </summary>
        /// <param name="element">XmlElement</param>
        /// <param name="pageInfo">PageInfo</param>
        public void Parser(XmlElement element, PageInfo pageInfo)
        {
            KDLine kdLine = new KDLine();
            ParserUtils.AttributesHandle(element, _arrs, kdLine, _type);
            // Analysis runs only after all attributes are copied, so it sees the complete line; an
            // attribute absent from the element leaves its property at the default.
            kdLine.Analysis();
            // Handed over through the page's own method rather than a direct list add.
            pageInfo.AddKDLine(kdLine);
        }
    }
}
