/*
 * Holds a single shared integer property for text elements and table cells that selects how
 * over-long text is fitted. Per the class note, 1 scales, 2 changes the text indent and 3 changes
 * the box height. The value is parsed from XML and defaults to 0. Only non-zero versions are
 * registered into the static resource, so elements left at 0 add nothing to it.
 */
using System.Windows.Forms;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;


namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Properties {
    /// <summary>
    /// 文本文字缩进属性，第一级 第二级自己处理
    /// 1 缩放方式；2 调整文字的缩进；3 调整文本框的高度
    /// </summary>
    class ShrinkVersionProperty : AbstractElementProperty {
        private static readonly string Key = "ShrinkVersion";

        private static readonly int DefaultValueInt = 0;

        private static ShrinkVersionProperty property;
        private ShrinkVersionProperty() { }
        public static ShrinkVersionProperty Instance() {
            // The instance is created on the first call and the same object is returned
            // afterwards.
            if (property == null) property = new ShrinkVersionProperty();
            return property;
        }
        #region AbstractElementProperty Members
        public override string PropKey {
            get { return Key; }
        }

        public override string XmlKey {
            get { return Key; }
        }

        public override object DefaultValue {
            get { return DefaultValueInt; }
        }
        /// <summary>
        /// 解析
        /// </summary>
        /// <param name="xmlVal"></param>
        /// <returns></returns>
        protected override object XmlVal2ProVal(string xmlVal) {
            int b = DefaultValueInt;
            // int.TryParse writes 0 on failure, the same as the default, so empty or non-numeric
            // text means version 0.
            int.TryParse(xmlVal, out b);
            return b;

        }
        public override bool BuildProperty(AbstractElement element) {
            //文本  表格单元格
            return element is TextObject || element is AbstractCell;
        }

        protected override void SetPropIntoRes(AbstractElement element, Resources.StaticResource res, object propVal) {
            int version = DefaultValueInt;
            if (propVal is int)
                version = (int)propVal;
            // For example, a propVal of 2 is registered under the element's id. A propVal of 0, or
            // a boxed non-int such as a string, takes the early return.
            if (version == DefaultValueInt) return;
            res.RegisProperty(element.GetId(), this.PropKey, propVal);
        }
        #endregion
    }
}
