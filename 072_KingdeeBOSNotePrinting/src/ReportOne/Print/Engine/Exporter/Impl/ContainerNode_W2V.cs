/*
 * Turns a container widget into an empty Canvas and fills it with views of its printable children
 * through the base class's ExportChildren, so nested containers recurse through the exporter.
 */
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Exporter.Impl
{
	using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
	using IPrintWidget = Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.IPrintWidget;
	using IPrintWidgetContainer = Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.IPrintWidgetContainer;

	/// <summary>
	/// 容器转换器
	/// </summary>
	class ContainerNode_W2V : AR1PNode_W2V
	{
		#region implementations

		protected override IPainter CreateViewt(IPrintWidget node)
		{
			return new Canvas();
		}

		protected override void ExportSpecial(IPrintWidget widget, IPainter view)
		{
			// Throws InvalidCastException if the widget is not an IPrintWidgetContainer or the
			// view is not a Canvas.
			IPrintWidgetContainer widgetContainer = (IPrintWidgetContainer) widget;
            Canvas viewContainer = (Canvas) view;
			ExportChildren(widgetContainer, viewContainer);
		}

		#endregion
	}
}
