/*
 * Lays out a vertical dynamic range on a worksheet. Report item titles run down the first column,
 * dimension rows sit above them, and each later column holds one group of dimension values,
 * optionally followed by a total column. FillTemplate writes placeholder titles, and
 * FillDimensionData, InsertDimensionData and UpdateDimensionData write real dimension values
 * through AppendDimensionData. GetData and GetDimensionData read those values back, using the JSON
 * tag that AppendDimensionData stores on each dimension cell. For SummarySample and SummaryData
 * reports, AppendDimensionData also loads the first wizard scheme and writes SDItem formulas, tags
 * and sum formulas. InitDimensionAndReportItemGroup must run first, because every writer and
 * reader places cells by the relative positions it assigns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.MeldaRo.Enums;
using Kingdee.BOS.MeldaRo.Util;
using Kingdee.BOS.SyveDor;
using Kingdee.BOS.SyveDor.BusinessClass;
using Kingdee.BOS.SyveDor.Model;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceFacade.PelvaRa.BusinessData;
using Kingdee.BOS.ServiceFacade.PelvaRa.Metadata;
using Kingdee.BOS.Util;
using Kingdee.BOS.WinForm.GARTEDOR20Lib;
using Kingdee.BOS.WinForm.SoldeRelCtl.BusinessClass;
using CalculationMode = Kingdee.BOS.MeldaRo.Enums.GARTEDOREnums.CalculationMode;
using enuReportType = Kingdee.BOS.MeldaRo.Enums.GARTEDOREnums.enuReportType;
using Kingdee.BOS.GARTEDOR.ServiceFacade.PelvaRa.Rpt;
using ObjectUtils = Kingdee.BOS.Util.ObjectUtils;
using Tools = Kingdee.BOS.MeldaRo.Util.Tools;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.DynamicModel
{
    /// <summary>
    /// 纵向 模型操作实现
    /// </summary>
    public class VerticalOperation : AbstractOperation
    {
        /// <summary>
        /// Rebuilt by each SetSummarySampleItemFormula or SetSummaryItemFormula call, so after a
        /// fill it holds only the entries from the last data column that reached one of them. The
        /// fill helpers add one SummarySampleSingleDataType per "Single" cell and set HasFillSingle
        /// and HasFillAdjust.
        /// </summary>
        private SummarySampleFillInfo summarySampleFillInfo;    //抽样数据保存

        public VerticalOperation(DynamicRangeModel rangeModel)
            : base(rangeModel)
        {

        }

        /// <summary>
        /// Assigns the vertical layout after the base class builds the groups. With D dimensions,
        /// dimension items take rows 0..D-1 at column offset 1, and report items take rows D onward
        /// at column offset 0. Example: 2 dimensions and 3 report items put the dimensions in rows
        /// 0 and 1 and the items in rows 2, 3 and 4. The base is always called with
        /// initDimensionProperty true, whatever the caller passed.
        /// </summary>
        internal override void InitDimensionAndReportItemGroup(List<long> orderedSchemeId, Dictionary<long, DynamicObject> wizardSchemeObjs, enuReportType rptType, bool initDimensionProperty = true)
        {
            base.InitDimensionAndReportItemGroup(orderedSchemeId, wizardSchemeObjs, rptType, true);
            #region Dimension & ReportItem
            // TitleCount equals the dimension count. FillTemplate, FillDimensionItem and
            // FillDimensionData use it as the number of title rows above the report items.
            RangeModel.TitleCount = DimensionItemGroup.Count;
            int startItemIndex = RangeModel.TitleCount;
            foreach (var reportItem in ReportItemGroup)
            {
                reportItem.ColumnRelativePosition = 0;
                reportItem.RowRelativePosition = startItemIndex++;
            }
            // The counter restarts at 0, so dimension rows begin at the top of the block, above
            // the report items.
            startItemIndex = 0;
            foreach (var dime in DimensionItemGroup)
            {
                dime.ColumnRelativePosition = 1;
                dime.RowRelativePosition = startItemIndex++;
            }
            #endregion


        }

        /// <summary>
        /// Builds the empty template. The block is sized as (report items + TitleCount) rows by (1
        /// + DefaultDataCount + an optional total) columns. Any earlier layout is cleared and
        /// unmerged, the sheet is grown if the block overruns it, the boundary rows and columns are
        /// recorded, and then titles, placeholders and totals are written. Example: 3 items, 2
        /// dimensions and DefaultDataCount 4 with a total give 5 rows by 6 columns.
        /// </summary>
        public override void FillTemplate(int startRowIndex = 0, Int32 startColumnIndex = 0)
        {
            // Throws rather than returning, because every later step dereferences RangeModel.
            if (RangeModel == null)
            {
                throw (new Exception("Range Model Is Null"));
            }

            // The lowercase endRowIndex and endColumnIndex are counts, not indexes; the last
            // absolute row and column are computed below as start + count - 1.
            int endRowIndex = ReportItemGroup.Count + RangeModel.TitleCount;
            int endColumnIndex = 1 + RangeModel.DefaultDataCount + (RangeModel.ExistsSummary ? 1 : 0);
            int maxColumnCount = 0;

            // This block runs only when StartRow, StartColumn and EndRow already hold references,
            // that is, when an earlier fill left a layout behind. On the first fill it is skipped.
            if ((StartRow != null) && (StartColumn != null) && (EndRow != null) && (StartColumn != null))
            {
                maxColumnCount = EndColumnIndex - StartColumnIndex + 1;

                // The clear width is the larger of the old block width and the new one, so a
                // narrower new template still wipes the old columns. Example: old width 8 and new
                // width 6 clear 8 columns.
                maxColumnCount = endColumnIndex > maxColumnCount ? endColumnIndex : maxColumnCount;

                // Number of rows in the old block, from its start row to its end row inclusive.
                int residueRow = EndRowIndex - this.StartRowIndex + 1;

                // ClearRange takes a start cell followed by a row count and a column count. The
                // old block is cleared and its lock reset before any new content is written.
                Worksheet.ClearRange(StartRowIndex, StartColumnIndex, residueRow, maxColumnCount, true);
                Worksheet.ResetLockedRange(StartRowIndex, StartColumnIndex, EndRowIndex, EndColumnIndex);

                // 清空单据体之后的内容
                Worksheet.ClearRange(StartRowIndex + 1, StartColumnIndex, EndRowIndex - StartRowIndex + 1, EndColumnIndex - StartColumnIndex + 1, false);

                // Selects the area of the new block and unmerges any merged cells in it before new
                // values are written; the selection is dropped afterwards.
                this.Worksheet.AddSelection(StartRowIndex, StartColumnIndex, endRowIndex, endColumnIndex);
                this.Worksheet.GARTEDORWorkBook.Selection.UnMerge();
                this.Worksheet.ClearSelection();
            }

            // Converts the counts into absolute last indexes. Example: startRowIndex 10 with 5
            // rows gives a last row of 14.
            int curEndRowIndex = startRowIndex + endRowIndex - 1;
            int curEndColumnIndex = startColumnIndex + endColumnIndex - 1;

            // When the last row lies past the end of the sheet, one more row than the shortfall is
            // added. Example: last row 14 and RowCount 12 give a shortfall of 3, so 4 rows are
            // added. Columns follow the same rule.
            int resDifferRow = curEndRowIndex - Worksheet.RowCount + 1;
            if (resDifferRow > 0)
                Worksheet.Rows.Add(resDifferRow + 1);
            int resDifferCol = curEndColumnIndex - this.Worksheet.ColumnCount + 1;
            if (resDifferCol > 0)
                Worksheet.Columns.Add(resDifferCol + 1);

            // The boundary references are assigned before the Fill calls, which place cells
            // relative to StartRowIndex, StartColumnIndex, EndRowIndex and EndColumnIndex.
            StartRow = Worksheet.Rows[startRowIndex];
            StartColumn = Worksheet.Columns[startColumnIndex];
            EndRow = Worksheet.Rows[curEndRowIndex];
            EndColumn = Worksheet.Columns[curEndColumnIndex];

            // Report item titles are written first, then dimension placeholders, then the total
            // column when ExistsSummary is set.
            FillReportItem();
            FillDimensionItem();
            if (RangeModel.ExistsSummary)
            {
                FillSummary();
            }
        }

        /// <summary>
        /// Writes a placeholder into every default data column of each dimension row. The text is
        /// the dimension title plus the 1-based column number, followed by the extend property
        /// definitions joined with "/". Example: title "Org" with DefaultDataCount 2 and one extend
        /// property valued "Cur" gives "Org1/Cur" and "Org2/Cur". IsHaveFilled later treats text
        /// that starts with the first dimension's title as a placeholder.
        /// </summary>
        private void FillDimensionItem()
        {
            foreach (KDDynamicDimensionItem dimensionItem in DimensionItemGroup)
            {
                for (int i = 0; i < RangeModel.DefaultDataCount; i++)
                {
                    string displayMemberText = string.Format("{0}{1}", dimensionItem.DimensionTitle, i + 1);
                    if (dimensionItem.ExtendProperties.Count > 0)
                    {
                        displayMemberText = string.Format("{0}/{1}", displayMemberText, string.Join("/", dimensionItem.ExtendProperties.Values));
                    }
                    // The dimension item's column offset of 1, plus i, puts the first placeholder
                    // one column to the right of the report item titles.
                    int curColumnInex = StartColumnIndex + dimensionItem.ColumnRelativePosition + i;
                    int curRowIndex = StartRowIndex + dimensionItem.RowRelativePosition;
                    Worksheet.SetValue(curRowIndex, curColumnInex, displayMemberText);
                }
            }
            // Locks the placeholder rows, from StartRowIndex down to StartRowIndex + TitleCount.
            Worksheet.LockRange(StartRowIndex, StartColumnIndex, StartRowIndex + RangeModel.TitleCount, RangeModel.DefaultDataCount + 1);
        }



        /// <summary>
        /// Writes each report item's title into the first column of the block, at the row assigned
        /// to it, then locks that column from StartRowIndex to EndRowIndex.
        /// </summary>
        private void FillReportItem()
        {
            foreach (KDDynamicReportItem reportItem in ReportItemGroup)
            {
                Worksheet.SetValue(StartRowIndex + reportItem.RowRelativePosition, StartColumnIndex, reportItem.ItemTitle);
            }
            Worksheet.LockRange(StartRowIndex, StartColumnIndex, EndRowIndex, StartColumnIndex);
        }

        /// <summary>
        /// Writes the localized total header in the top cell of the last column. It then adds one
        /// SUM formula per report item, spanning the data columns between the title column and the
        /// total column. Example: StartRowIndex 0 with two dimensions puts the first formula at row
        /// index 2.
        /// </summary>
        private void FillSummary()
        {
            Worksheet.SetValue(StartRowIndex, EndColumnIndex, ResManager.LoadKDString("合计", "002417030020335", SubSystemType.GARTEDOR));
            int curRowIndex = StartRowIndex + DimensionItemGroup.Count;

            foreach (var reportItem in ReportItemGroup)
            {
                // The range runs from the first data column (StartColumnIndex + 1) to the column
                // just before the total (EndColumnIndex - 1). Both are converted to column names
                // by Tools.ConvertFrom26.
                string preColName = Tools.ConvertFrom26(StartColumnIndex + 1);
                string lastColName = Tools.ConvertFrom26(EndColumnIndex - 1);
                // curRowIndex++ is evaluated before the format arguments. The cell therefore gets
                // the 0-based row, while the formula text gets that row plus one, the 1-based row
                // number the formula refers to. Example: row index 2 receives a sum over row 3.
                Worksheet.SetFormula(curRowIndex++, EndColumnIndex, string.Format("sum({1}{0}:{2}{0})", curRowIndex, preColName, lastColName));
            }
            Worksheet.LockRange(StartRowIndex, EndColumnIndex, EndRowIndex, EndColumnIndex);
        }

        /// <summary>
        /// Total column for the wizard-formula layouts. The header goes in row StartRowIndex of
        /// column endCol + 1. Then each row from startRow up to, but not including, endRow gets a
        /// SUM across startCol..endCol. Example: startRow 5 and endRow 8 write formulas at row
        /// indexes 5, 6 and 7 that refer to rows 6, 7 and 8. The block through the total column is
        /// then locked.
        /// </summary>
        private void FillSummary(int startRow, int endRow, int startCol, int endCol)
        {
            Worksheet.SetValue(StartRowIndex, endCol + 1, ResManager.LoadKDString("合计", "002417030020335", SubSystemType.GARTEDOR));

            string preColName = Tools.ConvertFrom26(startCol);
            string lastColName = Tools.ConvertFrom26(endCol);

            for (int i = startRow; i < endRow; i++)
            {
                Worksheet.SetFormula(i, endCol + 1, string.Format("SUM({1}{0}:{2}{0})", i + 1, preColName, lastColName));
            }
            Worksheet.LockRange(startRow, startCol, endRow, endCol + 1);
        }

        /// <summary>
        /// Writes dimension value groups, one group per column. If IsHaveFilled finds real data and
        /// IsAdditionalFill says the stored wizard data is marked AdditionalFill, groups already on
        /// the sheet are dropped and the rest are inserted as new columns at
        /// RangeModel.EndColumnIndex. Otherwise the area to the right of the title column is
        /// cleared and rewritten from StartColumnIndex + 1. Null or empty input leaves the sheet
        /// untouched.
        /// </summary>
        public override void FillDimensionData(List<KDDynamicDimensionDataGroup> dataGroups, ReportCtl reportCtl, bool fillAccessFormula = false)
        {
            if (dataGroups == null || dataGroups.Count == 0)
            {
                return;
            }

            // Saved so that each path can restore the sheet's own calculation mode after writing.
            CalculationMode currentSheetCalMode = this.Worksheet.CalculationMode;

            //判断列是否发生填充，先判断 ReportItem 列的前几行(DimensionItem Count条)是否为空
            bool isHaveFilled = IsHaveFilled(StartColumnIndex + RangeModel.TitleCount, dataGroups);
            //发生填充，追加填充判断是否需要在左边追加填充
            if (isHaveFilled)
            {
                // Scope type and scope stay 0 unless reportCtl is a CRReportCtl, and those 0
                // values still go into the IsAdditionalFill query.
                long scopeTypeId = 0, scopeId = 0;
                CRReportCtl Report = reportCtl as CRReportCtl;
                if (Report != null)
                {
                    scopeTypeId = Report.FScopeTypeId;
                    scopeId = Report.FScopeId;
                }
                long orgId = reportCtl.FOrgId;
                bool isAdditionalFill = false;
                isAdditionalFill = IsAdditionalFill(orgId, scopeTypeId, scopeId, this.RangeModel.WizardSchemeIds.Distinct());
                if (isAdditionalFill)
                {
                    // If every incoming group matches an existing column, nothing remains. The
                    // method then returns before inserting columns or changing the calculation
                    // mode.
                    dataGroups = DeleteExistFlex(this.RangeModel.StartColumnIndex, this.RangeModel.EndColumnIndex, dataGroups);
                    if (dataGroups.Count == 0) return;
                    int fillColIndex = this.RangeModel.EndColumnIndex;
                    // Inserts one column per remaining group at the old end column, then locks
                    // from that column through fillColIndex + count.
                    Worksheet.InsertColumns(fillColIndex, dataGroups.Count);
                    Worksheet.LockRange(this.StartRowIndex, fillColIndex, this.EndRowIndex, fillColIndex + dataGroups.Count);
                    if (fillAccessFormula)
                    {
                        // Item expressions are refreshed only when fillAccessFormula is requested.
                        // The flag is stored on the range model, where AppendDimensionData reads
                        // it and forces it to true for the T100, T101, SummarySample and
                        // SummaryData report types.
                        this.RefreshItemExpress();
                    }
                    RangeModel.IsFillAccessFormula = fillAccessFormula;
                    Worksheet.CalculationMode = CalculationMode.CalculationMD;
                    AppendDimensionData(dataGroups, reportCtl, fillColIndex);
                    if (this.RangeModel.ExistsSummary)
                    {
                        this.FillSummary();
                    }
                    this.Worksheet.CalculationMode = currentSheetCalMode;
                    // Returns here so the clear-and-rewrite path below does not also run.
                    return;
                }

            }
            // The two values returned here are passed to ClearRange in the positions where
            // FillTemplate passes a row count and a column count. This clears everything to the
            // right of the title column.
            Tuple<int, int> curRangeModelRanage = this.GetCurRangeModelRowColumn(StartRowIndex, StartColumnIndex);
            Worksheet.ClearRange(StartRowIndex, StartColumnIndex + 1, curRangeModelRanage.Item1, curRangeModelRanage.Item2, false);
            // Width needed: the title column, one column per group, and the total column. Example:
            // 3 groups with a total need 5 columns; if the sheet has 4, one column is added.
            int maxcolumnCount = 1 + dataGroups.Count + (RangeModel.ExistsSummary ? 1 : 0);
            if (Worksheet.ColumnCount < maxcolumnCount)
                Worksheet.Columns.Add(maxcolumnCount - Worksheet.ColumnCount);

            ////允许计算
            if (fillAccessFormula)
            {
                this.RefreshItemExpress();
            }
            RangeModel.IsFillAccessFormula = fillAccessFormula;
            Worksheet.CalculationMode = CalculationMode.CalculationMD;
            // Rewriting starts in the first data column, just to the right of the report item
            // titles.
            int curColIndex = StartColumnIndex + 1;
            AppendDimensionData(dataGroups, reportCtl, curColIndex);
            if (this.RangeModel.ExistsSummary)
            {
                this.FillSummary();
            }
            this.Worksheet.CalculationMode = currentSheetCalMode;
        }

        /// <summary>
        /// Inserts one new column per group at col, writes the groups there, and rebuilds the
        /// totals. Empty input does nothing. The calculation mode is switched and restored as in
        /// FillDimensionData.
        /// </summary>
        public override void InsertDimensionData(List<KDDynamicDimensionDataGroup> dataGroups, ReportCtl reportCtl, int col)
        {
            if (dataGroups == null || dataGroups.Count <= 0)
            {
                return;
            }
            // A col at or to the left of the title column is replaced before the columns are
            // inserted.
            if (col <= StartColumnIndex)
            {
                col = StartRowIndex + 1;
            }

            Worksheet.InsertColumns(col, dataGroups.Count);

            ////计算模式，为了不执行重算，暂时设置
            CalculationMode currentSheetCalMode = this.Worksheet.CalculationMode;
            Worksheet.CalculationMode = CalculationMode.CalculationMD;

            AppendDimensionData(dataGroups, reportCtl, col);
            if (RangeModel.ExistsSummary)
            {
                FillSummary();
            }
            this.Worksheet.CalculationMode = currentSheetCalMode;
        }

        /// <summary>
        /// Rewrites the groups in place starting at col, without inserting columns, so the cells
        /// already in those columns are overwritten. The totals are rebuilt afterwards.
        /// </summary>
        public override void UpdateDimensionData(List<KDDynamicDimensionDataGroup> dataGroups, ReportCtl reportCtl, int col)
        {
            if (dataGroups == null || dataGroups.Count <= 0)
            {
                return;
            }
            ////计算模式，为了不执行重算，暂时设置
            CalculationMode currentSheetCalMode = this.Worksheet.CalculationMode;
            Worksheet.CalculationMode = CalculationMode.CalculationMD;

            AppendDimensionData(dataGroups, reportCtl, col);
            if (this.RangeModel.ExistsSummary)
            {
                this.FillSummary();
            }
            this.Worksheet.CalculationMode = currentSheetCalMode;
        }



        /// <summary>
        /// Core writer shared by the three public fill paths. Each group fills one column, starting
        /// at startCol. Every dimension cell gets a JSON tag and display text. When
        /// IsFillAccessFormula is set, every report item cell also gets an access or custom
        /// formula, and optionally an item formula. SummarySample and SummaryData reports also get
        /// wizard-scheme formulas, and the collected sum formulas go to the active sheet at the
        /// end.
        /// </summary>
        private void AppendDimensionData(List<KDDynamicDimensionDataGroup> dataGroups, ReportCtl reportCtl, int startCol)
        {
            // Collects "row|col|params" keys mapped to account formulas across all groups.
            // AddSumRptItem uses Dictionary.Add, which throws on a repeated key.
            Dictionary<string, string> dctSumFormula = new Dictionary<string, string>();

            //T100(账务表，累计本期)
            if ((reportCtl.FRptType == enuReportType.EnumT100) || (reportCtl.FRptType == enuReportType.EnumT101))
            {
                RangeModel.IsAccessItemFormula = true;
                RangeModel.IsFillAccessFormula = true;
            }

            //任意维度 抽样报表
            if ((reportCtl.FRptType == enuReportType.EnumSummarySample) || (reportCtl.FRptType == enuReportType.EnumSummaryData))
            {
                RangeModel.IsAccessItemFormula = true;
                RangeModel.IsFillAccessFormula = true;
            }

            // One group per column; startCol advances once per group at the bottom of the loop.
            foreach (var dimensionDataGroup in dataGroups)
            {
                foreach (KDDynamicDimensionData dimensionItemData in dimensionDataGroup)
                {
                    //Tag单元格
                    JSONObject tagObject = new JSONObject();
                    tagObject.Add("DimensionDataID", dimensionItemData.ID);
                    tagObject.Add("DimensionDataNumber", dimensionItemData.Number);
                    tagObject.Add("DimensionDataName", dimensionItemData.Name);

                    JSONArray flexItemAryData = new JSONArray();
                    foreach (KDDynamicFlexItem flexItem in dimensionItemData.FlexItems)
                    {
                        JSONObject flexItemObject = new JSONObject();
                        flexItemObject.Add("FlexItemNumber", flexItem.Number);
                        flexItemObject.Add("FlexItemValue1", flexItem.ValueNumber1);
                        flexItemObject.Add("FlexItemValue2", flexItem.ValueNumber2);
                        flexItemAryData.Add(flexItemObject);
                    }
                    if (flexItemAryData.Count > 0)
                    {
                        tagObject.Add("FlexItems", flexItemAryData);
                    }


                    // Each value is written in the row assigned to its dimension item, so a column
                    // holds one value per dimension.
                    int curRowIndex = StartRowIndex + dimensionItemData.DimensionItem.RowRelativePosition;
                    Worksheet.SetTag(curRowIndex, startCol, JsonUtil.Serialize(tagObject));

                    // The display text is the name followed by "/"-joined extend property values,
                    // in the key order defined on the dimension item; keys with no value are
                    // skipped. Example: name "North" with values "CNY" and "2" gives
                    // "North/CNY/2".
                    string displayMemberText = dimensionItemData.Name;
                    foreach (var key in dimensionItemData.DimensionItem.ExtendProperties.Keys)
                    {
                        if (dimensionItemData.ExtendPropertyData.TryGetValue(key, out object curDimProp))
                        {
                            displayMemberText = string.Format("{0}/{1}", displayMemberText, curDimProp);
                        }
                    }
                    Worksheet.SetValue(curRowIndex, startCol, displayMemberText);

                    // Each dimension cell is locked on its own, right after it is written.
                    Worksheet.LockRange(curRowIndex, startCol, curRowIndex, startCol);
                }

                //抽样月末余额表 手工抽样报表 的底稿取数公式填充
                if (RangeModel.IsFillAccessFormula)
                {
                    // For each report item row in this column, a custom formula is written when
                    // IsAccessItemFormula is set, and the item's access formula otherwise. An item
                    // formula is added on top when IsFillItemFormula is set.
                    foreach (var reportItem in ReportItemGroup)
                    {
                        int curItemRow = StartRowIndex + reportItem.RowRelativePosition;
                        if (RangeModel.IsAccessItemFormula)
                        {
                            this.TryFillCustomFormula(curItemRow, startCol, reportItem, reportCtl, dimensionDataGroup);
                        }
                        else
                        {
                            Worksheet.SetFormula(curItemRow, startCol, reportItem.GetAccessFormulaExpression(dimensionDataGroup));
                        }

                        if (RangeModel.IsFillItemFormula)
                        {
                            Worksheet.SetItemFormula(curItemRow, startCol, reportItem.GetItemFormulaExpression(Worksheet.FCycleID, reportCtl.FRptType, dimensionDataGroup));
                        }
                        Worksheet.LockRange(curItemRow, startCol, curItemRow, startCol);
                    }
                    // endCellRow is the first group's dimension count plus the report item count.
                    // endCellCol is the number of groups, not a column index. endCellRow becomes
                    // the start row for the wizard formulas. Example: 2 dimensions and 3 items
                    // give row 5.
                    int endCellRow = (dataGroups.Count > 0 ? dataGroups[0].Count() : 0) + this.ReportItemGroup.Count;
                    int endCellCol = dataGroups.Count;

                    //任意维度 抽样报表
                    if (reportCtl.FRptType == enuReportType.EnumSummarySample)
                    {
                        this.SetSummarySampleItemFormula(endCellRow, startCol, endCellCol, dimensionDataGroup, dctSumFormula);
                    }
                    //任意维度 汇总报表
                    else if (reportCtl.FRptType == enuReportType.EnumSummaryData)
                    {
                        this.SetSummaryItemFormula(endCellRow, startCol, endCellCol, dimensionDataGroup, reportCtl, dctSumFormula);
                    }
                }

                startCol++;
            }

            // After the loop, startCol is one past the last data column. With a total, that column
            // becomes EndColumn; without one, the last data column does. Example: startCol 1 with
            // 3 groups ends at 4, giving EndColumn 4 with a total or 3 without.
            this.EndColumn = this.Worksheet.Columns[startCol - (this.RangeModel.ExistsSummary ? 0 : 1)];

            // Sum formulas collected from every group are filled in one call under the SDItem
            // name, keyed as AddSumRptItem built them.
            if (dctSumFormula != null && dctSumFormula.Count > 0)
            {
                //由于客户端自动计算比较慢，手动计算
                reportCtl.ActiveSheet.FillSumFormula(dctSumFormula, "SDItem");
            }

        }

        /// <summary>
        /// 获取报表取数数据
        /// </summary>
        /// <returns></returns>
        public override DynamicObjectCollection GetData(BusinessInfo dynDataBusinessInfo, ReportCtl currentWorkbook, GARTEDORWorkSheet currentSheet)
        {
            // Resolves the entity types for the result: one row per data column, with sub-rows for
            // the dimension values and for the report item values.
            DynamicObjectType dynPmtRpts = (dynDataBusinessInfo.GetEntryEntity("FDynamicEntity") as Entity).DynamicObjectType;
            DynamicObjectType dyDimeDataRow = (dynDataBusinessInfo.GetEntryEntity("FDimeDataSubEntity") as Entity).DynamicObjectType;
            DynamicObjectType dyRptItem = (dynDataBusinessInfo.GetEntryEntity("FItemDataSubEntity") as Entity).DynamicObjectType;
            DynamicObjectCollection rptCol = new DynamicObjectCollection(dynPmtRpts);
            int startCell = StartColumnIndex + 1;
            // Scans each column between the title column and the total column; the total column is
            // excluded when ExistsSummary is set.
            int endCellCol = RangeModel.ExistsSummary ? (EndColumnIndex - 1) : EndColumnIndex;
            for (int col = startCell; col <= endCellCol; col++)
            {
                DynamicObject dynRow = dynPmtRpts.CreateInstance() as DynamicObject;
                dynRow["ElimTypeID_ID"] = RangeModel.EliminationTypeID;//抵消类型ID
                dynRow["TransTypeID_ID"] = RangeModel.TransactionTypeID;//交易类型ID
                DynamicObjectCollection dimeDataRows = dynRow["CR_DynamicDimeData"] as DynamicObjectCollection;
                DynamicObjectCollection rptItemDatas = dynRow["CR_DynamicItemData"] as DynamicObjectCollection;
                // A column counts only when at least one dimension cell has a value or its tag has
                // a non-blank DimensionDataID. Empty columns are skipped entirely.
                bool IsHaveDimeData = false;//判断本列底稿数据是否存在
                List<DynamicObject> curDimeDatas = new List<DynamicObject>();//底稿列数据集合
                foreach (var item in DimensionItemGroup)
                {
                    int rptRow = StartRowIndex + item.RowRelativePosition;
                    DynamicObject dimeDataRow = dyDimeDataRow.CreateInstance() as DynamicObject;
                    dimeDataRow["DimensionId_Id"] = item.DimensionId;
                    dimeDataRow["DimeName"] = currentSheet.GetValue(rptRow, col);
                    string dimeBaseId = "";
                    // Non-string tags are read as "". DimeBaseID is set only when a tag is
                    // present, and is "" when that tag lacks DimensionDataID.
                    string tagStr = currentSheet.GetTag(rptRow, col) as string ?? "";
                    if (!string.IsNullOrWhiteSpace(tagStr))
                    {
                        JSONObject dimTagObject = StringUtils.ToJSONObject(tagStr);
                        if (dimTagObject.ContainsKey("DimensionDataID"))
                        {
                            dimeBaseId = dimTagObject["DimensionDataID"].ToString();
                        }
                        dimeDataRow["DimeBaseID"] = dimeBaseId;
                    }
                    if (!IsHaveDimeData && (dimeDataRow["DimeName"] != null || !string.IsNullOrWhiteSpace(dimeBaseId)))
                    {
                        IsHaveDimeData = true;
                    }
                    curDimeDatas.Add(dimeDataRow);

                }
                if (IsHaveDimeData)
                {

                    foreach (var item in curDimeDatas)
                    {
                        dimeDataRows.Add(item);
                    }
                    bool curRptItemData = false;
                    //本列数据
                    foreach (var item in ReportItemGroup)
                    {
                        int rptRow = StartRowIndex + item.RowRelativePosition;
                        object rptValue = currentSheet.GetValue(rptRow, col);
                        // Only numeric item values become item rows; text, blanks and nulls are
                        // skipped.
                        if (rptValue != null && StringUtils.IsNumeric(rptValue.ToString()))
                        {
                            curRptItemData = true;
                            DynamicObject rptItem = dyRptItem.CreateInstance() as DynamicObject;
                            rptItem["ItemID_ID"] = item.ItemID;
                            rptItem["ItemDataTypeID_ID"] = item.ItemDataTypeID;
                            rptItem["ItemValue"] = currentSheet.GetValue(rptRow, col);
                            rptItemDatas.Add(rptItem);

                        }
                    }
                    // The column's row is returned only if it holds at least one numeric item
                    // value. A column with dimensions but no numbers is dropped, even though its
                    // dimension rows were built.
                    if (curRptItemData)
                    {
                        rptCol.Add(dynRow);
                    }

                }
            }
            return rptCol;
        }

        /// <summary>
        /// Returns one group per data column, including empty columns, which come back with blank
        /// IDs, numbers and names. The total column is excluded.
        /// </summary>
        public override List<KDDynamicDimensionDataGroup> GetDimensionData()
        {
            int startCell = StartColumnIndex + 1;
            int endCellCol = RangeModel.ExistsSummary ? (EndColumnIndex - 1) : EndColumnIndex;
            List<KDDynamicDimensionDataGroup> list = new List<KDDynamicDimensionDataGroup>();
            for (int col = startCell; col <= endCellCol; col++)
            {
                KDDynamicDimensionDataGroup columnGroup = GetDimensionData(col);
                list.Add(columnGroup);
            }
            return list;
        }

        /// <summary>
        /// Rebuilds one column's group from the tags and text that AppendDimensionData wrote, with
        /// one entry per dimension item in DimensionItemGroup order. A missing tag or key leaves
        /// the ID and number as "". A cell value that is not a string gives an empty name.
        /// </summary>
        public override KDDynamicDimensionDataGroup GetDimensionData(int col)
        {
            var ret = new KDDynamicDimensionDataGroup();
            foreach (var item in DimensionItemGroup)
            {
                int rptRow = StartRowIndex + item.RowRelativePosition;
                string dimeBaseId = "";
                string dimeBaseNumber = "";
                string tagStr = Worksheet.GetTag(rptRow, col) as string ?? "";
                if (!string.IsNullOrWhiteSpace(tagStr))
                {
                    JSONObject dimTagObject = StringUtils.ToJSONObject(tagStr);
                    if (dimTagObject.ContainsKey("DimensionDataID"))
                    {
                        dimeBaseId = dimTagObject["DimensionDataID"].ToString();
                    }
                    if (dimTagObject.ContainsKey("DimensionDataNumber"))
                    {
                        dimeBaseNumber = dimTagObject["DimensionDataNumber"].ToString();
                    }
                }
                // Dimension names are read from the cell text, not from the tag, so the result
                // reflects any "/"-joined extend values shown in the cell.
                string name = Worksheet.GetValue(rptRow, col) as string ?? "";

                ret.Add(new KDDynamicDimensionData(item, dimeBaseId, dimeBaseNumber , name));
            }
            return ret;
        }

        /// <summary>
        /// Returns null when startCol &gt; endCol. startCol is raised to the first data column if
        /// it lies at or to the left of it. The loop runs to endCol as passed, so it can reach the
        /// total column or beyond.
        /// </summary>
        public override List<KDDynamicDimensionDataGroup> GetDimensionData(int startCol, int endCol)
        {
            if (startCol > endCol)
            {
                return null;
            }
            if (startCol <= StartColumnIndex + 1)
                startCol = (StartColumnIndex + 1);
            int maxendCellCol = RangeModel.ExistsSummary ? (EndColumnIndex - 1) : EndColumnIndex;
            if (endCol >= maxendCellCol)
                maxendCellCol = endCol;

            List<KDDynamicDimensionDataGroup> list = new List<KDDynamicDimensionDataGroup>();
            for (int col = startCol; col <= endCol; col++)
            {
                KDDynamicDimensionDataGroup dimensionGroup = GetDimensionData(col);
                list.Add(dimensionGroup);
            }
            return list;
        }

        /// <summary>
        /// Loads the wizard scheme for the first scheme ID through the metadata and business data
        /// proxies, then resets summarySampleFillInfo. If the scheme is found, it writes SDItem
        /// formulas for the scheme's wizard items and, optionally, a total column. If it is not
        /// found, nothing is written. AppendDimensionData calls this once per group, so the scheme
        /// is loaded again for every column.
        /// </summary>
        private void SetSummarySampleItemFormula(int startRow, int startColumn, int endCellCol, KDDynamicDimensionDataGroup group, System.Collections.Generic.Dictionary<string, string> dctSumFormula)
        {
            //加载方案数据类型表JSON定义
            object[] ids = new object[] { RangeModel._wizardSchemeIds.FirstOrDefault() };
            MetadataServiceProxy metadataProxy = new MetadataServiceProxy();
            FormMetadata meta = metadataProxy.Load("CR_WizardScheme", true) as FormMetadata;
            BusinessDataServiceProxy bdServiceProxy = new BusinessDataServiceProxy();
            DynamicObject dyFillSchema2 = bdServiceProxy.Load(ids, meta.BusinessInfo.GetDynamicObjectType()).FirstOrDefault();

            //抽样报表的抽样数据保存
            summarySampleFillInfo = new SummarySampleFillInfo();
            summarySampleFillInfo.SummarySampleSingleDataTypes = new List<SummarySampleSingleDataType>();

            summarySampleFillInfo.ExistsSummary = this.RangeModel.ExistsSummary;

            if (dyFillSchema2 != null)
            {
                DynamicObjectCollection dyRptItem = dyFillSchema2["CR_WizardItem"] as DynamicObjectCollection;
                //填充数据类型TD_ItemDataType, 汇总列行数据
                ItemDataTypeFillInfo itemDataTypeFillInfo = GetItemDataTypeFillInfo(dyFillSchema2);
                this.FillSummarySampleDataTypeAndItem(dyRptItem, itemDataTypeFillInfo, startRow, startColumn, endCellCol, group, dctSumFormula);

                // Total rows are one per wizard item for each of Summary and Single that is
                // enabled. Example: 4 items with both enabled give 8 rows, so the totals cover
                // startRow to startRow + 7.
                if (this.RangeModel.ExistsSummary)
                {
                    //汇总列列数据
                    int sumDataCount = 0;
                    sumDataCount += itemDataTypeFillInfo.IsFillSummary ? 1 : 0;
                    sumDataCount += itemDataTypeFillInfo.IsFillSingle ? 1 : 0;
                    int curEndRowIndex = startRow + dyRptItem.Count * sumDataCount;
                    this.FillSummary(startRow, curEndRowIndex, startColumn, endCellCol);
                }
            }
        }

        /// <summary>
        /// FillBy "0" writes every formula into one column, one row per item and fill type. Any
        /// other value spreads the wizard items across columns, one block per fill type, with
        /// IsFirstColumn deciding whether Summary comes before Single. Each block's returned start
        /// column feeds the next call. Only the "0" path records sum formulas in dctSumFormula.
        /// </summary>
        private void FillSummarySampleDataTypeAndItem(DynamicObjectCollection dyRptItem, ItemDataTypeFillInfo itemDataTypeFillInfo, int startFillRow, int startItemCol, int endCellCol, KDDynamicDimensionDataGroup group, System.Collections.Generic.Dictionary<string, string> dctSumFormula)
        {
            if (itemDataTypeFillInfo.FillGroupBy == "0")
            {
                FillSummarySampleDataTypeFirst(dyRptItem, itemDataTypeFillInfo, startFillRow, startItemCol, group, dctSumFormula);
            }
            else
            {
                if (itemDataTypeFillInfo.IsFirstColumn)
                {
                    if (itemDataTypeFillInfo.IsFillSummary)
                    {
                        FillSummarySampleOrgFirst(dyRptItem, itemDataTypeFillInfo, startFillRow, startItemCol, endCellCol, "Summary", group, out startItemCol, out endCellCol);
                    }
                    if (itemDataTypeFillInfo.IsFillSingle)
                    {
                        FillSummarySampleOrgFirst(dyRptItem, itemDataTypeFillInfo, startFillRow, startItemCol, endCellCol, "Single", group, out startItemCol, out endCellCol);
                    }
                }
                else
                {
                    if (itemDataTypeFillInfo.IsFillSingle)
                    {
                        FillSummarySampleOrgFirst(dyRptItem, itemDataTypeFillInfo, startFillRow, startItemCol, endCellCol, "Single", group, out startItemCol, out endCellCol);
                    }

                    if (itemDataTypeFillInfo.IsFillSummary)
                    {
                        FillSummarySampleOrgFirst(dyRptItem, itemDataTypeFillInfo, startFillRow, startItemCol, endCellCol, "Summary", group, out startItemCol, out endCellCol);
                    }
                }
            }
        }

        /// <summary>
        /// Writes one item formula per wizard item in row startFillRow, at columns from startCol
        /// onward. Single fills also record each cell in summarySampleFillInfo. The formula
        /// parameter is "year,period,data type number,item number". The next start is endCol, and
        /// the next end is endCol plus the data type parameter count. Example: endCol 8 with 3
        /// parameters returns 8 and 11.
        /// </summary>
        private void FillSummarySampleOrgFirst(DynamicObjectCollection dyRptItem, ItemDataTypeFillInfo itemDataTypeFillInfo, int startFillRow, int startCol, int endCol, string strFillType, KDDynamicDimensionDataGroup group, out int startNewItemCol, out int endNewCellCol)
        {
            // The column index is the sheet column; dyRptItem is indexed by the offset from startCol.
            for (int i = startCol; i < startCol + dyRptItem.Count; i++)
            {
                int itemIndex = i - startCol;
                DynamicObject dyRptNum = dyRptItem[itemIndex]["ItemID"] as DynamicObject;
                DynamicObject dyItemDataTypeNumber = dyRptItem[itemIndex]["ItemDataTypeID"] as DynamicObject;
                if (strFillType.Equals("Single"))
                {
                    this.summarySampleFillInfo.HasFillSingle = true;
                    summarySampleFillInfo.SummarySampleSingleDataTypes.Add(new SummarySampleSingleDataType()
                    {
                        Row = startFillRow,
                        Column = i,
                        ItemDataTypeNumber = dyItemDataTypeNumber["Number"].ToString(),
                        ItemDataTypeName = dyItemDataTypeNumber["Name"].ToString()
                    });
                }
                string temFormulaParam = string.Format("{0},{1},{2},{3}", dyRptItem[itemIndex]["ItemYear"].ToString(), dyRptItem[itemIndex]["ItemPeriod"].ToString(), dyItemDataTypeNumber["Number"].ToString(), dyRptNum["Number"].ToString());
                {
                    string strFormula = GetItemFormulaExpression("SDItem", strFillType, temFormulaParam, group);
                    Worksheet.SetItemFormula(startFillRow, i, strFormula);
                }
            }
            startNewItemCol = endCol;
            endNewCellCol = endCol + itemDataTypeFillInfo.ListItemDataTypeParams.Count;
        }

        /// <summary>
        /// Builds "name(fillType,params,rptParam)$json". rptParam lists "DimensionNumber:Name"
        /// pairs joined by "|" in the group's order, while the JSON arrays follow the dimension IDs
        /// in ascending order. Returns "" when the range has no dimension items.
        /// </summary>
        public string GetItemFormulaExpression(string itemFormulaName, string fillType, string itemFormulaParam, KDDynamicDimensionDataGroup dimensionDataGroup)
        {
            if (DimensionItemGroup == null || DimensionItemGroup.Count <= 0) return string.Empty;
            // ToDictionary throws if two entries in the group share a dimension ID.
            Dictionary<int, KDDynamicDimensionData> dimensionDataDic = dimensionDataGroup.ToDictionary(p => p.DimensionItem.DimensionId);
            int[] dimensionIDArray = DimensionItemGroup.OrderBy(p => p.DimensionId).Select(k => k.DimensionId).ToArray();
            string[] dimensionNumberAry = new string[DimensionItemGroup.Count()];
            string[] dimensionValueIdAry = new string[DimensionItemGroup.Count()];
            string[] dimensionValueNumberAry = new string[DimensionItemGroup.Count()];
            string[] dimensionValueNameAry = new string[DimensionItemGroup.Count()];
            string[] dimensionKeyAry = new string[DimensionItemGroup.Count()];
            // A slot stays null when the group lacks that dimension or its number is blank.
            // string.Join writes null as empty, so the positions stay aligned with DimensionIds.
            // Example: IDs 1,2,3 with 2 missing give numbers "A,,C".
            int siteIndex = 0;
            foreach (int dimensionId in dimensionIDArray)
            {
                if (dimensionDataDic.TryGetValue(dimensionId, out KDDynamicDimensionData dimensionData))
                {
                    if (!string.IsNullOrWhiteSpace(dimensionData.Number))
                    {
                        dimensionNumberAry[siteIndex] = dimensionData.DimensionItem.DimensionNumber;
                        dimensionValueIdAry[siteIndex] = dimensionData.ID;
                        dimensionValueNumberAry[siteIndex] = dimensionData.Number;
                        dimensionValueNameAry[siteIndex] = dimensionData.Name;
                        dimensionKeyAry[siteIndex] = string.Format("{0}:{1}", dimensionData.DimensionItem.DimensionId, dimensionData.Number);
                    }
                }
                siteIndex++;
            }

            JSONObject itemFormulaJsonObject = new Kingdee.BOS.JSON.JSONObject();
            itemFormulaJsonObject.Add("DimensionIds", string.Join(",", dimensionIDArray));
            itemFormulaJsonObject.Add("DimensionNumbers", string.Join(",", dimensionNumberAry));
            itemFormulaJsonObject.Add("DimensionValueIds", string.Join(",", dimensionValueIdAry));
            itemFormulaJsonObject.Add("DimensionValueNumbers", string.Join(",", dimensionValueNumberAry));
            itemFormulaJsonObject.Add("DimensionValueNames", string.Join(",", dimensionValueNameAry));
            itemFormulaJsonObject.Add("DimensionKey", string.Join("|", dimensionKeyAry));

            string rptParam = string.Join("|", dimensionDataGroup.Select(p => string.Format("{0}:{1}", p.DimensionItem.DimensionNumber, p.Name)));
            string itemFormula = itemFormulaName + string.Format("({0},{1},{2})", fillType, itemFormulaParam, rptParam);
            // Example: fillType "Single", params "Y,P,T,I" and one dimension "D1" named "North"
            // give "SDItem(Single,Y,P,T,I,D1:North)$" followed by the JSON.
            return string.Format("{0}${1}", itemFormula, itemFormulaJsonObject.ToJSONString());
        }

        /// <summary>
        /// Writes all formulas for one group into column startFillCol, moving down one row per
        /// written formula. With IsFirstColumn, the Summary rows for all items come first, then the
        /// Single rows. Otherwise each item gets its Single row followed by its Summary row.
        /// Example: 3 items with both types give 6 rows, either three Summary then three Single, or
        /// alternating per item.
        /// </summary>
        private void FillSummarySampleDataTypeFirst(DynamicObjectCollection dyRptItem, ItemDataTypeFillInfo itemDataTypeFillInfo, int startFillRow, int startFillCol, KDDynamicDimensionDataGroup group, System.Collections.Generic.Dictionary<string, string> dctSumFormula)
        {
            string temFormulaParam = string.Empty;
            string strKuoHao = string.Empty;

            string rptParam = string.Join("|", group.Select(p => string.Format("{0}:{1}", p.DimensionItem.DimensionNumber, p.Name)));

            string strFormulaName = "SDItem";

            if (itemDataTypeFillInfo.IsFirstColumn)
            {
                if (itemDataTypeFillInfo.IsFillSummary)
                {
                    foreach (DynamicObject dr in dyRptItem)
                    {
                        DynamicObject dyRptNum = dr["ItemID"] as DynamicObject;
                        DynamicObject dyItemDataTypeNumber = dr["ItemDataTypeID"] as DynamicObject;
                        temFormulaParam = string.Format("{0},{1},{2},{3}", dr["ItemYear"].ToString(), dr["ItemPeriod"].ToString(), dyItemDataTypeNumber["Number"].ToString(), dyRptNum["Number"].ToString());
                        FillSummarySampleItem(startFillRow, startFillCol, strFormulaName, "Summary", temFormulaParam, group);

                        // The sum key carries the fill type, the parameters and the
                        // "DimensionNumber:Name" list; AddSumRptItem prefixes it with the row and
                        // column.
                        strKuoHao = string.Format("Summary,{0},{1}", temFormulaParam, rptParam);
                        AddSumRptItem(startFillRow, startFillCol, strKuoHao, dyRptNum, dctSumFormula);

                        startFillRow += 1;
                    }
                }
                if (itemDataTypeFillInfo.IsFillSingle)
                {
                    foreach (DynamicObject dr in dyRptItem)
                    {
                        DynamicObject dyRptNum = dr["ItemID"] as DynamicObject;
                        DynamicObject dyItemDataTypeNumber = dr["ItemDataTypeID"] as DynamicObject;
                        temFormulaParam = string.Format("{0},{1},{2},{3}", dr["ItemYear"].ToString(), dr["ItemPeriod"].ToString(), dyItemDataTypeNumber["Number"].ToString(), dyRptNum["Number"].ToString());
                        this.summarySampleFillInfo.HasFillSingle = true;
                        summarySampleFillInfo.SummarySampleSingleDataTypes.Add(new SummarySampleSingleDataType()
                        {
                            Row = startFillRow,
                            Column = startFillCol,
                            ItemDataTypeNumber = dyItemDataTypeNumber["Number"].ToString(),
                            ItemDataTypeName = dyItemDataTypeNumber["Name"].ToString()
                        });

                        FillSummarySampleItem(startFillRow, startFillCol, strFormulaName, "Single", temFormulaParam, group);
                        strKuoHao = string.Format("Single,{0},{1}", temFormulaParam, rptParam);
                        AddSumRptItem(startFillRow, startFillCol, strKuoHao, dyRptNum, dctSumFormula);
                        startFillRow += 1;
                    }
                }
            }
            else
            {
                foreach (DynamicObject dr in dyRptItem)
                {
                    DynamicObject dyRptNum = dr["ItemID"] as DynamicObject;
                    DynamicObject dyItemDataTypeNumber = dr["ItemDataTypeID"] as DynamicObject;
                    temFormulaParam = string.Format("{0},{1},{2},{3}", dr["ItemYear"].ToString(), dr["ItemPeriod"].ToString(), dyItemDataTypeNumber["Number"].ToString(), dyRptNum["Number"].ToString());

                    if (itemDataTypeFillInfo.IsFillSingle)
                    {
                        this.summarySampleFillInfo.HasFillSingle = true;
                        summarySampleFillInfo.SummarySampleSingleDataTypes.Add(new SummarySampleSingleDataType()
                        {
                            Row = startFillRow,
                            Column = startFillCol,
                            ItemDataTypeNumber = dyItemDataTypeNumber["Number"].ToString(),
                            ItemDataTypeName = dyItemDataTypeNumber["Name"].ToString()
                        });
                        FillSummarySampleItem(startFillRow, startFillCol, strFormulaName, "Single", temFormulaParam, group);
                        strKuoHao = string.Format("Single,{0},{1}", temFormulaParam, rptParam);
                        AddSumRptItem(startFillRow, startFillCol, strKuoHao, dyRptNum, dctSumFormula);
                        startFillRow += 1;
                    }
                    if (itemDataTypeFillInfo.IsFillSummary)
                    {
                        FillSummarySampleItem(startFillRow, startFillCol, strFormulaName, "Summary", temFormulaParam, group);
                        strKuoHao = string.Format("Summary,{0},{1}", temFormulaParam, rptParam);
                        AddSumRptItem(startFillRow, startFillCol, strKuoHao, dyRptNum, dctSumFormula);
                        startFillRow += 1;
                    }
                }
            }
        }

        /// <summary>
        /// Adds a "row|col|params" key mapped to the item's AcctFormula, but only when IsSumItem
        /// converts to true; a null converts to false. Dictionary.Add throws on a repeated key,
        /// which the row and column prefix keeps apart as rows advance.
        /// </summary>
        private void AddSumRptItem(int rowIndex, int colIndex, string temFormulaParam, DynamicObject rptItem, System.Collections.Generic.Dictionary<string, string> dctSumFormula)
        {
            if (Convert.ToBoolean(rptItem["IsSumItem"]))
            {
                dctSumFormula.Add(string.Format("{0}|{1}|{2}", rowIndex, colIndex, temFormulaParam), rptItem["AcctFormula"].ToString());
            }
        }

        /// <summary>
        /// Composes the SDItem formula text and writes it as the item formula of one cell.
        /// </summary>
        private void FillSummarySampleItem(int startFillRow, int startFillCol, string itemFormulaName, string fillType, string itemFormulaParam, KDDynamicDimensionDataGroup group)
        {
            string strFormula = GetItemFormulaExpression(itemFormulaName, fillType, itemFormulaParam, group);
            Worksheet.SetItemFormula(startFillRow, startFillCol, strFormula);
        }

        /// <summary>
        /// Does the same load and reset as SetSummarySampleItemFormula. It then fetches the summary
        /// report's organisation list for this report ID and splits it by FTYPE: 1 into scope IDs
        /// and 0 into organisation IDs. Other FTYPE values are ignored. These lists decide how many
        /// Single rows UpdateSummarySingleColumn writes per item.
        /// </summary>
        private void SetSummaryItemFormula(int startRow, int startColumn, int endCellCol, KDDynamicDimensionDataGroup group, ReportCtl reportCtl, System.Collections.Generic.Dictionary<string, string> dctSumFormula)
        {
            //加载方案数据类型表JSON定义
            object[] ids = new object[] { RangeModel._wizardSchemeIds.FirstOrDefault() };
            MetadataServiceProxy metadataProxy = new MetadataServiceProxy();
            FormMetadata meta = metadataProxy.Load("CR_WizardScheme", true) as FormMetadata;
            BusinessDataServiceProxy bdServiceProxy = new BusinessDataServiceProxy();
            DynamicObject dyFillSchema2 = bdServiceProxy.Load(ids, meta.BusinessInfo.GetDynamicObjectType()).FirstOrDefault();

            //抽样月末余额表 数据保存结构 抽样报表的抽样数据保存
            summarySampleFillInfo = new SummarySampleFillInfo();
            summarySampleFillInfo.SummarySampleSingleDataTypes = new List<SummarySampleSingleDataType>();

            summarySampleFillInfo.ExistsSummary = this.RangeModel.ExistsSummary;

            if (dyFillSchema2 != null)
            {
                DynamicObjectCollection dyRptItem = dyFillSchema2["CR_WizardItem"] as DynamicObjectCollection;
                //填充数据类型TD_ItemDataType, 汇总列行数据
                ItemDataTypeFillInfo itemDataTypeFillInfo = GetItemDataTypeFillInfo(dyFillSchema2);
                reportCtl.GetEDalvaVia();

                GARTEDORRptServiceProxy proxy = new GARTEDORRptServiceProxy();
                DynamicObjectCollection dyGroups = proxy.GetSummaryRptOrg(reportCtl.FRptID.ToString());
                List<long> scope = dyGroups.Where(p => Convert.ToInt64(p["FTYPE"]) == 1).Select(w => Convert.ToInt64(w["FID"])).ToList();
                List<long> org = dyGroups.Where(p => Convert.ToInt64(p["FTYPE"]) == 0).Select(w => Convert.ToInt64(w["FID"])).ToList();
                this.FillSummaryDataTypeAndItem(dyRptItem, itemDataTypeFillInfo, startRow, startColumn, 20, group, scope, org, dctSumFormula);
                if (this.RangeModel.ExistsSummary)
                {
                    //汇总列列数据
                    int sumDataCount = 0;
                    sumDataCount += itemDataTypeFillInfo.IsFillSummary ? 1 : 0;
                    sumDataCount += itemDataTypeFillInfo.IsFillSingle ? 1 : 0;
                    int curEndRowIndex = startRow + dyRptItem.Count * sumDataCount;
                    this.FillSummary(startRow, curEndRowIndex, startColumn, endCellCol);
                }
            }
        }

        /// <summary>
        /// Works like the sample version, but column blocks can also include DebitAdjust and
        /// CreditAdjust, always written as a pair when IsFillAdjust is set. With IsFirstColumn, the
        /// order is Summary, adjusts, Single; otherwise it is Single, Summary, adjusts. The
        /// column-block path takes its columns from the data type parameters, not from the wizard
        /// items.
        /// </summary>
        private void FillSummaryDataTypeAndItem(DynamicObjectCollection dyRptItem, Kingdee.BOS.WinForm.SoldeRelCtl.BusinessClass.ItemDataTypeFillInfo itemDataTypeFillInfo, int startFillRow, int startItemCol, int endCellCol, KDDynamicDimensionDataGroup group, List<long> scope, List<long> org, System.Collections.Generic.Dictionary<string, string> dctSumFormula)
        {
            if (itemDataTypeFillInfo.FillGroupBy == "0")
            {
                FillSummaryDataTypeFirst(dyRptItem, itemDataTypeFillInfo, startFillRow, startItemCol, group, scope, org, dctSumFormula);
            }
            else
            {
                if (itemDataTypeFillInfo.IsFirstColumn)
                {
                    if (itemDataTypeFillInfo.IsFillSummary)
                    {
                        FillSummaryOrgFirst(itemDataTypeFillInfo, startFillRow, startItemCol, endCellCol, "Summary", group, out startItemCol, out endCellCol);
                    }
                    if (itemDataTypeFillInfo.IsFillAdjust)
                    {
                        FillSummaryOrgFirst(itemDataTypeFillInfo, startFillRow, startItemCol, endCellCol, "DebitAdjust", group, out startItemCol, out endCellCol);
                        FillSummaryOrgFirst(itemDataTypeFillInfo, startFillRow, startItemCol, endCellCol, "CreditAdjust", group, out startItemCol, out endCellCol);
                    }
                    if (itemDataTypeFillInfo.IsFillSingle)
                    {
                        FillSummaryOrgFirst(itemDataTypeFillInfo, startFillRow, startItemCol, endCellCol, "Single", group, out startItemCol, out endCellCol);
                    }
                }
                else
                {
                    if (itemDataTypeFillInfo.IsFillSingle)
                    {
                        FillSummaryOrgFirst(itemDataTypeFillInfo, startFillRow, startItemCol, endCellCol, "Single", group, out startItemCol, out endCellCol);
                    }

                    if (itemDataTypeFillInfo.IsFillSummary)
                    {
                        FillSummaryOrgFirst(itemDataTypeFillInfo, startFillRow, startItemCol, endCellCol, "Summary", group, out startItemCol, out endCellCol);
                    }

                    if (itemDataTypeFillInfo.IsFillAdjust)
                    {
                        FillSummaryOrgFirst(itemDataTypeFillInfo, startFillRow, startItemCol, endCellCol, "DebitAdjust", group, out startItemCol, out endCellCol);
                        FillSummaryOrgFirst(itemDataTypeFillInfo, startFillRow, startItemCol, endCellCol, "CreditAdjust", group, out startItemCol, out endCellCol);
                    }
                }
            }
            // Records whether adjust blocks were requested. It is set on every path, including
            // FillBy "0".
            this.summarySampleFillInfo.HasFillAdjust = itemDataTypeFillInfo.IsFillAdjust && itemDataTypeFillInfo.IsFillAdjust;
        }

        /// <summary>
        /// Overwrites the endCol passed in with startCol plus the data type parameter count, and
        /// writes one column per parameter. The formula parameter has three parts: year, period and
        /// data type number. Example: startCol 3 with 2 parameters fills columns 3 and 4, then
        /// returns 5 as the next start and 7 as the next end.
        /// </summary>
        private void FillSummaryOrgFirst(ItemDataTypeFillInfo itemDataTypeFillInfo, int startFillRow,
            int startCol, int endCol, string strFillType, KDDynamicDimensionDataGroup group, out int startNewItemCol, out int endNewCellCol)
        {
            ItemDataTypeParams item = null;
            endCol = startCol + itemDataTypeFillInfo.ListItemDataTypeParams.Count;
            for (int curCol = startCol; curCol < endCol; curCol++)
            {
                int TempData = curCol - startCol;
                item = itemDataTypeFillInfo.ListItemDataTypeParams[TempData];
                if (strFillType.Equals("Single"))
                {
                    this.summarySampleFillInfo.HasFillSingle = true;
                    summarySampleFillInfo.SummarySampleSingleDataTypes.Add(new SummarySampleSingleDataType()
                    {
                        Row = startFillRow,
                        Column = curCol,
                        ItemDataTypeNumber = item.ItemDataTypeNumber,
                        ItemDataTypeName = item.ItemDataTypeName
                    });
                }
                string temFormulaParam = string.Format("{0},{1},{2}", item.ItemYear, item.ItemPeriod, item.ItemDataTypeNumber);
                // Each parameter writes to its own column, curCol, matching the Single records.
                FillSummarySampleItem(startFillRow, curCol, "SDItem", strFillType, temFormulaParam, group);
            }
            startNewItemCol = endCol;
            endNewCellCol = endCol + itemDataTypeFillInfo.ListItemDataTypeParams.Count;
        }

        /// <summary>
        /// Uses the same row order as the sample version within one column, but
        /// UpdateSummarySingleColumn expands each Single into one row per organisation, then one
        /// row per scope. Sum keys end with ",Summary", ",Org" or ",Scope" instead of starting with
        /// the fill type. Example: 2 items, 2 organisations and 1 scope, with both types and
        /// IsFirstColumn, give 2 Summary rows then 6 Single rows.
        /// </summary>
        private void FillSummaryDataTypeFirst(DynamicObjectCollection dyRptItem, ItemDataTypeFillInfo itemDataTypeFillInfo, int startFillRow, int startFillCol, KDDynamicDimensionDataGroup group, List<long> scope, List<long> org, System.Collections.Generic.Dictionary<string, string> dctSumFormula)
        {
            string temFormulaParam = string.Empty;
            string strKuoHao = string.Empty;
            string strFormulaName = "SDItem";
            if (itemDataTypeFillInfo.IsFirstColumn)
            {
                if (itemDataTypeFillInfo.IsFillSummary)
                {
                    for (var i = 0; i < dyRptItem.Count; i++)
                    {
                        DynamicObject dyRptNum = dyRptItem[i]["ItemID"] as DynamicObject;
                        DynamicObject dyItemDataTypeNumber = dyRptItem[i]["ItemDataTypeID"] as DynamicObject;
                        temFormulaParam = string.Format("{0},{1},{2},{3}", dyRptItem[i]["ItemYear"].ToString(), dyRptItem[i]["ItemPeriod"].ToString(), dyItemDataTypeNumber["Number"].ToString(), dyRptNum["Number"].ToString());
                        FillSummarySampleItem(startFillRow, startFillCol, strFormulaName, "Summary", temFormulaParam, group);

                        strKuoHao = string.Format("{0},Summary", temFormulaParam);
                        AddSumRptItem(startFillRow, startFillCol, strKuoHao, dyRptNum, dctSumFormula);

                        startFillRow += 1;
                    }
                }

                if (itemDataTypeFillInfo.IsFillSingle)
                {
                    for (var i = 0; i < dyRptItem.Count; i++)
                    {
                        DynamicObject dyRptNum = dyRptItem[i]["ItemID"] as DynamicObject;
                        var dyRptItemDataType = dyRptItem[i]["ItemDataTypeID"] as DynamicObject;
                        temFormulaParam = string.Format("{0},{1},{2},{3}", dyRptItem[i]["ItemYear"].ToString(), dyRptItem[i]["ItemPeriod"].ToString(), dyRptItemDataType["Number"].ToString(), dyRptNum["Number"].ToString());
                        // startFillRow comes back already advanced past the organisation and scope
                        // rows written for this item.
                        startFillRow = UpdateSummarySingleColumn(startFillRow, startFillCol, strFormulaName, "Single", temFormulaParam, group, scope, org, dyRptNum, dctSumFormula);
                    }
                }
            }
            else
            {
                for (var i = 0; i < dyRptItem.Count; i++)
                {
                    DynamicObject dyRptNum = dyRptItem[i]["ItemID"] as DynamicObject;
                    DynamicObject dyRptItemDataType = dyRptItem[i]["ItemDataTypeID"] as DynamicObject;
                    temFormulaParam = string.Format("{0},{1},{2},{3}", dyRptItem[i]["ItemYear"].ToString(), dyRptItem[i]["ItemPeriod"].ToString(), dyRptItemDataType["Number"].ToString(), dyRptNum["Number"].ToString());

                    if (itemDataTypeFillInfo.IsFillSingle)
                    {
                        startFillRow = UpdateSummarySingleColumn(startFillRow, startFillCol, strFormulaName, "Single", temFormulaParam, group, scope, org, dyRptNum, dctSumFormula);
                    }
                    if (itemDataTypeFillInfo.IsFillSummary)
                    {
                        FillSummarySampleItem(startFillRow, startFillCol, strFormulaName, "Summary", temFormulaParam, group);

                        strKuoHao = string.Format("{0},Summary", temFormulaParam);
                        AddSumRptItem(startFillRow, startFillCol, strKuoHao, dyRptNum, dctSumFormula);
                        startFillRow += 1;
                    }
                }
            }
        }

        /// <summary>
        /// Writes one row per organisation ID, then one row per scope ID. Each row's cell tag, not
        /// its item formula, gets "SDItem(Org_{id}_Single,params,rptParam)" or the Scope_ form,
        /// followed by the "$json" from the one-argument GetItemFormulaExpression. Returns the row
        /// after the last one written. With no organisations and no scopes, it writes nothing and
        /// returns startFillRow.
        /// </summary>
        private int UpdateSummarySingleColumn(int startFillRow, int startFillCol, string itemFormulaName, string fillType, string itemFormulaParam, KDDynamicDimensionDataGroup group, List<long> scope, List<long> org, DynamicObject rptItem, System.Collections.Generic.Dictionary<string, string> dctSumFormula)
        {
            string rptParam = string.Join("|", group.Select(p => string.Format("{0}:{1}", p.DimensionItem.DimensionNumber, p.Name)));
            var strItem = GetItemFormulaExpression(group);
            string strKuoHao = string.Empty;

            string strFormulaName = string.Empty;
            foreach (long o in org)
            {
                strFormulaName = string.Format("{0}(Org_{1}_{2},{3},{4})", itemFormulaName, o, fillType, itemFormulaParam, rptParam) + strItem;

                Worksheet.SetTag(startFillRow, startFillCol, strFormulaName);

                strKuoHao = string.Format("{0},Org", itemFormulaParam);
                AddSumRptItem(startFillRow, startFillCol, strKuoHao, rptItem, dctSumFormula);
                startFillRow += 1;
            }

            foreach (long s in scope)
            {
                strFormulaName = string.Format("{0}(Scope_{1}_{2},{3},{4})", itemFormulaName, s, fillType, itemFormulaParam, rptParam) + strItem;

                Worksheet.SetTag(startFillRow, startFillCol, strFormulaName);

                strKuoHao = string.Format("{0},Scope", itemFormulaParam);
                AddSumRptItem(startFillRow, startFillCol, strKuoHao, rptItem, dctSumFormula);
                startFillRow += 1;
            }
            return startFillRow;
        }

        /// <summary>
        /// Returns "$" plus a JSON object. The object holds the fixed entries ItemID through Cycle,
        /// set to 1 through 7, followed by the same aligned dimension arrays as the four-argument
        /// overload. Returns "" when there are no dimension items.
        /// </summary>
        public string GetItemFormulaExpression(KDDynamicDimensionDataGroup dimensionDataGroup)
        {
            if (DimensionItemGroup == null || DimensionItemGroup.Count <= 0) return string.Empty;

            JSONObject itemFormulaJsonObject = new Kingdee.BOS.JSON.JSONObject();
            //标准参数定义
            itemFormulaJsonObject.Add("ItemID", 1);
            itemFormulaJsonObject.Add("ItemNumber", 2);
            itemFormulaJsonObject.Add("ItemDataTypeID", 3);
            itemFormulaJsonObject.Add("ItemDataTypeNumber", 4);
            itemFormulaJsonObject.Add("Year", 5);
            itemFormulaJsonObject.Add("Period", 6);
            itemFormulaJsonObject.Add("Cycle", 7);

            Dictionary<int, KDDynamicDimensionData> dimensionDataGroupDic = dimensionDataGroup.ToDictionary(p => p.DimensionItem.DimensionId);
            int[] dimensionIDArray = DimensionItemGroup.OrderBy(p => p.DimensionId).Select(k => k.DimensionId).ToArray();
            string[] dimensionNumberAry = new string[DimensionItemGroup.Count()];
            string[] dimensionValueIdAry = new string[DimensionItemGroup.Count()];
            string[] dimensionValueNumberAry = new string[DimensionItemGroup.Count()];
            string[] dimensionValueNameAry = new string[DimensionItemGroup.Count()];
            string[] dimensionKeyAry = new string[DimensionItemGroup.Count()];
            int siteIndex = 0;
            foreach (int dimensionId in dimensionIDArray)
            {
                if (dimensionDataGroupDic.TryGetValue(dimensionId, out KDDynamicDimensionData dimensionData))
                {
                    if (!string.IsNullOrWhiteSpace(dimensionData.Number))
                    {
                        dimensionNumberAry[siteIndex] = dimensionData.DimensionItem.DimensionNumber;
                        dimensionValueIdAry[siteIndex] = dimensionData.ID;
                        dimensionValueNumberAry[siteIndex] = dimensionData.Number;
                        dimensionValueNameAry[siteIndex] = dimensionData.Name;
                        dimensionKeyAry[siteIndex] = string.Format("{0}:{1}", dimensionData.DimensionItem.DimensionId, dimensionData.Number);
                    }
                }
                siteIndex++;
            }

            itemFormulaJsonObject.Add("DimensionIds", string.Join(",", dimensionIDArray));
            itemFormulaJsonObject.Add("DimensionNumbers", string.Join(",", dimensionNumberAry));
            itemFormulaJsonObject.Add("DimensionValueIds", string.Join(",", dimensionValueIdAry));
            itemFormulaJsonObject.Add("DimensionValueNumbers", string.Join(",", dimensionValueNumberAry));
            itemFormulaJsonObject.Add("DimensionValueNames", string.Join(",", dimensionValueNameAry));
            itemFormulaJsonObject.Add("DimensionKey", string.Join("|", dimensionKeyAry));

            return string.Format("${0}", itemFormulaJsonObject.ToJSONString());
        }

        /// <summary>
        /// Copies the scheme's fill settings into flags. FillBy stays a string, which the fill
        /// dispatchers compare with "0". Convert.ToBoolean turns a null field into false.
        /// </summary>
        private ItemDataTypeFillInfo GetItemDataTypeFillInfo(DynamicObject dyFillSchema)
        {
            return new ItemDataTypeFillInfo
            {
                FillGroupBy = dyFillSchema["FillBy"].ToString(),
                IsFirstColumn = Convert.ToBoolean(dyFillSchema["ISFIRSTCOLUMN"]),
                IsFillElimination = Convert.ToBoolean(dyFillSchema["IsElimination"]),
                IsFillCellFormula = Convert.ToBoolean(dyFillSchema["IsAccessFormula"]),
                IsFillCustomFormula = Convert.ToBoolean(dyFillSchema["IsAccFlaIsItemFla"]),
                IsFillConsolidate = Convert.ToBoolean(dyFillSchema["IsConsolidate"]),
                IsFillAdjust = Convert.ToBoolean(dyFillSchema["IsAdjust"]),
                IsFillItemDataType = Convert.ToBoolean(dyFillSchema["IsItemDataType"]),
                IsFillItemFormula = Convert.ToBoolean(dyFillSchema["IsItemFormula"]),
                IsFillRptItem = Convert.ToBoolean(dyFillSchema["IsRptItem"]),
                IsFillSingle = Convert.ToBoolean(dyFillSchema["IsSingle"]),
                IsFillSummary = Convert.ToBoolean(dyFillSchema["IsSummary"]),
            };
        }
        /// <summary>
        /// Finds the extent by scanning column 0 downward from row 1 and row 0 rightward from
        /// column 1. It stops at the first cell that is blank and not shaded Gainsboro; shaded
        /// blank cells count as part of the block. If nothing is found, or the hit equals the start
        /// index, the sheet's valid row or column count is used. Example: a blank unshaded cell at
        /// row 7 gives 7. Both scans start at 1 whatever the start indexes are.
        /// </summary>
        private Tuple<int, int> GetCurRangeModelRowColumn(int startRowIndex, int startColumnIndex)
        {
            int endRowIndex = startRowIndex;

            //查找当前模型 行范围 
            for (int rangeRow = 1; rangeRow < this.Worksheet.ValidRowCount; rangeRow++)
            {
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(Worksheet.GetText(rangeRow, 0))
                    && Worksheet.GetCell(rangeRow, 0).BackColor != System.Drawing.Color.Gainsboro)
                {
                    endRowIndex = rangeRow;
                    break;
                }
            }
            if (endRowIndex == startRowIndex)
            {
                endRowIndex = Worksheet.ValidRowCount;
            }

            //查找当前模型 列范围
            int endColumnIndex = startColumnIndex;
            for (int rangeCol = 1; rangeCol < Worksheet.ValidColumnCount; rangeCol++)
            {
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(Worksheet.GetText(0, rangeCol))
                    && Worksheet.GetCell(0, rangeCol).BackColor != System.Drawing.Color.Gainsboro)
                {
                    endColumnIndex = rangeCol;
                    break;
                }
            }
            if (endColumnIndex == startColumnIndex)
            {
                endColumnIndex = Worksheet.ValidColumnCount;
            }
            return new Tuple<int, int>(endRowIndex, endColumnIndex);
        }

        /// <summary>
        /// Loads the saved wizard dimension data matching the organisation, the comma-joined scheme
        /// IDs, the scope type and the scope, then reads the Data XML of the last record. Returns
        /// true only when the root Data element has an AdditionalFill attribute equal to "true",
        /// ignoring case. No record, or no attribute, gives false.
        /// </summary>
        private bool IsAdditionalFill(long orgId, long scopeTypeId, long scopeId, IEnumerable<long> schemeIds)
        {
            BusinessDataServiceProxy bdsproxy = new BusinessDataServiceProxy();
            Kingdee.BOS.Core.Metadata.OQLFilter filter = Kingdee.BOS.Core.Metadata.OQLFilter.CreateHeadEntityFilter(string.Format("FORGID={0} AND FSCHEMEIDS='{1}' AND FSCOPETYPEID={2} AND FSCOPEID={3} ", orgId, string.Join(",", schemeIds), scopeTypeId, scopeId));
            DynamicObject[] objs = bdsproxy.Load("CR_WizardDimeData", null, filter);
            if (objs.Length > 0)
            {
                System.Xml.XmlDocument xml = new System.Xml.XmlDocument();
                // A null XmlResolver keeps LoadXml from fetching external resources referenced by
                // the document.
                xml.XmlResolver = null;
                xml.LoadXml(objs[objs.Length - 1]["Data"].ToString());
                System.Xml.XmlNode node = xml.SelectSingleNode("./Data");
                System.Xml.XmlNode additionalFill = node.Attributes.GetNamedItem("AdditionalFill");
                return additionalFill != null && StringUtils.EqualsIgnoreCase(additionalFill.Value, "true");
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Compares each incoming group with the columns already on the sheet from startColumnIndex
        /// to endColumnIndex, and removes the groups whose text matches a column exactly. The same
        /// list is modified and returned. Example: a group with the value "North" and the extend
        /// value "CNY" gives "North_CNY_". A column with "North" in row 0 and "CNY" in row 1 gives
        /// the same key, so that group is dropped.
        /// </summary>
        private List<KDDynamicDimensionDataGroup> DeleteExistFlex(int startColumnIndex, int endColumnIndex, List<KDDynamicDimensionDataGroup> dataGroups)
        {
            if (dataGroups == null || dataGroups.Count == 0)
            {
                return dataGroups;
            }
            // Rows to read per column: the first group's dimension count plus the largest extend
            // property count of any entry. Example: 2 dimensions and an entry with 3 extend values
            // give 5. Rows are read from sheet row 0, not from StartRowIndex.
            int dimensionCount = dataGroups.FirstOrDefault().Count();
            int lastRow = dimensionCount;
            foreach (var group in dataGroups)
            {
                foreach (var item in group)
                {
                    lastRow = dimensionCount + item.ExtendPropertyData.Count > lastRow ? dimensionCount + item.ExtendPropertyData.Count : lastRow;
                }
            }
            List<string> valueList = new List<string>();
            StringBuilder sb = null;
            for (int i = startColumnIndex; i <= endColumnIndex; i++)
            {
                sb = new StringBuilder();
                for (int j = 0; j < lastRow; j++)
                {
                    // Each cell contributes its text plus "_", so an empty cell still adds "_" and
                    // keeps the positions apart.
                    sb.AppendFormat("{0}_", Convert.ToString(this.Worksheet.GetValue(j, i)));
                }
                valueList.Add(sb.ToString());
            }
            for (int i = 0; i < dataGroups.Count; i++)
            {
                sb = new StringBuilder();
                foreach (var item in dataGroups[i])
                {
                    // The incoming key lists each entry's name, then its extend values, each
                    // followed by "_", in the same shape as the column keys.
                    sb.AppendFormat("{0}_", item.Name);
                    foreach (var entry in item.ExtendPropertyData)
                    {
                        sb.AppendFormat("{0}_", Convert.ToString(entry.Value));
                    }
                }
                if (valueList.Contains(sb.ToString()))
                {
                    // Stepping i back makes the loop re-examine the slot that the next group moves
                    // into after the removal.
                    dataGroups.Remove(dataGroups[i]);
                    i--;
                }
            }
            return dataGroups;
        }

        /// <summary>
        /// Reports whether real data occupies the column. It scans rows 0 to lastRow-1 of
        /// startColumnIndex and returns true at the first non-blank cell that does not start with
        /// the first dimension's title, which is the prefix of the FillDimensionItem placeholders.
        /// Blank cells and placeholders give false, and so does empty input.
        /// </summary>
        private bool IsHaveFilled(Int32 startColumnIndex, List<KDDynamicDimensionDataGroup> dataGroups)
        {
            if (dataGroups == null || dataGroups.Count == 0)
            {
                return false;
            }
            int dimensionCount = dataGroups.FirstOrDefault().Count();
            int lastRow = dimensionCount;
            foreach (var group in dataGroups)
            {
                foreach (var item in group)
                {
                    lastRow = dimensionCount + item.ExtendPropertyData.Count > lastRow ? dimensionCount + item.ExtendPropertyData.Count : lastRow;
                }
            }
            for (int startRow = 0; startRow < lastRow; startRow++)
            {
                string dimeTitle = this.DimensionItemGroup[0].DimensionTitle;
                string titleName = Convert.ToString(this.Worksheet.GetValue(startRow, startColumnIndex));
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(titleName) && !titleName.StartsWith(dimeTitle))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
