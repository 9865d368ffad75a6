/*
 * Copies the settings of a design-time currency object onto a new PWCurrency print widget.
 * CreateWidget returns an empty PWCurrency, and ImportSpecial fills it from the design object. It
 * sets the value source, the format description, the pre and post codes and the currency code
 * source. ImportSpecial casts both of its arguments, so it only accepts a CurrencyObject design
 * paired with a PWCurrency widget.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Currency;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;
using Kingdee.BOS.Core.DynamicForm.PlugIn;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Importer.Impl
{
	/// <summary>
	/// 大写金额
	/// </summary>
	public class R1PCurrency_D2W : AR1PNode_D2W
	{
		protected override IPrintWidget CreateWidget(IReportObject node)
		{
			return new PWCurrency();
		}

		protected override void ImportSpecial(IReportObject design, IPrintWidget widget, DynamicFormViewPlugInProxy eventProxy)
		{
			// Both casts throw InvalidCastException if design is not a CurrencyObject or widget is
			// not a PWCurrency.
			CurrencyObject designImg = (CurrencyObject)design;
			PWCurrency widgetImg = (PWCurrency)widget;

			// A bound object stores the field name as its original value, and the data source is
			// set only in this branch; an unbound object stores its literal text instead.
			if (designImg.isBindData())
			{
				widgetImg.setDatasource(designImg.GetDataSource().GetDs());
				widgetImg.setOriValue(designImg.GetBindField().GetField().Name);
			}
			else
			{
				widgetImg.setOriValue(designImg.getText());
			}
			widgetImg.setDivideCharNums(designImg.GetDivideCharNums());

			CurrencyProperty cp = designImg.getCurrencyProperty();
			// The lower-number flag is true only when getUpperLower returns 0; any other value,
			// for example 1, sets it to false.
			widgetImg.getFormatDescription().setLowerNumber(0 == cp.getUpperLower());
			widgetImg.getFormatDescription().setLanguage(cp.getLanguage());
			widgetImg.getFormatDescription().IsStartSymbol = cp.IsStartSymbol;
			widgetImg.getFormatDescription().IsEndSymbol = cp.IsEndSymbol;
			widgetImg.setPreBarCode(designImg.getPreBarCode());
			widgetImg.setSufBarCode(designImg.getSufBarCode());
			widgetImg.WhiteSpaceIgnoreBarCode = designImg.WhiteSpaceIgnoreBarCode;

			// The currency code comes either from a data source field or from a constant, and the
			// constant branch clears the data source to null.
			if (cp.isCodeBindDs())
			{
				widgetImg.getFormatDescription().setCurrencyCodeDatasource(cp.getCodeDataSource().GetDs());
				widgetImg.getFormatDescription().setCurrencyCodeField(cp.getCodeFieldName());
			}
			else
			{
				widgetImg.getFormatDescription().setCurrencyCodeDatasource(null);
				widgetImg.getFormatDescription().setCurrencyCodeField(cp.getCodeConstant());
			}
			//单据中去掉小数
			widgetImg.getFormatDescription().IsIgnoreDecimal = cp.IsIgnoreDecimal;
			widgetImg.getFormatDescription().IsIgnoreDZ = cp.IsIgnoreDZ;
			widgetImg.getFormatDescription().DecimalFormat = cp.DecimalFormat;
			//多空格显示位数
			widgetImg.getFormatDescription().IsCurrencySplit = cp.IsCurrencySplit;
			widgetImg.getFormatDescription().CurrencySplitCount = cp.CurrencySplitCount;
			//分组分隔符
			widgetImg.getFormatDescription().IsGroupSep = cp.IsGroupSep;
		}
	}
}
