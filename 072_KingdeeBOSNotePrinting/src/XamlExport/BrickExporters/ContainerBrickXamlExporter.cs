/*
 * Starts a XAML Canvas for a container brick, placed at the brick's location plus its inner offset
 * in pixels, and writes its rectangular clip. Only the clip elements are closed here. The Canvas
 * stays open so that child bricks, which this exporter allows, can be written inside it.
 */
using DevExpress.XtraPrinting;
using Kingdee.BOS.NotePrinting.Util;
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.XamlExport.BrickExporters
{
    internal class ContainerBrickXamlExporter : BrickXamlExporterBase
    {
        public override bool CanBrickHaveChildren()
        {
            return true;
        }

        public override void WriteBrickToXaml(XamlWriter writer, BrickBase brick, XamlExportContext exportContext, RectangleF clipRect)
        {
            writer.WriteStartElement(XamlTag.Canvas);
            PointF innerOffset = brick.BrickInnerOffset();
            // Both the position and the clip are converted from document units to pixels through
            // DocToPixel.
            float x = DocToPixel((brick.Location.X + innerOffset.X));
            float y = DocToPixel((brick.Location.Y + innerOffset.Y));
            writer.WriteAttribute(XamlAttribute.CanvasLeft, x);
            writer.WriteAttribute(XamlAttribute.CanvasTop, y);
            BrickContainer container = brick as BrickContainer;
            // For a BrickContainer, the clip is built from the contained brick's location, shifted
            // up by BrickOffsetY, with the container's size. A child at Y 40 with BrickOffsetY 10
            // clips from Y 30. Other bricks use the clipRect that was passed in.
            RectangleF rectangleF = (container != null) ? DocToPixel(
                new RectangleF(
                    container.Brick.Location.X,
                    (container.Brick.Location.Y - container.BrickOffsetY),
                    container.Rect.Width,
                    container.Rect.Height
                )) : DocToPixel(clipRect);
            writer.WriteStartElement(XamlTag.CanvasClip);
            writer.WriteStartElement(XamlTag.RectangleGeometry);
            // The Rect is written as four numbers in the order x, y, width, height.
            writer.WriteAttribute(XamlAttribute.Rect, new float[] { rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height });
            writer.WriteEndElement();
            // This closes CanvasClip, leaving the Canvas itself open.
            writer.WriteEndElement();
        }
    }
}
