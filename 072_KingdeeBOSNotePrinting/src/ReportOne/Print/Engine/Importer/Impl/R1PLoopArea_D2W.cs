/*
 * Builds a PWLoopArea print widget from a design-time loop area. ImportSpecial copies the data
 * source, orientation and sizing flags. When the transpose model is valid, it attaches a
 * DataTransposer. It then builds the inner PWLoopContainer directly. That container either holds a
 * bound field name as its value or receives the design container's children.
 */
using System;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Merge;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid.CellValue;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Loop;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.CellValue;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Loop;
using Kingdee.BOS.Core.DynamicForm.PlugIn;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Importer.Impl
{
	/// <summary>
	/// 循环区域
	/// </summary>
	public class R1PLoopArea_D2W : AR1PNode_D2W
	{
		protected override IPrintWidget CreateWidget(IReportObject node)
		{
			return new PWLoopArea();
		}

		protected override void ImportSpecial(IReportObject design, IPrintWidget widget, DynamicFormViewPlugInProxy eventProxy)
		{
			#region 导入属性
			LoopArea designImg = (LoopArea)design;
			PWLoopArea widgetImg = (PWLoopArea)widget;
			widgetImg.setDatasource(designImg.GetDataSource().GetDs());
			// The boolean from isRepeatHorizontal is passed as the loop orientation.
			widgetImg.setLoopOrientation(designImg.isRepeatHorizontal());
			widgetImg.setAdjustHeight(designImg.isAdjustHeight());
			widgetImg.setToUseOutWidth(designImg.isUseOutWidth());
			widgetImg.setBlankRowStrategy(designImg.isBlankRowStrategy());
			//数据转置
			TransposeDataModel transposeModel = designImg.getTransposeModel();
			// A transposer is attached only when the model is valid. The except-zero flag is set
			// after attaching it, which works because the widget holds that same transposer
			// object.
			if (transposeModel.isValid())
			{
				Kingdee.BOS.NotePrinting.ReportOne.Common.Data.Field[] transposeFields = transposeModel.getTransposeFields();
				DataTransposer transposeEngine = new DataTransposer(transposeFields);
				widgetImg.setTranspose(transposeEngine);
				transposeEngine.setExceptZero(transposeModel.isExceptZero());
			}
			//导入内部容器
			LoopContainer designContainer = designImg.getLoopContainer();
			// The inner container is created here rather than through the importer, and it is
			// attached to the widget before it is filled.
			PWLoopContainer widgetContainer = new PWLoopContainer();
			widgetImg.setLoopContainer(widgetContainer);
			ImportElementCommon(designContainer, widgetContainer);
			// The container's rectangle starts at the origin and takes the design container's
			// width and height.
			widgetContainer.Rectangle = new System.Drawing.Rectangle(0, 0, designContainer.getWidthLom(), designContainer.getHeightLom());
			//double hack: 这是一个容器，但是在DP上设计必须要有绑定字段，所以把字段名称当做文本处理
			ICellValue designValue = designContainer.getValue();
			// A value of type 2 makes the container hold the field name, and its children are then
			// not imported. Any other value, or no value, imports the children with a null event
			// proxy.
			if (designValue != null && designValue.getCellType() == 2)
			{
				String fieldName = ((CellField)designValue).Name;
				widgetContainer.setCellValue(new CellValueField(fieldName));
			}
			else
			{
				ImportChildren(designContainer, widgetContainer, null);
			}
			#endregion
		}
	}
}
