using System.Collections.Generic;

namespace Kingdee.BOS.NotePrinting.XamlExport
{
    /// <summary>
    /// The resources of one export, each kept once: registering a resource equal to one already
    /// kept returns the kept one's name; a new one gets the next name of its kind (e.g. "bs1",
    /// "bs2" for border styles).
    /// </summary>
    internal class ResourceCache
    {
        public List<XamlBorderStyle> BorderStyles { get; } = new List<XamlBorderStyle>();

        public List<XamlLineStyle> LineStyles { get; } = new List<XamlLineStyle>();

        public List<XamlTextBlockStyle> TextBlockStyles { get; } = new List<XamlTextBlockStyle>();

        public List<ImageResource> ImageResources { get; } = new List<ImageResource>();

        public List<ImageResource> WatermarkImageResources { get; } = new List<ImageResource>();

        public List<ImageResource> LastActualPrintImageResources { get; } = new List<ImageResource>();

        public string RegisterBorderStyle(XamlBorderStyle style)
        {
            return Register(this.BorderStyles, style, "bs");
        }

        public string RegisterLineStyle(XamlLineStyle style)
        {
            return Register(this.LineStyles, style, "ls");
        }

        public string RegisterTextBlockStyle(XamlTextBlockStyle style)
        {
            return Register(this.TextBlockStyles, style, "ts");
        }

        public string RegisterImageResource(ImageResource image)
        {
            return Register(this.ImageResources, image, "img");
        }

        public string RegisterWatermarkImageResource(ImageResource image)
        {
            return Register(this.WatermarkImageResources, image, "wm");
        }

        public string RegisterLastActualPrintImageResource(ImageResource image)
        {
            return Register(this.LastActualPrintImageResources, image, "lap");
        }

        private static string Register<T>(List<T> list, T resource, string prefix) where T : XamlResourceBase
        {
            int index = list.IndexOf(resource);
            if (index >= 0) return list[index].Name;
            list.Add(resource);
            resource.SetName(prefix + list.Count);
            return resource.Name;
        }
    }
}
