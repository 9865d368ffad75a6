using System.Drawing;
using DevExpress.XtraPrinting;

namespace Kingdee.BOS.NotePrinting.XamlExport.BrickExporters
{
    /// <summary>
    /// Base of the exporters of visual bricks: writes the brick as a Border (placed on the canvas,
    /// sized, styled with the brick's registered border style) around the content that the
    /// subclass writes. A brick that cannot have children closes its Border here; one that can
    /// leaves it open for its children (the caller closes it).
    /// </summary>
    internal abstract class VisualBrickXamlExporter : BrickXamlExporterBase
    {
        protected const string staticResourceFormat = "{{StaticResource {0}}}";

        public override bool CanBrickHaveChildren()
        {
            return false;
        }

        public override void WriteBrickToXaml(XamlWriter writer, BrickBase brick, XamlExportContext exportContext, RectangleF clipRect)
        {
            VisualBrick visualBrick = brick as VisualBrick;
            if (visualBrick == null)
                throw new System.ArgumentException("brick");
            RectangleF rect = DocToPixel(visualBrick.Rect);
            writer.WriteStartElement(XamlTag.Border);
            writer.WriteAttribute(XamlAttribute.CanvasLeft, rect.X);
            writer.WriteAttribute(XamlAttribute.CanvasTop, rect.Y);
            writer.WriteAttribute(XamlAttribute.Width, rect.Width);
            writer.WriteAttribute(XamlAttribute.Height, rect.Height);
            string styleName;
            if (exportContext.ResourceMap.BorderStylesDictionary.TryGetValue(visualBrick, out styleName))
                writer.WriteAttribute(XamlAttribute.Style, string.Format(staticResourceFormat, styleName));
            this.WriteBrickToXamlCore(writer, visualBrick, exportContext);
            if (!this.CanBrickHaveChildren())
                writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the content inside the brick's Border.
        /// </summary>
        protected virtual void WriteBrickToXamlCore(XamlWriter writer, VisualBrick brick, XamlExportContext exportContext)
        {
        }

        /// <summary>
        /// Width in pixels of one side's border; 0 when the brick draws no border on that side.
        /// </summary>
        protected static float GetBorderWidth(BorderSide side, VisualBrick brick)
        {
            return (brick.Sides & side) == side ? DocToPixel(brick.BorderWidth) : 0f;
        }

        /// <summary>
        /// The brick's area inside its borders, in pixels, with the origin at the brick. An inset
        /// border lies inside the brick and takes its width from each side that has one; other
        /// border styles leave the area whole.
        /// </summary>
        protected static RectangleF GetBorderBoundsInPixels(BrickBorderStyle borderStyle, VisualBrick brick)
        {
            RectangleF rect = DocToPixel(new RectangleF(PointF.Empty, brick.Size));
            if (borderStyle != BrickBorderStyle.Inset)
                return rect;
            float left = GetBorderWidth(BorderSide.Left, brick);
            float top = GetBorderWidth(BorderSide.Top, brick);
            rect.X += left;
            rect.Y += top;
            rect.Width -= left + GetBorderWidth(BorderSide.Right, brick);
            rect.Height -= top + GetBorderWidth(BorderSide.Bottom, brick);
            return rect;
        }
    }
}
