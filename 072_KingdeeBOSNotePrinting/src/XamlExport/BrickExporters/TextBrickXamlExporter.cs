/*
 * Writes DevExpress text bricks as XAML. Text carrying a colour marker becomes a coloured Border,
 * and any other text becomes a TextBlock with a shared style. Right-aligned styles also get an
 * explicit width. Subclasses change only how the text is obtained, through GetText.
 */
using System.Windows;
using DevExpress.XtraPrinting;

namespace Kingdee.BOS.NotePrinting.XamlExport.BrickExporters
{
    internal class TextBrickXamlExporter : VisualBrickXamlExporter
    {
        /// <summary>
        /// Hook for subclasses. The base ignores the page number and count and returns the brick's
        /// stored text.
        /// </summary>
        protected virtual string GetText(TextBrick brick, int pageNumber, int pageCount)
        {
            return brick.Text;
        }

        #region Overrides
        protected override void WriteBrickToXamlCore(XamlWriter writer, VisualBrick brick, XamlExportContext exportContext)
        {
            TextBrick textBrick = brick as TextBrick;
            if(textBrick == null)
                throw new System.ArgumentException("brick");

            string result = GetText(textBrick, exportContext.PageNumber, exportContext.PageCount);
            // A marker prefix means the text is a colour, not content. Replace strips every
            // occurrence of the marker, and the remaining text, for example "Red", becomes the
            // Border's Background. No TextBlock is written.
            if (result.StartsWith("kingdee#color_"))
            {
                result = result.Replace("kingdee#color_", string.Empty);   //颜色值
                writer.WriteStartElement(XamlTag.Border); //XamlTag
                writer.WriteAttribute(XamlAttribute.Background, result);  //XamlAttribute  背景颜色
                writer.WriteEndElement();
                return;
            }

            writer.WriteStartElement(XamlTag.TextBlock);

            // Pixel bounds inside the brick's border, used only for the right-aligned width below.
            System.Drawing.RectangleF clientRect = GetBorderBoundsInPixels(textBrick.BorderStyle, textBrick);
            string textBlockStyleName = exportContext.ResourceMap.TextBlockStylesDictionary[textBrick];

            writer.WriteAttribute(XamlAttribute.Text, GetText(textBrick, exportContext.PageNumber, exportContext.PageCount));
            // Scans the cached styles for the one named for this brick, and acts only when its
            // alignment is one of the three right alignments.
            foreach(XamlTextBlockStyle textBlockStyle in exportContext.ResourceCache.TextBlockStyles)
            {
                if(textBlockStyle.Name == textBlockStyleName && (textBlockStyle.TextAlignment.ToString() == "MiddleRight" ||
                    textBlockStyle.TextAlignment.ToString() == "TopRight" ||
                    textBlockStyle.TextAlignment.ToString() == "BottomRight"))
                {
                    // Reserves both border widths plus 4 pixels. For example, a width of 100 with
                    // a border of 1 gives 100 - 2 - 4 = 94. A result of zero or less writes no
                    // width.
                    var width = clientRect.Width - textBrick.Style.BorderWidth * 2 - 4;
                    if (width > 0)
                    {
                        writer.WriteAttribute(XamlAttribute.Width, width);
                    }
                }
            }
            writer.WriteAttribute(XamlAttribute.Style, string.Format(staticResourceFormat, textBlockStyleName));
            writer.WriteEndElement();
        }
        #endregion
    }
    /// <summary>
    /// Text exporter for page-info bricks that accepts only PageInfoTextBrick instances.
    /// </summary>
    internal class PageInfoTextBrickXamlExporter : TextBrickXamlExporter
    {
        protected override string GetText(TextBrick brick, int pageNumber, int pageCount)
        {
            // The page number and count passed in are not applied here. The brick's stored text is
            // returned as is, after the type check.
            PageInfoTextBrick pageInfoBrick = brick as PageInfoTextBrick;
            if(pageInfoBrick == null)
                throw new System.ArgumentException("brick");
            return pageInfoBrick.Text;
        }
    }
}
