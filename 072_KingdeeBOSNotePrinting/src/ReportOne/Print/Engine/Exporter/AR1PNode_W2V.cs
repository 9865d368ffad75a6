/*
 * Base class for converters that turn one print widget into a painter view. The caller sets the
 * exporter and the node, then calls Exporting. Exporting asks the subclass for an empty view,
 * copies the template id and applies the shared properties, then lets the subclass add its own
 * content. The shared properties are the bounds converted through lomToPrintPoint, the style, the
 * fill flags, the control key, and page tracking data when the exporter has it. Containers use
 * ExportChildren, which goes back through the exporter's Translate for each printable child.
 */
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Exporter
{
    using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
    using Kingdee.BOS.NotePrinting.Ctrl.Print.Util;
    using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;

    using System.Drawing;

    /// <summary>
    /// 报表节点抽象类
    /// </summary>
	public abstract class AR1PNode_W2V
	{
        /// <summary>
        /// 报表组件
        /// </summary>
		private IPrintWidget _node;
        /// <summary>
        /// 组件转换器
        /// </summary>
		private R1PrintW2VExporter _exporter;

        /// <summary>
        /// 创建报表组件视图(抽象方法)
        /// </summary>
        /// <param name="node">报表组件</param>
        /// <returns>报表视图</returns>
        protected abstract IPainter CreateViewt(IPrintWidget node);
        /// <summary>
        /// 转换报表组件(抽象方法)
        /// </summary>
        /// <param name="widget">报表组件</param>
        /// <param name="view">报表视图</param>
        protected abstract void ExportSpecial(IPrintWidget widget, IPainter view);
		
        /// <summary>
        /// 设置转换器
        /// </summary>
        /// <param name="exporter">转换器</param>
        public virtual void SetExporter(R1PrintW2VExporter exporter)
        {
            _exporter = exporter;
        }

        /// <summary>
        /// 获取转换器 
        /// </summary>
        /// <returns></returns>
        protected virtual R1PrintW2VExporter getExporter()
		{
			return _exporter;
		}
		
        /// <summary>
        /// 设置当前报表组件
        /// </summary>
        /// <param name="node">报表组件</param>
		public virtual void SetNode(IPrintWidget node)
		{
			_node = node;
		}

        /// <summary>
        /// 获取报表组件
        /// </summary>
        /// <returns></returns>
		private IPrintWidget GetNode()
		{
			return _node;
		}

        /// <summary>
        /// 导出
        /// </summary>
        /// <returns></returns>
		public virtual IPainter Exporting()
		{
			// SetNode must come first, because a null node throws at the TemplateId copy.
			// ExportCommon runs before ExportSpecial, so a subclass starts from the common
			// properties and can overwrite them, as the data grid converter does with its final
			// setPainterSize.
			IPrintWidget node = GetNode();
			IPainter view = CreateViewt(node);
            view.TemplateId = node.TemplateId;
			ExportCommon(node, view);
			ExportSpecial(node, view);
			return view;
		}

        /// <summary>
        /// 转换报表组件通用属性
        /// </summary>
        /// <param name="widget">报表组件</param>
        /// <param name="view">报表视图</param>
		private void ExportCommon(IPrintWidget widget, IPainter view)
		{
            //组件的控件key，用于在动态分配的时候，被分配省略的控件获取不到真相的唯一性，导致页面显示不了
            Rectangle bonds = widget.Rectangle;
			// X, Y, Width and Height are each converted on their own from widget units to print
			// points.
			view.setPainterBounds(KDPrinterUtils.lomToPrintPoint(bonds.X), KDPrinterUtils.lomToPrintPoint(bonds.Y), KDPrinterUtils.lomToPrintPoint(bonds.Width), KDPrinterUtils.lomToPrintPoint(bonds.Height));
            view.Style = StyleAccess.getStyle(widget);
			view.IsUseStretchInPdfExport = widget.IsUseStretchInPdfExport;
			view.IsHorizontalFill = widget.IsHorizontalFill;
			view.IsVerticalFill = widget.IsVerticalFill;
            view.ControlKey = widget.ID;
            // SetExporter must have been called, or this throws; when the exporter has no
            // TrackInfo, the view keeps its own default page indexes and flags.
            if (_exporter.TrackInfo != null)
            {
                // 打印实例默认是第一张打印页
                view.CurPrintInstanceNotePageIdx = _exporter.TrackInfo.CurPrintInstanceNotePageIdx;
                view.AllNotePageIdx = _exporter.TrackInfo.AllNotePageIdx;
                view.IsFirstNotePage = _exporter.TrackInfo.IsFirstNotePage;
                view.IsLastNotePage = _exporter.TrackInfo.IsLastNotePage;
            }
		}

        /// <summary>
        /// 打印子组件
        /// </summary>
        /// <param name="widgetContainer">报表组件图形容器</param>
        /// <param name="viewContainer">报表视图图形容器</param>
		protected virtual void ExportChildren(IPrintWidgetContainer widgetContainer, Canvas viewContainer)
		{
			if (widgetContainer.HasChildren())
			{
                //判断是否可以显示子组件，不可以显示的子组件将被过滤掉
                foreach (object child in widgetContainer.GetChildren())
				{
                    // Every child is cast to IPrintWidget, so a child of any other type throws
                    // InvalidCastException.
                    IPrintWidget childWidget = (IPrintWidget)child;
                    // The child takes the container's template id before it is translated, so its
                    // view, which copies the id in Exporting, carries the container's id.
                    childWidget.TemplateId = widgetContainer.TemplateId;

                    // A child whose CanPrint is false gets no view and leaves no placeholder;
                    // printable children are added in GetChildren order.
                    if (childWidget.CanPrint())
					{
						IPainter childView = getExporter().Translate(childWidget);
                        viewContainer.addPainter(childView);
					}
                }
			}
		}
	}
}
