/*
 * Writes an image brick as a XAML Image element. Its Source is a binding to a static resource, run
 * through the embedded image converter.
 */
using DevExpress.XtraPrinting;
using System;

namespace Kingdee.BOS.NotePrinting.XamlExport.BrickExporters
{
    internal class BrickImageXamlExporter : VisualBrickXamlExporter
    {

        /// <summary>
        /// Doubled braces stay as literal braces after string.Format, so key img1 yields {Binding
        /// Source={StaticResource img1}, Converter={StaticResource embeddedImageConverter}}.
        /// </summary>
        public const string BindingFormatString = "{{Binding Source={{StaticResource {0}}}, Converter={{StaticResource {1}}}}}";
        public const string ImageConverterName = "embeddedImageConverter";

        protected override void WriteBrickToXamlCore(XamlWriter writer, VisualBrick brick, XamlExportContext exportContext)
        {
            VisualBrick imageBrick = brick;
            if (imageBrick == null)
            {
                throw new ArgumentException("brick");
            }
            writer.WriteStartElement(XamlTag.Image);
            writer.WriteAttribute(XamlAttribute.Source,
                string.Format(BindingFormatString, exportContext.ResourceMap.ImageResourcesDictionary[imageBrick], ImageConverterName));
            writer.WriteEndElement();
        }
    }
}
