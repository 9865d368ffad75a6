/*
 * Lays out the header of a pivot report. BuildTitleRange fills a one-row title strip with the
 * sequence, row-dimension and data-item captions. BuildColumnRange places the multi-row
 * column-header block over the data columns and has FillColumnRange write each fill column
 * dimension's caption, merged spans and subtotal or total group labels. GetFillColumnCount gives
 * both builders an expected width for the data-column area, and each builder then corrects its
 * range's ColumnCount to the columns it actually laid out. Both read RptSchemeInfo and
 * DicFillColumnDimension from the model and store their range in TitleRange or ColumnRange; the
 * title row sits directly below the ColumnDimensionCount header rows.
 */
using Kingdee.BOS.SyveDor.Entity;
using Kingdee.BOS.SyveDor.Pivot;
using Kingdee.BOS.Resource;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.SyveDor.Util
{
    public partial class PivotDataModelBuilder : AbstractDataModelBuilder
    {
        /// <summary>
        /// 构造表头范围
        /// </summary>
        /// <param name="pivotDataModel"></param>
        private void BuildTitleRange(PivotDataModel pivotDataModel)
        {
            // The width starts at one column per row dimension and grows with extend properties,
            // data columns and the sequence column; it is only an initial size, replaced at the
            // end by the number of columns really written.
            int columnCount = pivotDataModel.RptSchemeInfo.RowDimensionCount;

            // With split names every extend property of a row dimension gets its own title column,
            // so each one is counted.
            if (pivotDataModel.RptSchemeInfo.ShowNameSplit)
            {
                foreach (var dim in pivotDataModel.RptSchemeInfo.RowDimensionGroup)
                {
                    foreach (var p in dim.ExtendProperties)
                    {
                        columnCount++;
                    }
                }
            }
            // With no fill column dimensions, or filling turned off, each data item type,
            // previous-period type and current-period type takes one column; otherwise
            // GetFillColumnCount sizes the fill layout and already includes the previous and
            // current period types.
            if (pivotDataModel.DicFillColumnDimension.Count == 0 || pivotDataModel.FillDimType == FillDimensionType.None)
            {
                columnCount += pivotDataModel.RptSchemeInfo.ItemDataTypes.Count;
                columnCount += pivotDataModel.RptSchemeInfo.ItemPreActualDataTypes.Count + pivotDataModel.RptSchemeInfo.ItemActualDataTypes.Count;
            }
            else
            {
                columnCount += GetFillColumnCount(pivotDataModel);
            }
            // A sequence column placed before or after the row dimensions needs one extra column.
            if (pivotDataModel.RptSchemeInfo.SeqType == SeqType.Ahead || pivotDataModel.RptSchemeInfo.SeqType == SeqType.Behind)
            {
                columnCount++;
            }
            // The title is a single row placed ColumnDimensionCount rows below the model origin,
            // under the column header, starting at the model's left column.
            PivotRange titleRange = new PivotRange(
                new PivotPosition
                {
                    StartX = pivotDataModel.PivotPosition.StartX,
                    StartY = pivotDataModel.PivotPosition.StartY + pivotDataModel.RptSchemeInfo.ColumnDimensionCount,
                    RowCount = Convert.ToInt32(1),
                    ColumnCount = columnCount
                },

               RangeType.TitleRange, true);
            titleRange.RangeType = RangeType.TitleRange;
            pivotDataModel.TitleRange = titleRange;
            // columnIndex is the next free cell in the title row; every caption written below
            // advances it, so its final value is the real width.
            int columnIndex = 0;
            string value = "";
            //行维度标题显示
            if (pivotDataModel.RptSchemeInfo.SeqType == SeqType.Ahead)
            {
                // The sequence column gets an empty tag, so it is tied to no dimension or data
                // item.
                titleRange.SetTag(columnIndex, 0, "");
                titleRange.SetValue(columnIndex, 0, ResManager.LoadKDString("序号", "00215203030035429", Kingdee.BOS.Resource.SubSystemType.BOS));
                columnIndex++;
            }
            int i = 0;
            // i is advanced once per dimension in every branch, so RowDimensionGroup[i] is the
            // same item as dim.
            foreach (DimensionItem dim in pivotDataModel.RptSchemeInfo.RowDimensionGroup)
            {
                value = dim.DimensionTitle;
                if (pivotDataModel.RptSchemeInfo.ShowNameSplit)
                {
                    if (pivotDataModel.RptSchemeInfo.ShowNameFirst)
                    {
                        // Here the extend properties fill the columns ahead of the dimension's own
                        // caption; walking them in reverse while writing from the rightmost of
                        // those columns leftward keeps their stored order, e.g. with properties
                        // P1, P2 and columnIndex 1, P2 lands at 2, P1 at 1 and the caption at 3.
                        var columnIndex1 = columnIndex + dim.ExtendProperties.Count - 1;
                        foreach (var p in dim.ExtendProperties.Reverse())
                        {
                            var key = p.Key;
                            var value1 = p.Value;
                            // Extend property columns are tagged DimensionId_key so they can be
                            // told apart from the dimension's own column, which is tagged with the
                            // bare DimensionId.
                            titleRange.SetTag(columnIndex1, 0, pivotDataModel.RptSchemeInfo.RowDimensionGroup[i].DimensionId + "_" + key);
                            titleRange.SetValue(columnIndex1, 0, value1);
                            columnIndex1--;
                            columnIndex++;
                        }
                        titleRange.SetTag(columnIndex, 0, pivotDataModel.RptSchemeInfo.RowDimensionGroup[i].DimensionId.ToString());
                        titleRange.SetValue(columnIndex, 0, value);
                        columnIndex++;
                        i++;
                    }
                    else
                    {
                        // Otherwise the caption comes first and the extend properties follow in
                        // their stored order.
                        titleRange.SetTag(columnIndex, 0, pivotDataModel.RptSchemeInfo.RowDimensionGroup[i].DimensionId.ToString());
                        titleRange.SetValue(columnIndex, 0, value);
                        columnIndex++;
                        i++;
                        foreach (var p in dim.ExtendProperties)
                        {
                            var key = p.Key;
                            var value1 = p.Value;
                            // i has already been advanced, so i - 1 points back to the current
                            // dimension.
                            titleRange.SetTag(columnIndex, 0, pivotDataModel.RptSchemeInfo.RowDimensionGroup[i - 1].DimensionId + "_" + key);
                            titleRange.SetValue(columnIndex, 0, value1);
                            columnIndex++;
                        }
                    }
                }
                else
                {
                    // Without split names each row dimension takes a single column.
                    titleRange.SetTag(columnIndex, 0, pivotDataModel.RptSchemeInfo.RowDimensionGroup[i].DimensionId.ToString());
                    titleRange.SetValue(columnIndex, 0, value);
                    columnIndex++;
                    i++;
                }
            }
            if (pivotDataModel.RptSchemeInfo.SeqType == SeqType.Behind)
            {
                titleRange.SetTag(columnIndex, 0, "");
                titleRange.SetValue(columnIndex, 0, ResManager.LoadKDString("序号", "00215203030035429", Kingdee.BOS.Resource.SubSystemType.BOS));
                columnIndex++;
            }
            //标题的上期数据标题
            foreach (var itemTypes in pivotDataModel.RptSchemeInfo.ItemPreActualDataTypes)
            {
                // Previous-period data columns come right after the row-dimension part, each
                // tagged with its type Key and carrying the item type as item data.
                titleRange.SetTag(columnIndex, 0, itemTypes.Key.ToString());
                titleRange.SetValue(columnIndex, 0, itemTypes.Name);
                titleRange.SetItemData(columnIndex, 0, itemTypes);
                columnIndex++;
            }
            //标题 如果没有分期 或列不填充 就直接显示标准化后的数据标题，如果有填充列维度，则根据填充列维度和数据类型原始数量，显示响应的标题
            if (pivotDataModel.DicFillColumnDimension.Count == 0 || pivotDataModel.FillDimType == FillDimensionType.None)
            {
                //无分期
                foreach (var itemTypes in pivotDataModel.RptSchemeInfo.ItemDataTypes)
                {
                    // Each data item type gets one title column, in its configured order.
                    titleRange.SetTag(columnIndex, 0, itemTypes.Key.ToString());
                    titleRange.SetValue(columnIndex, 0, itemTypes.Name);
                    titleRange.SetItemData(columnIndex, 0, itemTypes);
                    columnIndex++;
                }
            }
            else
            {
                //先循环填充列，再循环标准数据  显示规则
                //基本数据：  期间   A1  B1  C1   小计   A2  B2  C2
                //             上个月　销售额 销售量 成本  销售额 销售量 成本
                //根据 格式不同
                //1：期间小计   期间==》 小计
                //2：指标小计   指标==》 小计
                //排列方式 不同
                //顺次 ==》交叉
                foreach (FillDimension fillDim in pivotDataModel.DicFillColumnDimension.Values)
                {
                    // Item captions repeat under every fill column in dictionary order, matching
                    // the order FillColumnRange uses for the header.
                    foreach (var itemTypes in pivotDataModel.RptSchemeInfo.ItemDataTypes)
                    {
                        //小计的列，只显示合计的数据类型
                        if (fillDim.IsSubTotal && !itemTypes.IsTotal)
                        {
                            // Subtotal fill columns show only item types flagged IsTotal; e.g.
                            // with three item types of which one is a total, a subtotal fill
                            // column gets one title column.
                            continue;
                        }
                        // Tag and item data are written before it is known whether the column is
                        // kept; when a subtotal column is suppressed below, columnIndex stays put
                        // and the next column written overwrites them.
                        titleRange.SetTag(columnIndex, 0, itemTypes.Key.ToString());
                        titleRange.SetItemData(columnIndex, 0, itemTypes);
                        // A subtotal that is not the grand total, has a single detail with
                        // DetailCount 1 and is not placed ahead takes no title column;
                        // FillColumnRange applies the same test as subOrTotalFlag, so title and
                        // header stay aligned.
                        if (fillDim.IsSubTotal)
                        {
                            //什么情况的小计列需要去除小计标志
                            //1.不是统计到指标的小计列,即不是最内层小计
                            //2.是最内层小计，但是对小计中的列头显示无影响
                            //3.是最内层小计，对小计中的列头显示有影响，但是小计列在前所以无影响
                            if (!fillDim.IsTotal && fillDim.LstDetail.Count == 1 && fillDim.DetailCount == 1 && pivotDataModel.RptSchemeInfo.ColTotalType != TotalType.Ahead)
                            {
                            }
                            else
                            {
                                // Kept subtotal columns append msgSubTotal to the item name.
                                titleRange.SetValue(columnIndex, 0, itemTypes.Name + msgSubTotal);
                                columnIndex++;
                            }
                        }
                        else
                        {
                            titleRange.SetValue(columnIndex, 0, itemTypes.Name);
                            columnIndex++;
                        }
                    }
                }
            }
            //标题的本期数据标题
            foreach (var itemTypes in pivotDataModel.RptSchemeInfo.ItemActualDataTypes)
            {
                // Current-period data columns close the title row.
                titleRange.SetTag(columnIndex, 0, itemTypes.Key.ToString());
                titleRange.SetValue(columnIndex, 0, itemTypes.Name);
                titleRange.SetItemData(columnIndex, 0, itemTypes);
                columnIndex++;
            }
            // The initial count includes suppressed subtotal columns, so the width is reset to the
            // columns actually written.
            titleRange.Position.ColumnCount = columnIndex;
        }

        /// <summary>
        /// 构造列头范围
        /// </summary>
        /// <param name="pivotDataModel"></param>
        private void BuildColumnRange(PivotDataModel pivotDataModel, ReportProperty reportProperty)
        {
            // The header block is ColumnDimensionCount rows tall, one row per column dimension
            // level.
            int columnCount0 = pivotDataModel.RptSchemeInfo.ColumnDimensionCount;
            PivotPosition PivotPosition = new PivotPosition();
            // i0 counts the extra title columns taken by split extend properties, so the header
            // starts to the right of every row-dimension column.
            int i0 = 0;
            if (pivotDataModel.RptSchemeInfo.ShowNameSplit)
            {
                foreach (var dim in pivotDataModel.RptSchemeInfo.RowDimensionGroup)
                {
                    foreach (var p in dim.ExtendProperties)
                    {
                        i0++;
                    }
                }
            }
            // Left edge is the origin plus one column per row dimension plus extend property
            // columns; e.g. origin 0, two row dimensions and one extend property give 3, or 4 with
            // a sequence column.
            PivotPosition.StartX = pivotDataModel.PivotPosition.StartX + pivotDataModel.RptSchemeInfo.RowDimensionCount + i0;
            // The header starts at the origin row; BuildTitleRange puts the title row directly
            // below these rows.
            PivotPosition.StartY = pivotDataModel.PivotPosition.StartY;
            if (pivotDataModel.RptSchemeInfo.SeqType == SeqType.Ahead || pivotDataModel.RptSchemeInfo.SeqType == SeqType.Behind)
            {
                PivotPosition.StartX += 1;
            }
            PivotPosition.RowCount = columnCount0;

            // Initial width only; FillColumnRange may replace it with the number of columns it
            // actually fills.
            PivotPosition.ColumnCount = GetFillColumnCount(pivotDataModel);

            PivotRange columnRange = new PivotRange(
               PivotPosition,
               RangeType.ColumnRange, true);
            columnRange.RangeType = RangeType.ColumnRange;

            // The count FillColumnRange returns is not used here; what matters is the ColumnCount
            // it sets on the range.
            FillColumnRange(pivotDataModel, columnRange, reportProperty);
            pivotDataModel.ColumnRange = columnRange;

        }

        public int GetFillColumnCount(PivotDataModel pivotDataModel)
        {
            // Without fill column dimensions the data area is one column per item type. With them,
            // each ordinary fill column repeats every item type and each subtotal fill column adds
            // TotalCount columns; e.g. 3 fill columns of which 1 is a subtotal, 4 item types and
            // TotalCount 2 give 2*4 + 1*2 = 10.
            int columnCount = pivotDataModel.RptSchemeInfo.ItemDataTypes.Count;
            int fillCount00 = pivotDataModel.DicFillColumnDimension.Count;
            if (fillCount00 > 0)
            {
                int totalCount = pivotDataModel.DicFillColumnDimension.Where(p => p.Value.IsSubTotal == true).Count();
                columnCount = (fillCount00 - totalCount) * pivotDataModel.RptSchemeInfo.ItemDataTypes.Count + totalCount * pivotDataModel.RptSchemeInfo.ItemDataTypes.TotalCount;
            }

            // Previous and current period columns are added once, outside the repetition; with one
            // of each the example above becomes 12. Suppressed subtotals are still counted here.
            columnCount += pivotDataModel.RptSchemeInfo.ItemPreActualDataTypes.Count + pivotDataModel.RptSchemeInfo.ItemActualDataTypes.Count;
            return columnCount;
        }

        /// <summary>
        /// 填充列头
        /// </summary>
        /// <param name="pivotDataModel"></param>
        /// <param name="columnRange"></param>
        /// <returns></returns>
        private int FillColumnRange(PivotDataModel pivotDataModel, PivotRange columnRange, ReportProperty reportProperty)
        {
            // columnCount first holds the number of header rows; at the end it is reused for the
            // resulting column count.
            int columnCount = pivotDataModel.RptSchemeInfo.ColumnDimensionCount;
            bool isMultiColDim = columnCount > 1;
            int totalPreCount = pivotDataModel.RptSchemeInfo.ItemPreActualDataTypes.Count();
            // totalIndex maps a header level to the column where the current group at that level
            // begins, so its label can be spanned once the group's end is known.
            Dictionary<int, int> totalIndex = new Dictionary<int, int>();

            // colSetCount is the next free header column; it starts after the previous-period
            // columns, which get no header cells here.
            int colSetCount = totalPreCount;

            // lastSubFillDimDic holds, per level, the subtotal whose group label is still open
            // when subtotals come ahead of their details.
            Dictionary<int, FillDimension> lastSubFillDimDic = new Dictionary<int, FillDimension>();
            int posX = 0;
            //合并标识
            string pos = "";
            //合并后显示值
            string value = "";

            // Widths are floored at 1 so a fill column always takes at least one cell, even with
            // no item types or no total types.
            int itemLength = pivotDataModel.RptSchemeInfo.ItemDataTypes.Count > 1 ? pivotDataModel.RptSchemeInfo.ItemDataTypes.Count : 1;
            int totalLength = pivotDataModel.RptSchemeInfo.ItemDataTypes.TotalCount > 1 ? pivotDataModel.RptSchemeInfo.ItemDataTypes.TotalCount : 1;

            if (isMultiColDim)
            {
                //记录每一行 后续可放置的索引。  每一个分类汇总的列后 开始放置数值。
                for (int i = 1; i < columnCount; i++)
                {
                    // Only levels 1 to columnCount-1 get a start index; the deepest level carries
                    // no group label.
                    totalIndex[i] = totalPreCount;
                }
            }
            foreach (FillDimension fillDim in pivotDataModel.DicFillColumnDimension.Values)
            {
                string dimShowName;
                int itemLength1 = 1;
                int mergeCount = 1;
                pos = fillDim.Key;
                //合并标题

                dimShowName = GetDimShowName(pivotDataModel, fillDim, false);
                value = dimShowName;
                bool subOrTotalFlag = false;
                bool verticalMerge = false;
                // Same test as in BuildTitleRange: such a subtotal gets no header cell of its own,
                // and its group label is stretched over its details instead.
                if (fillDim.IsSubTotal && !fillDim.IsTotal && fillDim.LstDetail.Count == 1 && fillDim.DetailCount == 1 && pivotDataModel.RptSchemeInfo.ColTotalType != TotalType.Ahead)
                {
                    subOrTotalFlag = true;
                }
                else if (reportProperty.ReportType == 65 && fillDim.LstDetail != null && fillDim.DimensionData.IsPeriod == true)
                {
                    var startFillDim = pivotDataModel.DicFillColumnDimension.Values.Where(p => p.Seq == fillDim.LstDetail.FirstOrDefault()).FirstOrDefault();
                    var preFillDim = pivotDataModel.DicFillColumnDimension.Values.Where(p => p.Seq == fillDim.Seq - 1).FirstOrDefault();
                    if (startFillDim != null &&
                        preFillDim != null &&
                        preFillDim.Level != startFillDim.Level)
                    {
                        verticalMerge = true;
                    }
                }

                bool needSubFlag = true;
                var statCycleType = IntToStringCycleType(pivotDataModel.RptSchemeInfo.MinReportCycle);
                // A period subtotal whose name lacks the minimum report cycle's name does not get
                // its group label spanned over the details in the Behind layout, unless
                // verticalMerge is set.
                if (fillDim.IsSubTotal && fillDim.DimensionData.IsPeriod && !string.IsNullOrWhiteSpace(fillDim.DimensionData.Name)
                    && !fillDim.DimensionData.Name.Contains(GetReportCycleName(statCycleType)))
                {
                    needSubFlag = false;
                }

                // Grand totals and period subtotals sit in row 0 and merge all header rows; other
                // subtotals sit in row Level-1 and merge down to the bottom, e.g. Level 2 of 3
                // rows merges rows 1 and 2. Every subtotal is totalLength columns wide.
                if (fillDim.IsSubTotal)
                {
                    if (fillDim.IsTotal)
                    {
                        posX = 0;
                        itemLength1 = totalLength;
                        mergeCount = columnCount;
                        value = msgTotal;
                        pos = strTotal;
                    }
                    else if (fillDim.DimensionData.IsPeriod)
                    {
                        posX = 0;
                        itemLength1 = totalLength;
                        mergeCount = columnCount;
                        value += msgSubTotal;
                    }
                    else
                    {
                        posX = fillDim.Level - 1;
                        itemLength1 = totalLength;
                        mergeCount = columnCount - fillDim.Level + 1;
                        value += msgSubTotal;
                    }
                }
                else
                {
                    // Ordinary fill columns are one row tall and itemLength columns wide, in row 0
                    // for periods and in row Level-1 otherwise.
                    if (fillDim.DimensionData.IsPeriod)
                    {
                        posX = 0;
                    }
                    else
                    {
                        posX = fillDim.Level - 1;
                    }
                    itemLength1 = itemLength;
                }
                if (!subOrTotalFlag)
                {
                    // SetSpan takes the column width, then the row height; colSetCount then moves
                    // past the columns just taken.
                    columnRange.SetTag(colSetCount, posX, pos);
                    columnRange.SetValue(colSetCount, posX, value);
                    columnRange.SetSpan(colSetCount, posX, itemLength1, mergeCount);
                    colSetCount += itemLength1;
                }
                if (isMultiColDim && fillDim.IsSubTotal)
                {
                    // Behind layout: the subtotal closes its group, so the group label goes at the
                    // group's start column in the subtotal's row. With 2 header rows, 2 item types
                    // and TotalCount 1, details A1 and A2 fill columns 0-3 and subtotal A takes
                    // column 4 (colSetCount 5); label A is written at column 0, row 0, spanning 5
                    // - 1 - 0 = 4 columns, and totalIndex[1] becomes 5.
                    if (pivotDataModel.RptSchemeInfo.ColTotalType == TotalType.Behind)
                    {
                        //小计所列
                        if (fillDim.IsTotal == false)
                        {
                            int index = totalIndex[fillDim.Level];
                            columnRange.SetTag(index, posX, fillDim.Key);
                            columnRange.SetValue(index, posX, GetDimShowName(pivotDataModel, fillDim, false));
                            if (!subOrTotalFlag)
                            {
                                if (needSubFlag || verticalMerge)
                                {
                                    // Only a positive width is applied, so a group with no detail
                                    // columns gets no span.
                                    if ((colSetCount - itemLength1) - index > 0)
                                    {
                                        columnRange.SetSpan(index, posX, colSetCount - itemLength1 - index, 1);
                                    }

                                }
                                // Groups at this level and deeper restart after the subtotal.
                                for (int i = fillDim.Level; i < columnCount; i++)
                                {
                                    totalIndex[i] = colSetCount;
                                }
                            }
                            else
                            {
                                // A suppressed subtotal took no column, so the label spans right
                                // up to colSetCount and only this level's start moves.
                                columnRange.SetSpan(index, posX, colSetCount - index, 1);
                                totalIndex[fillDim.Level] = colSetCount;
                            }
                        }
                    }
                    else
                    {
                        // Ahead layout: a subtotal comes before its details, so its group label
                        // can only be spanned once the next subtotal at that level, or the end of
                        // the loop, is reached.
                        FillDimension prevFillDim;
                        if (fillDim.IsTotal || fillDim.DimensionData.IsPeriod && fillDim.DimensionData.IsTotal)
                        {
                            // Grand or period totals move every level's start, including key
                            // columnCount, to the column after them.
                            for (int i = 1; i <= columnCount; i++)
                            {
                                totalIndex[i] = colSetCount;
                            }
                        }
                        else
                        {
                            // A new subtotal at a level closes the pending groups at that level
                            // and deeper; each label goes in row i-1, from its start column up to
                            // the column before this subtotal.
                            if (lastSubFillDimDic.ContainsKey(fillDim.Level))
                            {
                                for (int i = fillDim.Level; i < columnCount; i++)
                                {
                                    if (lastSubFillDimDic.ContainsKey(i))
                                    {
                                        int index = totalIndex[i];
                                        prevFillDim = lastSubFillDimDic[i];
                                        columnRange.SetTag(index, i - 1, prevFillDim.Key);
                                        columnRange.SetValue(index, i - 1, GetDimShowName(pivotDataModel, prevFillDim, false));
                                        if (!subOrTotalFlag)
                                        {
                                            columnRange.SetSpan(index, i - 1, colSetCount - itemLength1 - index, 1);
                                        }
                                        else
                                        {
                                            columnRange.SetSpan(index, i - 1, colSetCount - index, 1);
                                        }
                                    }
                                }
                            }
                            if (!subOrTotalFlag)
                            {
                                // This subtotal becomes the pending group at its level; deeper
                                // pending groups are dropped, since they belonged to the group
                                // just closed.
                                lastSubFillDimDic[fillDim.Level] = fillDim;
                                for (int i = fillDim.Level + 1; i <= columnCount; i++)
                                {
                                    lastSubFillDimDic.Remove(i);
                                }
                                for (int i = fillDim.Level; i < columnCount; i++)
                                {
                                    totalIndex[i] = colSetCount;
                                }
                            }
                            else
                            {
                                totalIndex[fillDim.Level] = colSetCount;
                            }
                        }
                    }
                }
            }
            // After the last fill column, any Ahead groups still pending are closed by spanning
            // them to colSetCount.
            if (isMultiColDim && pivotDataModel.RptSchemeInfo.ColTotalType == TotalType.Ahead)
            {
                for (int i = 1; i < columnCount; i++)
                {
                    if (lastSubFillDimDic.ContainsKey(i))
                    {
                        int index = totalIndex[i];
                        var prevFillDim = lastSubFillDimDic[i];
                        columnRange.SetTag(index, i - 1, prevFillDim.Key);
                        columnRange.SetValue(index, i - 1, GetDimShowName(pivotDataModel, prevFillDim, false));
                        columnRange.SetSpan(index, i - 1, colSetCount - index, 1);
                    }
                }
            }
            // For report types 64 and 65, and for multi-level layouts that are not Ahead, the
            // width becomes the filled columns plus the current-period columns; otherwise the
            // estimate from GetFillColumnCount stays.
            if (reportProperty.ReportType == 64 || reportProperty.ReportType == 65)
            {
                columnCount = colSetCount;
                if (pivotDataModel.RptSchemeInfo.ItemActualDataTypes.Count > 0)
                {
                    columnCount += pivotDataModel.RptSchemeInfo.ItemActualDataTypes.Count;
                }
                columnRange.Position.ColumnCount = columnCount;
            }
            else if (totalIndex.Count != 0 && pivotDataModel.RptSchemeInfo.ColTotalType != TotalType.Ahead)
            {
                columnCount = colSetCount;
                if (pivotDataModel.RptSchemeInfo.ItemActualDataTypes.Count > 0)
                {
                    columnCount += pivotDataModel.RptSchemeInfo.ItemActualDataTypes.Count;
                }
                columnRange.Position.ColumnCount = columnCount;
            }
            else
            {
                columnCount = columnRange.Position.ColumnCount;
            }

            return columnCount;
        }
    }
}
