/*
 * Builds pivot-table data models for report schemes. FillRptScheme creates a model from a scheme
 * and sets its period range, either a sample range or the report's own year and period. It then
 * lays out the model through the base BuildRange and applies cell styles. GetPivotDataModel
 * regenerates the row and column fill data of an existing model and rebuilds its ranges.
 * GetPivotDataCell fills one data cell through the SetDataProperty overloads and tags it.
 * AddColumnHead writes one header row per column-dimension level, and the AddPivotEmpCell
 * overloads add empty placeholder cells for the positions a spanning cell covers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.SyveDor;
using Kingdee.BOS.SyveDor.Interface;
using Kingdee.BOS.SyveDor.Entity;
using Kingdee.BOS.SyveDor.Pivot;
using System.Windows.Forms;
using Kingdee.BOS.MeldaRo.Symbol;
using Kingdee.BOS.SyveDor.ReportFunction;
using Kingdee.BOS.MeldaRo;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.SyveDor.BaseData;

namespace Kingdee.BOS.SyveDor.Util
{
    public partial class PivotDataModelBuilder : AbstractDataModelBuilder
    {
        /// <summary>
        /// 流水日历
        /// </summary>
        public Dictionary<int, DynamicObject> DicRptSchemeCalendar { get; set; }

        /// <summary>
        /// 预算系统配置更新时间
        /// </summary>
        public DateTime BudgetSystemDate { get; set; }

        /// <summary>
        /// 填充报表方案
        /// </summary>
        /// <param name="scheme"></param>
        /// <param name="pivotPosition"></param>
        /// <returns></returns>
        public PivotDataModel FillRptScheme(DynamicObject scheme, PivotPosition pivotPosition = null, ReportProperty reportProperty = null)
        {
            var dataModel = new PivotDataModel();
            if (pivotPosition != null)
            {
                dataModel.PivotPosition = pivotPosition;
            }
            // With no report property, the model is treated as a sample, and a default
            // ReportProperty is created so the later steps that read it are not handed null.
            if (reportProperty == null)
            {
                dataModel.IsSample = true;
                reportProperty = new ReportProperty();
            }
            else
            {
                dataModel.IsSample = reportProperty.IsSample;
            }
            // Scheme info must be set before GetPeriodInfo, which reads ReportCycleTypes and
            // MinReportCycle from it.
            dataModel.RptSchemeInfo = this.GetRptSchemeInfo(scheme, reportProperty);
            this.GetPeriodInfo(dataModel, reportProperty);
            dataModel.RptSchemeId = dataModel.RptSchemeInfo.RptSchemeId;
            dataModel.RptStyleId = dataModel.RptSchemeInfo.RptStyleId;
            dataModel.FillDimType = FillDimType.NotFillDim;
            // BuildRange runs only after the ids, period info and fill type are set on the model
            // it receives.
            base.BuildRange(dataModel, reportProperty);
            SetPivotCellStyle(dataModel, null);
            return dataModel;
        }

        /// <summary>
        /// Sample models get the current year with periods 1 through 1000. Otherwise both ends of
        /// the range are the report's single Year and Period, so begin equals end.
        /// </summary>
        private void GetPeriodInfo(PivotDataModel pivotDataModel, ReportProperty reportProperty)
        {
            if (pivotDataModel.IsSample)
            {
                pivotDataModel.PeriodInfo.BeginYear = DateTime.Now.Year;
                pivotDataModel.PeriodInfo.EndYear = DateTime.Now.Year;
                pivotDataModel.PeriodInfo.BeginPeriod = 1;
                pivotDataModel.PeriodInfo.EndPeriod = 1000;
            }
            else
            {
                pivotDataModel.IsSample = reportProperty.IsSample;
                pivotDataModel.PeriodInfo.BeginYear = reportProperty.Year;
                pivotDataModel.PeriodInfo.EndYear = reportProperty.Year;
                pivotDataModel.PeriodInfo.BeginPeriod = reportProperty.Period;
                pivotDataModel.PeriodInfo.EndPeriod = reportProperty.Period;
            }

            // The report cycles and the minimum cycle are copied from the scheme info in both
            // branches.
            pivotDataModel.PeriodInfo.ReportCycles = pivotDataModel.RptSchemeInfo.ReportCycleTypes;
            pivotDataModel.PeriodInfo.MinReportCycle = pivotDataModel.RptSchemeInfo.MinReportCycle;
        }

        public PivotDataModel GetPivotDataModel(PivotDataModel pivotDataModel, ReportProperty reportProperty)
        {
            //树形结构的DataGroup结构
            List<DimensionDataGroup> lstFillDimensionDataGroup = pivotDataModel.FillDimensionDataGroup;
            //填充方向
            int fillWay = pivotDataModel.FillWay;
            //最终的行列展开数据
            FillDimensionData fillDimensionData = this.GetPivodGridDimensionData(pivotDataModel, lstFillDimensionDataGroup, fillWay);

            // Auto formulas are cleared before the fill data is regenerated, so a refresh does not
            // keep formulas from the previous pass.
            pivotDataModel.LstAutoFormula.Clear();

            //重新获取行维列维，避免多次刷新时重复加字典
            this.GetFillData(fillDimensionData.LstRowDimension, pivotDataModel, 0, reportProperty);
            // The same routine fills rows and columns; the third argument is 0 for the row pass
            // and 1 for the column pass.
            this.GetFillData(fillDimensionData.LstColumnDimension, pivotDataModel, 1, reportProperty);
            var rowDimensionDics = pivotDataModel.DicFillRowDimension;
            var columnDimensionDics = pivotDataModel.DicFillColumnDimension;

            // The count passed is the number of filled column dimensions plus 20; for example, 5
            // column dimensions give 25.
            this.GetNumberToChar(pivotDataModel, columnDimensionDics.Count + 20);


            base.BuildRange(pivotDataModel, reportProperty);

            // Both branches return the same model instance. When any repeated cell exists,
            // SetPivotCellStyle is skipped.
            var RepeatCell = pivotDataModel.GetRepeatCell();
            if (RepeatCell.Count > 0)
            {
                return pivotDataModel;
            }
            else
            {
                SetPivotCellStyle(pivotDataModel, null);
                return pivotDataModel;
            }
        }

        /// <summary>
        /// 在选中的数据表项后插入数据列
        /// </summary>
        /// <param name="pivotDataModel"></param>
        /// <param name="reportProperty"></param>
        /// <param name="xPisition"></param>
        /// <param name="yPosition"></param>
        /// <param name="itemData"></param>
        /// <param name="fillDimension"></param>
        /// <param name="budgetOrgId"></param>
        /// <param name="dataPisition"></param>
        /// <param name="columnDimension"></param>
        /// <returns></returns>
        public PivotCell GetPivotDataCell(PivotDataModel pivotDataModel, ReportProperty reportProperty, int xPisition, int yPosition, ItemData itemData, FillDimension fillDimension, int budgetOrgId, PivotPosition dataPisition, FillDimension columnDimension = null, bool isAttachArea = false)
        {
            //新增一个数据列
            PivotCell cell = pivotDataModel.DataRange.GetCell(xPisition, yPosition);
            // The four variance-type item properties start with the value "0". Other items keep
            // whatever value the range cell already had.
            if (itemData.DataProperty == ItemDataProperty.Variance || itemData.DataProperty == ItemDataProperty.VarianceRate || itemData.DataProperty == ItemDataProperty.SelfVariance || itemData.DataProperty == ItemDataProperty.SelfVarianceRate)
            {
                cell.Value = "0";
            }
            // A cell counts as a total when its row dimension is a subtotal or, if a column
            // dimension is supplied, that column dimension is a subtotal.
            bool isTotalCell = fillDimension.IsSubTotal || (columnDimension != null && columnDimension.IsSubTotal);
            cell.PivotArea = PivotArea.DataArea;
            if (isAttachArea)
            {
                cell.PivotArea = PivotArea.AttachDataArea;
            }
            cell.XPosition = xPisition;
            cell.YPosition = yPosition;
            //数据区域顺延数据维度中的合计值
            cell.IsTotal = isTotalCell;
            //给单元格设定属性
            this.SetDataProperty(pivotDataModel, reportProperty, cell, itemData, fillDimension, columnDimension);
            // A zero budgetOrgId leaves the OrgId that SetDataProperty may have taken from a
            // dimension of type 107.
            if (budgetOrgId != 0)
            {
                cell.Property.OrgId = budgetOrgId;
            }

            // This runs after SetDataProperty, so attach-area cells end with Period 0 even when a
            // period dimension set one.
            if (isAttachArea)
            {
                cell.Property.Period = 0;
            }

            // The tag is built in layers: the property key, then the year for report type 65, then
            // a T_ or F_ prefix. For example, key K with year Y in report type 65 on an unlocked
            // non-total cell gives "F_Y_K".
            cell.Tag = cell.Property.Key;
            if (reportProperty.ReportType == 65)
            {
                cell.Tag = cell.Property.Year + "_" + cell.Tag;
            }

            // Total cells and cells whose item data type is locked both get T_; only the remaining
            // cells get F_.
            if (cell.IsTotal)
            {
                cell.Tag = "T_" + cell.Tag;
            }
            else if (cell.Property.ItemDataType.IsLock)
            {
                cell.Tag = "T_" + cell.Tag;
            }
            else
            {
                cell.Tag = "F_" + cell.Tag;
            }
            return cell;
        }

        /// <summary>
        /// A subtotal row dimension returns at once and leaves the cell property untouched, so the
        /// item data type is not set. Otherwise the year and period come from the report first and
        /// can then be overwritten by period dimensions.
        /// </summary>
        public void SetDataProperty(PivotDataModel pivotDataModel, ReportProperty reportProperty, PivotCell cell, ItemData itemData, FillDimension rowDimension, FillDimension columnDimension = null)
        {
            if (rowDimension.IsSubTotal)
            {
                return;
            }
            cell.Property.ItemDataType = itemData;
            cell.Property.Year = reportProperty.Year;
            cell.Property.Period = reportProperty.Period;
            cell.Property.PeriodType = pivotDataModel.PeriodInfo.MinReportCycle;
            // Row dimensions are applied before column dimensions, so a period dimension in the
            // column overwrites the year and period written by one in the row.
            foreach (var item in rowDimension.LstDimensionData)
            {
                this.SetDataProperty(item, cell);
            }
            if (columnDimension != null)
            {
                foreach (var item in columnDimension.LstDimensionData)
                {
                    this.SetDataProperty(item, cell);
                }
            }
        }

        /// <summary>
        /// Total dimensions are ignored. Period dimensions decode their numeric ID into a year and
        /// period, and every other dimension is appended to the cell's dimension list.
        /// </summary>
        public void SetDataProperty(DimensionData dimensionData, PivotCell cell)
        {
            if (dimensionData.IsTotal)
            {
                return;
            }
            if (dimensionData.IsPeriod)
            {
                // The year is derived from the ID only when it is still 0: ID / 1000, or ID /
                // 10000 for period type "6".
                if (cell.Property.Year == 0)
                {
                    cell.Property.Year = Convert.ToInt32(dimensionData.ID) / 1000;
                    if (cell.Property.PeriodType == "6")
                    {
                        cell.Property.Year = Convert.ToInt32(dimensionData.ID) / 10000;
                    }
                }
                // IDs strictly between 1000 and 9999 are taken as a bare year with period 1,
                // overriding the year derived above.
                if (1000 < Convert.ToInt32(dimensionData.ID) && Convert.ToInt32(dimensionData.ID) < 9999)
                {
                    cell.Property.Period = 1;
                    cell.Property.Year = Convert.ToInt32(dimensionData.ID);
                    return;
                }
                // For period type "6" the whole ID becomes the period. Otherwise the last three
                // digits do; for example, ID 12007 gives Year 12 (if unset) and Period 7.
                if (cell.Property.PeriodType == "6")
                {
                    cell.Property.Period = Convert.ToInt32(dimensionData.ID);
                    return;
                }
                cell.Property.Period = Convert.ToInt32(dimensionData.ID) % 1000;
            }
            else
            {
                // A dimension of type 107 also sets OrgId from its ID. It is still appended to the
                // dimension list like any other non-period dimension.
                if (dimensionData.TypeID == 107L)
                {
                    cell.Property.OrgId = Convert.ToInt32(dimensionData.ID);
                }
                cell.Property.LstDimensionData.Add(dimensionData);
            }
        }


        /// <summary>
        /// 添加列头
        /// </summary>
        /// <param name="pivotDataModel"></param>
        public void AddColumnHead(PivotDataModel pivotDataModel)
        {
            //合计列头的行位置
            int totalRowPosition = pivotDataModel.RptSchemeInfo.ColumnDimensionCount;
            //小计列头的列位置
            HashSet<int> lstSubPosition = new HashSet<int>();

            // Each header row i scans every filled column dimension and emits only those at level
            // i. cellPosition is the running X offset from the first column after the row
            // dimensions.
            for (int i = 1; i <= pivotDataModel.RptSchemeInfo.ColumnDimensionCount; i++)
            {
                int cellPosition = 0;
                PivotRow pivotRow = pivotDataModel.PivotTable.NewRow();
                foreach (var fillDim in pivotDataModel.DicFillColumnDimension.Values)
                {
                    if (fillDim.Level == i)
                    {
                        //先添加一个父列头
                        PivotCell pivotCell = new PivotCell();
                        pivotCell.Tag = fillDim.Key;
                        pivotCell.Value = fillDim.DimensionData.Name;
                        // The X position is StartX + RowDimensionCount + cellPosition, and the Y
                        // position is StartY + level. For example, StartX 0, 2 row dimensions and
                        // cellPosition 3 give X 5.
                        pivotCell.XPosition = pivotDataModel.PivotPosition.StartX + pivotDataModel.RptSchemeInfo.RowDimensionCount + cellPosition;
                        pivotCell.YPosition = pivotDataModel.PivotPosition.StartY + i;
                        pivotCell.PivotArea = PivotArea.ColumnArea;
                        // A plain header spans one block of item data types. A subtotal period
                        // that is itself a total also spans down to the last header row. Other
                        // subtotal periods span (EndPosition - StartPosition + 1) blocks, and
                        // other subtotals span DetailCount blocks; with 3 item types and
                        // DetailCount 4, XSpan is 12.
                        if (fillDim.IsSubTotal)
                        {
                            if (fillDim.Level == 0)
                            {
                                pivotCell.XPosition = pivotDataModel.PivotPosition.StartX;
                                pivotCell.XSpan = pivotDataModel.RptSchemeInfo.ItemDataTypes.Count;
                                pivotCell.YSpan = totalRowPosition;
                            }
                            if (fillDim.DimensionData.IsPeriod)//维度时间合计列头合并计算
                            {
                                if (fillDim.DimensionData.IsTotal)
                                {
                                    pivotCell.Value += msgSubTotal;
                                    pivotCell.XSpan = pivotDataModel.RptSchemeInfo.ItemDataTypes.Count;
                                    // With 3 column levels, a level-2 header spans 3 - 2 + 1 = 2
                                    // rows, reaching the bottom header row.
                                    pivotCell.YSpan = totalRowPosition - fillDim.Level + 1;
                                }
                                else
                                {
                                    pivotCell.XSpan = (fillDim.EndPosition - fillDim.StartPosition + 1) * pivotDataModel.RptSchemeInfo.ItemDataTypes.Count;
                                }
                            }
                            else
                            {
                                pivotCell.XSpan = pivotDataModel.RptSchemeInfo.ItemDataTypes.Count * (fillDim.DetailCount);
                            }
                        }
                        else
                        {
                            pivotCell.XSpan = pivotDataModel.RptSchemeInfo.ItemDataTypes.Count;
                        }
                        // The offset advances by the span so the next header starts after it. The
                        // padding call then adds XSpan - 1 empty cells for the covered positions.
                        cellPosition += pivotCell.XSpan;
                        pivotRow.Cells.Add(pivotCell);
                        this.AddPivotEmpCell(pivotRow, pivotCell);
                        //如果父列头是期间小计列时，合计列头只合并期间小计列
                        if (!fillDim.DimensionData.IsPeriod && fillDim.IsSubTotal || (fillDim.DimensionData.IsPeriod && fillDim.IsSubTotal && !fillDim.DimensionData.IsTotal))
                        {
                            PivotCell pivotCell2 = new PivotCell();
                            pivotCell2.Tag = fillDim.Key;
                            pivotCell2.Value = fillDim.DimensionData.Name + msgSubTotal;
                            pivotCell2.XPosition = pivotDataModel.PivotPosition.StartX + pivotDataModel.RptSchemeInfo.RowDimensionCount + cellPosition;
                            pivotCell2.XSpan = pivotDataModel.RptSchemeInfo.ItemDataTypes.Count;
                            pivotCell2.YPosition = pivotDataModel.PivotPosition.StartY + i;
                            if (fillDim.DimensionData.IsPeriod || fillDim.IsSubTotal)//维度时间合计列头合并计算
                            {
                                // The start offset of this subtotal column is recorded so that
                                // deeper rows can leave it empty, since the header above already
                                // covers it vertically.
                                lstSubPosition.Add(cellPosition);
                            }
                            pivotCell2.PivotArea = PivotArea.ColumnArea;
                            pivotCell2.YSpan = totalRowPosition - fillDim.Level + 1;
                            pivotRow.Cells.Add(pivotCell2);
                            this.AddPivotEmpCell(pivotRow, pivotCell2);
                            cellPosition += pivotCell2.XSpan;
                        }
                        // On deeper rows, when the offset reaches a recorded subtotal column, one
                        // empty cell per item type is added to step past that column.
                        if (fillDim.Level > 1 && lstSubPosition.Contains(cellPosition))
                        {
                            for (int index = 0; index < pivotDataModel.RptSchemeInfo.ItemDataTypes.Count; index++)
                            {
                                this.AddPivotEmpCell(pivotRow, pivotDataModel.PivotPosition.StartX + pivotDataModel.RptSchemeInfo.RowDimensionCount + cellPosition, pivotCell.YPosition, pivotCell.PivotArea);
                                cellPosition++;
                            }
                        }
                    }
                    else if (fillDim.Level == 0)
                    {
                        //只有第一层才会有一个合计维度的列头
                        if (i == 1)
                        {
                            PivotCell pivotCell = new PivotCell();
                            pivotCell.Tag = "";
                            pivotCell.Value = msgTotal;
                            pivotCell.XPosition = pivotDataModel.PivotPosition.StartX + pivotDataModel.RptSchemeInfo.RowDimensionCount + cellPosition;
                            pivotCell.XSpan = pivotDataModel.RptSchemeInfo.ItemDataTypes.Count;
                            pivotCell.YPosition = pivotDataModel.PivotPosition.StartY + i;
                            pivotCell.PivotArea = PivotArea.ColumnArea;
                            pivotCell.YSpan = totalRowPosition - fillDim.Level + 1;
                            pivotRow.Cells.Add(pivotCell);
                            this.AddPivotEmpCell(pivotRow, pivotCell);
                            cellPosition += pivotCell.XSpan;
                        }
                        else //除了第一层的其他层次，其合计维度起始列位置之前的位置都为空单元格
                        {
                            for (int index = 0; index < pivotDataModel.RptSchemeInfo.ItemDataTypes.Count; index++)
                            {
                                this.AddPivotEmpCell(pivotRow, pivotDataModel.PivotPosition.StartX + pivotDataModel.RptSchemeInfo.RowDimensionCount + cellPosition, pivotDataModel.PivotPosition.StartY + i, PivotArea.ColumnArea);
                                cellPosition++;
                            }
                        }

                    }
                }
                // The row is added only after every dimension has been scanned, so header rows
                // appear in level order.
                pivotDataModel.PivotTable.Rows.Add(pivotRow);
            }
        }

        /// <summary>
        /// Adds XSpan - 1 empty cells to the right of the cell, with the same Y position and area.
        /// For example, XSpan 3 at X 5 adds cells at 6 and 7, while an XSpan of 1 or less adds
        /// none.
        /// </summary>
        public void AddPivotEmpCell(PivotRow row, PivotCell cell)
        {
            for (int i = 1; i < cell.XSpan; i++)
            {
                this.AddPivotEmpCell(row, cell.XPosition + i, cell.YPosition, cell.PivotArea);
            }
        }

        /// <summary>
        /// The placeholder gets only a position and an area; no value or tag is assigned.
        /// </summary>
        public void AddPivotEmpCell(PivotRow row, int xPosition, int yPosition, PivotArea area)
        {
            PivotCell emptyCell = new PivotCell();
            emptyCell.XPosition = xPosition;
            emptyCell.YPosition = yPosition;
            emptyCell.PivotArea = area;
            row.Cells.Add(emptyCell);
        }
    }
}
