/*
 * Builds the data area of a pivot model and then lays the model's ranges out as one table.
 * BuildDataRange first saves the formulas and values of the previous data area, then replaces it
 * with a new range. It walks the filled row dimensions and, for each row it writes, places cells
 * left to right: previous-actual items, then the item cells for each filled column dimension (or
 * the items once if there are none), then actual items. Subtotal cells get sum formulas, and the
 * saved formulas are passed back in through AutoFillFormula. The finished width is written back to
 * the data and column ranges. BuildTable needs those ranges built first; AutoFillFormulaDimension
 * turns an item type's formula text into cell formulas according to the report type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Kingdee.BOS.Contracts.Permission;
using Kingdee.BOS.BusinessEntity.BusinessFlow;
using Kingdee.BOS.Contracts.BusinessFlow;
using Kingdee.BOS.Util;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.SyveDor.Common;
using Kingdee.BOS.SyveDor.Entity;
using Kingdee.BOS.SyveDor.Model;
using Kingdee.BOS.SyveDor.Report;
using Kingdee.BOS.SyveDor.Pivot;
using Kingdee.BOS.SyveDor.Entity.View;

namespace Kingdee.BOS.SyveDor.Util
{
    /// <summary>
    /// 数据透视表的数据模型构建器
    /// </summary>
    public partial class PivotDataModelBuilder:AbstractDataModelBuilder
    {

        #region 构建数据区数据

        /// <summary>
        /// 构建数据区数据
        /// </summary>
        private void BuildDataRange(PivotDataModel pivotDataModel, int budgetOrgId, ReportProperty reportProperty
            )
        {
            // Set on the model before any cell is built, so every call below that receives the
            // model already has it.
            pivotDataModel.ItemDataPositions = GetItemDataPostion(pivotDataModel); //获取总计在项目数据中的位置
            Dictionary<string, FillDimension> dicFillRowDims = pivotDataModel.DicFillRowDimension;
            Dictionary<string, FillDimension> dicFillColumnDims = pivotDataModel.DicFillColumnDimension;
            //初始化数据区的位置
            PivotPosition dataPosition = new PivotPosition();
            // The data area sits right of the row header and below the column-dimension header
            // rows plus one more row: a pivot at StartX 0, StartY 0 with a 2-column row header and
            // 2 column dimensions starts its data at X 2, Y 3.
            dataPosition.StartX = pivotDataModel.PivotPosition.StartX + pivotDataModel.RowRange.Position.ColumnCount;
            dataPosition.StartY = pivotDataModel.PivotPosition.StartY + pivotDataModel.RptSchemeInfo.ColumnDimensionCount + 1;
            // Provisional width; it is replaced by the real count of filled columns once all rows
            // are built.
            dataPosition.ColumnCount = pivotDataModel.ColumnRange.Position.ColumnCount;
            // Counts every filled row entry, including subtotal rows that later get no data row.
            dataPosition.RowCount = dicFillRowDims.Count;

            PivotRange dataRange = new PivotRange(dataPosition, RangeType.DataRange, true);
            dataRange.RangeType = RangeType.DataRange;

            //先记住有公式的明细单元格，uis的参数也要返回本期实际值
            Dictionary<string, CellFomulaValue> dicCellFormula = new Dictionary<string, CellFomulaValue>();
            // The old range is about to be replaced, so its cells must be read first. Total cells
            // and cells whose item type fetches data itself are skipped; among data and
            // attached-data cells, one is kept only if it has a formula, a statistics formula or a
            // value other than blank or "0".
            if (pivotDataModel.DataRange != null)
            {
                foreach (PivotRow row in pivotDataModel.DataRange.Rows.Values)
                {
                    foreach (PivotCell cell in row)
                    {
                        if (cell.IsTotal || cell.Property.ItemDataType.AutoGetData)
                        {
                            continue;
                        }
                        if (cell.PivotArea == PivotArea.DataArea || cell.PivotArea == PivotArea.AttachDataArea)
                        {
                            if (!string.IsNullOrWhiteSpace(cell.Formula)
                                || !string.IsNullOrWhiteSpace(cell.SJFormula)
                                || (!string.IsNullOrWhiteSpace(cell.Value) && !cell.Value.Equals("0")))
                            {
                                // Keyed by cell tag; a later cell with the same tag overwrites the
                                // earlier entry.
                                dicCellFormula[cell.Tag] = new CellFomulaValue() { Formula = cell.Formula, SJFormula = cell.SJFormula, Value = cell.Value };
                            }
                        }
                    }
                }
            }

            // The empty new range replaces the old one only after the snapshot above; it is
            // assigned again at the end once its width is final.
            pivotDataModel.DataRange = dataRange;

            PivotCell cellData;
            // Index of the data row being written; it advances only for row entries that actually
            // produce cells.
            int rowIndex = 0;
            // Position of the current item within the current column dimension block, including
            // items skipped in subtotal columns; the column-total formulas use it as an offset.
            int intShowRow = 0;
            // Column within the current data row; each written cell takes this column and then
            // moves it right by one.
            int intFill = 0;

            // Running count of subtotal row entries that were skipped without producing a data
            // row.
            int colIndex = 0;
            //列汇总时，便于查找列坐标，Key为列代码，Value为下面汇总的列数
            Dictionary<int, int> dicDimensionToSeq = new Dictionary<int, int>();
            //下面3行为解决行汇总格子取数错误问题。
            int dataCellIndex = -1;
            // Row groups not flagged as totals; compared below with the full list to see whether
            // any group is a total group.
            List<long> rowDimensionIds = pivotDataModel.RptSchemeInfo.RowDimensionGroup.Where(p => !p.IsTotal).Select(p => p.DimensionId).ToList();
            List<long> allRowDimensionIds = pivotDataModel.RptSchemeInfo.RowDimensionGroup.Select(p => p.DimensionId).ToList();
            foreach (FillDimension rowDimData in dicFillRowDims.Values)
            {
                dataCellIndex++;
                dicDimensionToSeq.Add(dataCellIndex, colIndex);
                // A subtotal entry whose dimension type is one of the non-total row groups gets no
                // data row; its map value is the count including itself.
                if (rowDimData.IsSubTotal && rowDimensionIds.Contains(rowDimData.DimensionData.TypeID))
                {
                    colIndex = colIndex + 1;
                    dicDimensionToSeq[dataCellIndex] = colIndex;//行汇总行对应的列索引，应该是下一个列集对应的colindex,关键是与rowIndex的起始值一致
                    continue;
                }
                else
                {
                    // Both counters restart for every written row, so each row's cells begin at
                    // column 0.
                    intShowRow = 0;
                    intFill = 0;
                    //循环项目，填充项目数据
                    foreach (ItemData item in pivotDataModel.RptSchemeInfo.ItemPreActualDataTypes)
                    {
                        cellData = GetPivotDataCell(pivotDataModel, reportProperty, intFill,
                            rowIndex, item, rowDimData, budgetOrgId, dataPosition, dataSourceObj: null, preActual: true);

                        //列汇总的公式要求写在找到的列遍历中
                        if (rowDimData.IsSubTotal)
                        {
                            // Row subtotal cells get their formula from the row map, so rows that
                            // were skipped are not counted.
                            SetRowTotalFormula(pivotDataModel, item, rowDimData, cellData, dataPosition, dicDimensionToSeq);
                        }

                        // Gives the saved formula or value of the old range back to this cell,
                        // with the previous-actual flag set.
                        AutoFillFormula(cellData, pivotDataModel, dicCellFormula, reportProperty, preActual: true);

                        dataRange.SetValue(intFill, rowIndex, cellData);
                        intFill++;
                    }

                    // Without column dimensions the items are written once per row, with no total
                    // formula and no call to AutoFillFormula.
                    if (dicFillColumnDims.Count == 0)
                    {
                        intShowRow = 0;
                        foreach (ItemData item in pivotDataModel.RptSchemeInfo.ItemDataTypes)
                        {
                            cellData = GetPivotDataCell(pivotDataModel, reportProperty, intFill,
                                rowIndex, item, rowDimData, budgetOrgId, dataPosition, dataSourceObj: null, preActual: false);
                            dataRange.SetValue(intFill, rowIndex, cellData);
                            intShowRow++;
                            intFill++;
                        }
                    }
                    else
                    {
                        // colShowPosition counts item slots skipped so far in subtotal columns,
                        // colStartPosition is the ordinal of the current column entry, and the two
                        // dictionaries record, for each entry visited in this row, the skip count
                        // at that point and the entry itself.
                        int colShowPosition = 0;
                        int colStartPosition = -1;
                        // Used below to tell whether the current column entry is the last one.
                        string lastDicFillColumnKey = dicFillColumnDims.Keys.LastOrDefault();
                        Dictionary<int, int> currentColSeqs = new Dictionary<int, int>();
                        Dictionary<int, FillDimension> currentColDims = new Dictionary<int, FillDimension>();
                        foreach (KeyValuePair<string, FillDimension> dimData in dicFillColumnDims)
                        {
                            colStartPosition++;
                            currentColSeqs.Add(colStartPosition, colShowPosition);
                            intShowRow = 0;
                            FillDimension colDimData = dimData.Value;
                            currentColDims.Add(colStartPosition, colDimData);
                            // A column entry produces no cells at all when it is a non-total
                            // subtotal covering exactly one detail; every other entry is filled.
                            if (!colDimData.IsSubTotal
                               || colDimData.IsTotal
                               || colDimData.LstDetail.Count != 1
                               || colDimData.DetailCount != 1)
                            {
                                // Counts the items left out in this column entry; some
                                // column-total formulas subtract it from the item position.
                                int skipItemCount = 0;
                                //循环项目，填充项目数据
                                foreach (ItemData item in pivotDataModel.RptSchemeInfo.ItemDataTypes)
                                {
                                    // A subtotal column holds only the total items, while an
                                    // ordinary column holds every item.
                                    if (item.IsTotal || !colDimData.IsSubTotal)
                                    {
                                        cellData = GetPivotDataCell(pivotDataModel, reportProperty, intFill,
                                            rowIndex, item, rowDimData, budgetOrgId, dataPosition, colDimData, preActual: false);

                                        if (rowDimData.IsSubTotal)
                                        {
                                            // Grand-total row case: the row is a total, there is
                                            // at least one row group, and no row group is flagged
                                            // as a total, so the non-total list equals the full
                                            // list.
                                            if (rowDimData.IsTotal && rowDimensionIds.Count != 0
                                                && rowDimensionIds.All(allRowDimensionIds.Contains)
                                                && rowDimensionIds.Count == allRowDimensionIds.Count)
                                            {
                                                // The sum runs down the cell's own sheet column,
                                                // from the first to the last detail row. Data rows
                                                // start one below StartY. Each detail number is
                                                // reduced by the skip count stored under that number
                                                // minus one, and 0 is used when that key is missing.
                                                int startX = dataPosition.StartX;
                                                int startY = dataPosition.StartY + 1;
                                                int firstDetail = rowDimData.LstDetail.First();
                                                int lastDetail = rowDimData.LstDetail.Last();
                                                string colChar = pivotDataModel.DicNumberToChar[cellData.XPosition + startX];
                                                string range = string.Empty;
                                                int firstOffset = 0;
                                                if (dicDimensionToSeq.ContainsKey(rowDimData.LstDetail.FirstOrDefault() - 1))
                                                {
                                                    firstOffset = dicDimensionToSeq[rowDimData.LstDetail.FirstOrDefault() - 1];
                                                }
                                                int lastOffset = 0;
                                                if (dicDimensionToSeq.ContainsKey(rowDimData.LstDetail.LastOrDefault() - 1))
                                                {
                                                    lastOffset = dicDimensionToSeq[rowDimData.LstDetail.LastOrDefault() - 1];
                                                }
                                                if (item.DataProperty == 0 || item.DataProperty == 1 || item.DataProperty == 2
                                                    || item.DataProperty == 3 || item.DataProperty == 6)
                                                {
                                                    // With StartY 3, details 1 and 4, map[0] = 0 and
                                                    // map[3] = 1, the rows are 4+1-0 = 5 and 4+4-1 = 7,
                                                    // giving a range such as "D5:D7".
                                                    range = colChar + (startY + firstDetail - firstOffset) + ":" + colChar + (startY + lastDetail - lastOffset);
                                                    if (item.DataProperty == 0 || item.DataProperty == 1
                                                        || item.DataProperty == 3 || item.DataProperty == 6)
                                                    {
                                                        cellData.Formula = GetSummaryFormula(SummaryType.Sum, range);
                                                    }
                                                    SetAutoFormula(pivotDataModel, cellData, dataPosition);
                                                }
                                            }
                                            else
                                            {
                                                // Other row subtotals, including totals when some
                                                // row group is a total group, use the row map.
                                                SetRowTotalFormula(pivotDataModel, item, rowDimData, cellData, dataPosition, dicDimensionToSeq);
                                            }
                                        }
                                        else if (colDimData.IsSubTotal)
                                        {
                                            #region 列求和写法
                                            // detailPosition is the first detail's Seq.
                                            // dicColDetail maps each detail Seq to its ordinal
                                            // among all column entries, and a detail with no
                                            // matching Seq is left out.
                                            int detailPosition = colDimData.LstDetail.FirstOrDefault();
                                            Dictionary<int, int> dicColDetail = new Dictionary<int, int>();
                                            //获取列汇总所属的列明细
                                            foreach (int d in colDimData.LstDetail)
                                            {
                                                int c = -1;
                                                foreach (KeyValuePair<string, FillDimension> dData in dicFillColumnDims)
                                                {
                                                    c += 1;
                                                    if (dData.Value.Seq == d)
                                                    {
                                                        dicColDetail.Add(d, c);
                                                        break;
                                                    }
                                                }
                                            }

                                            //当该次循环的列为合计时
                                            if (colDimData.DimensionData.IsTotal && colDimData.LstDetail.Count != 0)
                                            {
                                                // For the final column entry, the test on that last
                                                // matching entry is whether it is a subtotal.
                                                if (dimData.Key == lastDicFillColumnKey)//当列汇总位于遍历的列集的最后一列时
                                                {
                                                    if ((currentColDims.Any(p => p.Value.Seq == detailPosition
                                                            && (!p.Value.IsSubTotal || p.Value.IsTotal || p.Value.LstDetail.Count != 1 || p.Value.DetailCount != 1))
                                                        && currentColDims.Where(p => p.Value.Seq == detailPosition
                                                            && (!p.Value.IsSubTotal || p.Value.IsTotal || p.Value.LstDetail.Count != 1 || p.Value.DetailCount != 1)).LastOrDefault().Value.IsSubTotal)
                                                        || currentColDims.Any(p => p.Value.Seq == detailPosition
                                                            && p.Value.IsShowTotal && p.Value.IsSubTotal && p.Value.LstDetail != null && p.Value.LstDetail.Count > 1))
                                                    {
                                                        SetColumnTotalFormula(pivotDataModel, item, colDimData, cellData, intShowRow - skipItemCount, dataPosition, rowIndex, currentColSeqs, dicColDetail);
                                                    }
                                                    else
                                                    {
                                                        SetColumnTotalFormula(pivotDataModel, item, colDimData, cellData, intShowRow, dataPosition, rowIndex, currentColSeqs, dicColDetail);
                                                    }
                                                }
                                                else//否则先判断
                                                {
                                                    // For a total that is not the final column entry,
                                                    // the test on that last matching entry is whether
                                                    // its dimension data is a total.
                                                    if ((currentColDims.Any(p => p.Value.Seq == detailPosition
                                                            && (!p.Value.IsSubTotal || p.Value.IsTotal || p.Value.LstDetail.Count != 1 || p.Value.DetailCount != 1))
                                                        && currentColDims.Where(p => p.Value.Seq == detailPosition
                                                            && (!p.Value.IsSubTotal || p.Value.IsTotal || p.Value.LstDetail.Count != 1 || p.Value.DetailCount != 1)).LastOrDefault().Value.DimensionData.IsTotal)
                                                        || currentColDims.Any(p => p.Value.Seq == detailPosition
                                                            && p.Value.IsShowTotal && p.Value.IsSubTotal && p.Value.LstDetail != null && p.Value.LstDetail.Count > 1))
                                                    {
                                                        SetColumnTotalFormula(pivotDataModel, item, colDimData, cellData, intShowRow - skipItemCount, dataPosition, rowIndex, currentColSeqs, dicColDetail);
                                                    }
                                                    else
                                                    {
                                                        SetColumnTotalFormula(pivotDataModel, item, colDimData, cellData, intShowRow, dataPosition, rowIndex, currentColSeqs, dicColDetail);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Non-total column subtotals use the same test as
                                                // the final-column case: whether the last matching
                                                // entry is a subtotal.
                                                if ((currentColDims.Any(p => p.Value.Seq == detailPosition
                                                        && (!p.Value.IsSubTotal || p.Value.IsTotal || p.Value.LstDetail.Count != 1 || p.Value.DetailCount != 1))
                                                    && currentColDims.Where(p => p.Value.Seq == detailPosition
                                                        && (!p.Value.IsSubTotal || p.Value.IsTotal || p.Value.LstDetail.Count != 1 || p.Value.DetailCount != 1)).LastOrDefault().Value.IsSubTotal)
                                                    || currentColDims.Any(p => p.Value.Seq == detailPosition
                                                        && p.Value.IsShowTotal && p.Value.IsSubTotal && p.Value.LstDetail != null && p.Value.LstDetail.Count > 1))
                                                {
                                                    SetColumnTotalFormula(pivotDataModel, item, colDimData, cellData, intShowRow - skipItemCount, dataPosition, rowIndex, currentColSeqs, dicColDetail);
                                                }
                                                else
                                                {
                                                    SetColumnTotalFormula(pivotDataModel, item, colDimData, cellData, intShowRow, dataPosition, rowIndex, currentColSeqs, dicColDetail);
                                                }
                                            }
                                            #endregion
                                        }

                                        // Every cell filled for a column entry gets the saved
                                        // formula or value, with the previous-actual flag cleared.
                                        AutoFillFormula(cellData, pivotDataModel, dicCellFormula, reportProperty, preActual: false);

                                        dataRange.SetValue(intFill, rowIndex, cellData);
                                        intShowRow++;
                                        intFill++;
                                        continue;
                                    }
                                    else if (colDimData.IsSubTotal)
                                    {
                                        // A skipped item uses no data column, since intFill does
                                        // not move. It still moves the item position and the
                                        // stored skip count, so later formulas can line up with
                                        // the header columns.
                                        colShowPosition += 1;
                                        intShowRow += 1;
                                        currentColSeqs[colStartPosition] = colShowPosition;
                                        skipItemCount++;
                                        continue;
                                    }
                                }
                            }
                        }
                    }
                }
                //行汇总项目行
                foreach (ItemData item in pivotDataModel.RptSchemeInfo.ItemActualDataTypes)
                {
                    cellData = GetPivotDataCell(pivotDataModel, reportProperty,
                       intFill, rowIndex, item, rowDimData, budgetOrgId, dataPosition, dataSourceObj: null, preActual: true);

                    //列汇总的公式要求写在找到的列遍历中
                    if (rowDimData.IsSubTotal)
                    {
                        SetRowTotalFormula(pivotDataModel, item, rowDimData, cellData, dataPosition, dicDimensionToSeq);
                    }

                    AutoFillFormula(cellData, pivotDataModel, dicCellFormula, reportProperty, preActual: true);

                    dataRange.SetValue(intFill, rowIndex, cellData);

                    intFill++;
                }
                // Reached only by written rows; skipped subtotal entries leave by continue before
                // this point.
                rowIndex++;
            }

            //重新调整透视表数据区的大小
            dataRange.Position.ColumnCount = intFill;
            // The column header is only ever shrunk here to match the data width, never widened.
            if (pivotDataModel.ColumnRange.Position.ColumnCount > intFill)
            {
                //由于列头会先生成列总及列总计所在的列，因此先修正当次循环的列头信息
                pivotDataModel.ColumnRange.Position.ColumnCount = intFill;
            }
            pivotDataModel.DataRange = dataRange;
        }

        #endregion

        #region 自动填充公式-Dimension

        /// <summary>
        /// 自动填充公式
        /// </summary>
        /// <param name="cell">单元格</param>
        /// <param name="pivotDataModel">用于构建透视表的数据模型</param>
        /// <param name="reportProperty">报表属性</param>
        /// <param name="preActual">上期实际</param>
        /// <returns></returns>
        private PivotCell AutoFillFormulaDimension(PivotCell cell, PivotDataModel pivotDataModel
            , ReportProperty reportProperty, bool preActual)
        {
            // False while the item formula is handled and true for the statistics formula;
            // GetFormulaInfo receives it with each.
            bool isSJFormula = false; //是否是统计方式取值公式，默认为否
            if (!string.IsNullOrWhiteSpace(cell.Property.ItemDataType.Formula))
            {
                // Only report types 60, 61 and 66 take the item formula; for other types Formula
                // is left as it was.
                if (reportProperty.ReportType == 60
                    || reportProperty.ReportType == 61
                    || reportProperty.ReportType == 66)
                {
                    string formula = ClearWhiteSpace(cell.Property.ItemDataType.Formula.Trim());
                    //将参数转换为实际值
                    string newFormula = GetFormulaInfo(formula, cell, pivotDataModel, reportProperty, isSJFormula, preActual);
                    newFormula.TrimStart();
                    //因为excel内也带入了=符号，而base里面的公式也带=号
                    //uis里面使用的editor中SetTextCellValue方法会自动将参数里所带的=符号去掉
                    //而saveXml方法不会，所以这边先做下处理
                    if (newFormula.StartsWith("="))
                    {
                        // Drops one leading "=", so "=A1+B1" is stored as "A1+B1".
                        newFormula = newFormula.Substring(1);
                    }

                    cell.Formula = newFormula;
                }
            }

            // The statistics formula is converted for every report type, but it is stored only for
            // the types tested below.
            if (!string.IsNullOrWhiteSpace(cell.Property.ItemDataType.SJDataFormula))
            {
                isSJFormula = true;
                string sjFormula = ClearWhiteSpace(cell.Property.ItemDataType.SJDataFormula.Trim());
                //将参数转换为实际值
                string newSJFormula = GetFormulaInfo(sjFormula, cell, pivotDataModel, reportProperty, isSJFormula, preActual);

                newSJFormula.TrimStart();
                //因为excel内也带入了=符号，而base里面的公式也带=号
                //uis里面使用的editor中SetTextCellValue方法会自动将参数里所带的=符号去掉
                //而saveXml方法不会，所以这边先做下处理
                if (newSJFormula.StartsWith("="))
                {
                    newSJFormula = newSJFormula.Substring(1);
                }

                // Type 60 keeps it apart from the item formula; types 62 and 63 store it as the
                // cell formula, and other types drop it.
                if (reportProperty.ReportType == 60)
                {
                    cell.SJFormula = newSJFormula;
                }
                else if (reportProperty.ReportType == 62 || reportProperty.ReportType == 63)
                {
                    cell.Formula = newSJFormula;
                }
            }

            // The same cell is changed in place and returned.
            return cell;
        }
        #endregion


        /// <summary>
        /// 构建透视表数据
        /// </summary>
        private void BuildTable(PivotDataModel pivotDataModel)
        {
            // Each head row is followed on the same table row by the column header row with the
            // same index, so ColumnRange needs at least as many rows as HeadRange whenever column
            // filling is on.
            PivotTable table = new PivotTable();
            for (int i = 0; i < pivotDataModel.HeadRange.Position.RowCount; i++)
            {
                PivotRow row = table.NewRow();
                PivotRow headRow = pivotDataModel.HeadRange.Rows[i];
                for (int j = 0; j < pivotDataModel.HeadRange.Position.ColumnCount; j++)
                {
                    row.Cells.Add(headRow[j]);
                }
                // When nothing is filled, the column header is left out and the table ends after
                // the item-name row.
                if (pivotDataModel.FillDimType != FillDimensionTypeEnum.None)
                {
                    PivotRow columnRow = pivotDataModel.ColumnRange.Rows[i];
                    for (int j = 0; j < pivotDataModel.ColumnRange.Position.ColumnCount; j++)
                    {
                        row.Cells.Add(columnRow[j]);
                    }
                }
                table.Rows.Add(row);
            }
            //在此暂时添加一行，用于放置各个指标名
            PivotRow itemRow = table.NewRow();
            // Blank title cells are dropped, so this row can hold fewer cells than the head rows.
            foreach (PivotCell cell in pivotDataModel.TitleRange.Rows[0])
            {
                if (string.IsNullOrWhiteSpace(cell.Value))
                {
                    continue;
                }
                itemRow.Cells.Add(cell);
            }
            table.Rows.Add(itemRow);
            if (pivotDataModel.FillDimType == FillDimensionTypeEnum.None)
            {
                //将表格生成信息赋给透视对象
                pivotDataModel.PivotTable = table;
                return;
            }

            //循环写入行头+数据区
            for (int i = 0; i < pivotDataModel.RowRange.Position.RowCount; i++)
            {
                #region 控制第一列即纬度列全部列到透视表中
                PivotRow itemRow1 = table.NewRow();
                PivotRow rowRowRange = pivotDataModel.RowRange.Rows[i];
                for (int j = 0; j < pivotDataModel.RowRange.Position.ColumnCount; j++)
                {
                    itemRow1.Cells.Add(rowRowRange[j]);
                }
                //循环行数据区
                PivotRow dataRow1 = pivotDataModel.DataRange.Rows[i];
                // Uses the width set at the end of BuildDataRange, so cells past the final intFill
                // are not copied.
                for (int j = 0; j < pivotDataModel.DataRange.Position.ColumnCount; j++)
                {
                    itemRow1.Cells.Add(dataRow1[j]);
                }
                table.Rows.Add(itemRow1);
                #endregion
            }

            // Replaces any table the model held before.
            pivotDataModel.PivotTable = table;
        }
    }
}
