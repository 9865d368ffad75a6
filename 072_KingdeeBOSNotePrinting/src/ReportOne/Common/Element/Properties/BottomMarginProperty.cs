using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Properties
{
    /// <summary>
    /// 控件下方首行留白 (bottomMargin): blank space kept below the text of a text object or grid
    /// cell. The designer offers up to Design_Max; at print time a value above Runtime_Max counts
    /// as none.
    /// </summary>
    class BottomMarginProperty : AbstractElementProperty
    {
        public const int Design_Max = 100;
        public const int Runtime_Max = 1000;

        private static readonly string Key = "bottomMargin";
        private static readonly int DefaultValueInt = 0;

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
            return element is TextObject || element is AbstractCell;
        }

        protected override void SetPropInWidget(AbstractPrintWidget widget, AbstractElement element, object propVal)
        {
            widget.BottomMarginHeight = propVal is int ? (int)propVal : DefaultValueInt;
        }
    }
}
