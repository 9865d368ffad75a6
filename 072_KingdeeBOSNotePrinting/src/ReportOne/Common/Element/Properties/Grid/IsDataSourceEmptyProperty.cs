/*
 * Defines a single shared property that applies only to DataGrid elements, is stored under the
 * same key in XML and in the property map, and defaults to false. When it writes into a static
 * resource, it registers the value only if the value converts to true. A false or unconvertible
 * value therefore leaves no entry, and readers of the resource see the default.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid;


namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Properties.Grid {
    /// <summary>
    /// 属性说明，在没有数据的情况下是否显示表格项
    /// </summary>
    class IsDataSourceEmptyProperty : AbstractElementProperty {
        private static readonly string Key = "IsDataSourceEmpty";

        private static readonly IsDataSourceEmptyProperty property = new IsDataSourceEmptyProperty();

        /// <summary>
        /// The constructor is private, so Instance() is the only way to get this property, and
        /// every caller shares the one object.
        /// </summary>
        private IsDataSourceEmptyProperty() { }
        public static IsDataSourceEmptyProperty Instance() {
            return IsDataSourceEmptyProperty.property;
        }

        public override string PropKey {
            get { return Key; }
        }

        public override string XmlKey {
            get { return Key; }
        }
        public override object DefaultValue {
            get { return false; }
        }

        public override bool BuildProperty(AbstractElement element) {
            return element is DataGrid;
        }

        protected override void SetPropIntoRes(AbstractElement element, Resources.StaticResource res, object propVal) {
            // Object2Bool falls back to false for values it cannot convert, so those values take
            // the same early return as an explicit false.
            bool isTotalable = Kingdee.BOS.Util.ObjectUtils.Object2Bool(propVal, false);
            if (!isTotalable) return;
            res.RegisProperty(element.GetId(), this.PropKey, propVal);
        }
    }
}
