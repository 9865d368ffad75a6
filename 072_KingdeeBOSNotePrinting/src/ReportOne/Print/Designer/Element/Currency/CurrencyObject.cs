/*
 * Defines the designer's amount element: a text object whose display and data binding depend on a
 * CurrencyProperty that is created on first use. The constructor gives it a right-aligned default
 * style, CreateRenderer pairs it with CurrencyRenderer, and getEditor opens a text editor that
 * starts with the current text and is bound back to this object. ActionControlBindData reports to
 * a caller-supplied callback the data-source fields the element reads: the bound value field, plus
 * the currency code field when CurrencyProperty yields a name for it.
 */
using System;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Render.R1Print;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Editor;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Provider;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Renderer;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Currency
{
    /// <summary> 
    /// 报表设计器的报表文本对象
    /// </summary>
    public class CurrencyObject : AbstractTextObject, ICurrencySupport, IDivideCharacterSupport
    {
        /// <summary>
        /// Created on first call to getCurrencyProperty; read it through that method so callers
        /// never see null.
        /// </summary>
        private CurrencyProperty currencyProperty = null;

        public CurrencyObject()
            : base()
        {
            // IsCurrencyColumnSupport creates the CurrencyProperty here with its LOWERCASE
            // default, and both branches choose right alignment.
            StyleAttributes sa = Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Styles.getDefaultSA();
            if (IsCurrencyColumnSupport())
            {
                // 调整为全局货币距右
                sa.setHorizontalAlign(HorizontalAlignment.RIGHT);
            }
            else
            {
                sa.setHorizontalAlign(HorizontalAlignment.RIGHT);
            }
            SetStyleAttribute(sa);
        }

        public CurrencyProperty getCurrencyProperty()
        {
            if (currencyProperty == null)
            {
                currencyProperty = new CurrencyProperty();
            }
            return currencyProperty;
        }

        protected override IReportObjectRenderer CreateRenderer()
        {
            return new CurrencyRenderer();
        }

        public override string GetType()
        {
            return R1PrintConstant.Node_Currency;
        }

        public override string GetIdPrefix()
        {
            return "currency";
        }

        public override string GetTypePrompt()
        {
            return ResManager.LoadKDString("金额", "002024030006736", SubSystemType.BOS);
        }

        public override IDoubleClickEditor getEditor()
        {
            IDoubleClickEditor editor = (IDoubleClickEditor)TextEditor.createInstance();
            editor.setValue(getText());
            editor.setBindObject(this);
            return editor;
        }

        public override string[] GetPropertyPanelKeys(ICompositeObject co)
        {
            return new string[] { R1PrintPropertyPanelProvider.TextData, R1PrintPropertyPanelProvider.CurrencyFormat, R1PrintPropertyPanelProvider.Style,
                R1PrintPropertyPanelProvider.Border, R1PrintPropertyPanelProvider.ReportObjectCommon };
        }

        public override bool IsCurrencyColumnSupport()
        {
            // True only in lower-case mode, which is the default of a new CurrencyProperty;
            // upper-case mode turns currency column support off.
            return getCurrencyProperty().getUpperLower() == CurrencyProperty.LOWERCASE;
        }

        /// <summary>
        /// 货币对象，有个数据源，需要覆盖改方法
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="FieldAction"></param>
        internal override void ActionControlBindData(IElement parent, Action<string, string, Field, bool> FieldAction)
        {
            // Both the binding and its Field must exist; the callback receives the data source id,
            // the field name, a null Field and false.
            if (GetBindField() != null && GetBindField().GetField() != null)
            {
                string fieldName = GetBindField().GetField().Name;
                string ds = GetDataSource().GetDs();
                FieldAction(ds, fieldName, null, false);
            }

            // getCodeFieldName returns a suffixed name such as FCurrency.FSYSMBOL, or null when no
            // code field name has been derived, which skips this call.
            if (!String.IsNullOrWhiteSpace(getCurrencyProperty().getCodeFieldName()))
            {
                string codeFiled = getCurrencyProperty().getCodeFieldName();
                // The code field has its own data source, which can differ from the value field's.
                string codeDs = getCurrencyProperty().getCodeDataSource().GetDs();
                FieldAction(codeDs, codeFiled, null, false);
            }
        }

        public override int ElementType
        {
            get { return 6001; }
        }
    }
}
