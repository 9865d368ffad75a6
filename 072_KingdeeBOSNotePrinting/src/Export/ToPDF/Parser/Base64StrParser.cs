/*
 * Turns an element into a Base64String: its x:Key attribute becomes Key, its inner text becomes
 * Content, Analysis is run on the filled object, and the result is stored in the page's
 * Base64StringDic under that key.
 */
using Kingdee.BOS.NotePrinting.Export.ToPDF.Interface;
using Kingdee.BOS.NotePrinting.Export.ToPDF.Model;
using Kingdee.BOS.NotePrinting.Export.ToPDF.Utils;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Kingdee.BOS.NotePrinting.Export.ToPDF.Parser
{
    internal class Base64StrParser : IParser
    {
        /// <summary>
        /// 允许属性
        /// </summary>
        private HashSet<string> _arrs = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// 目标类型
        /// </summary>
        private Type _type = typeof(Base64String);

        /// <summary>
        /// 构造函数
        /// </summary>
        public Base64StrParser()
        {
            _arrs.Add("x:Key");
        }

        /// <summary>
        /// 解析器
        /// </summary>
        /// <param name="element">XmlElement</param>
        /// <param name="pageInfo">PageInfo</param>
        public void Parser(XmlElement element, PageInfo pageInfo)
        {
            Base64String base64Str = new Base64String();
            ParserUtils.AttributesHandle(element, _arrs, base64Str, _type);
            // InnerText joins all text beneath the element, so the content comes from the element
            // body, not from an attribute.
            base64Str.Content = element.InnerText;
            base64Str.Analysis();
            // Stored by indexer assignment under the key read from x:Key, after Analysis has run.
            pageInfo.Base64StringDic[base64Str.Key] = base64Str;
        }
    }
}
