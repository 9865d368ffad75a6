/*
 * Builds one Border per element and appends it to the page's BorderList. The element's allowed
 * attributes (style, size, canvas position, brush, name) are copied by reflection, then child
 * Image and TextBlock elements become the border's ImageBlock and TextBlock, each with its own
 * attribute list. Every Style or Source reference is reduced by StyleHandle to a bare resource
 * key; the border's key is what the PDF writer later passes to GetStyle.
 */
using Kingdee.BOS.NotePrinting.Export.ToPDF.Interface;
using Kingdee.BOS.NotePrinting.Export.ToPDF.Model;
using Kingdee.BOS.NotePrinting.Export.ToPDF.Utils;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Kingdee.BOS.NotePrinting.Export.ToPDF.Parser
{
    internal class BorderParser : IParser
    {
        /// <summary>
        /// Border允许属性
        /// </summary>
        private readonly HashSet<string> _arrs = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Border允许特性节点
        /// </summary>
        private readonly HashSet<string> _nodes = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// ImageBlock允许属性
        /// </summary>
        private readonly HashSet<string> _imgArrs = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// TextBlock允许属性
        /// </summary>
        private readonly HashSet<string> _textArrs = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// 目标类型
        /// </summary>
        private readonly Type _type = typeof(Border);

        /// <summary>
        /// 图片类型
        /// </summary>
        private readonly Type _imgType = typeof(ImageBlock);

        /// <summary>
        /// 文本类型
        /// </summary>
        private readonly Type _textType = typeof(TextBlock);

        /// <summary>
        /// 构造函数
        /// </summary>
        public BorderParser()
        {
            _arrs.Add("Style");
            _arrs.Add("Width");
            _arrs.Add("Height");
            _arrs.Add("Canvas.Left");
            _arrs.Add("Canvas.Top");
            _arrs.Add("BorderBrush");
            _arrs.Add("Name");

            _nodes.Add("Image");
            _nodes.Add("TextBlock");

            _imgArrs.Add("Source");

            // On a TextBlock the Style attribute is stored as StrStyle by AttributesHandle, then
            // reduced to TargetStyle below.
            _textArrs.Add("Text");
            _textArrs.Add("Style");
        }

        /// <summary>
        /// 解析器
        /// </summary>
        /// <param name="element">XmlElement</param>
        /// <param name="pageInfo">PageInfo</param>
        public void Parser(XmlElement element, PageInfo pageInfo)
        {
            Border border = new Border();
            ParserUtils.AttributesHandle(element, _arrs, border, _type);
            if (element.HasChildNodes)
            {
                // Only one block of each kind is kept: a second Image or TextBlock child replaces
                // the first, and other child elements are ignored.
                foreach (XmlElement item in element.ChildNodes)
                {
                    if (item.Name.Equals("Image", StringComparison.OrdinalIgnoreCase))
                    {
                        ImageBlock imageBlock = new ImageBlock();
                        ParserUtils.AttributesHandle(item, _imgArrs, imageBlock, _imgType);
                        // Example: Source="{Binding Source={StaticResource img1},
                        // Converter={StaticResource embeddedImageConverter}}" reduces to "img1".
                        imageBlock.TargetStyle = ParserUtils.StyleHandle(imageBlock.Source);
                        border.ImageBlock = imageBlock;
                    }
                    else if (item.Name.Equals("TextBlock", StringComparison.OrdinalIgnoreCase))
                    {
                        TextBlock txtBlock = new TextBlock();
                        ParserUtils.AttributesHandle(item, _textArrs, txtBlock, _textType);
                        txtBlock.TargetStyle = ParserUtils.StyleHandle(txtBlock.StrStyle);
                        border.TextBlock = txtBlock;
                    }
                }
            }
            // Resolved after the children are read; a border with no Style attribute has a null
            // StrStyle, which StyleHandle turns into an empty key.
            border.TargetStyle = ParserUtils.StyleHandle(border.StrStyle);
            // Borders are listed in document order, which is the order ToFile draws them in.
            pageInfo.BorderList.Add(border);
        }
    }
}
