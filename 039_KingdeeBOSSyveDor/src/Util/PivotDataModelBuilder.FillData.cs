/*
 * Turns the ordered dimension-value rows of one pivot axis into a keyed layout of detail, subtotal
 * and grand-total entries. Each entry records the output row number it occupies (Seq) and the row
 * numbers it sums (LstDetail). GetFillData places each subtotal after its details, and
 * GetFillDataBefore places it before them. Both walk the rows once with a running counter fRow and
 * store the result on the model's row properties for position 0 or its column properties
 * otherwise. Keys come from GetParentKey, so a level-n subtotal's key is the first n IDs joined by
 * "-". GetSubDimension, GetDetailDimension and GetTotalDimension build the entries, and
 * IsNeedTotal decides whether a grand total is wanted.
 */
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.SyveDor.Entity;
using Kingdee.BOS.SyveDor.Pivot;

namespace Kingdee.BOS.SyveDor.Util
{
    public partial class PivotDataModelBuilder: AbstractDataModelBuilder
    {
        /// <summary>
        /// 获取行列维度展示Dim数据（行/列）
        /// </summary>
        /// <param name="lstRows">行/列维度值（自上而下）</param>
        /// <param name="pivotDataModel"></param>
        /// <param name="position">行、列标识 0-行，1-列</param>
        public void GetFillData(List<List<DimensionData>> lstRows, PivotDataModel pivotDataModel, int position, ReportProperty reportProperty)
        {
            // Keyed layout for this axis: subtotal keys are joined ID prefixes, detail keys add
            // the last ID, and the grand total uses "TOTAL"; a later write to the same key
            // replaces the entry.
            Dictionary<string, FillDimension> dicFillDimension = new Dictionary<string, FillDimension>();
            // For each level from 1 to dimCount-1, every subtotal entry opened at that level in
            // input order, starting with the first one; the grand total later reads level 1 from
            // here.
            Dictionary<int, List<FillDimension>> dicSubDimension = new Dictionary<int, List<FillDimension>>();
            // With no rows the model still gets empty dictionaries, so readers of this axis see
            // empty maps rather than earlier ones.
            if (lstRows.Count == 0)
            {
                if (position == 0)
                {
                    pivotDataModel.DicFillRowDimension = dicFillDimension;
                    pivotDataModel.DicRowSubDimension = dicSubDimension;
                }
                else
                {
                    pivotDataModel.DicFillColumnDimension = dicFillDimension;
                    pivotDataModel.DicColumnSubDimension = dicSubDimension;
                }
                return;
            }

            // 当前层级前一维度对象
            Dictionary<int, FillDimension> dicLast = new Dictionary<int, FillDimension>();
            
            //行 or 总计
            bool isRowTotal = IsNeedTotal(lstRows, pivotDataModel, position);
            // True when the scheme puts the total ahead of the data on this axis; then the total
            // takes row 0 and everything else starts at row 1.
            bool isTotalBefore = (position == 0 && pivotDataModel.RptSchemeInfo.RowTotalType == TotalType.Ahead) ||
                                 (position == 1 && pivotDataModel.RptSchemeInfo.ColTotalType == TotalType.Ahead);

            //总计单元格
            FillDimension totalDimension = new FillDimension
            {
                Key = "TOTAL",
                IsSubTotal = true,
                IsTotal = true
            };
            totalDimension.DimensionData = new DimensionData("", "", msgTotal, "");

            // Running output row number; every emitted detail or subtotal row takes the current
            // value and advances it.
            int fRow = 0;
            if (isRowTotal && isTotalBefore)
            {
                dicFillDimension[totalDimension.Key] = totalDimension;
                fRow = 1;
            }

            // The first row fixes the depth: index dimCount-1 holds the detail value, and indexes
            // 0 to dimCount-2 feed subtotal levels 1 to dimCount-1.
            List<DimensionData> lstDimensionData = lstRows[0];
            int dimCount = lstDimensionData.Count;
            
            // 生成第一行小计类参数
            int periodCnt = 0;
            // Period dimensions count only when the first period group sits on this axis;
            // periodCnt then shifts the Level of non-period entries.
            if(pivotDataModel.PeriodInfo.PeriodDimensionGroups != null && pivotDataModel.PeriodInfo.PeriodDimensionGroups.Count>0
                && pivotDataModel.PeriodInfo.PeriodDimensionGroups.FirstOrDefault().Position == position)
            {
                periodCnt = pivotDataModel.PeriodInfo.PeriodDimensionGroups.Count;
            }
            // Opens one subtotal per level for the first row at the current fRow, so dicLast holds
            // an entry for every level before the loop compares keys.
            for (int i = 1; i < dimCount; i++)
            {
                FillDimension subDimension = GetSubDimension(lstDimensionData, i, periodCnt, fRow);
                dicLast.Add(i, subDimension);
                dicSubDimension.Add(i, new List<FillDimension>{subDimension});
            }
            // IDs of row dimensions not marked as totals; passed to getDetailCountRow and used to
            // expand the grand total into underlying rows.
            List<long> lstDimIds = pivotDataModel.RptSchemeInfo.RowDimensionGroup
                    .Where(p => !p.IsTotal).Select(p => p.DimensionId).ToList();
            
            // 生成Dim数据
            for (int row = 0; row < lstRows.Count; row++)
            {
                List<DimensionData> lstDimData = lstRows[row];
                for (int col = 1; col < dimCount; col++)
                {
                    // A level-col subtotal's key equals the first col IDs joined, so an unchanged
                    // key means this row still belongs to the open group at that level. Example:
                    // IDs A, B, C give "A" at level 1 and "A-B" at level 2.
                    string parentKey = GetParentKey(col, lstDimData);
                    // The comparison ignores case, so IDs differing only in case stay in the same
                    // group.
                    if (string.Equals(dicLast[col].Key, parentKey, System.StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    // A group changed at level col, so every open group from the deepest level up
                    // to col is closed, deepest first, because each closing subtotal adds its row
                    // to its parent's LstDetail before the parent closes.
                    for (int i = dimCount - 1; i >= col; i--)
                    {
                        // The group's last detail is the row just before the current counter.
                        dicLast[i].EndPosition = fRow - 1;
                        // 当前小计维度出现两个及以上明细行
                        if (dicLast[i].DetailCount > 1)
                        {
                            // With two or more details the subtotal gets its own row after them.
                            // Example: details at rows 0 and 1 give the subtotal Seq 2 and
                            // EndPosition 1, and fRow then moves to 3.
                            dicLast[i].Seq = fRow;
                            //将具有多个明细行的节点的上一节点的lstDetailIndex加上本节点的seq
                            if (i > 1)
                            {
                                // The parent receives whatever row list getDetailCountRow returns
                                // for this new subtotal row.
                                dicLast[i - 1].LstDetail.AddRange(getDetailCountRow(dicLast, new List<int> {fRow}, i - 1, lstDimIds));
                            }
                            dicFillDimension[dicLast[i].Key] = dicLast[i];
                            fRow++;
                        }
                        // 当前小计维度仅一个明细行
                        else
                        {
                            // 列汇总情况下，需要对此存储
                            if (dicLast[i].DetailCount == 1 && position == 1)
                            {
                                // On columns a single-detail subtotal is still stored, though it
                                // gets no row of its own.
                                dicFillDimension[dicLast[i].Key] = dicLast[i];
                            }
                            // A subtotal over one detail takes no extra row; it points to that
                            // detail's row, and that row is what its parent records.
                            dicLast[i].Seq = fRow - 1;
                            if (i > 1)
                            {
                                dicLast[i - 1].LstDetail.Add(fRow - 1);
                            }
                        }
                    }
                    // Opens fresh groups for the changed levels at this row, which is the row
                    // their first detail is about to take.
                    for (int i = dimCount - 1; i >= col; i--)
                    {
                        FillDimension subDimension = GetSubDimension(lstDimData, i, periodCnt, fRow);
                        dicLast[i] = subDimension;
                        dicSubDimension[i].Add(subDimension);
                    }
                }
                // 明细
                FillDimension detailDimension = GetDetailDimension(lstDimData, dimCount, fRow, periodCnt);
                // Each input row yields one detail entry at fRow; a repeated detail key replaces
                // the earlier entry.
                dicFillDimension[detailDimension.Key] = detailDimension;
                if (dimCount > 1)
                {
                    // The deepest open subtotal lists this detail row.
                    dicLast[dimCount - 1].LstDetail.Add(fRow);
                }
                
                // 修改父级行明细数
                for (int i = 1; i < dimCount; i++)
                {
                    // Each open level whose key matches this row's prefix counts one more detail;
                    // this match is case-sensitive.
                    string parentKey = GetParentKey(i, lstDimData);
                    if (dicLast[i].Key == parentKey)
                    {
                        dicLast[i].DetailCount++;
                    }
                }
                fRow++;
            }
            // 最后一条数据结束
            for (int i = dimCount - 1; i >= 1; i--)
            {
                // The last open groups are never closed by a key change, so they are closed here.
                // Cross-lap and quick-query reports follow the loop's rule, storing single-detail
                // subtotals only on columns.
                if (reportProperty.ReportType == (int) LapReportEnum.CrossLapReport
                    || reportProperty.ReportType == (int) LapReportEnum.QuickQuery)
                {
                    //套打报表小计行明细数需+1
                    if (dicLast[i].DetailCount > 1)
                    {
                        dicLast[i].Seq = fRow;
                        // 将具有多个明细行的节点的上一节点的lstDetailIndex加上本节点的seq
                        if (i > 1)
                        {
                            dicLast[i - 1].LstDetail.AddRange(getDetailCountRow(dicLast, new List<int> { fRow }, i - 1, lstDimIds));
                        }
                        dicLast[i].EndPosition = fRow - 1;
                        dicFillDimension[dicLast[i].Key] = dicLast[i];
                        fRow++;
                    }
                    else
                    {
                        dicLast[i].Seq = fRow - 1;
                        if(position == 1)
                        {
                            dicFillDimension[dicLast[i].Key] = dicLast[i];
                        }
                        if (i > 1)
                        {
                            dicLast[i - 1].LstDetail.Add(fRow - 1);
                        }
                    }
                }
                else
                {
                    // For other reports on columns, when the deepest open group lists exactly one
                    // detail row, the counter steps back one, so the subtotal written next takes
                    // that detail's row instead of a new one.
                    if (i == dimCount - 1 && dicLast[i].LstDetail.Count == 1 &&
                        position == 1)
                    {
                        fRow--;
                    }
                    // On columns every remaining group with at least one detail is stored; on rows
                    // only groups with more than one detail get their own entry.
                    if ((position == 1 && dicLast[i].DetailCount >= 1) || (position == 0 && dicLast[i].DetailCount > 1))
                    {
                        dicLast[i].Seq = fRow;
                        if (i > 1)
                        {
                            dicLast[i - 1].LstDetail.AddRange(getDetailCountRow(dicLast, new List<int> {fRow}, i - 1, lstDimIds));
                        }

                        dicLast[i].EndPosition = fRow - 1;
                        dicFillDimension[dicLast[i].Key] = dicLast[i];
                        // The counter advances only when this subtotal really adds a row: it has
                        // several details, or the level above is a total or has several details.
                        if ((dicLast[i].DetailCount > 1) || (dicLast.ContainsKey(i - 1) && dicLast[i - 1].DimensionData.IsTotal) || (dicLast.ContainsKey(i - 1) && dicLast[i - 1].DetailCount > 1))
                        {
                            fRow++;
                        }
                    }
                    else
                    {
                        // Otherwise the subtotal points to the last detail row and passes that row
                        // up to its parent.
                        dicLast[i].Seq = fRow - 1;
                        if (i > 1)
                        {
                            dicLast[i - 1].LstDetail.Add(fRow - 1);
                        }
                    }
                }
            }
            // Rows skip the grand total when the scheme hides it and no row dimension is marked as
            // a total.
            bool hasShowGrandTotal = true;
            // 套打没维度都不计算总计
            if (position == 0 && pivotDataModel.RptSchemeInfo.RowDimensionGroup.IsShowGrandTotal == false && pivotDataModel.RptSchemeInfo.RowDimensionGroup.All(p => !p.IsTotal))
            {
                hasShowGrandTotal = false;
            }
            // Cross-lap and quick-query reports follow hasShowGrandTotal; other reports follow
            // IsNeedTotal.
            if (((reportProperty.ReportType == (int)LapReportEnum.CrossLapReport
                || reportProperty.ReportType == (int)LapReportEnum.QuickQuery) && hasShowGrandTotal)
                || (reportProperty.ReportType != (int)LapReportEnum.CrossLapReport
                && reportProperty.ReportType != (int)LapReportEnum.QuickQuery && isRowTotal))
            {
                List<int> lstTotalDetail = new List<int>();
                if (position == 0)
                {
                    // With one dimension there are no subtotals, so the total covers each detail
                    // row, shifted by one when the total sits in row 0. Example: three rows with
                    // the total ahead give 1, 2, 3.
                    if (dimCount == 1 && lstRows.Count > 1)
                    {
                        for (int i = 0; i < lstRows.Count; i++)
                        {
                            if (isTotalBefore)
                            {
                                lstTotalDetail.Add(i + 1);
                            }
                            else
                            {
                                lstTotalDetail.Add(i);
                            }
                        }
                    }
                    else if (dimCount > 1 && dicSubDimension[1].Count >= 1)
                    {
                        // Otherwise the total sums the level-1 subtotal rows; rows accept a single
                        // level-1 group, while columns need at least two.
                        lstTotalDetail.AddRange(dicSubDimension[1].Select(p => p.Seq));
                    }
                }
                else
                {
                    if (dimCount == 1 && lstRows.Count > 1)
                    {
                        for (int i = 0; i < lstRows.Count; i++)
                        {
                            if (isTotalBefore)
                            {
                                lstTotalDetail.Add(i + 1);
                            }
                            else
                            {
                                lstTotalDetail.Add(i);
                            }
                        }
                    }
                    else if (dimCount > 1 && dicSubDimension[1].Count > 1)
                    {
                        lstTotalDetail.AddRange(dicSubDimension[1].Select(p => p.Seq));
                    }
                    
                }
                // A trailing total takes the row after everything placed so far; a leading one
                // keeps the Seq it was created with.
                if (isTotalBefore == false)
                {
                    totalDimension.Seq = fRow;
                }
                // Without rows to sum, the total is not stored here; a leading total added at the
                // start stays in the map.
                if (lstTotalDetail.Count > 0)
                {
                    // On rows, each level-1 row number is swapped for the LstDetail of the entry
                    // found at that Seq when that entry's TypeID is a non-total row dimension, so
                    // the total lists underlying rows; otherwise the number itself is kept.
                    if (position == 0 && lstDimIds.Count != 0)
                    {
                        List<int> lstSeqDetail = new List<int>();
                        foreach (int detail in lstTotalDetail)
                        {
                            List<int> lstRowsTemp = new List<int> { detail };
                            // Any entry sharing the Seq may match, including a detail that a
                            // single-detail subtotal points to.
                            if (dicFillDimension.Any(p => p.Value.Seq == detail))
                            {
                                if (lstDimIds.Contains(dicFillDimension.Where(
                                            p => p.Value.Seq == detail).FirstOrDefault().Value.DimensionData.
                                            TypeID))
                                {
                                    if (dicFillDimension.Where(p => p.Value.Seq == detail).FirstOrDefault().Value.LstDetail !=null)
                                    {
                                        lstRowsTemp = dicFillDimension.Where(p => p.Value.Seq == detail).FirstOrDefault().Value.LstDetail;
                                    }
                                }
                            }
					       
                            lstSeqDetail.AddRange(lstRowsTemp);
                        }
                        totalDimension.LstDetail = lstSeqDetail;
                    }
                    else
                    {
                        totalDimension.LstDetail = lstTotalDetail;
                    }

                    // This is the same object as any leading total stored earlier, so the write
                    // keeps it under "TOTAL" with its finished list.
                    dicFillDimension[totalDimension.Key] = totalDimension;
                }
            }
            // Results go to the row properties for position 0 and to the column properties for any
            // other value.
            if (position == 0)
            {
                pivotDataModel.DicFillRowDimension = dicFillDimension;
                pivotDataModel.DicRowSubDimension = dicSubDimension;
            }
            else
            {
                pivotDataModel.DicFillColumnDimension = dicFillDimension;
                pivotDataModel.DicColumnSubDimension = dicSubDimension;
            }
        }

        /// <summary>
        /// 维度汇总前处理
        /// </summary>
        /// <param name="lstRows"></param>
        /// <param name="pivotDataModel"></param>
        /// <param name="position"></param>
        public void GetFillDataBefore(List<List<DimensionData>> lstRows, PivotDataModel pivotDataModel, int position)
        {
            // Null or empty input leaves the model's existing dictionaries as they are, unlike
            // GetFillData.
            if (lstRows == null || lstRows.Count == 0)
            {
                return;
            }

            // 存储行/列维度某层级或明细的数据
            Dictionary<string, FillDimension> dicFillDimension = new Dictionary<string, FillDimension>();
            // 存储行/列维度某层级小计的首个数据
            Dictionary<int, FillDimension> dicSubDimension = new Dictionary<int, FillDimension>();
            int dimCount = lstRows[0].Count;
            int periodCnt = 0;
            if(pivotDataModel.PeriodInfo.PeriodDimensionGroups != null && pivotDataModel.PeriodInfo.PeriodDimensionGroups.Count>0
                && pivotDataModel.PeriodInfo.PeriodDimensionGroups.FirstOrDefault().Position == position)
            {
                periodCnt = pivotDataModel.PeriodInfo.PeriodDimensionGroups.Count;
            }
            int fRow = 0;
            // When a total is needed it takes row 0 with an empty list, which is filled in after
            // the walk.
            bool isTotal = IsNeedTotal(lstRows, pivotDataModel, position);
            if (isTotal)
            {
                // 总计
                List<int> lstPosition = new List<int>();
                FillDimension totalDimension = GetTotalDimension(lstPosition, fRow);
                dicFillDimension.Add(totalDimension.Key, totalDimension);
                fRow++;
            }

            // 存储所有行/列维度值
            Dictionary<int, List<FillDimension>> dicSub = new Dictionary<int, List<FillDimension>>();
            // Subtotals here come before their details: a level's subtotal takes a row the first
            // time its key is seen, and the detail row follows.
            for (int i = 0; i < lstRows.Count; i++)
            {
                List<DimensionData> lstDimensionData = lstRows[i];
                for (int j = 1; j < dimCount; j++)
                {
                    string parentKey = GetParentKey(j, lstDimensionData);
                    // The key is an ID prefix, so a group seen again later, even after other
                    // groups, reuses its first entry and adds no row.
                    if (!dicFillDimension.ContainsKey(parentKey))
                    {
                        // 小计
                        FillDimension subDimension = GetSubDimension(lstDimensionData, j, periodCnt, fRow);
                        // GetSubDimension sets only the start position, so Seq is set here to the
                        // row the subtotal occupies.
                        subDimension.Seq = fRow;
                        if (!dicSubDimension.ContainsKey(j))
                        {
                            dicSubDimension[j] = subDimension;
                        }
                        if (dicSub.ContainsKey(j))
                        {
                            dicSub[j].Add(subDimension);
                        }
                        else
                        {
                            dicSub.Add(j, new List<FillDimension>{subDimension});
                        }
                        
                        dicFillDimension.Add(subDimension.Key, subDimension);
                        fRow++;
                    }

                    // 当层级小计的父级小计出现明细，添加到父级小计
                    for (int k = dimCount - 1; k >= j; k--)
                    {
                        FillDimension subDimension = GetSubDimension(lstDimensionData, k, periodCnt, fRow);
                        if (!dicFillDimension.ContainsKey(subDimension.Key)
                            && dicFillDimension.ContainsKey(subDimension.ParentKey)
                            && !dicFillDimension[subDimension.ParentKey].LstDetail.Contains(fRow))
                        {
                            dicFillDimension[subDimension.ParentKey].LstDetail.Add(fRow);
                        }
                    }
                }

                // 明细
                FillDimension detailDimension = GetDetailDimension(lstDimensionData, dimCount, fRow, periodCnt);
                // Add throws if the same ID path appears twice among the rows.
                dicFillDimension.Add(detailDimension.Key, detailDimension);
                if (dimCount > 1)
                {
                    string parentKey = GetParentKey(dimCount - 1, lstDimensionData);
                    // The deepest subtotal already exists from the loop above, so its LstDetail
                    // gets this detail row.
                    dicFillDimension[parentKey].LstDetail.Add(fRow);
                }
                fRow++;
            }
            if (isTotal)
            {
                // 当行/列只有一维时，总计应选择最底层所有细项
                if (dimCount == 1 && lstRows.Count > 1)
                {
                    // One dimension: the total at row 0 covers detail rows 1 to n. Example: three
                    // rows give 1, 2, 3.
                    List<int> lstPosition = new List<int>();
                    for (int i = 0; i < lstRows.Count; i++)
                    {
                        lstPosition.Add(i + 1);
                    }

                    FillDimension totalDimension = GetTotalDimension(lstPosition, 0);
                    dicFillDimension[totalDimension.Key] = totalDimension;
                }
                else if (dicSub.ContainsKey(1) && dicSub[1].Count > 1)
                {
                    //总计的最后一条记录为第一层level的最后一个小计行
                    dicFillDimension["TOTAL"] = GetTotalDimension(dicSub[1], 0);
                    // This branch makes the total sum the Seq of each level-1 subtotal when there
                    // are at least two; in any other case it keeps the empty list it was created
                    // with.
                    dicFillDimension["TOTAL"].IsTotal = true;
                }
            }

            if (position == 0)
            {
                pivotDataModel.DicFillRowDimension = dicFillDimension;
                pivotDataModel.DicRowSubDimension = dicSub;
            }
            else
            {
                pivotDataModel.DicFillColumnDimension = dicFillDimension;
                pivotDataModel.DicColumnSubDimension = dicSub;
            }
        }

        /// <summary>
        /// 获取明细行信息
        /// </summary>
        /// <returns></returns>
        public FillDimension GetDetailDimension(List<DimensionData> lstDimensionData, int dimCount, int seq, int periodDimensionData)
        {
            FillDimension detailDimension = new FillDimension();
            // The detail is the last value of the row; its key is the parent prefix plus its ID,
            // so with one dimension the key is "-" followed by the ID and never equals a level-1
            // subtotal key.
            detailDimension.DimensionData = lstDimensionData[dimCount - 1];
            detailDimension.ParentKey = GetParentKey(dimCount - 1, lstDimensionData);
            detailDimension.Key = detailDimension.ParentKey + "-" + lstDimensionData[dimCount - 1].ID;
            detailDimension.DetailCount = 1;
            detailDimension.Seq = seq;
            // A period value is always level 1; other values shift up by the period count on this
            // axis. Example: dimCount 4 with two period groups gives Level 3.
            if (detailDimension.DimensionData.IsPeriod)
            {
                detailDimension.Level = 1;
            }
            else
            {
                detailDimension.Level = dimCount;
                if (periodDimensionData > 0)
                {
                    detailDimension.Level = dimCount - periodDimensionData + 1;
                }
            }
            detailDimension.LstDimensionData = lstDimensionData;
            detailDimension.IsSubTotal = false;
            return detailDimension;
        }

        /// <summary>
        /// 获取小计维度对象
        /// </summary>
        /// <returns></returns>
        public FillDimension GetSubDimension(List<DimensionData> lstDimensionData, int level, int periodDimensionData, int startPosition)
        {
            FillDimension subDimension = new FillDimension();
            // level is 1-based: level n reads value n-1, and its parent prefix is the first n-1
            // IDs.
            subDimension.DimensionData = lstDimensionData[level - 1];
            subDimension.ParentKey = GetParentKey(level - 1, lstDimensionData);
            // Level 1 has an empty parent, so its key is the bare ID with no leading dash.
            if (level == 1)
            {
                subDimension.Key = lstDimensionData[level - 1].ID;
            }
            else
            {
                subDimension.Key = subDimension.ParentKey + "-" + lstDimensionData[level - 1].ID;
            }
            // Starts with no details; callers fill LstDetail and DetailCount and may overwrite the
            // positions and Seq.
            subDimension.LstDetail = new List<int>();
            subDimension.DetailCount = 0;
            if (subDimension.DimensionData.IsPeriod)
            {
                subDimension.Level = 1;
            }
            else
            {
                subDimension.Level = level;
                if (periodDimensionData > 0)
                {
                    subDimension.Level = level - periodDimensionData + 1;
                }
            }
            // Start and end both begin at the given row; GetFillData moves EndPosition when the
            // group closes.
            subDimension.StartPosition = startPosition;
            subDimension.EndPosition = startPosition;
            subDimension.IsSubTotal = true;
            return subDimension;
        }

        /// <summary>
        /// 获取合计维度对象
        /// </summary>
        /// <param name="lstFillDimension"></param>
        /// <param name="fRow"></param>
        /// <returns></returns>
        public FillDimension GetTotalDimension(List<FillDimension> lstFillDimension, int fRow)
        {
            FillDimension totalDimension = new FillDimension();
            totalDimension.DimensionData = new DimensionData("", "", msgTotal, "");
            totalDimension.ParentKey = "";
            totalDimension.Key = "TOTAL";
            totalDimension.Level = 0;
            totalDimension.Seq = fRow;
            totalDimension.LstDetail = new List<int>();
            // Level 0 and key "TOTAL" mark the grand total, which lists the Seq of each given
            // entry in order.
            foreach (FillDimension fillDimension in lstFillDimension)
            {
                totalDimension.LstDetail.Add(fillDimension.Seq);
            }
            totalDimension.IsSubTotal = true;
            return totalDimension;
        }

        public FillDimension GetTotalDimension(List<int> lstSeq, int fRow)
        {
            FillDimension totalDimension = new FillDimension();
            totalDimension.DimensionData = new DimensionData("", "", msgTotal, "");
            totalDimension.ParentKey = "";
            totalDimension.Key = "TOTAL";
            totalDimension.Level = 0;
            totalDimension.Seq = fRow;
            // The caller's list is stored as is, not copied, so later changes to it show in the
            // total.
            totalDimension.LstDetail = lstSeq;
            totalDimension.IsSubTotal = true;
            return totalDimension;
        }

        /// <summary>
        /// 判断行(列)是否计算总计
        /// </summary>
        /// <returns></returns>
        public bool IsNeedTotal(List<List<DimensionData>> lstRows, PivotDataModel pivotDataModel, int position)
        {
            // Default: more than one row and more than one distinct first-level ID. Example: rows
            // starting A, A, B give true; rows starting A, A give false.
            bool isTotal = lstRows.Count > 1 && lstRows.Select(p => p.FirstOrDefault().ID).Distinct().Count() > 1;
            // 列汇总类型 如果有两转多，则不计算总计
            if (position == 1)
            {
                // On columns, more than one report cycle type turns the total off.
                if (pivotDataModel.RptSchemeInfo.ReportCycleTypes.Count() > 1)
                {
                    isTotal = false;
                }
            }
            else if (position == 0)
            {
                // On rows the default is ignored, and IsShowGrandTotal alone decides.
                if (pivotDataModel.RptSchemeInfo.RowDimensionGroup.IsShowGrandTotal == false)
                {
                    isTotal = false;
                }
                else
                {
                    isTotal = true;
                }
            }
            return isTotal;
        }

        /// <summary>
        /// 获取上级行编码
        /// </summary>
        /// <param name="i">维度行层级</param>
        /// <param name="lstData">指定行上级的所有维度数据</param>
        /// <returns>上级行编码</returns>
        public string GetParentKey(int i, List<DimensionData> lstData)
        {
            // i counts leading values, so 0 gives an empty key.
            if (i == 0)
            {
                return "";
            }
            List<string> lstParentKey = new List<string>();
            for (int j = 0; j < i; j++)
            {
                lstParentKey.Add(lstData[j].ID);
            }
            // Example: IDs A, B, C with i equal to 2 give "A-B", the key of that row's level-2
            // subtotal.
            return string.Join("-", lstParentKey);
        }
    }
}
