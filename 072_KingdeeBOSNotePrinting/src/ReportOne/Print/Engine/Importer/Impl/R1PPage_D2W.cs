/*
 * Builds a PWPage print widget from a design-time page. A LayerObject design gets no page-specific
 * import. Otherwise ImportSpecial copies the background picture and its offset, then imports the
 * page's children. The overridden ImportChildren calls ChangeDataGridDataSource(child, 1) on each
 * child before the importer translates it into a sub-widget, and appends the sub-widgets in order.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.LayoutGrid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Loop;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;
using Kingdee.BOS.Log;
using Kingdee.BOS.Core.DynamicForm.PlugIn;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Importer.Impl
{
	/// <summary>
	/// 页 Design with Widget Importer
	/// </summary>
	public class R1PPage_D2W : AR1PNode_D2W
	{
		protected override IPrintWidget CreateWidget(IReportObject node)
		{
			return new PWPage();
		}

		protected override void ImportSpecial(IReportObject design, IPrintWidget widget, DynamicFormViewPlugInProxy eventProxy)
		{
			// A LayerObject returns at once, so it gets neither a background nor any children.
			if (design is LayerObject)
			{
				return;
			}
			//页面背景图片
			R1PrintPage designImg = (R1PrintPage)design;
			// The cast throws if the widget is not a PWPage.
			PWPage widgetImg = (PWPage)widget;
			widgetImg.BackgroundPicure = designImg.ImageContent;
			widgetImg.BackgroundOffset = new System.Drawing.Point(designImg.PictureOffsetX, designImg.PictureOffsetY);
			//导入所有的子元素
			ImportChildren(designImg, widgetImg, eventProxy);
		}

		/// <summary>
		/// The override calls ChangeDataGridDataSource on each child before translating it, and
		/// keeps the design order when it adds the resulting widgets.
		/// </summary>
		protected override void ImportChildren(IContainer designContainer, IPrintWidgetContainer widgetContainer, DynamicFormViewPlugInProxy eventProxy)
		{
			// A container with no children adds nothing.
			if (designContainer.getChildrenCount() <= 0)
				return;
			foreach (var element in designContainer.getChildren())
			{
				IReportObject child = (IReportObject)element;
				ChangeDataGridDataSource(child, 1);
				// Translate receives the page's event proxy, so each child importer gets it too.
				IPrintWidget subWidget = GetImporter().Translate(child, eventProxy);
				widgetContainer.AddChild(subWidget);
			}
		}
	}
}
