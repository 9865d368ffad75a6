/*
 * Converts a report scheme data object into an RptSchemeInfo, formats dimension display names and
 * relative budget periods, and lays out a simple one-header pivot table. GetRptSchemeInfo reads
 * the scheme's scalar settings first, including ReportCycleTypes. It then fills item data types
 * twice, first for the budget entries and then for the actual entries with isAssitantRange set.
 * Dimensions come last, because a budget-calendar dimension expands into one item per cycle type
 * already stored. GetCalendarPeriod reads the DicRptSchemeCalendar and BudgetSystemDate members
 * and returns a sorted list of period numbers for the scheme.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.SyveDor.Entity;
using Kingdee.BOS.SyveDor.Pivot;
using Kingdee.BOS.Orm.DataEntity;
using System.Data;

namespace Kingdee.BOS.SyveDor.Util
{
    public partial class PivotDataModelBuilder : AbstractDataModelBuilder
    {
        /// <summary>
        /// Builds the label for a dimension member from its Name and its ExtendPropertyData values.
        /// For a row dimension with ShowNameSplit set, the label is the Name alone. In every other
        /// case the property values are joined with "/" and the Name goes before or after them,
        /// depending on ShowNameFirst.
        /// </summary>
        private string GetDimShowName(PivotDataModel pivotDataModel, FillDimension fillDimension, bool isRowDim)
        {
            string dimShow = string.Empty;
            if (isRowDim)
            {
                // Only row dimensions check ShowNameSplit; the column branch below always builds
                // the joined label.
                if (pivotDataModel.RptSchemeInfo.ShowNameSplit)
                {
                    return fillDimension.DimensionData.Name;
                }
                string strSpl = "/";
                List<string> lstProp = new List<string>();
                foreach (KeyValuePair<string, object> kv in fillDimension.DimensionData.ExtendPropertyData)
                {
                    // Convert.ToString on a null value gives an empty string. Blank values are
                    // still added, so they leave empty segments, e.g. Name "Beijing" with values
                    // "" and "01" gives "Beijing//01".
                    string strValue = Convert.ToString(kv.Value);
                    if (!string.IsNullOrWhiteSpace(strValue))
                    {
                        // Only one leading slash is stripped, so "/North" becomes "North" and
                        // "//North" becomes "/North". This keeps the extra separator from doubling
                        // the one added by the join.
                        if (strValue.IndexOf("/") == 0)
                        {
                            strValue = strValue.Remove(0, 1);
                        }
                        lstProp.Add(strValue);
                    }
                    else
                    {
                        lstProp.Add(strValue);
                    }
                }
                // Example: Name "Beijing" with values "/North" and "01" gives "Beijing/North/01",
                // or "North/01/Beijing" when ShowNameFirst is true. With no extend properties, the
                // label is just the Name.
                if (lstProp.Count > 0)
                {
                    if (pivotDataModel.RptSchemeInfo.ShowNameFirst)
                    {
                        dimShow = string.Join(strSpl, lstProp) + strSpl + fillDimension.DimensionData.Name;
                    }
                    else
                    {
                        dimShow = fillDimension.DimensionData.Name + strSpl + string.Join(strSpl, lstProp);
                    }

                }
                else
                {
                    dimShow = fillDimension.DimensionData.Name;
                }
            }
            else
            {
                // Same property collection and joining as the row branch, but with no
                // ShowNameSplit shortcut.
                string strSpl = "/";
                List<string> lstProp = new List<string>();
                foreach (KeyValuePair<string, object> kv in fillDimension.DimensionData.ExtendPropertyData)
                {
                    string strValue = Convert.ToString(kv.Value);
                    if (!string.IsNullOrWhiteSpace(strValue))
                    {
                        if (strValue.IndexOf("/") == 0)
                        {
                            strValue = strValue.Remove(0, 1);
                        }
                        lstProp.Add(strValue);
                    }
                    else
                    {
                        lstProp.Add(strValue);
                    }
                }
                if (lstProp.Count > 0)
                {
                    if (pivotDataModel.RptSchemeInfo.ShowNameFirst)
                    {
                        dimShow = string.Join(strSpl, lstProp) + strSpl + fillDimension.DimensionData.Name;
                    }
                    else
                    {
                        dimShow = fillDimension.DimensionData.Name + strSpl + string.Join(strSpl, lstProp);
                    }
                }
                else
                {
                    dimShow = fillDimension.DimensionData.Name;
                }
            }
            return dimShow;
        }

        /// <summary>
        /// Resolves a period expression against the current period. The expression is "-n" or "+n"
        /// for an offset, "0" for the current period, or any other text, which is returned
        /// unchanged. A non-empty calendarPeriods list makes the offset move through the real
        /// calendar periods; without it, isAcct selects plain arithmetic clamped to 1..12.
        /// periodStr must not be null, because its Length is read first.
        /// </summary>
        private string GetBudgetPeriod(string periodStr, int period, List<int> calendarPeriods, bool isAcct = false)
        {
            string userPeriod = periodStr;
            if (userPeriod.Length >= 2)
            {
                if (calendarPeriods != null && calendarPeriods.Count > 0)
                {
                    // The first character is the sign. The rest is parsed as the offset, and text
                    // that does not parse leaves the offset at 0.
                    string periodFlag = userPeriod.Substring(0, 1);
                    int periodTemp = 0;
                    int.TryParse(userPeriod.Substring(1), out periodTemp);
                    if (periodFlag.Equals("-") || periodFlag.Equals("+"))
                    {
                        if (periodFlag.Equals("-"))
                        {
                            // Backward offset: keeps periods up to and including the current one
                            // and counts back from the last of them. Example: periods 1..12,
                            // period 5, "-2" keeps [1..5], index 5-2-1=2, result "3". An offset
                            // that reaches or passes the first period clamps to index 0, the
                            // earliest period.
                            calendarPeriods = calendarPeriods.Where(o => o <= period).ToList<int>();
                            periodTemp = calendarPeriods.Count > periodTemp ? (calendarPeriods.Count - periodTemp - 1) : 0;
                        }
                        else
                        {
                            // Forward offset: keeps periods from the current one onward and clamps
                            // the index to the last entry. Example: periods 1..12, period 11, "+3"
                            // keeps [11,12], index min(3,1)=1, result "12".
                            calendarPeriods = calendarPeriods.Where(o => o >= period).ToList<int>();
                            periodTemp = (calendarPeriods.Count - 1) > periodTemp ? periodTemp : (calendarPeriods.Count - 1);
                        }
                        // If no period lies on the required side, the index may be -1, so the
                        // expression is returned unchanged instead of being indexed.
                        if (calendarPeriods.Count > 0)
                        {
                            userPeriod = calendarPeriods[periodTemp].ToString();
                        }
                    }
                }
                else if (isAcct)
                {
                    string periodFlag = userPeriod.Substring(0, 1);
                    int periodTemp = 0;
                    int.TryParse(userPeriod.Substring(1), out periodTemp);
                    if (periodFlag.Equals("-") || periodFlag.Equals("+"))
                    {
                        if (periodFlag.Equals("-"))
                        {
                            // Accounting arithmetic with no calendar: period 2 with "-3" gives -1,
                            // which is clamped to 1.
                            periodTemp = period - periodTemp;
                            periodTemp = periodTemp > 1 ? periodTemp : 1;
                        }
                        else
                        {
                            // Period 10 with "+5" gives 15, which is clamped to 12, so results
                            // stay within 1..12.
                            periodTemp = period + periodTemp;
                            periodTemp = periodTemp > 12 ? 12 : periodTemp;
                        }
                        userPeriod = Convert.ToString(periodTemp);
                    }
                }
            }
            else if (userPeriod.Equals("0"))
            {
                userPeriod = Convert.ToString(period);
            }
            return userPeriod;
        }

        /// <summary>
        /// Returns the ascending period numbers of one year and period type from the calendar
        /// stored for rptSchemeId. It returns an empty list when there is no calendar dictionary,
        /// the period type is blank, the scheme has no calendar, or the calendar has no period
        /// entries.
        /// </summary>
        private List<int> GetCalendarPeriod(string strYear, string periodType, int rptSchemeId)
        {
            List<int> lstRes = new List<int>();
            DynamicObject dyobjCurCalendar = null;
            if (DicRptSchemeCalendar == null || string.IsNullOrWhiteSpace(periodType))
            {
                return lstRes;
            }
            int year = 0;
            if (!string.IsNullOrWhiteSpace(strYear))
            {
                // A blank year leaves 0, which the minimum-year check below turns into the system
                // year. Non-numeric text throws a FormatException.
                year = Convert.ToInt32(strYear);
            }
            if (!DicRptSchemeCalendar.ContainsKey(rptSchemeId))
            {
                return lstRes;
            }
            dyobjCurCalendar = DicRptSchemeCalendar[rptSchemeId];
            DynamicObjectCollection periodEntitys = dyobjCurCalendar["BudgetPeriodEntity"] as DynamicObjectCollection;
            if (periodEntitys != null && periodEntitys.Count > 0)
            {
                // A year earlier than every year in the calendar, including the 0 from a blank
                // input, falls back to BudgetSystemDate.Year. An empty entry collection skips this
                // check and yields an empty result.
                int minYear = periodEntitys.Select(o => Convert.ToInt32(o["PeriodYear"])).Min();
                if (year < minYear)
                {
                    year = BudgetSystemDate.Year;
                }
            }
            if (periodEntitys != null)
            {
                // The period type is matched case-insensitively, and duplicate period numbers in
                // the calendar would be kept.
                lstRes = periodEntitys.Where(o => Convert.ToInt64(o["PeriodYear"]) == year && periodType.Equals(Convert.ToString(o["PeriodType"]), StringComparison.OrdinalIgnoreCase)).Select(o => Convert.ToInt32(o["Period"])).OrderBy(o => o).ToList<int>();
            }
            return lstRes;
        }

        /// <summary>
        /// 构建简单表头和数据域表格 
        /// </summary>
        public void BuildSimpleTable(PivotDataModel pivotDataModel)
        {
            // Splits the model's overall position into one header row at StartY and a data range
            // filling the remaining rows below it. It then copies their cells row by row into a
            // new PivotTable, which replaces pivotDataModel.PivotTable.
            PivotTable pivotTable = new PivotTable();
            //表头
            PivotPosition rowPosition = new PivotPosition();
            rowPosition.StartX = pivotDataModel.PivotPosition.StartX;
            rowPosition.StartY = pivotDataModel.PivotPosition.StartY;
            rowPosition.ColumnCount = pivotDataModel.PivotPosition.ColumnCount;
            rowPosition.RowCount = 1;
            pivotDataModel.HeadRange = new PivotRange(rowPosition, RangeType.HeadRange, true);
            // 创建表单元格
            PivotRow pivotHeadRow = pivotTable.NewRow();
            // Header cells are copied by column index and, unlike data cells, get no absolute
            // positions here.
            PivotRow headRow = pivotDataModel.HeadRange.Rows[0];
            for (int i = 0; i < pivotDataModel.PivotPosition.ColumnCount; i++)
            {
                pivotHeadRow.Cells.Add(headRow[i]);
            }
            pivotTable.Rows.Add(pivotHeadRow);

            //行数据
            PivotPosition dataPosition = new PivotPosition();
            dataPosition.StartX = pivotDataModel.PivotPosition.StartX;
            // Data always starts right under the single header row. The absolute cell
            // positions below depend on this offset.
            dataPosition.StartY = pivotDataModel.PivotPosition.StartY + 1;
            dataPosition.ColumnCount = pivotDataModel.PivotPosition.ColumnCount;
            // The header row is taken from the total. Example: StartY 3 and RowCount 5 give data
            // rows 4..7, four rows; a RowCount of 1 or less gives no data rows and a table with
            // just the header.
            dataPosition.RowCount = pivotDataModel.PivotPosition.RowCount - 1;

            pivotDataModel.DataRange = new PivotRange(dataPosition, RangeType.DataRange, true);
            for (int i = 0; i < dataPosition.RowCount; i++)
            {
                // 创建表单元格
                PivotRow pivotDataRow = pivotTable.NewRow();
                PivotRow bodyRow = pivotDataModel.DataRange.Rows[i];
                for (int j = 0; j < pivotDataModel.PivotPosition.ColumnCount; j++)
                {
                    PivotCell pivotCell = bodyRow[j];
                    // Cells hold positions relative to the data range. Adding the range start
                    // gives sheet-absolute positions, so the cell at relative row 0 lands right
                    // under the header row.
                    pivotCell.XAbsolutePosition = pivotCell.XPosition + dataPosition.StartX;
                    // Example: with StartX 2, a cell at relative column 1 and row 0 gets absolute
                    // position (3, 4) when StartY of the data range is 4.
                    pivotCell.YAbsolutePosition = pivotCell.YPosition + dataPosition.StartY;
                    pivotDataRow.Cells.Add(pivotCell);
                }
                pivotTable.Rows.Add(pivotDataRow);
            }
            pivotDataModel.PivotTable = pivotTable;
        }

        /// <summary>
        /// 从报表方案构造报表属性
        /// </summary>
        /// <param name="scheme"></param>
        /// <param name="reportProperty"> </param>
        /// <returns></returns>
        public RptSchemeInfo GetRptSchemeInfo(DynamicObject scheme, ReportProperty reportProperty)
        {
            // Reads the scheme fields by name. Id, Number, Cycles, the total types, SeqType,
            // SJCycle, the entry collections, RptStyleId, the name display flags and BusinessTypes
            // are all read directly. A missing Cycles value or BusinessTypes collection throws a
            // NullReferenceException.
            RptSchemeInfo rptSchemeInfo = new RptSchemeInfo();
            rptSchemeInfo.RptSchemeId = Convert.ToInt32(scheme["Id"]);
            rptSchemeInfo.Number = Convert.ToString(scheme["Number"]);
            string cycles = scheme["Cycles"].ToString();
            rptSchemeInfo.ReportCycleTypes = GetCurrReportCycles(cycles);
            // MinReportCycle is derived from the largest value in ReportCycleTypes; an empty cycle
            // list makes Max throw an InvalidOperationException.
            rptSchemeInfo.MinReportCycle = GetReportCycle(rptSchemeInfo.ReportCycleTypes.Max());
            rptSchemeInfo.IsMultiOrg = Convert.ToBoolean(scheme["IsMulOrg"]);
            // Only the text "1" selects AddItems; any other value, including empty, selects Sum.
            // The same rule holds for columns.
            rptSchemeInfo.RowTotalType = (Convert.ToString(scheme["RowTotalType"]) == "1") ? TotalType.AddItems : TotalType.Sum;
            rptSchemeInfo.ColTotalType = (Convert.ToString(scheme["ColTotalType"]) == "1") ? TotalType.AddItems : TotalType.Sum;
            string seqType = Convert.ToString(scheme["SeqType"]);
            // SeqType text "1" maps to Ahead and "2" to Behind; anything else maps to None.
            if (seqType == "1")
            {
                rptSchemeInfo.SeqType = SeqType.Ahead;
            }
            else if (seqType == "2")
            {
                rptSchemeInfo.SeqType = SeqType.Behind;
            }
            else
            {
                rptSchemeInfo.SeqType = SeqType.None;
            }
            rptSchemeInfo.ActualCycleType = IntToStringCycleType(Convert.ToString(scheme["SJCycle"]));
            DynamicObjectCollection itemDataEntitys = scheme["ItemDataTypeEntity"] as DynamicObjectCollection;
            // Budget entries are added first, with consecutive sequence numbers. The actual
            // entries follow with isAssitantRange set, which sends them to the pre-actual or
            // actual lists by their fill type.
            AddItemDataToModel(itemDataEntitys, rptSchemeInfo, reportProperty);
            DynamicObjectCollection itemDataEntitysActual = scheme["ItemDataTypeActualEntity"] as DynamicObjectCollection;
            AddItemDataToModel(itemDataEntitysActual, rptSchemeInfo, reportProperty, true);
            DynamicObjectCollection dimensionEntitys = scheme["DimensionEntity"] as DynamicObjectCollection;
            // Must run after ReportCycleTypes is set, because a budget-calendar dimension is
            // expanded into one item per cycle type.
            AddDimensionItemToModel(dimensionEntitys, rptSchemeInfo);
            rptSchemeInfo.RptStyle = scheme["RptStyleId"] as DynamicObject;
            rptSchemeInfo.RptStyleId = Convert.ToInt32(scheme["RptStyleId_Id"]);
            rptSchemeInfo.ShowNameFirst = Convert.ToBoolean(scheme["ShowNamePosition"]);
            rptSchemeInfo.ShowNameSplit = Convert.ToBoolean(scheme["SplitShowName"]);
            DynamicObjectCollection busTypeObjs = scheme["BusinessTypes"] as DynamicObjectCollection;
            // Entries whose BusinessTypes reference is null are skipped; the rest add their Id and
            // Number.
            foreach (DynamicObject d in busTypeObjs)
            {
                DynamicObject dy = d["BusinessTypes"] as DynamicObject;
                if (dy != null)
                {
                    rptSchemeInfo.BusinessTypes.Add(Convert.ToInt32(dy["Id"]), Convert.ToString(dy["Number"]));
                }
            }
            return rptSchemeInfo;
        }

        /// <summary>
        /// 数据格式添加到模型
        /// </summary>
        /// <param name="itemDataEntitys"></param>
        /// <param name="rptSchemeInfo"></param>
        private void AddActualItemDataToModel(DynamicObjectCollection itemDataEntitys, RptSchemeInfo rptSchemeInfo, ReportProperty reportProperty)
        {
            // Entries are taken in collection order, not sorted by Seq. Each item gets no
            // formulas, automatic fetching off, sequence 0 and no lock. No not-fill dimension sets
            // are registered.
            foreach (DynamicObject itemDataEntity in itemDataEntitys)
            {
                DynamicObject itemData = itemDataEntity["ItemDataType"] as DynamicObject;
                if (itemData != null)
                {
                    int dataTypeId = Convert.ToInt32(itemData["Id"]);
                    string dataTypeNumber = Convert.ToString(itemData["Number"]);
                    string dataTypeName = Convert.ToString(itemData["Name"]);
                    int dataType = Convert.ToInt32(itemData["DataType"]);
                    // An empty or non-numeric BusinessType_Id makes int.Parse throw a
                    // FormatException.
                    int businessTypeId = int.Parse(Convert.ToString(itemDataEntity["BusinessType_Id"]));
                    string fillType = "0";
                    fillType = Convert.ToString(itemDataEntity["ActualFillType"]);
                    ItemData itemDataType = new ItemData(dataTypeId, dataTypeNumber, dataTypeName, false, null, null, businessTypeId, dataType,
                        fillType, 0, false);

                    // Sets the totaling and formatting by data type. Numeric and Price take their
                    // digits from the report's amount or price digits, and CusData totals only
                    // when its ViewCount flag is set. A data type outside these cases keeps
                    // whatever IsTotal, Digits and Sysmbol the constructor gave it.
                    switch (dataType)
                    {
                        case (int)DataType.Numeric:
                            itemDataType.IsTotal = true;//计算:数值类型的数据默认是可以合计的
                            itemDataType.Digits = reportProperty.AmountDigits;
                            itemDataType.Sysmbol = reportProperty.Sysmbol;
                            break;
                        case (int)DataType.Bool:
                        case (int)DataType.Cycle:
                            itemDataType.IsTotal = true;
                            break;
                        case (int)DataType.Price:
                            itemDataType.IsTotal = false;
                            itemDataType.Digits = reportProperty.PriceDigits;
                            itemDataType.Sysmbol = reportProperty.Sysmbol;
                            break;
                        case (int)DataType.CusData://自定义格式
                            itemDataType.IsTotal = Convert.ToBoolean(itemData["ViewCount"]);//显示统计
                            break;
                        case (int)DataType.Text:
                            itemDataType.IsTotal = false;
                            break;
                        case (int)DataType.Date:
                            itemDataType.IsTotal = false;
                            break;
                    }
                    // Fill type "0" marks an item as pre-actual; any other fill type goes to the
                    // actual list.
                    if (fillType == "0")
                    {
                        rptSchemeInfo.ItemPreActualDataTypes.Add(itemDataType);
                        continue;
                    }
                    rptSchemeInfo.ItemActualDataTypes.Add(itemDataType);
                }
            }
        }

        /// <summary>
        /// 数据格式添加到模型
        /// </summary>
        /// <param name="itemDataEntitys"></param>
        /// <param name="rptSchemeInfo"></param>
        private void AddItemDataToModel(DynamicObjectCollection itemDataEntitys, RptSchemeInfo rptSchemeInfo, ReportProperty reportProperty, bool isAssitantRange = false)
        {
            int countSeq = 0;
            // Entries are processed in ascending Seq order, so the sequence numbers given to
            // budget items follow the scheme's row order.
            foreach (DynamicObject itemDataEntity in itemDataEntitys.OrderBy(p => Convert.ToInt32(p["Seq"])).ToList())
            {
                DynamicObject itemData = itemDataEntity["ItemDataType"] as DynamicObject;
                if (itemData != null)
                {
                    int dataTypeId = Convert.ToInt32(itemData["Id"]);
                    string dataTypeNumber = Convert.ToString(itemData["Number"]);
                    string dataTypeName = Convert.ToString(itemData["Name"]);
                    string getDataFormula = "";
                    string sjDataFormula = "";
                    string budgetBGNotFillDim = "";
                    string budgetSJNotFillDim = "";
                    bool autoGetData = false;
                    int dataType = Convert.ToInt32(itemData["DataType"]);
                    // Optional fields are read only when the entry's type defines them, so entity
                    // types without these columns leave the defaults set above.
                    if (itemDataEntity.DynamicObjectType.Properties.ContainsKey("GetDataFormula"))
                    {
                        getDataFormula = Convert.ToString(itemDataEntity["GetDataFormula"]);
                    }
                    if (itemDataEntity.DynamicObjectType.Properties.ContainsKey("SJDataFormula"))
                    {
                        sjDataFormula = Convert.ToString(itemDataEntity["SJDataFormula"]);
                    }
                    // For the actual range, SJDataFormulaActual replaces SJDataFormula when
                    // present.
                    if (isAssitantRange && itemDataEntity.DynamicObjectType.Properties.ContainsKey("SJDataFormulaActual"))
                    {
                        sjDataFormula = Convert.ToString(itemDataEntity["SJDataFormulaActual"]);
                    }
                    if (itemDataEntity.DynamicObjectType.Properties.ContainsKey("AutoGetData"))
                    {
                        autoGetData = Convert.ToBoolean(itemDataEntity["AutoGetData"]);
                    }
                    if (itemDataEntity.DynamicObjectType.Properties.ContainsKey("BudgetBGNotFillDim"))
                    {
                        budgetBGNotFillDim = Convert.ToString(itemDataEntity["BudgetBGNotFillDim"]);
                    }
                    if (itemDataEntity.DynamicObjectType.Properties.ContainsKey("BudgetSJNotFillDim"))
                    {
                        budgetSJNotFillDim = Convert.ToString(itemDataEntity["BudgetSJNotFillDim"]);
                    }
                    // For the actual range, the Actual not-fill lists replace the Budget ones when
                    // those fields exist.
                    if (isAssitantRange)
                    {
                        if (itemDataEntity.DynamicObjectType.Properties.ContainsKey("ActualBGNotFillDim"))
                        {
                            budgetBGNotFillDim = Convert.ToString(itemDataEntity["ActualBGNotFillDim"]);
                        }
                        if (itemDataEntity.DynamicObjectType.Properties.ContainsKey("ActualSJNotFillDim"))
                        {
                            budgetSJNotFillDim = Convert.ToString(itemDataEntity["ActualSJNotFillDim"]);
                        }
                    }
                    // An empty or non-numeric BusinessType_Id makes int.Parse throw a
                    // FormatException.
                    int businessTypeId = int.Parse(Convert.ToString(itemDataEntity["BusinessType_Id"]));
                    string fillType = "0";
                    // Budget items always have fill type "0". Only actual-range items read
                    // ActualFillType, which decides their list below.
                    if (isAssitantRange)
                    {
                        fillType = Convert.ToString(itemDataEntity["ActualFillType"]);
                    }
                    bool isLock = Convert.ToBoolean(itemDataEntity["IsLock"]);
                    // Budget items get 0, 1, 2… in Seq order, with entries lacking an ItemDataType
                    // leaving no gap. Every actual-range item gets 0, because the counter only
                    // advances in the budget branch.
                    ItemData itemDataType = new ItemData(dataTypeId, dataTypeNumber, dataTypeName, autoGetData, getDataFormula, sjDataFormula, businessTypeId, dataType,
                        fillType, countSeq, isLock);
                    switch (dataType)
                    {
                        case (int)DataType.Numeric:
                            itemDataType.IsTotal = true;//计算:数值类型的数据默认是可以合计的
                            itemDataType.Digits = reportProperty.AmountDigits;
                            itemDataType.Sysmbol= reportProperty.Sysmbol;
                            break;
                        case (int)DataType.Bool:
                        case (int)DataType.Cycle:
                            itemDataType.IsTotal = true;
                            break;
                        case (int)DataType.Price:
                            itemDataType.IsTotal = false;
                            itemDataType.Digits = reportProperty.PriceDigits;
                            itemDataType.Sysmbol = reportProperty.Sysmbol;
                            break;
                        case (int)DataType.CusData://自定义格式
                            itemDataType.IsTotal = Convert.ToBoolean(itemData["ViewCount"]);//显示统计
                            break;
                        case (int)DataType.Text:
                            itemDataType.IsTotal = false;
                            break;
                        case (int)DataType.Date:
                            itemDataType.IsTotal = false;
                            break;
                    }
                    HashSet<string> hsBGNotFillDim = new HashSet<string>();
                    HashSet<string> hsSJNotFillDim = new HashSet<string>();
                    // Each list is comma-separated. Blank pieces and repeats are dropped but
                    // pieces are not trimmed, so "A,,B,A" gives {A, B} while " A" stays distinct
                    // from "A".
                    if (!string.IsNullOrWhiteSpace(budgetBGNotFillDim))
                    {
                        foreach (string bg in budgetBGNotFillDim.Split(','))
                        {
                            if (!string.IsNullOrWhiteSpace(bg) && !hsBGNotFillDim.Contains(bg))
                            {
                                hsBGNotFillDim.Add(bg);
                            }
                        }
                    }
                    if (!string.IsNullOrWhiteSpace(budgetSJNotFillDim))
                    {
                        foreach (string bg in budgetSJNotFillDim.Split(','))
                        {
                            if (!string.IsNullOrWhiteSpace(bg) && !hsSJNotFillDim.Contains(bg))
                            {
                                hsSJNotFillDim.Add(bg);
                            }
                        }
                    }
                    // Both sets are stored under the data type id, even when empty, for the budget
                    // and the actual-range calls alike.
                    rptSchemeInfo.DicHsNotFillDimBG.Add(dataTypeId, hsBGNotFillDim);
                    rptSchemeInfo.DicHsNotFillDimSJ.Add(dataTypeId, hsSJNotFillDim);
                    // Actual-range items go to the pre-actual or actual list by fill type; budget
                    // items go to ItemDataTypes and advance the sequence counter.
                    if (isAssitantRange)
                    {
                        if (fillType == "0")
                        {
                            rptSchemeInfo.ItemPreActualDataTypes.Add(itemDataType);
                            continue;
                        }
                        rptSchemeInfo.ItemActualDataTypes.Add(itemDataType);
                    }
                    else
                    {
                        rptSchemeInfo.ItemDataTypes.Add(itemDataType);
                        countSeq = countSeq + 1;
                    }
                }
            }
        }

        /// <summary>
        /// 行列维度添加到模型
        /// </summary>
        /// <param name="dimensionEntitys"></param>
        /// <param name="rptSchemeInfo"></param>
        private void AddDimensionItemToModel(DynamicObjectCollection dimensionEntitys, RptSchemeInfo rptSchemeInfo, bool isSumRpt = false)
        {
            int rowCountSeq = 0;
            int columnCountSeq = 0;
            // Row-dimension flags that carry across iterations. IsShowTotals keeps the latest row
            // value read so far. IsShowGrandTotal stays false once any row dimension turns it off.
            bool rowDimensionShowGrandTotal = true;
            bool rowDimensionShowTotals = true;
            // Dimensions are handled in ascending Seq order, so row and column sequence numbers
            // follow the scheme order.
            foreach (DynamicObject dimensionEntity in dimensionEntitys.OrderBy(p => Convert.ToInt32(p["Seq"])).ToList())
            {
                bool dimensionSum = false;
                // Entries marked as dimension sums are skipped entirely and are not counted in the
                // row or column dimension counts.
                if (dimensionEntity.DynamicObjectType.Properties.ContainsKey("IsDimensionSum"))
                {
                    bool.TryParse(Convert.ToString(dimensionEntity["IsDimensionSum"]), out dimensionSum);
                    if (dimensionSum)
                    {
                        continue;
                    }
                }
                int dimensionPosition = Convert.ToInt32(dimensionEntity["DimensionPosition"]);
                DynamicObject dimension = dimensionEntity["DimensionId"] as DynamicObject;
                if (dimension != null)
                {
                    long dimensionId = Convert.ToInt64(dimension["Id"]);
                    string dimensionTypeNumber = dimension["Number"].ToString();
                    string dimensionTypeName = dimension["Name"].ToString();
                    string baseDataType = dimension["BaseDataType_Id"].ToString();
                    string dimPropFields = Convert.ToString(dimensionEntity["DIMPROPFIELDS"]);
                    string dimPropNames = Convert.ToString(dimensionEntity["DIMPROPNAMES"]);
                    string category = Convert.ToString(dimension["Category"]);
                    // Position 0 is a row dimension; any other value is a column. IsTotal on later
                    // items, including column items, uses the last row value read so far.
                    if (dimensionPosition == 0 && dimensionEntity.DynamicObjectType.Properties.ContainsKey("IsShowTotals"))
                    {
                        rowDimensionShowTotals = Convert.ToBoolean(dimensionEntity["IsShowTotals"]);
                    }
                    if (dimensionPosition == 0 && dimensionEntity.DynamicObjectType.Properties.ContainsKey("IsShowGrandTotal") && !Convert.ToBoolean(dimensionEntity["IsShowGrandTotal"]))
                    {
                        rowDimensionShowGrandTotal = false;
                    }
                    // The counts go up once per entity, even when a calendar dimension expands
                    // into several items.
                    if (dimensionPosition == 0)
                    {
                        rptSchemeInfo.RowDimensionCount = rptSchemeInfo.RowDimensionCount + 1;
                    }
                    else
                    {
                        rptSchemeInfo.ColumnDimensionCount = rptSchemeInfo.ColumnDimensionCount + 1;
                    }
                    // The budget calendar dimension becomes one period item per report cycle type.
                    // Each item has Seq 0 and no reference or extend properties. With no cycle
                    // types it adds nothing and PeriodPosition is not set.
                    if (baseDataType != null && baseDataType == "BM_BUDGETCALENDAR")
                    {
                        foreach (ReportCycleType cycleType in rptSchemeInfo.ReportCycleTypes)
                        {
                            dimensionTypeNumber = GetReportCycleNumber(cycleType);
                            dimensionTypeName = GetReportCycleName(cycleType);
                            DimensionItem rpCycle = new DimensionItem(dimensionId, dimensionTypeNumber, dimensionTypeName, string.Empty);
                            rpCycle.DimensionPosition = dimensionPosition;
                            rpCycle.BaseDataTypeId = baseDataType;
                            rpCycle.Seq = 0;
                            rpCycle.Category = category;
                            rpCycle.IsBugetPeriod = true;
                            if (dimensionPosition == 0)
                            {
                                rptSchemeInfo.RowDimensionGroup.Add(rpCycle);
                            }
                            else
                            {
                                rptSchemeInfo.ColumnDimensionGroup.Add(rpCycle);
                            }
                            rptSchemeInfo.PeriodPosition = dimensionPosition;
                        }
                    }
                    else
                    {
                        DimensionItem rdim = new DimensionItem(dimensionId, dimensionTypeNumber, dimensionTypeName, string.Empty);
                        rdim.DimensionPosition = dimensionPosition;
                        rdim.BaseDataTypeId = baseDataType;
                        // Row and column sequence counters are separate and skip calendar items.
                        // Example: row entries calendar, B, C give B Seq 0 and C Seq 1.
                        if (dimensionPosition == 0)
                        {
                            rdim.Seq = rowCountSeq++;
                        }
                        else
                        {
                            rdim.Seq = columnCountSeq++;
                        }
                        rdim.DimensionAttribute = dimPropFields;
                        rdim.Category = category;
                        // Only non-summary reports read the reference dimension fields;
                        // GetRptSchemeInfo uses the default false.
                        if (!isSumRpt)
                        {
                            long refDimensionId = Convert.ToInt64(dimensionEntity["RefDimensionID_Id"]);
                            string refDimensionField = Convert.ToString(dimensionEntity["RefDimensionFieldId"]);
                            rdim.RefDimensionId = refDimensionId;
                            rdim.RefDimensionField = refDimensionField;
                            rdim.IsTotal = rowDimensionShowTotals;
                        }
                        // Field codes and display names are paired by index. Blank codes and codes
                        // without a matching name are skipped, and a repeated code keeps the last
                        // name. Example: fields "F1,F2" with names "N1" store only F1 as N1.
                        if (!string.IsNullOrEmpty(dimPropFields) && !string.IsNullOrWhiteSpace(dimPropFields))
                        {
                            string[] props = dimPropFields.Split(',');
                            string[] propnames = dimPropNames.Split(',');
                            for (int i = 0; i < props.Length; i++)
                            {
                                if (!string.IsNullOrWhiteSpace(props[i]) && propnames.Length > i)
                                {
                                    rdim.ExtendProperties[props[i]] = propnames[i];
                                }
                            }
                        }
                        if (dimensionPosition == 0)
                        {
                            rptSchemeInfo.RowDimensionGroup.Add(rdim);
                            // Reassigned for each non-calendar row dimension. The group therefore
                            // ends with the combined flag, which is false if any earlier row
                            // dimension disabled the grand total.
                            rptSchemeInfo.RowDimensionGroup.IsShowGrandTotal = rowDimensionShowGrandTotal;
                        }
                        else
                        {
                            rptSchemeInfo.ColumnDimensionGroup.Add(rdim);
                        }
                    }
                }
            }
        }
    }
}
