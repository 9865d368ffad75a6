/*
 * Builds the row-header block of a pivot grid. It sizes a rectangle just below the column headers,
 * then walks the filled row dimensions in order. For each visible row it writes the label, any
 * split-out property columns, an optional sequence number, and vertical merges for the subtotal
 * groups that start at that row. Subtotal rows of dimensions not flagged as totals are skipped and
 * counted, so that spans and the final row count leave them out. A per-level column map, filled
 * while the first row is handled, tells later rows where each level's label sits; the finished
 * range is stored on the model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.SyveDor.Pivot;
using Kingdee.BOS.SyveDor.ValueObject;
using Kingdee.BOS.Util;
using FarPoint.Win.Spread.Model;
using Kingdee.BOS.MeldaRo;

namespace Kingdee.BOS.SyveDor.Util
{
    public partial class PivotDataModelBuilder : AbstractDataModelBuilder
    {
        /// <summary>
        /// Cell columns are relative to the range, and rows count only shown rows, so a hidden
        /// subtotal does not leave a gap.
        /// </summary>
        private void BuildRowRange(PivotDataModel pivotDataModel)
        {
            PivotPosition rangePosition = new PivotPosition();
            rangePosition.StartX = pivotDataModel.PivotPosition.StartX;
            // The block starts one row below the column dimension header rows, so with 2 column
            // dimensions it begins 3 rows under the pivot's StartY.
            rangePosition.StartY = pivotDataModel.PivotPosition.StartY + pivotDataModel.RptSchemeInfo.ColumnDimensionCount + 1;
            rangePosition.RowCount = pivotDataModel.DicFillRowDimension.Count;
            rangePosition.ColumnCount = pivotDataModel.RptSchemeInfo.RowDimensionCount;
            int columnCount = GetFillColumnCount(pivotDataModel);
            int extcolcount = 0;
            // With split names, each extend property of each row dimension gets its own column.
            // For example, 3 dimensions with 1 and 2 properties give 3 + 3 = 6 columns before any
            // sequence column.
            if (pivotDataModel.RptSchemeInfo.ShowNameSplit)
            {
                foreach (DimensionItem item in pivotDataModel.RptSchemeInfo.RowDimensionGroup)
                {
                    foreach (KeyValuePair<string, string> kv in item.ExtendProperties)
                    {
                        extcolcount++;
                    }
                }
            }
            rangePosition.ColumnCount += extcolcount;
            // A sequence number column is added whether it sits before or after the dimension
            // columns.
            if (pivotDataModel.RptSchemeInfo.SeqType == SeqType.Behind || pivotDataModel.RptSchemeInfo.SeqType == SeqType.Ahead)
            {
                rangePosition.ColumnCount += 1;
            }

            PivotRange range = new PivotRange(rangePosition, RangeType.RowRange, true);
            range.RangeType = RangeType.HeadRange;
    
            // Dimension columns only, without the property or sequence columns; this is the base
            // for label spans and for where a Behind sequence number goes.
            int maxDimColSpan = pivotDataModel.RptSchemeInfo.RowDimensionCount;
            // row advances only for shown rows, while icount below counts every entry, hidden ones
            // included.
            int row = 0;
            bool isBeforeSeq = false;
            //显示分组
            List<long> lstNotTotalRow = pivotDataModel.RptSchemeInfo.RowDimensionGroup.Where(p => p.IsTotal == false).Select(p => p.DimensionId).ToList();
            // Counts skipped subtotal rows so the range's row count can be reduced after the loop.
            int iExclude = 0;//不显示列数
            // Maps a dimension level to the first column of that level's block when names are
            // split; it is filled only while the first entry is processed.
            Dictionary<int,int> dicLevelPosition=new Dictionary<int,int>();
            int icount = 0;
            // Hidden subtotal rows with a known position. A vertical span uses them to turn a
            // subtotal's Seq, which counts every entry, into a shown-row index.
            List<FillDimension> lstFillRow = pivotDataModel.DicFillRowDimension.Values.Where(p => p.Seq >= 0&&p.IsSubTotal&&lstNotTotalRow.Contains(p.DimensionData.TypeID)).ToList();
            
            foreach (FillDimension fillDimension in pivotDataModel.DicFillRowDimension.Values)
            {
                icount++;
                
                // Subtotals of dimensions whose IsTotal is false are not displayed, and row is not
                // advanced for them.
                if (fillDimension.IsSubTotal&&lstNotTotalRow.Contains(fillDimension.DimensionData.TypeID))
                {
                    iExclude++;
                    continue;
                }

                //行格式是哪一侧
                if (pivotDataModel.RptSchemeInfo.SeqType == SeqType.Ahead)
                {
                    // The sequence number is the 1-based shown-row index, so numbering stays
                    // continuous across hidden subtotal rows.
                    range.SetTag(0, row, fillDimension.Key);
                    range.SetValue(0, row, (row + 1).ToString());
                    range.SetStyle(0, row, "data");
                    range.SetCellSeqSign(0, row);
                    isBeforeSeq = true;
                }

                //行维度层级为0.则setvalue在0列
                int rowIndex = 0;
                string strShowName = GetDimShowName(pivotDataModel, fillDimension, true);
                int endMerge = 0;
                // rowIndex is the column that gets the label, and endMerge is how many columns the
                // label spans.
                if (fillDimension.IsSubTotal)
                {
                    //如果是小计
                    if (fillDimension.Level > 0)
                    {
                        strShowName += this.msgSubTotal;
                        rowIndex = fillDimension.Level - 1;
                        // For example, with 3 dimension columns a level-2 subtotal is written in
                        // column 1 and spans 3 - 2 + 1 = 2 columns, covering the deeper dimensions
                        // it sums.
                        endMerge = maxDimColSpan - fillDimension.Level + 1;
                        if (pivotDataModel.RptSchemeInfo.ShowNameSplit)
                        {
                            rowIndex = GetLevelPosition(fillDimension.Level, dicLevelPosition);                            
                            // With split names the subtotal starts at its level's recorded column
                            // and spans every remaining column of the range.
                            endMerge = rangePosition.ColumnCount - GetLevelPosition(fillDimension.Level, dicLevelPosition);
                        }
                    }
                    else
                    {
                        rowIndex = 0;
                        // A level-0 subtotal is the grand total, so it starts in column 0 and
                        // spans all dimension columns.
                        endMerge = maxDimColSpan;
                        if (pivotDataModel.RptSchemeInfo.ShowNameSplit)
                        {
                            endMerge = rangePosition.ColumnCount;
                        }
                    }
                }
                else
                {
                    //不是小计
                    rowIndex = maxDimColSpan - 1;
                    if (pivotDataModel.RptSchemeInfo.ShowNameSplit)
                    {
                        // Only the first entry records its level's column: the range width minus
                        // its property count minus 1. For example, 7 columns and 2 properties give
                        // column 4. Levels never recorded read as column 0.
                        if (icount == 1)
                        {
                            dicLevelPosition[fillDimension.Level] =
                                rangePosition.ColumnCount- fillDimension.DimensionData.ExtendPropertyData.Count -1;
                        }
                       
                        // For a detail row endMerge stays 0; only subtotal labels get a column
                        // span set from the values above.
                        rowIndex = GetLevelPosition(fillDimension.Level, dicLevelPosition);
                    }
                }

                int n = 0;
                // Property values have a leading "/" removed and fill consecutive columns from the
                // level's column. With ShowNameFirst the values come first and the label goes
                // after them at pos + count. Otherwise the label is at pos and the values follow
                // it.
                if (pivotDataModel.RptSchemeInfo.ShowNameSplit&&!fillDimension.IsSubTotal)
                {
                    
                    foreach (KeyValuePair<string, object> kv in fillDimension.DimensionData.ExtendPropertyData)
                    {
                        if (pivotDataModel.RptSchemeInfo.ShowNameFirst)
                        {
                            string ErpClsId = Convert.ToString(kv.Value);
                            if (ErpClsId.IndexOf("/") == 0) {
                                ErpClsId = ErpClsId.Remove(0, 1);
                            }
                            range.SetValue(GetLevelPosition(fillDimension.Level, dicLevelPosition) + n, row, ErpClsId);
                            range.SetSpan(GetLevelPosition(fillDimension.Level, dicLevelPosition)+ n, row, endMerge, 1);
                            n++;
                        }
                        else
                        {
                            // n is raised before writing, so values land at pos+1 through
                            // pos+count and leave pos free for the label.
                            n++;
                            {
                                string a = Convert.ToString(kv.Value);
                                if (a.IndexOf("/") == 0) {
                                    a = a.Remove(0, 1);
                                }
                                range.SetValue(GetLevelPosition(fillDimension.Level, dicLevelPosition)+n, row, a);
                                range.SetSpan(GetLevelPosition(fillDimension.Level, dicLevelPosition) + n, row, endMerge, 1);
                               
                            }
                        }
                       
                    }
                   
                }

                // When the sequence number is in column 0, every label is shifted right by one
                // column.
                if (isBeforeSeq)
                {
                    range.SetTag(rowIndex + 1, row, fillDimension.Key);
                    range.SetValue(rowIndex + 1, row, strShowName);
                    range.SetSpan(rowIndex + 1, row, endMerge, 1);
                }
                else
                {
                    // n now equals the property count, so with ShowNameFirst the label sits right
                    // after the property values.
                    if (pivotDataModel.RptSchemeInfo.ShowNameSplit)
                    {
                        if (pivotDataModel.RptSchemeInfo.ShowNameFirst)
                        {
                            range.SetTag(GetLevelPosition(fillDimension.Level, dicLevelPosition) + n, row, fillDimension.Key);
                            range.SetValue(GetLevelPosition(fillDimension.Level, dicLevelPosition) + n, row, strShowName);
                            range.SetSpan(GetLevelPosition(fillDimension.Level, dicLevelPosition)+ n, row, endMerge, 1);
                        }
                        else
                        {
                            range.SetTag(GetLevelPosition(fillDimension.Level, dicLevelPosition), row, fillDimension.Key);
                            range.SetValue(GetLevelPosition(fillDimension.Level, dicLevelPosition), row, strShowName);
                            range.SetSpan(GetLevelPosition(fillDimension.Level, dicLevelPosition), row, endMerge, 1);
                        }

                    }
                    else
                    {
                        range.SetTag(rowIndex, row, fillDimension.Key);
                        range.SetValue(rowIndex, row, strShowName);
                        range.SetSpan(rowIndex, row, endMerge, 1);
                    }
                }

                //计算小计是否合并当前维度到小计维度之间的层级行，合并规则：
                //1、当前维度是小计时，合并到父级小计行为止
                //2、第一顺序维度为1级小计，则不需要合并
                //3、如果当前维度不是小计则判断当前维度在哪个层级有小计，合并到小计的开始行
                for (int i = maxDimColSpan; i >= 1; i--)//当前维度是小计不需要合并
                {
                    //不是小计，并且当前不是最后一级(需在小计行中合并)，判断是否有小计行，如果没有则不存储行号
                    if (!fillDimension.IsSubTotal && pivotDataModel.DicRowSubDimension.ContainsKey(i))
                    {
                        //获取小计维度集合在当前维度之后的那个小计维度
                        List<FillDimension> lstSubFillDim = pivotDataModel.DicRowSubDimension[i];
                       
                        // The subtotal whose group begins at this entry's Seq gets its label here,
                        // merged down over the group's rows.
                        FillDimension subDimension = lstSubFillDim.Where(p => p.StartPosition == fillDimension.Seq).FirstOrDefault();
                        if (subDimension == null)
                        {
                            continue;
                        }

                        #region

                        if (isBeforeSeq)
                        {
                            range.SetTag(i, row, subDimension.Key);
                            range.SetValue(i, row, GetDimShowName(pivotDataModel, subDimension, true));
                            // The span height runs from this row to the subtotal's Seq, less the
                            // hidden subtotal rows before it. A negative result is clamped to 0.
                            int exclude = lstFillRow.Where(p => p.Seq < subDimension.Seq).ToList().Count;
                            range.SetSpan(i, row, 1, Math.Max(subDimension.Seq - row - exclude, 0));
                        }
                        else
                        {
                            // The span runs from this row to just before the subtotal row. For
                            // example, row 0 with a subtotal at Seq 4 and one hidden subtotal
                            // before it spans 4 - 0 - 1 = 3 rows. A negative result becomes 0.
                            int exclude = lstFillRow.Where(p => p.Seq < subDimension.Seq).ToList().Count;
                            int nSpanRowCnt = (subDimension.Seq - row -exclude)>=0?(subDimension.Seq - row-exclude):0;
                            if (pivotDataModel.RptSchemeInfo.ShowNameSplit)
                            {
                                // n is reused for this subtotal's own property columns, so it
                                // restarts from the level's first column.
                                n = 0;
                                // On the first entry, the subtotal level's column is placed to the
                                // left of the next deeper level's block: that block's column minus
                                // this dimension's property count minus 1. If the deeper level is
                                // not yet mapped, nothing is recorded and the level reads as
                                // column 0.
                                if (icount == 1&&dicLevelPosition.ContainsKey(subDimension.Level+1))
                                {
                                    dicLevelPosition[subDimension.Level] =
                                        dicLevelPosition[subDimension.Level+1]-subDimension.DimensionData.ExtendPropertyData.Count-1;
                                }
                                // These are the same property and label ordering rules as for a
                                // detail row, but each cell is merged vertically over nSpanRowCnt
                                // rows instead of across columns.
                                foreach (KeyValuePair<string, object> kv in subDimension.DimensionData.ExtendPropertyData)
                                {

                                    if (pivotDataModel.RptSchemeInfo.ShowNameFirst)
                                    {

                                        string ErpClsId = Convert.ToString(kv.Value);
                                        if (ErpClsId.IndexOf("/") == 0) {
                                            ErpClsId = ErpClsId.Remove(0, 1);
                                        }
                                        range.SetValue(GetLevelPosition(subDimension.Level, dicLevelPosition) + n, row, ErpClsId);
                                        range.SetSpan(GetLevelPosition(subDimension.Level, dicLevelPosition) + n, row, 1, nSpanRowCnt);
                                        n++;
                                    }
                                    else
                                    {
                                        n++;
                                        string a = Convert.ToString(kv.Value);
                                        if (a.IndexOf("/") == 0) {
                                            a = a.Remove(0, 1);
                                        } 
                                        range.SetValue(GetLevelPosition(subDimension.Level, dicLevelPosition) + n, row, a);
                                        range.SetSpan(GetLevelPosition(subDimension.Level, dicLevelPosition) + n, row, 1, nSpanRowCnt);
                                    }
                                }

                                if (pivotDataModel.RptSchemeInfo.ShowNameFirst)
                                {

                                    range.SetTag(GetLevelPosition(subDimension.Level, dicLevelPosition) + n, row, subDimension.Key);
                                    range.SetValue(GetLevelPosition(subDimension.Level, dicLevelPosition) + n, row, GetDimShowName(pivotDataModel, subDimension, true));
                                    range.SetSpan(GetLevelPosition(subDimension.Level, dicLevelPosition) + n, row, 1, nSpanRowCnt);
                                }
                                else
                                {
                                    range.SetTag(GetLevelPosition(subDimension.Level, dicLevelPosition), row, subDimension.Key);
                                    range.SetValue(GetLevelPosition(subDimension.Level, dicLevelPosition), row, GetDimShowName(pivotDataModel, subDimension, true));
                                    range.SetSpan(GetLevelPosition(subDimension.Level, dicLevelPosition), row, 1, nSpanRowCnt);
                                }
                            }
                            else
                            {
                                // Without split names, level i's label goes in dimension column i
                                // - 1, one to the left of where it goes when the sequence column
                                // comes first.
                                range.SetTag(i - 1, row, subDimension.Key);
                                range.SetValue(i - 1, row, GetDimShowName(pivotDataModel, subDimension, true));
                                range.SetSpan(i - 1, row, 1, nSpanRowCnt);
                            }
                        }
                        #endregion
                    }
                }

                //行格式显示在哪一侧
                if (pivotDataModel.RptSchemeInfo.SeqType == SeqType.Behind)
                {
                    // The trailing sequence number goes in the column right after the dimension
                    // columns.
                    range.SetTag(maxDimColSpan, row, fillDimension.Key);
                    range.SetValue(maxDimColSpan, row, (row + 1).ToString());
                    range.SetCellSeqSign(maxDimColSpan, row);
                }

                row++;
            }
            // Removes the hidden subtotal rows counted above, so the row count matches the shown
            // rows written.
            rangePosition.RowCount = rangePosition.RowCount - iExclude;
            pivotDataModel.RowRange = range;
        }

        /// <summary>
        /// Returns the column recorded for a level, or 0 when the level has no entry.
        /// </summary>
        private int GetLevelPosition(int level, Dictionary<int, int> dicLevelPosition)
        {
            int pos = 0;
            if (dicLevelPosition.ContainsKey(level))
            {
                pos = dicLevelPosition[level];
            }
            return pos;
        }
    }
}
