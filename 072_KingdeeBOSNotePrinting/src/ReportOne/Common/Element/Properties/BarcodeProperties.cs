using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Properties
{
    /// <summary>
    /// 条码格式 (barcodeFormat): the format text handed to the barcode generator; empty keeps the
    /// generator's own format.
    /// </summary>
    class BarcodeFormatProperty : AbstractElementProperty
    {
        private static readonly string Key = "barcodeFormat";
        private static readonly string DefaultValueString = string.Empty;

        public override string PropKey { get { return Key; } }

        public override string XmlKey { get { return Key; } }

        public override object DefaultValue { get { return DefaultValueString; } }

        public override bool BuildProperty(AbstractElement element)
        {
            return element is BarcodeObject;
        }
    }

    /// <summary>
    /// 转义 (barcodeTranslate): whether escape sequences in the barcode text are translated.
    /// </summary>
    class BarcodeTranslateProperty : AbstractElementProperty
    {
        private static readonly string Key = "barcodeTranslate";
        private static readonly bool DefaultValueBool = false;

        public override string PropKey { get { return Key; } }

        public override string XmlKey { get { return Key; } }

        public override object DefaultValue { get { return DefaultValueBool; } }

        protected override object XmlVal2ProVal(string xmlVal)
        {
            bool b = DefaultValueBool;
            bool.TryParse(xmlVal, out b);
            return b;
        }

        public override bool BuildProperty(AbstractElement element)
        {
            return element is BarcodeObject;
        }
    }

    /// <summary>
    /// 放大倍数 (barcodeMagnification): scales the barcode's width, height and font. The designer
    /// offers up to Magnification_ClientMax; the generator accepts up to Magnification_ServerMax.
    /// </summary>
    class BarcodeMagnificationProperty : AbstractElementProperty
    {
        public const int Magnification_ClientMax = 10;
        public const int Magnification_ServerMax = 10;

        private static readonly string Key = "barcodeMagnification";
        private static readonly int DefaultValueInt = 1;

        public override string PropKey { get { return Key; } }

        public override string XmlKey { get { return Key; } }

        public override object DefaultValue { get { return DefaultValueInt; } }

        protected override object XmlVal2ProVal(string xmlVal)
        {
            int n = DefaultValueInt;
            int.TryParse(xmlVal, out n);
            return n;
        }

        public override bool BuildProperty(AbstractElement element)
        {
            return element is BarcodeObject;
        }
    }
}
