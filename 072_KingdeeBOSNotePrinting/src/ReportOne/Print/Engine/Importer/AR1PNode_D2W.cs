/*
 * Converts one design-time report node into a print widget for the print engine. Importing runs
 * three steps in a fixed order: a subclass creates an empty widget, the base class copies the
 * properties every element shares, and the subclass then copies its own type-specific properties.
 * SetNode and SetImporter provide the node and the importer that the later steps read. The
 * importer is used for static resources, for translating child nodes and for reading or renaming
 * grid data sources. DataSourceList and DataGridDSCount are kept on the instance, so data-source
 * renaming carries over from one ChangeDataGridDataSource call to the next.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Properties;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.LayoutGrid;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Importer
{
    public abstract class AR1PNode_D2W
    {
        /// <summary>
        /// 当前正在转换的设计节点
        /// </summary>
        IReportObject _node;

        /// <summary>
        /// 设计节点所属分组中的导入器
        /// </summary>
        R1PrintD2WImporter _importer;

        /// <summary>
        /// 根据设计节点创建打印控件
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        protected abstract IPrintWidget CreateWidget(IReportObject node);

        /// <summary>
        /// 转换节点的特有属性,子类应该实现该方法。
        /// </summary>
        /// <param name="design"></param>
        /// <param name="widget"></param>
        protected abstract void ImportSpecial(IReportObject design, IPrintWidget widget,
            DynamicFormViewPlugInProxy eventProxy);

        /// <summary>
        /// Returns whatever SetImporter stored, or null if it was never called. ImportChildren and
        /// ChangeDataGridDataSource call through it without a null check, so the importer must be
        /// set before either runs.
        /// </summary>
        protected virtual R1PrintD2WImporter GetImporter()
        {
            return _importer;
        }

        public virtual void SetImporter(R1PrintD2WImporter importer)
        {
            _importer = importer;
        }

        private IReportObject GetNode()
        {
            return _node;
        }

        /// <summary>
        /// Must be called before Importing, because every import step reads the node stored here.
        /// </summary>
        public virtual void SetNode(IReportObject node)
        {
            _node = node;
        }

        /// <summary>
        /// 将设计节点解析为打印节点
        /// </summary>
        /// <returns></returns>
        public virtual IPrintWidget Importing(DynamicFormViewPlugInProxy eventProxy)
        {
            // The widget comes from the subclass, so its concrete type matches what that
            // subclass's ImportSpecial casts it to.
            IPrintWidget widget = CreateWidget(GetNode());
            // Common properties are set before ImportSpecial so a subclass can overwrite any of
            // them. Without an importer, null is passed instead of static resources.
            ImportCommon(GetNode(), widget, _importer == null ? null : _importer.StaticRes);
            ImportSpecial(GetNode(), widget, eventProxy);
            return widget;
        }

        private static void ImportCommon(IReportObject design, IPrintWidget widget, Kingdee.BOS.NotePrinting.Resources.StaticResource staticResource)
        {
            ImportElementCommon(design, widget, staticResource);
            widget.WidgetType = design.GetType();
            // Position and size are copied as-is from the node's Lom getters into one Rectangle
            // (x, y, width, height).
            Rectangle rectangle = new Rectangle(design.getXLom(), design.getYLom(), design.getWidthLom(), design.getHeightLom());
            widget.Rectangle = rectangle;
            // The fill flags are copied separately from the rectangle. Any stretching based on
            // them is left to the widget.
            widget.IsHorizontalFill = design.isHorizontalFill();
            widget.IsVerticalFill = design.isVerticalFill();
        }

        /// <summary>
        /// Lets subclasses copy shared element properties onto sub-widgets such as grid columns,
        /// rows and cells, which are not whole report nodes.
        /// </summary>
        protected void ImportElementCommon(IElement design, IPrintWidget widget)
        {
            ImportElementCommon(design, widget, _importer == null ? null : _importer.StaticRes);
        }

        private static void ImportElementCommon(IElement design, IPrintWidget widget, Kingdee.BOS.NotePrinting.Resources.StaticResource staticResource)
        {
            widget.ID = design.GetId();
            widget.Style = design.GetStyle();
            widget.PreScript = design.GetPreScript();
            widget.Script = design.GetScript();
            // The design stores a hide flag while the widget stores the reverse, so a hidden
            // element becomes non-printable.
            widget.IsPrintable = !design.IsHide();
            widget.IsPrintDataOnly = design.IsPrintDataOnly;
            widget.IsUseStretchInPdfExport = design.GetUseStretchInPdfExport();
            widget.WrapWordVersion = design.WrapWordVersion;
            // Runs after the plain property copies, and receives the static resources passed in
            // (possibly null).
            ElementBuilder.SetRuntimeProperty(design as AbstractElement, widget as AbstractPrintWidget, staticResource);
        }

        protected virtual void ImportChildren(IContainer designContainer, IPrintWidgetContainer widgetContainer, DynamicFormViewPlugInProxy eventProxy)
        {
            // Stops early for an empty container, so GetImporter is not called when there are no
            // children.
            if(designContainer.getChildrenCount() <= 0)
                return;
            var node = GetNode();
            foreach (object obj in designContainer.getChildren())
            {
                var child = (IReportObject) obj;
                // Each child goes back through the importer, which picks the converter for its
                // type. The current node is passed along, and the resulting widgets are added in
                // the same order as the design children.
                var widget = GetImporter().Translate(child, eventProxy, node);
                widgetContainer.AddChild(widget);
            }
        }

        /// <summary>
        /// These persist across calls on the same instance, so names seen in earlier grids still
        /// count as taken. The counter is shared by all names rather than kept per name.
        /// </summary>
        public List<string> DataSourceList = new List<string>();
        public int DataGridDSCount = 1;
        /// <summary>
        /// 动态表单列表同一个报表列表的同一个列不同数据源的数据源名称一致时，会导致打印时的数据源的名称不一致，对此进行改名
        /// </summary>
        /// <param name="obj"></param>
        public void ChangeDataGridDataSource(IReportObject obj,int deep = 1)
        {
            // A null node ends the call; at the top level this makes it a no-op.
            if (obj == null) return;
            if (obj is DataGrid)
            {
                DataGrid dataGrid = (DataGrid)obj;
                // The name comes through the importer, which therefore must be set before this
                // runs.
                string dataSourceName = GetImporter().GetDataSource(dataGrid);
                //判断是否已存在
                if (DataSourceList.Contains(dataSourceName))
                {
                    //表示重名，修改数据源名称
                    //C1 -> C1_1
                    dataSourceName = string.Format("{0}_{1}", dataSourceName, DataGridDSCount);
                    GetImporter().SetDataSource(dataGrid, dataSourceName);
                    DataGridDSCount++;
                }
                // The final name is recorded, whether or not it was renamed, so a later duplicate
                // of a renamed name is caught too.
                DataSourceList.Add(dataSourceName);
            }
            else if (obj is LayoutGrid)
            {
                LayoutGrid grid = (LayoutGrid)obj;
                int rowsCount = grid.getRowsCount();
                for (int i = 0; i < rowsCount; i++)
                {
                    AbstractRow row = grid.getRow(i);
                    for (int j = 0; j < row.getCellCount(); j++)
                    {
                        // Layout grids can hold data grids inside their cells. Cells are walked
                        // row by row and every IReportObject child is visited.
                        LayoutGridCell cell = (LayoutGridCell)row.getCell(j);
                        if (cell == null) continue;
                        if (cell.getChildrenCount() <= 0) continue;
                        var children = cell.getChildren();
                        foreach (var child in children)
                        {
                            if(child is IReportObject)
                                RecursionLimitUtils.Run(ref deep, 200,
                                    () => ChangeDataGridDataSource(child as IReportObject, deep));
                        }
                    }
                }
            }
        }
    }
}
