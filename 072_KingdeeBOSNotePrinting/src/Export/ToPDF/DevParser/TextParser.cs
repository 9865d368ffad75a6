/*
 * Turns a text brick into a Border carrying a TextBlock. After BorderHandler creates the Border,
 * the brick's font, color, decorations, wrapping and alignment are copied into a TextBlock style,
 * each both as a string and through a Set call. The style is registered under a key built from
 * those strings, and the TextBlock refers to that key. KDTextBrick adds distributed alignment,
 * line height, character pitch and cut-off settings.
 */
using DevExpress.XtraPrinting;
using PageInfo = Kingdee.BOS.NotePrinting.Export.ToPDF.Model.PageInfo;
using Kingdee.BOS.JSON;
using Kingdee.BOS.NotePrinting.DevExtend;
using Kingdee.BOS.NotePrinting.Export.ToPDF.Model;
using Kingdee.BOS.NotePrinting.Export.ToPDF.Utils;
using Kingdee.BOS.NotePrinting.Model;
using Kingdee.BOS.NotePrinting.Native;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GraphicsDpi = Kingdee.BOS.NotePrinting.Export.ToPDF.Utils.GraphicsDpi;

namespace Kingdee.BOS.NotePrinting.Export.ToPDF.DevParser
{
    internal class TextParser : BaseParser
    {
        public override void Parse(PageInfo pageInfo, BrickBase brick, RectangleF clipRect)
        {
            var border = BorderHandler(pageInfo, brick as VisualBrick);
            var textBrick = brick as TextBrick;
            //prepare
            string fontFamily = textBrick.Style.Font.FontFamily.GetName(1033);
            Style style = new Style();
            style.FontFamily = string.Format("{0}, SimSun, Arial, MS Serif", fontFamily);

            style.SetFontFamily(fontFamily);

            // For units other than Point or Document, the font size is ignored and the default of
            // 9 is kept, e.g. for a font in Pixel units.
            double fontSize = 9;//默认9
            switch (textBrick.Style.Font.Unit)
            {
                case GraphicsUnit.Point:
                    fontSize = GraphicsDpi.PointToDIP(textBrick.Style.Font.Size);
                    break;
                case GraphicsUnit.Document:
                    fontSize = GraphicsDpi.DocToDIP((double)textBrick.Style.Font.Size);
                    break;
            }
            style.FontSize = fontSize.ToString();
            style.SetXFontSize((float)fontSize);

            style.FontWeight = textBrick.Style.Font.Bold ? "Bold" : string.Empty;
            style.SetBold(textBrick.Style.Font.Bold);

            style.FontStyle = textBrick.Style.Font.Italic ? "Italic" : string.Empty;
            style.SetItalic(textBrick.Style.Font.Italic);

            style.Foreground = string.Format("#{0:X8}", textBrick.Style.ForeColor);
            style.SetFontColor(textBrick.Style.ForeColor.A, textBrick.Style.ForeColor.R, textBrick.Style.ForeColor.G, textBrick.Style.ForeColor.B);

            // Strikethrough is added before Underline, so both give "Strikethrough,Underline" and
            // neither gives an empty string.
            List<string> textDecorations = new List<string>();
            if (textBrick.Style.Font.Strikeout)
            {
                textDecorations.Add("Strikethrough");
                style.AddTextDecorations(TextDecorationLocation.Strikethrough);
            }
            if (textBrick.Style.Font.Underline)
            {
                textDecorations.Add("Underline");
                style.AddTextDecorations(TextDecorationLocation.Underline);
            }
            style.TextDecorations = string.Join(",", textDecorations);

            // Wrapping is on unless the NoWrap flag is set in the brick's StringFormat.
            if ((textBrick.Style.StringFormat.FormatFlags & StringFormatFlags.NoWrap) == StringFormatFlags.NoWrap)
            {
                style.TextWrapping = "NoWrap";
                style.SetWrap(false);
            }
            else
            {
                style.TextWrapping = "Wrap";
                style.SetWrap(true);
            }

            style.VerticalAlignment = GetVerticalAlignment(textBrick.Style.TextAlignment);
            style.SetVerticalAlignment(GetKDVerticalAlignment(textBrick.Style.TextAlignment));

            // Distributed alignment comes only from KDTextBrick; for a plain TextBrick a Justify
            // value stays Justify.
            bool isDistributed = false;
            if (brick is KDTextBrick)
            {
                var kdTextBrick = brick as KDTextBrick;
                isDistributed = kdTextBrick.IsDistributed;
            }
            style.TextAlignment = GetTextHorizontalAligment(textBrick.Style.TextAlignment, isDistributed);
            style.SetTextAlignment(GetKDTextAligment(textBrick.Style.TextAlignment, isDistributed));

            style.TargetType = "TextBlock";
            // The key uses the bare family name plus eight string properties, so bricks with
            // matching values share a key.
            style.Key = string.Format("{0}_{1}_{2}_{3}_{4}_{5}_{6}_{7}_{8}", fontFamily, style.FontSize, style.FontWeight,
                style.FontStyle, style.Foreground, style.TextDecorations, style.TextWrapping, style.VerticalAlignment, style.TextAlignment);
            pageInfo.AddStyle(style);

                TextBlock textBlock = new TextBlock()
                {
                    Text = textBrick.Text,
                    TargetStyle = style.Key,
                };
                // The spacing and cut-off settings exist only on KDTextBrick; a plain TextBrick
                // leaves the TextBlock defaults in place.
                if (brick is KDTextBrick)
                {
                    var kdTextBrick = brick as KDTextBrick;
                    textBlock.LineHeightMultiple = kdTextBrick.LineHeightMultiple;
                    textBlock.CharPitchMultiple = kdTextBrick.CharPitchMultiple;
                    textBlock.IsTextCutOff = kdTextBrick.IsTextCutOff;
                }
                // BorderHandler already added this Border to pageInfo.BorderList; the TextBlock is
                // attached to that same object.
                border.TextBlock = textBlock;
        }
    }
}
