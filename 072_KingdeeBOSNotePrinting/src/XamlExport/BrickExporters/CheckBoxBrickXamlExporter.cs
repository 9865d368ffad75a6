/*
 * Overrides the core XAML write for check box bricks. The box size is CheckSize converted with
 * DocToPixel and clipped to the brick's own pixel size. The outline and the state mark are written
 * as Line elements inside a centred Canvas, with coordinates given as fractions of that size.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraPrinting;

namespace Kingdee.BOS.NotePrinting.XamlExport.BrickExporters
{
    /// <summary>
    /// Writes a check box brick inside its Border as a small Canvas centred in the brick (the
    /// brick's CheckSize): the box as four lines, a tick for a checked box and a middle bar for an
    /// indeterminate one.
    /// </summary>
    internal class CheckBoxBrickXamlExporter : VisualBrickXamlExporter
    {
        protected override void WriteBrickToXamlCore(XamlWriter writer, VisualBrick brick, XamlExportContext exportContext)
        {
            CheckBoxBrick checkBrick = brick as CheckBoxBrick;
            // Any other brick type is rejected with an ArgumentException.
            if (checkBrick == null)
                throw new System.ArgumentException("brick");
            SizeF brickSize = DocToPixel(checkBrick.Rect.Size);
            SizeF box = DocToPixel(checkBrick.CheckSize);
            // Clips the box to the brick. For example, a 13x13 check in a 10x20 brick gives a
            // 10x13 canvas.
            float w = System.Math.Min(box.Width, brickSize.Width);
            float h = System.Math.Min(box.Height, brickSize.Height);
            writer.WriteStartElement(XamlTag.Canvas);
            writer.WriteAttribute(XamlAttribute.Width, w);
            writer.WriteAttribute(XamlAttribute.Height, h);
            writer.WriteAttribute("HorizontalAlignment", "Center");
            writer.WriteAttribute("VerticalAlignment", "Center");
            // Four lines trace the top, right, bottom and left edges clockwise from the top-left
            // corner.
            WriteLine(writer, 0, 0, w, 0);
            WriteLine(writer, w, 0, w, h);
            WriteLine(writer, w, h, 0, h);
            WriteLine(writer, 0, h, 0, 0);
            if (checkBrick.CheckState == CheckState.Checked)
            {
                // For a 20x20 box the tick runs from (4,10) down to (8.4,15), then up to (16,5).
                WriteLine(writer, w * 0.2f, h * 0.5f, w * 0.42f, h * 0.75f);
                WriteLine(writer, w * 0.42f, h * 0.75f, w * 0.8f, h * 0.25f);
            }
            else if (checkBrick.CheckState == CheckState.Indeterminate)
            {
                // An indeterminate box gets a horizontal bar across the middle half, and an
                // unchecked box gets only the outline.
                WriteLine(writer, w * 0.25f, h * 0.5f, w * 0.75f, h * 0.5f);
            }
            writer.WriteEndElement();
        }

        private static void WriteLine(XamlWriter writer, float x1, float y1, float x2, float y2)
        {
            writer.WriteStartElement(XamlTag.Line);
            writer.WriteAttribute(XamlAttribute.X1, x1);
            writer.WriteAttribute(XamlAttribute.Y1, y1);
            writer.WriteAttribute(XamlAttribute.X2, x2);
            writer.WriteAttribute(XamlAttribute.Y2, y2);
            writer.WriteAttribute("Stroke", "Black");
            // Every line is black and one unit thick, whatever the brick's style.
            writer.WriteAttribute("StrokeThickness", 1f);
            writer.WriteEndElement();
        }
    }
}
