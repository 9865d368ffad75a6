/*
 * Builds and supports the pivot report's layout: it converts report-cycle values between enum,
 * numeric-code, keyword and localized-name forms, and lays out the head, title, column, row and
 * data ranges of a PivotDataModel. It also writes spreadsheet-style SUM formulas for row and
 * column totals, resolving column letters through the model's DicNumberToChar map. GetNumberToChar
 * must run before the formula methods, because they look up column letters there. BuildRange fixes
 * the build order: the head and title ranges first, then the column, row and data ranges when the
 * fill type is not None, then the overall size, and finally the table.
 */
using Kingdee.BOS.SyveDor.Entity;
using Kingdee.BOS.SyveDor.Pivot;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.SyveDor.Util
{
    public partial class PivotDataModelBuilder : AbstractDataModelBuilder
    {
        /// <summary>
        /// 获取明细行
        /// </summary>
        public List<int> getDetailCountRow(Dictionary<int, FillDimension> dicSubTotal, List<int> fRow, int kOne, List<long> lstNotTotalRow)
        {
            // If level kOne is a subtotal level, this chooses which detail rows the subtotal
            // counts. If there is no next level, or the next level's dimension type is not in
            // lstNotTotalRow, it uses fRow. Otherwise it uses the next level's details, or
            // recurses from level kOne+2 when those are empty. A level that is not a subtotal just
            // returns fRow.
            List<int> countDetailRow = new List<int>();
            if (dicSubTotal.ContainsKey(kOne) && dicSubTotal[kOne].IsSubTotal)
            {
                if (!dicSubTotal.ContainsKey(kOne + 1))
                {
                    countDetailRow.AddRange(fRow);
                }
                else if (!lstNotTotalRow.Contains(dicSubTotal[kOne + 1].DimensionData.TypeID))
                {
                    countDetailRow.AddRange(fRow);
                }
                else if (dicSubTotal[kOne + 1].LstDetail.Count > 0)
                {
                    countDetailRow.AddRange(dicSubTotal[kOne + 1].LstDetail);
                }
                else if (dicSubTotal.ContainsKey(kOne + 2))
                {
                    // Skips the level with no details. For keys 1, 2 and 3 where level 2 is empty,
                    // kOne=1 recurses with kOne=3 and level 3's LstDetail as fRow, and a
                    // non-subtotal level 3 returns those rows.
                    countDetailRow.AddRange(getDetailCountRow(dicSubTotal, dicSubTotal[kOne + 2].LstDetail, kOne + 2, lstNotTotalRow));
                }
                else
                {
                    // The next level's LstDetail is empty here, so the result is an empty list.
                    countDetailRow.AddRange(dicSubTotal[kOne + 1].LstDetail);
                }
            }
            else
            {
                countDetailRow.AddRange(fRow);
            }
            // Removes duplicate row indexes and keeps them in order of first appearance.
            return countDetailRow.Distinct().ToList();
        }

        /// <summary>
        /// String类型的报表期间类型转换为枚举类型统一处理
        /// </summary>
        /// <param name="cycle"></param>
        /// <returns></returns>
        public static ReportCycleType IntToStringCycleType(string cycle)
        {
            // Maps the numeric codes "0" (Year) through "6" (Day). Any other code gives None, and
            // a null string throws.
            switch (cycle.ToUpperInvariant())
            {
                case "6":
                    return ReportCycleType.Day;
                case "5":
                    return ReportCycleType.Week;
                case "4":
                    return ReportCycleType.One_Third_Month;
                case "3":
                    return ReportCycleType.Month;
                case "2":
                    return ReportCycleType.Quarter;
                case "1":
                    return ReportCycleType.HalfYear;
                case "0":
                    return ReportCycleType.Year;
                default:
                    return ReportCycleType.None;
            }
        }
        /// <summary>
        /// String类型的报表期间类型转换为Int类型统一处理
        /// </summary>
        /// <param name="cycle"></param>
        /// <returns></returns>
        public static int StringToIntCycleType(string cycle)
        {
            // The match ignores case, so "month" and "Month" both give Month. TENDAY and SEASON
            // are accepted as aliases, and an unknown keyword returns -1 rather than a cycle
            // value.
            switch (cycle.ToUpperInvariant())
            {
                case "DAY":
                    return (int)ReportCycleType.Day;
                case "HALFYEAR":
                    return (int)ReportCycleType.HalfYear;
                case "MONTH":
                    return (int)ReportCycleType.Month;
                case "TENDAY":
                case "ONE_THIRD_MONTH":
                    return (int)ReportCycleType.One_Third_Month;
                case "QUARTER":
                case "SEASON":
                    return (int)ReportCycleType.Quarter;
                case "WEEK":
                    return (int)ReportCycleType.Week;
                case "YEAR":
                    return (int)ReportCycleType.Year;
                default:
                    return -1;
            }
        }

        public static string GetReportCycleNumber(ReportCycleType reportCycle)
        {
            // Returns PascalCase names, which StringToIntCycleType also parses after upper-casing.
            // A cycle with no case (such as None) returns an empty string.
            string cycle = "";
            switch (reportCycle)
            {
                case ReportCycleType.Year:
                    cycle = "Year";
                    break;
                case ReportCycleType.HalfYear:
                    cycle = "HalfYear";
                    break;
                case ReportCycleType.Quarter:
                    cycle = "Quarter";
                    break;
                case ReportCycleType.Month:
                    cycle = "Month";
                    break;
                case ReportCycleType.One_Third_Month:
                    cycle = "One_Third_Month";
                    break;
                case ReportCycleType.Week:
                    cycle = "Week";
                    break;
                case ReportCycleType.Day:
                    cycle = "Day";
                    break;
            }
            return cycle;
        }

        /// <summary>
        /// 枚举转字符串
        /// </summary>
        /// <param name="reportCycle"></param>
        /// <returns></returns>
        public static string CycleType2String(ReportCycleType reportCycle)
        {
            // Emits the SEASON and TENDAY spellings, both of which StringToIntCycleType accepts,
            // so every named cycle round-trips.
            string cycle = "";
            switch (reportCycle)
            {
                case ReportCycleType.Year:
                    cycle = "YEAR";
                    break;
                case ReportCycleType.HalfYear:
                    cycle = "HALFYEAR";
                    break;
                case ReportCycleType.Quarter:
                    cycle = "SEASON";
                    break;
                case ReportCycleType.Month:
                    cycle = "MONTH";
                    break;
                case ReportCycleType.One_Third_Month:
                    cycle = "TENDAY";
                    break;
                case ReportCycleType.Week:
                    cycle = "WEEK";
                    break;
                case ReportCycleType.Day:
                    cycle = "DAY";
                    break;
            }
            return cycle;
        }

        /// <summary>
        /// 通过枚举类型 获取报表周期期间
        /// </summary>
        /// <param name="reportCycle"></param>
        /// <returns></returns>
        public static string GetReportCycle(ReportCycleType reportCycle)
        {
            // This is the inverse of IntToStringCycleType, except the default. None or an unknown
            // value yields "0", which converts back as Year, not None.
            string cycle = "";
            switch (reportCycle)
            {
                case ReportCycleType.Year:
                    cycle = "0";
                    break;
                case ReportCycleType.HalfYear:
                    cycle = "1";
                    break;
                case ReportCycleType.Quarter:
                    cycle = "2";
                    break;
                case ReportCycleType.Month:
                    cycle = "3";
                    break;
                case ReportCycleType.One_Third_Month:
                    cycle = "4";
                    break;
                case ReportCycleType.Week:
                    cycle = "5";
                    break;
                case ReportCycleType.Day:
                    cycle = "6";
                    break;
                default:
                    cycle = "0";
                    break;
            }
            return cycle;
        }

        public static string GetReportCycleName(ReportCycleType reportCycle)
        {
            // Each name is a localized string loaded through ResManager. An unmatched cycle
            // returns an empty string.
            string cycle = "";
            switch (reportCycle)
            {
                case ReportCycleType.Year:
                    cycle = ResManager.LoadKDString("年", "005023000000807", SubSystemType.REPORTBASE);
                    break;
                case ReportCycleType.HalfYear:
                    cycle = ResManager.LoadKDString("半年", "0032218000020594", SubSystemType.REPORTBASE);
                    break;
                case ReportCycleType.Quarter:
                    cycle = ResManager.LoadKDString("季", "0032218000020595", SubSystemType.REPORTBASE);
                    break;
                case ReportCycleType.Month:
                    cycle = ResManager.LoadKDString("月", "005023000000810", SubSystemType.REPORTBASE);
                    break;
                case ReportCycleType.One_Third_Month:
                    cycle = ResManager.LoadKDString("旬", "0032218000020597", SubSystemType.REPORTBASE);
                    break;
                case ReportCycleType.Week:
                    cycle = ResManager.LoadKDString("周", "005023000000809", SubSystemType.REPORTBASE);
                    break;
                case ReportCycleType.Day:
                    cycle = ResManager.LoadKDString("日", "002057030011302", SubSystemType.REPORTBASE);
                    break;
            }
            return cycle;
        }

        private ReportCycleType[] GetCurrReportCycles(string cycles)
        {
            // Expects comma-separated integers. Each one is cast straight to the enum's underlying
            // value, with no mapping through IntToStringCycleType. A non-numeric item makes
            // Convert.ToInt32 throw, and duplicates are kept in the sorted result.
            var arrs = cycles.Split(',');
            return arrs.Select(c => (ReportCycleType)Convert.ToInt32(c)).OrderBy(s => s).ToArray();
        }

        /// <summary>
        /// 对象克隆
        /// </summary>
        public static T DeepClone<T>(T obj)
        {
            // A null input returns default(T). Otherwise the object graph is copied by
            // BinaryFormatter round-tripping through a memory stream, so every type in the graph
            // must be serializable or Serialize throws.
            T result = default(T);
            if (obj != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    BinaryFormatter formatter = new BinaryFormatter();
                    formatter.Serialize(stream, obj);
                    // Rewinds the stream so that Deserialize reads from the bytes just written.
                    stream.Position = 0;
                    result = (T)formatter.Deserialize(stream);
                }
            }
            return result;
        }

        /// <summary>
        /// 设置 行汇总公式
        /// </summary>
        /// <param name="itemData"></param>
        /// <param name="fillDimension"></param>
        /// <param name="cellData"></param>
        public void SetRowTotalFormula(PivotDataModel pivotDataModel, ItemData itemData, FillDimension fillDimension, PivotCell cellData,
            PivotPosition dataPisition, Dictionary<int, int> dicEmpRow)
        {
            int startX = dataPisition.StartX;
            // Data rows start one row below the data position's StartY, so row indexes are offset
            // by StartY + 1.
            int startY = dataPisition.StartY + 1;
            if (fillDimension.LstDetail.Count == 0)//如果对应的列没有层级，则说明是分全类型数据
                return;
            // Looks up the column letter of this cell's column. The key must already exist in
            // DicNumberToChar.
            string number = pivotDataModel.DicNumberToChar[(cellData.XPosition + startX)];
            if (itemData.DataProperty == (int)DataCategory.Quantity || itemData.DataProperty == (int)DataCategory.Amount || itemData.DataProperty == (int)DataCategory.FloatAmount
                || itemData.DataProperty == (int)DataCategory.ActualAmount || itemData.DataProperty == (int)DataCategory.PercentAmount)
            {
                int indexFirst = fillDimension.LstDetail.First();
                int indexLast = fillDimension.LstDetail.Last();
                int i = indexLast - indexFirst;
                string formualRange = "";
                // If the detail indexes are contiguous (last − first == count − 1), a single range
                // is emitted. For example, with startY = 4, column "C" and LstDetail [2,3,4], the
                // result is "C6:C8". Otherwise each cell is listed, separated by commas.
                if (i == fillDimension.LstDetail.Count - 1)
                {
                    int emp = 0;
                    // dicEmpRow, keyed by the row just above a detail, gives how many rows to
                    // shift up. Its value is subtracted from the row number.
                    if (dicEmpRow.ContainsKey(fillDimension.LstDetail.FirstOrDefault() - 1))
                    {
                        emp = dicEmpRow[fillDimension.LstDetail.FirstOrDefault() - 1];
                    }
                    formualRange = number + (startY + indexFirst - emp).ToString() + ":" + number + (startY + indexLast - emp).ToString();
                }
                else
                {
                    for (int j = 0; j < fillDimension.LstDetail.Count; j++)
                    {
                        if (j > 0)
                        {
                            formualRange += ",";
                        }
                        int emp = 0;
                        if (dicEmpRow.ContainsKey(fillDimension.LstDetail[j] - 1))
                        {
                            emp = dicEmpRow[fillDimension.LstDetail[j] - 1];
                        }
                        formualRange += number + (startY + fillDimension.LstDetail[j] - emp).ToString();
                    }
                }
                if (itemData.DataProperty == (int)DataCategory.Quantity || itemData.DataProperty == (int)DataCategory.Amount || itemData.DataProperty == (int)DataCategory.ActualAmount || itemData.DataProperty == (int)DataCategory.PercentAmount)
                {
                    // FloatAmount passes the outer check but not this one. For it, SetAutoFormula
                    // registers whatever formula the cell already holds.
                    cellData.Formula = GetSummaryFormula(SummaryType.Sum, formualRange);
                }
                SetAutoFormula(pivotDataModel, cellData, dataPisition);
            }
        }

        public void SetColumnTotalFormula(PivotDataModel pivotDataModel, ItemData itemData, FillDimension columnDimension, PivotCell cellData,
            int itemDataSeq, PivotPosition dataPisition, int yPosition, Dictionary<int, int> dicEmp, Dictionary<int, int> dicActualDetail)
        {
            // Each column-dimension detail spans iActualCount item columns. Pre-actual item
            // columns come first, so both counts shift the column index.
            int iActualCount = pivotDataModel.RptSchemeInfo.ItemDataTypes.Count();//数据项个数
            int iPreActualCount = pivotDataModel.RptSchemeInfo.ItemPreActualDataTypes.Count();//实际经营数据项对应的前期数据个数
            int startX = dataPisition.StartX;
            int startY = dataPisition.StartY;
            if (itemData.DataProperty == (int)DataCategory.Quantity || itemData.DataProperty == (int)DataCategory.Amount || itemData.DataProperty == (int)DataCategory.FloatAmount
                || itemData.DataProperty == (int)DataCategory.ActualAmount || itemData.DataProperty == (int)DataCategory.PercentAmount)
            {
                //Z轴所有数据合计
                int indexFirst = columnDimension.LstDetail.First();
                int indexLast = columnDimension.LstDetail.Last();
                int i = indexLast - indexFirst;
                string formualRange = "";
                // The colon range is used only when there is a single data item and the detail
                // indexes are contiguous. With several items, the same item's columns are not
                // adjacent.
                if (iActualCount == 1 && i == columnDimension.LstDetail.Count - 1)
                {
                    // Column = startX + detailIndex × iActualCount + itemDataSeq +
                    // iPreActualCount. All referenced cells lie on the single row startY +
                    // yPosition + 1.
                    formualRange = pivotDataModel.DicNumberToChar[(startX + indexFirst * iActualCount + itemDataSeq + iPreActualCount)] + (startY + yPosition + 1).ToString()
                        + ":" + pivotDataModel.DicNumberToChar[(startX + indexLast * iActualCount + itemDataSeq + iPreActualCount)] + (startY + yPosition + 1).ToString();
                }
                else
                {
                    for (int j = 0; j < columnDimension.LstDetail.Count; j++)
                    {
                        if (j > 0)
                        {
                            formualRange += ",";
                        }
                        int emp = 0;
                        int empIndex = 1;
                        // Maps the detail index through dicActualDetail, which defaults to 1. The
                        // shift is then read from dicEmp at that value minus one and subtracted
                        // from the column.
                        if (dicActualDetail.ContainsKey(columnDimension.LstDetail[j]))
                        {
                            empIndex = dicActualDetail[columnDimension.LstDetail[j]];
                        }
                        if (dicEmp.ContainsKey(empIndex - 1))
                        {
                            emp = dicEmp[empIndex - 1];
                        }
                        // For example, startX=2, iActualCount=2, itemDataSeq=1, no pre-actual
                        // items and LstDetail [0,2] give columns 3 and 7, which produce "D5,H5"
                        // when the row is 5.
                        formualRange += pivotDataModel.DicNumberToChar[(startX + columnDimension.LstDetail[j] * iActualCount - emp + itemDataSeq + iPreActualCount)] + (startY + yPosition + 1).ToString();
                    }
                }
                if (itemData.DataProperty == (int)DataCategory.Quantity || itemData.DataProperty == (int)DataCategory.Amount || itemData.DataProperty == (int)DataCategory.ActualAmount || itemData.DataProperty == (int)DataCategory.PercentAmount)
                {
                    cellData.Formula = GetSummaryFormula(SummaryType.Sum, formualRange);
                }
                SetAutoFormula(pivotDataModel, cellData, dataPisition);
            }
        }

        public void SetAutoFormula(PivotDataModel pivotDataModel, PivotCell cellData, PivotPosition dataPisition)
        {
            // Records the cell's absolute position and its current Formula. A formula assigned to
            // the cell after this call is not reflected in the recorded entry.
            pivotDataModel.LstAutoFormula.Add(new CellFomulaValue()
            {
                XPosition = cellData.XAbsolutePosition,
                YPosition = cellData.YAbsolutePosition,
                Formula = cellData.Formula
            });
        }

        public void GetNumberToChar(PivotDataModel pivotDataModel, int columnCount)
        {
            // Builds a spreadsheet column-letter map, where 0 is "A", 25 is "Z", 26 is "AA" and 27
            // is "AB". It replaces any earlier map.
            Dictionary<int, string> dicNumberToChar = new Dictionary<int, string>();
            // Covers every data column plus 20 spare columns, inclusive. A lookup beyond this
            // bound throws KeyNotFoundException in the formula methods.
            var rowMaxCnt = pivotDataModel.PivotPosition.StartX + columnCount * pivotDataModel.RptSchemeInfo.ItemDataTypes.Count() + 20;
            for (int i = 0; i <= rowMaxCnt; i++)
            {
                int middleDigit = i / 26;
                int topDigit = 0;
                // A third letter is only added once i / 26 exceeds 26, i.e. from i = 702 upward.
                // For example, 702 gives middleDigit = 27, which splits into topDigit = 1,
                // middleDigit = 1, producing "AAA".
                if (middleDigit > 26)
                {
                    topDigit = middleDigit / 26;
                    middleDigit = middleDigit % 26;
                    // When middleDigit is an exact multiple of 26, the value borrows from the top
                    // letter so that "Z" is produced instead of a zero digit. For example, i =
                    // 1352 gives top 2 and middle 0, which is adjusted to top 1 and middle 26,
                    // producing "AZA".
                    if (middleDigit == 0 && topDigit > 1)
                    {
                        topDigit--;
                        middleDigit = 26;
                    }
                }
                // i % 26 + 65 turns the lowest digit into a letter from A to Z.
                int index = i % 26 + 65;
                char c = (char)index;
                string value = "";
                if (topDigit > 0)
                {
                    int topCode = topDigit + 64;
                    char topLetter = (char)topCode;
                    value = topLetter.ToString() + ((char)(middleDigit + 64)).ToString() + c.ToString();
                }
                else if (middleDigit > 0)
                {
                    value = ((char)(middleDigit + 64)).ToString() + c.ToString();
                }
                else
                {
                    value = c.ToString();
                }
                dicNumberToChar.Add(i, value);
            }
            pivotDataModel.DicNumberToChar = dicNumberToChar;
        }

        public void BuildRange(PivotDataModel pivotDataModel, ReportProperty reportProperty)
        {
            int columnCount = 0;
            // The head and title ranges are always built. The column, row and data ranges are
            // built only when a fill dimension type is set.
            BuildHeadRange(pivotDataModel);
            BuildTitleRange(pivotDataModel);
            if (pivotDataModel.FillDimType != FillDimensionType.None)
            {
                BuildColumnRange(pivotDataModel, reportProperty);
                BuildRowRange(pivotDataModel);
                // columnCount is still 0 when it is passed to BuildDataRange.
                BuildDataRange(pivotDataModel, columnCount, reportProperty);
            }
            else
            {
                if (pivotDataModel.DataRange == null)
                {
                    // Gives the model an empty data range so that later code can rely on DataRange
                    // being non-null.
                    pivotDataModel.DataRange = new PivotRange(new PivotPosition());
                }
            }
            // If any built range reports an error cell, every row of the pivot table is cleared.
            // The sizing and BuildTable still run afterwards.
            if (pivotDataModel.HeadRange.CheckErrorCell() ||
                ((pivotDataModel.FillDimType != FillDimensionType.None && pivotDataModel.ColumnRange.CheckErrorCell()) ||
                (pivotDataModel.TitleRange.CheckErrorCell()) ||
                (pivotDataModel.FillDimType != FillDimensionType.None && pivotDataModel.RowRange.CheckErrorCell()) ||
                (pivotDataModel.FillDimType != FillDimensionType.None && pivotDataModel.DataRange.CheckErrorCell())))
            {
                pivotDataModel.PivotTable.Rows.Clear();
            }
            pivotDataModel.PivotPosition.RowCount = pivotDataModel.HeadRange.Position.RowCount + pivotDataModel.TitleRange.Position.RowCount;
            if (pivotDataModel.RowRange != null)
            {
                pivotDataModel.PivotPosition.RowCount += pivotDataModel.RowRange.Position.RowCount;
            }
            if (pivotDataModel.DicFillColumnDimension.Count > 0)
            {
                // With filled column dimensions, the width is the row-header columns plus the data
                // columns. This requires RowRange and DataRange to have been built.
                pivotDataModel.PivotPosition.ColumnCount = pivotDataModel.RowRange.Position.ColumnCount + pivotDataModel.DataRange.Position.ColumnCount;
            }
            else
            {
                // Without filled column dimensions, the width is the wider of the title and head
                // ranges.
                if (pivotDataModel.TitleRange.Position.ColumnCount > pivotDataModel.HeadRange.Position.ColumnCount)
                {
                    pivotDataModel.PivotPosition.ColumnCount = pivotDataModel.TitleRange.Position.ColumnCount;
                }
                else
                {
                    pivotDataModel.PivotPosition.ColumnCount = pivotDataModel.HeadRange.Position.ColumnCount;
                }
            }

            // Runs last, after PivotPosition's row and column counts have been set.
            BuildTable(pivotDataModel);
        }

        private void BuildHeadRange(PivotDataModel pivotDataModel)
        {
            PivotPosition pivotPositon = new PivotPosition();
            pivotPositon.StartX = pivotDataModel.PivotPosition.StartX;
            pivotPositon.StartY = pivotDataModel.PivotPosition.StartY;
            // The head width starts at the row-dimension count. When ShowNameSplit is set, each
            // extend property of a row dimension adds a column.
            int rowDimColumnCount = pivotDataModel.RptSchemeInfo.RowDimensionCount;
            if (pivotDataModel.RptSchemeInfo.ShowNameSplit)
            {
                foreach (var row in pivotDataModel.RptSchemeInfo.RowDimensionGroup)
                {
                    foreach (var extProp in row.ExtendProperties)
                    {
                        rowDimColumnCount++;
                    }
                }
            }
            if (pivotDataModel.RptSchemeInfo.SeqType == SeqType.Ahead || pivotDataModel.RptSchemeInfo.SeqType == SeqType.Behind)//序号需要占一列
            {
                rowDimColumnCount++;
            }
            pivotPositon.RowCount = pivotDataModel.RptSchemeInfo.ColumnDimensionCount;
            pivotPositon.ColumnCount = rowDimColumnCount;
            // In the non-fill layout, item columns are added: the pre-actual and actual items,
            // plus either the column-dimension count or the data-item count, whichever is larger
            // (ties use the data-item count).
            if (pivotDataModel.FillDimType == FillDimensionType.None)//非全类型时，不需要填充列维信息
            {
                pivotPositon.ColumnCount += pivotDataModel.RptSchemeInfo.ItemPreActualDataTypes.Count + pivotDataModel.RptSchemeInfo.ItemActualDataTypes.Count;
                if (pivotDataModel.RptSchemeInfo.ColumnDimensionGroup.Count > pivotDataModel.RptSchemeInfo.ItemDataTypes.Count)
                {
                    pivotPositon.ColumnCount += pivotDataModel.RptSchemeInfo.ColumnDimensionGroup.Count;
                }
                else
                {
                    pivotPositon.ColumnCount += pivotDataModel.RptSchemeInfo.ItemDataTypes.Count;
                }
                //单据转报表，默认一个时间维
                pivotPositon.RowCount = pivotDataModel.RptSchemeInfo.ColumnDimensionCount < 1 ? 0 : 1;
            }
            PivotRange pivotRange = new PivotRange(pivotPositon, RangeType.HeadRange, true);
            pivotRange.RangeType = RangeType.HeadRange;

            // Column-dimension titles are written into head row 0 in the non-fill layout, or when
            // the only report cycle is HalfYear. They start after the row-header columns and the
            // pre-actual item columns.
            if (pivotDataModel.FillDimType == FillDimensionType.None || pivotDataModel.PeriodInfo.ReportCycles.Count() == 1 && pivotDataModel.PeriodInfo.ReportCycles.FirstOrDefault() == ReportCycleType.HalfYear)
            {
                int index = rowDimColumnCount + pivotDataModel.RptSchemeInfo.ItemPreActualDataTypes.Count;
                foreach (DimensionItem dimension in pivotDataModel.RptSchemeInfo.ColumnDimensionGroup)
                {
                    // Each header cell's tag stores its dimension id, and its value stores the
                    // dimension title.
                    pivotRange.SetTag(index, 0, dimension.DimensionId.ToString());
                    pivotRange.SetValue(index, 0, dimension.DimensionTitle);
                    index++;
                }
            }
            // Merges the top-left corner block across all row-header columns and all head rows.
            pivotRange.SetSpan(0, 0, rowDimColumnCount, pivotPositon.RowCount);
            pivotDataModel.HeadRange = pivotRange;
        }
    }
}
