/*
 * Defines the eight properties of a watermark: text, angle, color, font, image, draw option, and
 * horizontal and vertical alignment. Each is a single shared object that reads one field of a
 * WaterMarkObject's Option and writes it back. The static builder keeps these instances in a list
 * and copies them into a caller's ConcurrentBag. Two intermediate bases fix the default and the
 * XML parsing: string properties default to empty and pass the XML text through, and int
 * properties default to 0 and parse integers. Both bases skip registering a default value into the
 * static resource. Enum options are read out as their int value and written back by
 * case-insensitive enum parsing.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Properties.WaterMark;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Properties.WaterMark {

    /// <summary>
    /// 处理水印xml相关的东西
    /// </summary>
    static class WaterMarkElementBuilder {
        /// <summary>
        /// The list is filled when the class is first used, and each Instance() call here creates
        /// its property's shared object if needed.
        /// </summary>
        private static List<AbstractWaterMarkProperty> Properties = new List<AbstractWaterMarkProperty>() {TextProperty.Instance(),
        AngleProperty.Instance(),
        ColorProperty.Instance(),
        FontProperty.Instance(),
        ImageProperty.Instance(),
        DrawOptionProperty.Instance(),
        HoriAligProperty.Instance(),
        VertAligProperty.Instance()};

        public static void RegistProperty(ConcurrentBag<AbstractElementProperty> properties) {
            // Each call adds all eight instances again. ConcurrentBag keeps duplicates, so calling
            // it twice on one bag leaves every property in the bag twice.
            Properties.ForEach(properties.Add);
        }
    }

    /// <summary>
    /// Common base that applies each watermark property only to WaterMarkObject elements.
    /// </summary>
    abstract class AbstractWaterMarkProperty : AbstractElementProperty {
        protected AbstractWaterMarkProperty() { }
        /// <summary>
        /// 看下是否属于这个大类
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public override bool BuildProperty(AbstractElement element) {
            // Element types other than WaterMarkObject get none of the watermark properties.
            return element is Print.Designer.Element.WaterMarkObject;

        }
        protected override bool ContainsProp(AbstractElement element) {
            //返回总是返回true 因为元素强转了 元素包含哪些属性其实没有关系的。
            return true;
        }
    }
    /// <summary>
    /// Base for watermark properties whose value is text. The XML text is used as is, and the empty
    /// string counts as unset.
    /// </summary>
    abstract class WaterMarkStringProp : AbstractWaterMarkProperty {
        private static readonly string DefaultValString = string.Empty;
        protected WaterMarkStringProp() { }
        public override object DefaultValue {
            get { return DefaultValString; }
        }
        protected override object XmlVal2ProVal(string xmlVal) {
            return xmlVal;
        }
        protected override void SetPropIntoRes(AbstractElement element, Resources.StaticResource res, object propVal) {
            string val = DefaultValString;
            if (propVal is string)
                val = (string)propVal;
            // The string comparison is by value. An empty string, or any non-string value turned
            // into the empty default, is not registered.
            if (val == DefaultValString) return;
            res.RegisProperty(element.GetId(), PropKey, propVal);
        }
    }
    /// <summary>
    /// Base for watermark properties whose value is an integer, with 0 as the unset value.
    /// </summary>
    abstract class WaterMarkIntProperty : AbstractWaterMarkProperty {
        private static readonly int DefaultValueInt = 0;
        protected WaterMarkIntProperty() { }
        public override object DefaultValue {
            get { return DefaultValueInt; }
        }
        protected override object XmlVal2ProVal(string xmlVal) {
            int tmp = DefaultValueInt;
            // Text that does not parse becomes 0 through int.TryParse, the same as the default.
            int.TryParse(xmlVal, out tmp);
            return tmp;
        }
        protected override void SetPropIntoRes(AbstractElement element, Resources.StaticResource res, object propVal) {
            int val = DefaultValueInt;
            if (propVal is int)
                val = (int)propVal;
            // For example, an angle of 45 is registered, while 0 or a non-int value is skipped.
            if (val == DefaultValueInt) return;
            res.RegisProperty(element.GetId(), PropKey, propVal);
        }
    }

    /// <summary>
    /// Stores the watermark's rotation angle as a plain integer.
    /// </summary>
    class AngleProperty : WaterMarkIntProperty {

        private static readonly string Key = "WmAngle";


        private static AngleProperty property;
        private AngleProperty() { }
        public static AngleProperty Instance() {
            if (property == null) property = new AngleProperty();
            return property;
        }
        public override string PropKey {
            get { return Key; }
        }

        public override string XmlKey {
            get { return Key; }
        }
        protected override object GetElementProp(AbstractElement element) {
            Print.Designer.Element.WaterMarkObject o = element as
                Print.Designer.Element.WaterMarkObject;
            // A missing element or missing Option reads as the default 0 rather than throwing.
            if (o == null || o.Option == null) return DefaultValue;
            return o.Option.Angle;
        }
        protected override void SetElementPorp(AbstractElement element, object propVal) {
            Print.Designer.Element.WaterMarkObject o = element as
                Print.Designer.Element.WaterMarkObject;
            if (o == null) return;
            // The new value is applied through OptionAct instead of by assigning to Option
            // directly. Values that Object2Int cannot convert become 0.
            o.OptionAct(x => x.Angle = Kingdee.BOS.Util.ObjectUtils.Object2Int(propVal, 0));
        }

    }

    /// <summary>
    /// Stores the watermark colour as an eight-digit hex ARGB string.
    /// </summary>
    class ColorProperty : WaterMarkStringProp {
        private static readonly string Key = "WmColor";


        private static ColorProperty property;
        private ColorProperty() { }
        public static ColorProperty Instance() {
            if (property == null) property = new ColorProperty();
            return property;
        }
        public override string PropKey {
            get { return Key; }
        }

        public override string XmlKey {
            get { return Key; }
        }
        protected override object GetElementProp(AbstractElement element) {
            Print.Designer.Element.WaterMarkObject o = element as
                Print.Designer.Element.WaterMarkObject;
            if (o == null || o.Option == null) return DefaultValue;
            // ToArgb packs alpha, red, green and blue into one int, and x8 prints it as lower-case
            // hex. Opaque red, ARGB -65536, becomes "ffff0000".
            return string.Format("{0:x8}", o.Option.Color.ToArgb());
        }
        protected override void SetElementPorp(AbstractElement element, object propVal) {
            Print.Designer.Element.WaterMarkObject o = element as
                Print.Designer.Element.WaterMarkObject;
            if (o == null) return;
            o.OptionAct(x => {
                // Base-16 Convert.ToInt32 reads eight hex digits back as a two's-complement int,
                // so "ffff0000" returns to -65536.
                int v = Convert.ToInt32(Kingdee.BOS.Util.ObjectUtils.Object2String(propVal), 16);
                // FromArgb(int) takes alpha from the high byte, so the alpha saved by the getter
                // is restored.
                System.Drawing.Color c = System.Drawing.Color.FromArgb(v);
                x.Color = c;
            });
        }

    }


    /// <summary>
    /// Stores the rectangle draw option as the int value of the RectangleDrawOption enum.
    /// </summary>
    class DrawOptionProperty : WaterMarkIntProperty {
        private static readonly string Key = "WmDrawOption";


        private static DrawOptionProperty property;
        private DrawOptionProperty() { }
        public static DrawOptionProperty Instance() {
            if (property == null) property = new DrawOptionProperty();
            return property;
        }
        public override string PropKey {
            get { return Key; }
        }

        public override string XmlKey {
            get { return Key; }
        }
        protected override object GetElementProp(AbstractElement element) {
            Print.Designer.Element.WaterMarkObject o = element as
                Print.Designer.Element.WaterMarkObject;
            if (o == null || o.Option == null) return DefaultValue;
            // The enum is written out as its number, not its name.
            return (int)o.Option.RectangleDrawOption;
        }
        protected override void SetElementPorp(AbstractElement element, object propVal) {
            Print.Designer.Element.WaterMarkObject o = element as
                Print.Designer.Element.WaterMarkObject;
            if (o == null) return;
            o.OptionAct(x => {
                string s = Kingdee.BOS.Util.ObjectUtils.Object2String(propVal);
                Util.RectangleDrawOption v;
                // Enum.TryParse accepts a member name in any case or a numeric string. The number
                // written by the getter, such as "1", parses back to the same member. Text that
                // matches neither leaves the current option unchanged.
                if (Enum.TryParse(s, true, out v)) {
                    x.RectangleDrawOption = v;
                }
            });
        }

    }

    /// <summary>
    /// Stores the watermark font as the string form produced by FontUtil.
    /// </summary>
    class FontProperty : WaterMarkStringProp {
        private static readonly string Key = "WmFont";


        private static FontProperty property;
        private FontProperty() { }
        public static FontProperty Instance() {
            if (property == null) property = new FontProperty();
            return property;
        }
        public override string PropKey {
            get { return Key; }
        }

        public override string XmlKey {
            get { return Key; }
        }
        protected override object GetElementProp(AbstractElement element) {
            Print.Designer.Element.WaterMarkObject o = element as
            Print.Designer.Element.WaterMarkObject;
            if (o == null || o.Option == null) return DefaultValue;
            // The font is written through FontUtil.ConvertTo, and the setter reads it back with
            // ConvertFrom.
            return Kingdee.BOS.Core.Metadata.Util.FontUtil.ConvertTo(o.Option.Font);
        }
        protected override void SetElementPorp(AbstractElement element, object propVal) {
            Print.Designer.Element.WaterMarkObject o = element as
                Print.Designer.Element.WaterMarkObject;
            if (o == null) return;
            o.OptionAct(x => {
                string s = Kingdee.BOS.Util.ObjectUtils.Object2String(propVal);
                var font = Kingdee.BOS.Core.Metadata.Util.FontUtil.ConvertFrom(s, null);
                // When the text cannot be turned into a font, the existing font is kept.
                if (font == null)
                    return;
                x.Font = font;
            });
        }

    }

    /// <summary>
    /// Stores the horizontal alignment as the int value of the Windows Forms HorizontalAlignment
    /// enum.
    /// </summary>
    class HoriAligProperty : WaterMarkIntProperty {
        private static readonly string Key = "WmHoriAlig";


        private static HoriAligProperty property;
        private HoriAligProperty() { }
        public static HoriAligProperty Instance() {
            if (property == null) property = new HoriAligProperty();
            return property;
        }
        public override string PropKey {
            get { return Key; }
        }

        public override string XmlKey {
            get { return Key; }
        }
        protected override object GetElementProp(AbstractElement element) {
            Print.Designer.Element.WaterMarkObject o = element as
                Print.Designer.Element.WaterMarkObject;
            if (o == null || o.Option == null) return DefaultValue;
            return (int)o.Option.HorizontalAlignment;
        }
        protected override void SetElementPorp(AbstractElement element, object propVal) {
            Print.Designer.Element.WaterMarkObject o = element as
                Print.Designer.Element.WaterMarkObject;
            if (o == null) return;
            o.OptionAct(x => {
                string s = Kingdee.BOS.Util.ObjectUtils.Object2String(propVal);
                System.Windows.Forms.HorizontalAlignment v;
                // Case-insensitive names and numeric strings both parse. Text that fails leaves
                // the alignment as it was.
                if (Enum.TryParse(s, true, out v)) {
                    x.HorizontalAlignment = v;
                }
            });
        }

    }

    /// <summary>
    /// Stores the watermark image as Base64 text of PNG bytes and caches both the text and the
    /// decoded image on the element's DesignOption.
    /// </summary>
    class ImageProperty : WaterMarkStringProp {
        private static readonly string Key = "WmImage";

        private static ImageProperty property;
        private ImageProperty() { }
        public static ImageProperty Instance() {
            if (property == null) property = new ImageProperty();
            return property;
        }
        public override string PropKey {
            get { return Key; }
        }

        public override string XmlKey {
            get { return Key; }
        }
        protected override object GetElementProp(AbstractElement element) {
            Print.Designer.Element.WaterMarkObject item = element as
                Print.Designer.Element.WaterMarkObject;
            if (item == null || item.Option == null) return DefaultValue;
            // Without a source image the value is the empty default, which is never registered.
            if (item.Option.SrcImage == null) return this.DefaultValue;
            // A cached Base64 string is returned as is, so the image is encoded at most once per
            // element.
            if (item.DesignOption.OptionImageBase64 != null)
                return item.DesignOption.OptionImageBase64;
            string imgstr = null;
            try {
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream()) {
                    // The image is re-encoded as PNG whatever its original format, so the stored
                    // text always holds PNG bytes.
                    item.Option.SrcImage.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                    byte[] bytes = new byte[ms.Length];
                    // The stream is rewound to the start so the read copies every byte that Save
                    // wrote.
                    ms.Position = 0;
                    ms.Read(bytes, 0, (int)ms.Length);
                    ms.Close();
                    imgstr = Convert.ToBase64String(bytes);
                }
            }
            catch (Exception) {
            }
            // If encoding threw, the empty string is cached below. Later calls then return empty
            // without trying again.
            if (imgstr == null)
                imgstr = string.Empty;
            item.DesignOption.OptionImageBase64 = imgstr;
            return imgstr;
        }
        protected override void SetElementPorp(AbstractElement element, object propVal) {
            Print.Designer.Element.WaterMarkObject item = element as
                Print.Designer.Element.WaterMarkObject;
            // Unlike the other watermark setters, this one writes to Option directly and needs it
            // to be non-null.
            if (item == null || item.Option == null) return;
            //加载图片比较耗时，处理一次即够
            if (item.DesignOption.OptionImage != null) return;//不再处理，用老的
            // Blank input, or Base64 that decodes to no bytes, leaves the current image in place.
            if (Kingdee.BOS.Util.ObjectUtils.IsNullOrEmptyOrWhiteSpace(propVal)) return;
            string base64 = Kingdee.BOS.Util.ObjectUtils.Object2String(propVal);
            byte[] bytes = Kingdee.BOS.Util.Extentions.Base64ToBytes(base64);
            if (bytes == null || bytes.Length == 0) return;
            // The MemoryStream is left open, which GDI+ requires for as long as an image made by
            // Image.FromStream is in use.
            System.Drawing.Bitmap img = System.Drawing.Image.FromStream(
                new System.IO.MemoryStream(bytes)) as System.Drawing.Bitmap;
            item.Option.SrcImage = img;
            // SrcImage and OptionImage point to the same bitmap, and OptionImage being set is what
            // stops later loads.
            item.DesignOption.OptionImage = img;
        }
    }

    /// <summary>
    /// Stores the watermark text as a plain string.
    /// </summary>
    class TextProperty : WaterMarkStringProp {
        private static readonly string Key = "WmText";


        private static TextProperty property;
        private TextProperty() { }
        public static TextProperty Instance() {
            if (property == null) property = new TextProperty();
            return property;
        }
        public override string PropKey {
            get { return Key; }
        }

        public override string XmlKey {
            get { return Key; }
        }
        protected override object GetElementProp(AbstractElement element) {
            Print.Designer.Element.WaterMarkObject o = element as
                Print.Designer.Element.WaterMarkObject;
            if (o == null || o.Option == null) return DefaultValue;
            return o.Option.Text;
        }
        protected override void SetElementPorp(AbstractElement element, object propVal) {
            Print.Designer.Element.WaterMarkObject o = element as
                Print.Designer.Element.WaterMarkObject;
            if (o == null) return;
            // The value is passed through Object2String before being stored as the watermark text.
            o.OptionAct(x => x.Text = Kingdee.BOS.Util.ObjectUtils.Object2String(propVal));
        }

    }


    /// <summary>
    /// Stores the vertical alignment as the int value of the VisualStyles VerticalAlignment enum,
    /// so names must match that enum's members.
    /// </summary>
    class VertAligProperty : WaterMarkIntProperty {
        private static readonly string Key = "WmVertAlig";


        private static VertAligProperty property;
        private VertAligProperty() { }
        public static VertAligProperty Instance() {
            if (property == null) property = new VertAligProperty();
            return property;
        }
        public override string PropKey {
            get { return Key; }
        }

        public override string XmlKey {
            get { return Key; }
        }
        protected override object GetElementProp(AbstractElement element) {
            Print.Designer.Element.WaterMarkObject o = element as
                Print.Designer.Element.WaterMarkObject;
            if (o == null || o.Option == null) return DefaultValue;
            return (int)o.Option.VerticalAlignment;
        }
        protected override void SetElementPorp(AbstractElement element, object propVal) {
            Print.Designer.Element.WaterMarkObject o = element as
                Print.Designer.Element.WaterMarkObject;
            if (o == null) return;
            o.OptionAct(x => {
                string s = Kingdee.BOS.Util.ObjectUtils.Object2String(propVal);
                System.Windows.Forms.VisualStyles.VerticalAlignment v;
                // Names are matched case-insensitively and numeric strings are also accepted. An
                // unmatched value leaves the alignment unchanged.
                if (Enum.TryParse(s, true, out v)) {
                    x.VerticalAlignment = v;
                }
            });
        }
    }
}
