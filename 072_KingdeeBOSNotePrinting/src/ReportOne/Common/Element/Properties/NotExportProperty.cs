/*
 * Marks text, picture, uppercase-amount and e-signature elements as left out of export. The value
 * is stored under the same key in XML and in the property map, and defaults to false. It is parsed
 * from XML as a bool and copied onto the print widget's NotShowInExport flag, which is where the
 * exclusion takes effect.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Currency;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Properties {
    /// <summary>
    /// 属性说明，不导出 noExport
    /// </summary>
    class NotExportProperty : AbstractElementProperty {
        private static readonly string Key = "noExport";

        private static readonly bool DefaultValueBool = false;
        #region AbstractElementProperty Members
        public override string PropKey {
            get { return Key; }
        }

        public override string XmlKey {
            get { return Key; }
        }

        public override object DefaultValue {
            get { return DefaultValueBool; }
        }
        /// <summary>
        /// 解析
        /// </summary>
        /// <param name="xmlVal"></param>
        /// <returns></returns>
        protected override object XmlVal2ProVal(string xmlVal) {
            // On a parse failure, bool.TryParse writes false, which matches the default, so
            // unreadable text means the element is exported.
            bool b = DefaultValueBool;
            bool.TryParse(xmlVal, out b);
            return b;

        }
        public override bool BuildProperty(AbstractElement element) {
            //文本 图片 大写金额 电子签字
            return element is TextObject || element is PictureObject
                || element is CurrencyObject
                || element is ESignatureObject;
        }

        /// <summary>
        /// 设置到widget 中是否不导出
        /// </summary>
        /// <param name="widget"></param>
        /// <param name="element"></param>
        /// <param name="propVal"></param>
        /// <returns></returns>
        protected override void SetPropInWidget(AbstractPrintWidget widget, AbstractElement element, object propVal) {
            bool realNotexport = DefaultValueBool;
            // A null or non-bool value keeps the element exportable.
            if (propVal is bool)
                realNotexport = (bool)propVal;
            widget.NotShowInExport = realNotexport;
        }
        #endregion
    }
}
