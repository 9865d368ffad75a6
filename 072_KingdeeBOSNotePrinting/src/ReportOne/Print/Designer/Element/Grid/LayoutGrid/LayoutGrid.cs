/*
 * A layout grid element for the print designer that gets its parts from the layout grid factory,
 * draws with a LayoutGridRenderer and binds data source fields to its cells. Dragged data is
 * accepted only onto a LayoutGridCell and is passed straight to that cell, which does the binding.
 * A row or column can be removed only while more than one of that kind remains, so the grid always
 * keeps at least one row and one column. UpdateFieldInfo walks every cell so each one refreshes
 * its binding against the data manager.
 */
using System.Windows.Forms;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Biz;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Provider;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Renderer;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.LayoutGrid.CellValue;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Data;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.LayoutGrid
{
    public class LayoutGrid : AbstractLayoutGrid, IBind
    {
        public LayoutGrid()
        {
        }

        /// <summary>
        /// Returns the layout grid node name constant as a string, not a System.Type.
        /// </summary>
        public override string GetType()
        {
            return R1PrintConstant.Node_LayoutGrid;
        }

        /// <summary>
        /// Prefix used for the ids of layout grid elements.
        /// </summary>
        public override string GetIdPrefix()
        {
            return "layoutGrid";
        }

        public override string GetTypePrompt()
        {
            return ResManager.LoadKDString("网格", "002024030006844", SubSystemType.BD);
        }

        protected override IGridsFactory getGridsFactory()
        {
            return LayoutGridFactory.getLayoutGridFactory();
        }

        /// <summary>
        /// Example: with 2 columns a column can be removed, with 1 it cannot. Rows follow the same
        /// rule, and any other kind of sub-element cannot be removed here.
        /// </summary>
        public override bool isSubElementCanRemove(IElement ele)
        {
            if (ele is AbstractColumn && getColumnsCount() > 1)
            {
                return true;
            }
            else if (ele is AbstractRow && getRowsCount() > 1)
            {
                return true;
            }

            return false;
        }

        /// <param name="co">可以为NULL，只是为了有不同不到处视图所做的变通(FirePropertiesChanged后，干掉当前的panel)</param>
        public override string[] GetPropertyPanelKeys(ICompositeObject co)
        {
            return new string[]{
                R1PrintPropertyPanelProvider.LayoutGrid,
                R1PrintPropertyPanelProvider.Style,
                R1PrintPropertyPanelProvider.Border ,
                R1PrintPropertyPanelProvider.ReportObjectCommon 
            };
        }

        /// <summary>
        /// Creates a new renderer on each call.
        /// </summary>
        protected override IReportObjectRenderer CreateRenderer()
        {
            return new LayoutGridRenderer();
        }

        /// <summary>
        /// Returns a new bind data source object on each call; subclasses may override it.
        /// </summary>
        public virtual IBindDataSource GetDataSource()
        {
            return new R1PrintBindDataSource();
        }

        /// <summary>
        /// The grid binds no field itself; binding happens in each cell.
        /// </summary>
        public IBindField GetBindField()
        {
            return null;
        }

        public IBindField GetDisplayField()
        {
            return null;
        }

        /// <summary>
        /// Requires a non-null data source object, a non-null field and a LayoutGridCell target;
        /// the trailing true does not change the result.
        /// </summary>
        public virtual bool IsDraggedCanBind(object mc, ReportOne.Common.Data.Field mf, IElement subElement)
        {
            return (mc != null &&
                mf != null &&
                subElement is LayoutGridCell &&
                true);
        }

        /// <summary>
        /// The cast is not checked, so this relies on IsDraggedCanBind having accepted the target;
        /// any sub-element that is not a LayoutGridCell throws InvalidCastException.
        /// </summary>
        public virtual void BindDraggedData(string dsName, ReportOne.Common.Data.Field mf, IElement subElement, Control ctrl, string promptTitle, object mouseEvent)
        {
            LayoutGridCell laycell = (LayoutGridCell)subElement;
            laycell.BindDraggedData(dsName, mf, subElement, ctrl, promptTitle, mouseEvent);
        }

        #region IBind 成员

        public void UpdateFieldInfo(IR1DataManager dm)
        {
            // Walks rows and columns from the last index down to 0. Each cell is cast to
            // LayoutGridCell, so a cell of any other type throws.
            for (int i = getRowsCount() - 1; i >= 0; i--)
            {
                AbstractRow row = getRow(i);
                for (int j = getColumnsCount() - 1; j >= 0; j--)
                {
                    LayoutGridCell cell = (LayoutGridCell)row.getCell(j);
                    cell.UpdateFieldInfo(dm);
                }
            }
        }

        #endregion

        /// <summary>
        /// Fixed element type code reported for layout grids.
        /// </summary>
        public override int ElementType
        {
            get
            {
                return 1025;
            }
        }
    }
}
