/*
 * Keeps one shared set of element properties and runs each pass (load from XML, save to XML, hand
 * over at run time) over all of them. BuildProperty decides per property whether the element takes
 * part. Every pass returns quietly when its required arguments are null.
 */
using System.Collections.Concurrent;
using System.Xml;
using Kingdee.BOS.NotePrinting.Framework.Metadata.Property.DataGrid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Properties.WaterMark;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;
using Kingdee.BOS.NotePrinting.Resources;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Properties
{
    /// <summary>
    /// The extension properties of template elements (AbstractElementProperty): loaded from and
    /// saved to an element's XML node, and handed to the element's print widget (and the static
    /// resources) at run time. Each property takes part only for the elements its BuildProperty
    /// accepts.
    /// </summary>
    internal static class ElementBuilder
    {
        /// <summary>
        /// Built once on first use of the class. ConcurrentBag does not keep insertion order, so
        /// the passes give no fixed order among properties.
        /// </summary>
        private static readonly ConcurrentBag<AbstractElementProperty> Properties = CreateProperties();

        private static ConcurrentBag<AbstractElementProperty> CreateProperties()
        {
            var properties = new ConcurrentBag<AbstractElementProperty>
            {
                new NotExportProperty(),
                ShrinkVersionProperty.Instance(),
                new IsShowFirstZeroProperty(),
                new BottomMarginProperty(),
                new BarcodeFormatProperty(),
                new BarcodeTranslateProperty(),
                new BarcodeMagnificationProperty()
            };
            // Water mark and data grid properties are registered into the same bag by their own
            // builders before the bag is stored.
            WaterMarkElementBuilder.RegistProperty(properties);
            DataGridElementBuilder.RegistProperty(properties);
            return properties;
        }

        public static void LoadElement(AbstractElement element, XmlElement node)
        {
            // A null element or node makes the load do nothing instead of throwing.
            if (element == null || node == null) return;
            foreach (AbstractElementProperty property in Properties)
            {
                // Only properties that accept this element read from its node, and the others are
                // skipped.
                if (property.BuildProperty(element)) property.LoadElementFromXml(element, node);
            }
        }

        public static void SaveElement(AbstractElement element, XmlElement node)
        {
            if (element == null || node == null) return;
            foreach (AbstractElementProperty property in Properties)
            {
                if (property.BuildProperty(element)) property.SaveElement2Xml(element, node);
            }
        }

        public static void SetRuntimeProperty(AbstractElement element, AbstractPrintWidget widget, StaticResource staticResource)
        {
            // Only element and widget are checked here, so staticResource may be null and is
            // passed through as is.
            if (element == null || widget == null) return;
            foreach (AbstractElementProperty property in Properties)
            {
                if (property.BuildProperty(element)) property.TransferProperty(element, widget, staticResource);
            }
        }
    }
}
