/*
 * Turns a XAML-style canvas layout into a note-printer document and returns it serialized as JSON.
 * GetReportForMobileConvertXML reads the page size from the root element, then walks every
 * TextBlock. Text starting with a barcode, box, circle, diagonal or oval keyword becomes that
 * shape. Every other text block, empty ones included, goes to DealText, which adds border lines
 * and a text element placed using the document's Style resources. Image elements are then matched
 * against string resources by key to carry image data. Positions and sizes come from each parent
 * element's Canvas.Left, Canvas.Top, Width and Height, converted with the px-to-mm string
 * extension.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile.NotePrinter;
using Kingdee.BOS.Mobile.NotePrinter.Barcode;
using System;
using System.Linq;
using System.Web;
using System.Xml;

namespace Kingdee.BOS.Mobile.Web.NotePrinter
{
    public class NotePrinterHelper
    {
        public static JSONObject GetReportForMobileConvertXML(string xaml)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the markup are not
            // fetched while loading.
            doc.XmlResolver = null;
            // The first character of the input is dropped before parsing, so the markup must start
            // one character in; an empty string makes Substring throw.
            doc.LoadXml(xaml.Substring(1));

            #region 重构
            Kingdee.BOS.Mobile.NotePrinter.NotePrinter notePaintReport = new Kingdee.BOS.Mobile.NotePrinter.NotePrinter();
            // A missing Width or Height attribute reads as "" and so becomes 0.
            notePaintReport.Width = doc.DocumentElement.GetAttribute("Width").ToDoubleByDefaultForpx2mm();
            notePaintReport.Height = doc.DocumentElement.GetAttribute("Height").ToDoubleByDefaultForpx2mm();
            // GetElementsByTagName searches the whole tree, so nested TextBlocks and every Style
            // element anywhere are collected, in document order.
            XmlNodeList textBlocks = doc.GetElementsByTagName("TextBlock");
            XmlNodeList textBlocksStyles = doc.GetElementsByTagName("Style");
            foreach (XmlNode textBlock in textBlocks)
            {
                XmlElement element = textBlock as XmlElement;
                XmlElement parentNode = element.ParentNode as XmlElement;
                string text = element.GetAttribute("Text");
                // An empty Text still produces a text element through DealText, with its borders
                // and padding, but with no message and no font or alignment styling.
                if (text == "")
                {
                    DealText(notePaintReport, textBlocksStyles, textBlock, element, parentNode,false);
                    continue;
                }
                else if (text.StartsWith("Barcode"))
                {
                    NotePaintBarcodeBase notePaintEAN_13;
                    // For "BarcodeEAN_13:5901234123457", endpoint is 13, the prefix
                    // "BarcodeEAN_13" loses its first 7 characters to give "EAN_13", and msg is
                    // "5901234123457". Text without ':' gives -1 and Substring throws.
                    int endpoint = text.IndexOf(':');
                    string barcodeparam = text.Substring(0, endpoint);
                    barcodeparam = barcodeparam.Substring(7);
                    string msg = text.Substring(endpoint + 1);
                    // An unsupported type name makes the factory throw, which aborts the whole
                    // conversion.
                    notePaintEAN_13 = NotePaintCreateBarcodeFactory.GetBarcode(barcodeparam);
                    notePaintEAN_13.Msg = msg;
                    notePaintEAN_13.X = parentNode.GetAttribute("Canvas.Left").ToDoubleByDefaultForpx2mm();
                    notePaintEAN_13.Y = parentNode.GetAttribute("Canvas.Top").ToDoubleByDefaultForpx2mm();
                    //在条码来说 高度表示条码的总宽度
                    notePaintEAN_13.Height = parentNode.GetAttribute("Height").ToDoubleByDefaultForpx2mm();
                    // Only X, Y and Height are set here; Width is left to the barcode element's
                    // own default.
                    notePaintEAN_13.IsShowMsg = true;
                    notePaintReport.NotePrintElements.Add(notePaintEAN_13);
                }
                else if (text.StartsWith("box"))
                {
                    NotePaintBoxElement notePaintBoxElement = new NotePaintBoxElement();
                    notePaintBoxElement.X = parentNode.GetAttribute("Canvas.Left").ToDoubleByDefaultForpx2mm();
                    notePaintBoxElement.Y = parentNode.GetAttribute("Canvas.Top").ToDoubleByDefaultForpx2mm();
                    notePaintBoxElement.Height = parentNode.GetAttribute("Height").ToDoubleByDefaultForpx2mm();
                    notePaintBoxElement.Width = parentNode.GetAttribute("Width").ToDoubleByDefaultForpx2mm();
                    notePaintReport.NotePrintElements.Add(notePaintBoxElement);
                }
                else if (text.StartsWith("circle"))
                {
                    // A circle takes only its position from the parent; no size is read.
                    NotePaintCircleElement notePaintBoxElement = new NotePaintCircleElement();
                    notePaintBoxElement.X = parentNode.GetAttribute("Canvas.Left").ToDoubleByDefaultForpx2mm();
                    notePaintBoxElement.Y = parentNode.GetAttribute("Canvas.Top").ToDoubleByDefaultForpx2mm();
                    notePaintReport.NotePrintElements.Add(notePaintBoxElement);
                }
                else if (text.StartsWith("diagonal"))
                {
                    NotePaintDiagonalElement notePaintBoxElement = new NotePaintDiagonalElement();
                    notePaintBoxElement.X = parentNode.GetAttribute("Canvas.Left").ToDoubleByDefaultForpx2mm();
                    notePaintBoxElement.Y = parentNode.GetAttribute("Canvas.Top").ToDoubleByDefaultForpx2mm();
                    notePaintBoxElement.Height = parentNode.GetAttribute("Height").ToDoubleByDefaultForpx2mm();
                    notePaintBoxElement.Width = parentNode.GetAttribute("Width").ToDoubleByDefaultForpx2mm();
                    notePaintReport.NotePrintElements.Add(notePaintBoxElement);
                }
                else if (text.StartsWith("oval"))
                {
                    NotePaintOvalElement notePaintBoxElement = new NotePaintOvalElement();
                    notePaintBoxElement.X = parentNode.GetAttribute("Canvas.Left").ToDoubleByDefaultForpx2mm();
                    notePaintBoxElement.Y = parentNode.GetAttribute("Canvas.Top").ToDoubleByDefaultForpx2mm();
                    notePaintBoxElement.Height = parentNode.GetAttribute("Height").ToDoubleByDefaultForpx2mm();
                    notePaintBoxElement.Width = parentNode.GetAttribute("Width").ToDoubleByDefaultForpx2mm();
                    notePaintReport.NotePrintElements.Add(notePaintBoxElement);
                }
                else
                {
                    // Plain text goes through DealText with haveText left at true, so its Text
                    // becomes the message and its style's font and alignment apply.
                    DealText(notePaintReport, textBlocksStyles, textBlock, element, parentNode);
                }
            }
            XmlNodeList listControls = doc.GetElementsByTagName("Image");
            XmlNodeList listKeys = doc.GetElementsByTagName("system:String");
            foreach (XmlNode listControl in listControls)
            {
                // For each Image the first string resource whose key occurs anywhere in Source
                // wins, e.g. Source "{StaticResource logo}" matches key "logo"; a key that is a
                // substring of another, such as "logo" in "logo2", matches too.
                foreach (XmlNode listKey in listKeys)
                {
                    string sKey = listKey.Attributes["x:Key"].Value;
                    string sValue = listKey.InnerText;
                    if (listControl.Attributes["Source"].Value.Contains(sKey))
                    {
                        XmlElement element = listControl as XmlElement;
                        XmlElement parentNode = element.ParentNode as XmlElement;
                        NotePaintImageElement image = new NotePaintImageElement();
                        image.X = parentNode.GetAttribute("Canvas.Left").ToDoubleByDefaultForpx2mm();
                        image.Y = parentNode.GetAttribute("Canvas.Top").ToDoubleByDefaultForpx2mm();
                        image.Height = parentNode.GetAttribute("Height").ToDoubleByDefaultForpx2mm();
                        image.Width = parentNode.GetAttribute("Width").ToDoubleByDefaultForpx2mm();
                        // Whitespace-only resource text leaves Data unset, but the image element
                        // is still added with its position and size.
                        if (!string.IsNullOrWhiteSpace(sValue))
                        {
                            image.Data = sValue;
                        }
                        notePaintReport.NotePrintElements.Add(image);
                        // Stopping at the first match keeps each Image node to at most one
                        // element; an Image with no matching key produces none.
                        break;
                    }
                }
            }

            return notePaintReport.ToJSONObject();
            #endregion
        }
        /// <summary>
        /// 处理文本的渲染
        /// </summary>
        /// <param name="notePrinter">渲染实例</param>
        /// <param name="textBlocksStyles">文本样式XML集合</param>
        /// <param name="item">当前选中的文本节点</param>
        /// <param name="node">当前选中的文本</param>
        /// <param name="parentNode">当前选中的文本边距实体</param>
        private static void DealText(Kingdee.BOS.Mobile.NotePrinter.NotePrinter notePrinter, XmlNodeList textBlocksStyles, XmlNode item,XmlElement node,XmlElement parentNode,bool haveText = true)
        {
            // Builds one text element plus up to four zero-thickness box elements as border lines,
            // all appended to the printer's element list.
            NotePaintTextElement textElement = new NotePaintTextElement();
            if (haveText)
            {
                textElement.Msg = node.GetAttribute("Text");
            }

            // Both the text block and its parent must carry a Style attribute, even when haveText
            // is false.
            string style = item.Attributes["Style"].Value;
            string parentStyle = parentNode.Attributes["Style"].Value;
            double left = parentNode.GetAttribute("Canvas.Left").ToDoubleByDefaultForpx2mm();
            double top = parentNode.GetAttribute("Canvas.Top").ToDoubleByDefaultForpx2mm();
            double width = parentNode.GetAttribute("Width").ToDoubleByDefaultForpx2mm();
            double height = parentNode.GetAttribute("Height").ToDoubleByDefaultForpx2mm();
            // Borders and padding follow left, top, right, bottom order: border1 left, border3
            // top, border2 right, border4 bottom; pl, pt, pr, pb likewise. They stay 0 unless a
            // matching style sets them.
            double border1 = 0, border2 = 0, border3 = 0, border4 = 0;
            double pl = 0, pt = 0, pr = 0, pb = 0;

            // Within each style the text-block part is handled before the parent part, so values
            // read by the text part (border3, pt) hold only what earlier styles in the list set.
            foreach (XmlNode styles in textBlocksStyles)
            {
                string xKey = styles.Attributes["x:Key"].Value;
                if (haveText)
                {
                    // Matching is by substring of the Style attribute, so key "Text" also matches
                    // "{StaticResource TextBold}", and several styles can apply, later ones
                    // overwriting earlier ones.
                    if (style.Contains(xKey))
                    {
                        foreach (XmlNode elementStyle in styles.ChildNodes)
                        {
                            if (elementStyle.Attributes["Property"].Value == "FontSize")
                            {
                                // FontHeight is read here in the same pass as alignment; a
                                // VerticalAlignment setter listed before FontSize in the style
                                // uses the font height as it was before this setter.
                                textElement.FontHeight = elementStyle.Attributes["Value"].Value.ToDoubleBypttomm();
                            }

                            if (elementStyle.Attributes["Property"].Value == "TextAlignment")
                            {
                                switch (elementStyle.Attributes["Value"].Value)
                                {
                                    case "Center":
                                        // "Left" and other values fall to default and leave
                                        // HorizontalAlignment unchanged.
                                        textElement.HorizontalAlignment = HorizontalAlignmentType.center.ToString();break;
                                    case "Right":
                                        textElement.HorizontalAlignment = HorizontalAlignmentType.right.ToString();break;
                                    default: break;
                                }
                            }
                            if (elementStyle.Attributes["Property"].Value == "VerticalAlignment")
                            {
                                // Y is assigned only here; a text block without a
                                // VerticalAlignment setter, or with haveText false, keeps the
                                // element's default Y.
                                switch (elementStyle.Attributes["Value"].Value)
                                {
                                    case "Center":
                                        // With top 100, height 50 and FontHeight 20, Y is 100 +
                                        // (50 - 20) / 2 = 115.
                                        textElement.Y = top + (height - textElement.FontHeight) / 2;
                                        break;
                                    case "Bottom":
                                        textElement.Y = top + height - textElement.FontHeight;
                                        break;
                                    case "Top":
                                        textElement.Y = top + border3 + pt;
                                        break;
                                    default:
                                        textElement.Y = top + (height - textElement.FontHeight) / 2;
                                        break;
                                }
                            }
                        }
                    }
                }

                if (parentStyle.Contains(xKey))
                {
                    foreach (XmlNode elementStyle in styles.ChildNodes)
                    {
                        if (elementStyle.Attributes["Property"].Value == "BorderThickness")
                        {
                            // The value must have at least four comma-separated whole numbers;
                            // fewer parts make values[i] throw, and a decimal such as "0.5" makes
                            // int.Parse throw.
                            string[] values = elementStyle.Attributes["Value"].Value.Split(',');
                            for (int i = 0; i < 4; i++)
                            {
                                int border = int.Parse(values[i]);
                                if (border > 0)
                                {
                                    // Because i runs 0 to 3, border1 is set before the right line
                                    // (case 2) and border3 before the bottom line (case 3), whose
                                    // positions subtract them.
                                    switch (i)
                                    {
                                        case 0:
                                            NotePaintBoxElement boxElement1 = new NotePaintBoxElement();
                                            boxElement1.X = left;
                                            boxElement1.Y = top;
                                            boxElement1.Height = height;
                                            boxElement1.Width = 0;
                                            // The whole-pixel thickness is converted like a
                                            // position, so a border of 1 becomes 254/96 ≈ 2.6458
                                            // and is kept for shrinking the text area.
                                            border1 = boxElement1.Stroke = border.ToString().ToDoubleByDefaultForpx2mm();
                                            notePrinter.NotePrintElements.Add(boxElement1);
                                            break;
                                        case 2:
                                            NotePaintBoxElement boxElement2 = new NotePaintBoxElement();
                                            boxElement2.X = left + width-border1;
                                            boxElement2.Y = top;
                                            boxElement2.Height = height;
                                            boxElement2.Width = 0;
                                            border2 = boxElement2.Stroke = border.ToString().ToDoubleByDefaultForpx2mm();
                                            notePrinter.NotePrintElements.Add(boxElement2);
                                            break;
                                        case 1:
                                            NotePaintBoxElement boxElement3 = new NotePaintBoxElement();
                                            boxElement3.X = left;
                                            boxElement3.Y = top;
                                            boxElement3.Height = 0;
                                            boxElement3.Width = width;
                                            border3 = boxElement3.Stroke = border.ToString().ToDoubleByDefaultForpx2mm();
                                            notePrinter.NotePrintElements.Add(boxElement3);
                                            break;
                                        case 3:
                                            NotePaintBoxElement boxElement4 = new NotePaintBoxElement();
                                            boxElement4.X = left;
                                            boxElement4.Y = top + height-  border3;
                                            boxElement4.Height = 0;
                                            boxElement4.Width = width;
                                            border4 = boxElement4.Stroke = border.ToString().ToDoubleByDefaultForpx2mm();
                                            notePrinter.NotePrintElements.Add(boxElement4);
                                            break;
                                        default: break;
                                    }
                                }
                            }
                        }

                        if (elementStyle.Attributes["Property"].Value == "Padding")
                        {
                            string[] values = elementStyle.Attributes["Value"].Value.Split(',');
                            for (int i = 0; i < 4; i++)
                            {
                                // Padding is parsed with the same rules as BorderThickness; zero
                                // or negative entries leave that side at 0.
                                int padding = int.Parse(values[i]);
                                if (padding > 0)
                                {
                                    switch (i)
                                    {
                                        case 0:
                                            pl = padding.ToString().ToDoubleByDefaultForpx2mm();
                                            break;
                                        case 1:
                                            pt = padding.ToString().ToDoubleByDefaultForpx2mm();
                                            break;
                                        case 2:
                                            pr = padding.ToString().ToDoubleByDefaultForpx2mm();
                                            break;
                                        case 3:
                                            pb = padding.ToString().ToDoubleByDefaultForpx2mm();
                                            break;
                                        default: break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // The text box is the parent rectangle shrunk by borders and padding: left 0, width
            // 200, borders 2.65 each and pl = pr = 5 give X 7.65 and Width 200 − 2.65 − 2.65 − 5 −
            // 5 = 184.7.
            textElement.X = left + border1 + pl;
            textElement.Width = width - border1 - border2 - pl - pr;
            textElement.Height = height - border3 - border4 - pt - pb;
            // The text element is added after its border lines, so the borders come earlier in the
            // element list.
            notePrinter.NotePrintElements.Add(textElement);
        }
    }
}
