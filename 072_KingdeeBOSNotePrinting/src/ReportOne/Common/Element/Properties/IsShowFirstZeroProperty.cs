/*
 * Decides whether a print widget shows the zeros after an integer amount (the "0.00" part) for
 * uppercase-amount and table-cell elements. The value is parsed from XML as a bool and copied onto
 * the widget's IsShowFirstZero flag. In the designer it is edited through a CheckBox. The two
 * subclasses narrow the property to cells only or to amount objects only. InitCtrlValue and
 * SaveCtrlValue call BuildProperty virtually, so that narrowing also decides when the checkbox is
 * visible and when its state is saved.
 */
using System;
using System.Windows.Forms;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Currency;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Properties {


    /// <summary>
    /// 属性说明，金额自动转换大写，是否显示整数 数字后面的0.00
    /// </summary>
    class IsShowFirstZeroProperty : AbstractElementProperty {
        private static readonly string Key = "showFirstZero";

        private static readonly bool DefaultValueInt = true;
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
            // bool.TryParse sets its out value to false when parsing fails, so the true assigned
            // here does not survive. Empty or unreadable XML text yields false, not the default
            // true.
            bool b = DefaultValueInt;
            bool.TryParse(xmlVal, out b);
            return b;

        }
        public override bool BuildProperty(AbstractElement element) {
            //只有 表格和大写金额有 
            return element is CurrencyObject || element is AbstractCell;
        }
        /// <summary>
        /// 设置到widget 中是否显示整数后面的0
        /// </summary>
        /// <param name="widget"></param>
        /// <param name="element"></param>
        /// <param name="propVal"></param>
        /// <returns></returns>
        protected override void SetPropInWidget(AbstractPrintWidget widget, AbstractElement element, object propVal) {
            bool isShow = DefaultValueInt;
            // Only a real bool overrides the default. A null or non-bool value leaves the zeros
            // shown.
            if (propVal is bool) isShow = (bool)propVal;
            widget.IsShowFirstZero = isShow;
        }
        #endregion


        /// <summary>
        /// The checkbox is hidden for a null element or one this property does not apply to.
        /// Otherwise it is shown and ticked from the element's current value.
        /// </summary>
        public virtual void InitCtrlValue(AbstractElement element, CheckBox chk) {
            AbstractElement tmp = element;
            if (tmp == null || !this.BuildProperty(tmp)) {
                chk.Visible = false;
            }
            else {
                chk.Visible = true;
                bool b = Convert.ToBoolean(this.GetValue(element));
                chk.Checked = b;
            }
        }

        public virtual void SaveCtrlValue(AbstractElement element, CheckBox chk) {
            AbstractElement tmp = element;
            // Elements the property does not cover are left untouched, so a hidden checkbox never
            // writes a value.
            if (tmp == null || !BuildProperty(tmp)) return;
            this.SetValue(element, chk.Checked);
        }
    }

    /// <summary>
    /// Same behaviour as the base class, limited to table cells. The checkbox helpers therefore
    /// hide themselves for amount objects.
    /// </summary>
    class IsShowFirstZeroCellProperty : IsShowFirstZeroProperty {
        #region AbstractElementProperty Members
        public override bool BuildProperty(AbstractElement element) {
            //只有 表格 
            return element is AbstractCell;
        }
        #endregion

    }
    /// <summary>
    /// Same behaviour as the base class, limited to uppercase-amount objects, so the checkbox
    /// helpers hide themselves for cells.
    /// </summary>
    class IsShowFirstZeroCurrencyProperty : IsShowFirstZeroProperty {
        #region AbstractElementProperty Members
        public override bool BuildProperty(AbstractElement element) {
            //只有 大写金额
            return element is CurrencyObject;
        }
        #endregion

    }
}
