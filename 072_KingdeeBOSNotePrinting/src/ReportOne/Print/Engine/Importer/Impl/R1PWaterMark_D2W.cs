/*
 * Builds the print-side watermark widget for a watermark design object by copying its Option
 * across. It plugs into the generic design-to-widget import path as an AR1PNode_D2W translator,
 * which calls CreateWidget and then ImportSpecial.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Importer.Impl
{
	internal class R1PWaterMark_D2W : AR1PNode_D2W
	{
		protected override IPrintWidget CreateWidget(IReportObject node)
		{
			return new PWWaterMark();
		}

		protected override void ImportSpecial(IReportObject design, IPrintWidget widget, DynamicFormViewPlugInProxy eventProxy)
		{
			var designNode = design as WaterMarkObject;
			var widgetNode = widget as PWWaterMark;

			// If either cast fails, the widget is left with its default Option.
			if (designNode == null || widgetNode == null)
			{
				return;
			}

			widgetNode.Option = designNode.Option;
		}
	}
}
