/*
 * Lays out and reads back a dynamic range that grows downward. A title row holds one column per
 * dimension item, each followed by one column per extend property, and one column per report item.
 * Each row below holds one dimension data group, and an optional last row totals the report item
 * columns. FillTemplate sizes, clears and locks the empty block; FillDimensionData,
 * InsertDimensionData and UpdateDimensionData resize or reuse rows and then pass the writing to
 * AppendDimensionData, which stores each dimension's identity as a JSON cell tag beside its name
 * and writes the item formulas. For summary report types, the Fill* helpers add SDItem formulas
 * and share the summarySampleFillInfo field, which is rebuilt for every row; GetData and the
 * GetDimensionData overloads read the same cells and tags back, skipping title and summary rows.
 */
using FarPoint.Win.Spread;
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceFacade.PelvaRa;
using Kingdee.BOS.ServiceFacade.PelvaRa.Metadata;
using Kingdee.BOS.ServiceFacade.PelvaRa.BusinessData;
using Kingdee.BOS.WinForm.GARTEDOR20Lib;
using Kingdee.BOS.MeldaRo.Util;
using Kingdee.BOS.Util;
using Kingdee.BOS.MeldaRo.Enums;
using Kingdee.BOS.SyveDor;
using Kingdee.BOS.SyveDor.Model;
using Kingdee.BOS.SyveDor.BusinessClass;
using Kingdee.BOS.GARTEDOR.ServiceFacade.PelvaRa;
using Kingdee.BOS.GARTEDOR.ServiceFacade.PelvaRa.Rpt;
using Kingdee.BOS.WinForm.SoldeRelCtl.BusinessClass;
using Kingdee.BOS.MeldaRo;
using Kingdee.BOS.JSON;
using Kingdee.BOS.WinForm.GARTEDORCommon.Helper;
using ObjectUtils = Kingdee.BOS.Util.ObjectUtils;
using CommonHelper = Kingdee.BOS.WinForm.GARTEDORCommon.Helper.CommonHelper;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.DynamicModel
{
    /// <summary>
    /// 横向操作类
    /// </summary>
    public class HorizontalOperation : AbstractOperation
    {
        /// <summary>
        /// 简易合计填充信息
        /// </summary>
        private SummarySampleFillInfo summarySampleFillInfo;

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="rangeModel">区域数据实体</param>
        public HorizontalOperation(DynamicRangeModel rangeModel) : base(rangeModel)
        {
        }

        /// <summary>
        /// Builds the empty layout at the given start cell. The width is the report item count
        /// plus, for each dimension item, one column and one column per extend property. The height
        /// is the default data rows plus the title rows plus one summary row when ExistsSummary is
        /// set. Example: 2 report items and one dimension with 1 extend property give 2 + (1 + 1) =
        /// 4 columns; DefaultDataCount 5, TitleCount 1 and a summary give 7 rows, so a start of (0,
        /// 0) ends at row 6, column 3.
        /// </summary>
        public override void FillTemplate(int startRowIndex = 0, int startColumnIndex = 0)
        {
            // Every size and flag below is read from RangeModel, so there is nothing to lay out
            // without it.
            if (this.RangeModel == null)
            {
                throw new Exception("Range Model Is Null");
            }

            ///设定报表的列数
            int columnCount = this.ReportItemGroup.Count;
            foreach (KDDynamicDimensionItem dimensionItem in this.DimensionItemGroup)
            {
                // The extra 1 is the dimension's own column. The extend property columns sit
                // directly to its right, in the same way FillDimensionItem advances one column for
                // each property.
                columnCount += (1 + dimensionItem.ExtendProperties.Count);
            }

            // Example: DefaultDataCount 3, TitleCount 1 and ExistsSummary true give 3 + 1 + 1 = 5
            // rows.
            int rowCount = this.RangeModel.DefaultDataCount + this.RangeModel.TitleCount + (this.RangeModel.ExistsSummary ? 1 : 0);

            // The end indexes are inclusive, hence the -1: 5 rows starting at row 2 end at row 6.
            int rowIndex = startRowIndex + rowCount - 1;              // 结束行号
            int columnIndex = startColumnIndex + columnCount - 1;     // 结束列号

            //当已经存在填充模板行时，先清空数据  
            if (StartRow != null && StartColumn != null && EndRow != null && StartColumn != null)
            {
                // When the range was laid out before, the width to clear is the larger of the old
                // width and the new columnCount, so no cell of either layout survives. Example: an
                // old block of 3 columns and a new columnCount of 5 clear 5 columns.
                int tmpColumnIndex = this.EndColumnIndex - this.StartColumnIndex + 1;
                if (columnCount > tmpColumnIndex)
                {
                    tmpColumnIndex = columnCount;
                }
                int tmpRowIndex = this.EndRowIndex - this.StartRowIndex + 1;
                // The old block is cleared with the flag set to true and its lock is reset over
                // the old bounds. It is then cleared again from the row below the start row with
                // the flag set to false, so both kinds of clearing apply to the data part.
                this.Worksheet.ClearRange(this.StartRowIndex, this.StartColumnIndex, tmpRowIndex, tmpColumnIndex, true);
                this.Worksheet.ResetLockedRange(this.StartRowIndex, this.StartColumnIndex, this.EndRowIndex, this.EndColumnIndex);
                Worksheet.ClearRange(this.StartRowIndex + 1, this.StartColumnIndex, this.EndRowIndex - this.StartRowIndex + 1, this.EndColumnIndex - this.StartColumnIndex + 1, false);
                rowIndex = startRowIndex + rowCount - 1;              // 结束行
                columnIndex = startColumnIndex + columnCount - 1;     // 结束列

                // If the new layout reaches below the old end row, rows are inserted at the
                // model's end row so that content under the range moves down. Example: old end 10
                // and new end 13 insert 3 rows at row 10.
                if (rowIndex > this.EndRowIndex)
                {
                    this.Worksheet.InsertRows(this.RangeModel.EndRowIndex, rowIndex - this.RangeModel.EndRowIndex);
                }
            }

            // Grows the sheet when the end row lies past its last row. One row more than needed is
            // added: RowCount 5 and end row 6 give rowsToAdd 2, so 3 rows are added.
            int rowsToAdd = rowIndex - this.Worksheet.RowCount + 1;
            if (rowsToAdd > 0)
            {
                this.Worksheet.Rows.Add(rowsToAdd + 1);
            }
            // Same growth rule for columns. ColumnCount 4 and end column 5 give columnsToAdd 2, so
            // 3 columns are added.
            int columnsToAdd = columnIndex - this.Worksheet.ColumnCount + 1;
            if (columnsToAdd > 0)
            {
                Worksheet.Columns.Add(columnsToAdd + 1);
            }
            // The bounds are assigned before any filling, because the fill steps below position
            // and lock cells through the start and end indexes of the range.
            this.StartRow = this.Worksheet.Rows[startRowIndex];
            this.StartColumn = this.Worksheet.Columns[startColumnIndex];
            this.EndRow = this.Worksheet.Rows[rowIndex];
            this.EndColumn = this.Worksheet.Columns[columnIndex];
            // Dimension titles and column locks come first, then the item titles and the lock on
            // the title row, and last the summary row at the range's end row.
            this.FillDimensionItem();
            this.FillReportItem();
            if (this.RangeModel.ExistsSummary)
            {
                FillSummary();
            }
        }

        /// <summary>
        /// 填充维度项
        /// </summary>
        private void FillDimensionItem()
        {
            // Writes each dimension title into the first row at the start column plus its relative
            // position. It then locks that whole column from the start row to the end row, so
            // dimension cells in the data rows stay locked as well.
            foreach (KDDynamicDimensionItem dimensionItem in this.DimensionItemGroup)
            {
                int columnIndex = this.StartColumnIndex + dimensionItem.ColumnRelativePosition;
                Worksheet.SetValue(this.StartRowIndex, columnIndex, dimensionItem.DimensionTitle);
                Worksheet.LockRange(StartRowIndex, columnIndex, EndRowIndex, columnIndex);
                //存在扩展属性
                foreach (var pair in dimensionItem.ExtendProperties)
                {
                    // Each extend property takes the next column to the right. Its title is the
                    // dictionary value, in the order the dictionary enumerates, which
                    // AppendDimensionData also follows for the values.
                    columnIndex++;
                    Worksheet.SetValue(this.StartRowIndex, columnIndex, pair.Value);
                    Worksheet.LockRange(StartRowIndex, columnIndex, EndRowIndex, columnIndex);
                }
            }
        }

        /// <summary>
        /// 填充项目
        /// </summary>
        private void FillReportItem()
        {
            foreach (KDDynamicReportItem reportItem in this.ReportItemGroup)
            {
                // Item titles go only into the first row of the range, at the start column plus
                // each item's relative position.
                Worksheet.SetValue(this.StartRowIndex, this.StartColumnIndex + reportItem.ColumnRelativePosition, reportItem.ItemTitle);
            }
            // Locks the first row across the full width of the range; other title rows, when
            // TitleCount is above 1, are not locked here.
            Worksheet.LockRange(this.StartRowIndex, this.StartColumnIndex, this.StartRowIndex, this.EndColumnIndex);
        }

        /// <summary>
        /// Writes the total row. An argument of 0 means the range's current EndRowIndex; callers
        /// that have just changed the row count pass the new summary row instead. Because 0 selects
        /// the default, a summary row at sheet row 0 cannot be requested explicitly.
        /// </summary>
        private void FillSummary(int endRowIndex = 0)
        {
            int rowIndex = endRowIndex == 0 ? this.EndRowIndex : endRowIndex;
            // The label is loaded through ResManager by its resource id and placed in the first
            // column of the range.
            Worksheet.SetValue(rowIndex, this.StartColumnIndex, ResManager.LoadKDString("合计", "002417030020335", Kingdee.BOS.Resource.SubSystemType.GARTEDOR));
            foreach (KDDynamicReportItem reportItem in this.ReportItemGroup)
            {
                int colIndex = this.StartColumnIndex + reportItem.ColumnRelativePosition;
                // Turns the zero-based column index into the column letters of an A1-style
                // reference for the SUM formula.
                string cellCol = Kingdee.BOS.MeldaRo.Util.Tools.ConvertFrom26(colIndex);
                // The sheet indexes rows from zero, while the formula counts rows from one. The
                // first data row is StartRowIndex + TitleCount, written as that value + 1, and
                // passing rowIndex unchanged ends the sum on the row just above the total.
                // Example: start 0, TitleCount 1 and the total on row 6 give SUM(C2:C6), which
                // covers zero-based rows 1 to 5.
                Worksheet.SetFormula(rowIndex, //设定总计行
                                      colIndex, //设定第一列的位置
                                      string.Format("SUM({0}{1}:{0}{2})", cellCol, StartRowIndex + this.RangeModel.TitleCount + 1, rowIndex) //合计公式
                                      );
            }

            // With no report items configured, every column from StartColumnIndex plus the
            // dimension item count through the model's end column gets the same SUM formula
            // instead.
            if (ReportItemGroup == null || ReportItemGroup.Count == 0)
            {
                #region 兼容以前的合计逻辑

                int startRornSecondCol = this.StartColumnIndex + RangeModel.DimensionItemGroup.Count;
                for (int colIndexTmp = startRornSecondCol; colIndexTmp <= this.RangeModel.EndColumnIndex; colIndexTmp++)
                {
                    string cellCol = Kingdee.BOS.MeldaRo.Util.Tools.ConvertFrom26(colIndexTmp);
                    Worksheet.SetFormula(rowIndex, //设定总计行
                                          colIndexTmp, //设定第一列的位置
                                          string.Format("SUM({0}{1}:{0}{2})", cellCol, StartRowIndex + this.RangeModel.TitleCount + 1, rowIndex) //合计公式
                                          );
                }

                #endregion
            }

            // The whole total row is locked across the range width.
            Worksheet.LockRange(rowIndex, this.StartColumnIndex, rowIndex, this.EndColumnIndex);
        }


        /// <summary>
        /// 填充维度数据
        /// </summary>
        /// <param name="dataGroups">维度数据</param>
        public override void FillDimensionData(List<KDDynamicDimensionDataGroup> dataGroups, ReportCtl reportCtl, bool fillAccessFormula = false)
        {
            // Refills the data rows from dataGroups, one row per group. An empty or null list
            // leaves the sheet untouched. There are two paths: appending new groups below the
            // existing rows, or clearing the data part and resizing it to fit exactly.
            if (dataGroups == null || dataGroups.Count == 0)
                return;

            // The current calculation mode is kept so it can be restored once the bulk writes are
            // done.
            GARTEDOREnums.CalculationMode calculationMode = Worksheet.CalculationMode;

            // The range counts as filled when the first data row has a value in any of its leading
            // columns. Only then is the stored additional-fill setting consulted.
            bool bExists = this.IsHaveFilled(this.StartRowIndex + this.RangeModel.TitleCount, dataGroups);
            if (bExists)
            {
                long scopetypeid = 0;
                long scopeid = 0;

                // Scope type and scope come only from a CRReportCtl; other report controls look up
                // with 0 for both.
                CRReportCtl crReportCtl = reportCtl as CRReportCtl;
                if (crReportCtl != null)
                {
                    scopetypeid = crReportCtl.FScopeTypeId;
                    scopeid = crReportCtl.FScopeId;
                }

                long orgid = reportCtl.FOrgId;
                // Distinct keeps the first occurrence of each scheme id in its original order, and
                // IsAdditionalFill joins these ids into its lookup string.
                bool isAdditionalFill = this.IsAdditionalFill(orgid, scopetypeid, scopeid, RangeModel.WizardSchemeIds.Distinct());
                if (isAdditionalFill)
                {
                    // Groups whose key matches a row already on the sheet are dropped. If none
                    // remain, the method returns before touching the sheet or the calculation
                    // mode.
                    dataGroups = this.DeleteExistFlex(RangeModel.StartRowIndex, RangeModel.EndRowIndex, dataGroups);
                    if (dataGroups.Count == 0)
                        return;

                    // New rows are inserted at the range's current end row, and the summary row is
                    // then written at appendRowIndex + dataGroups.Count. Example: end row 6 and 3
                    // new groups fill rows 6, 7 and 8, and the total goes to row 9.
                    int appendRowIndex = RangeModel.EndRowIndex;
                    Worksheet.InsertRows(appendRowIndex, dataGroups.Count);
                    // The locked block runs through appendRowIndex + dataGroups.Count inclusive,
                    // so it covers the new rows and also the row used for the total.
                    Worksheet.LockRange(appendRowIndex, StartColumnIndex, appendRowIndex + dataGroups.Count, EndColumnIndex);
                    if (fillAccessFormula)
                    {
                        // RefreshItemExpress runs only when the caller asks for access formulas.
                        // The flag is then stored on the model because AppendDimensionData reads
                        // IsFillAccessFormula to decide whether to write item formulas.
                        this.RefreshItemExpress();
                    }
                    this.RangeModel.IsFillAccessFormula = fillAccessFormula;
                    // Manual calculation stops the sheet from recalculating after every cell write
                    // during the bulk fill; the saved mode is put back below.
                    Worksheet.CalculationMode = GARTEDOREnums.CalculationMode.Manual;
                    this.AppendDimensionData(dataGroups, reportCtl, appendRowIndex);
                    if (RangeModel.ExistsSummary)
                    {
                        ///追加 维度数据中包括了 表格当前的最后几行填充，合计行行号在此是appendRowIndex + dataGroups.Count
                        this.FillSummary(appendRowIndex + dataGroups.Count);
                    }
                    Worksheet.CalculationMode = calculationMode;
                    return;
                }
            }

            //清除数据部分
            Worksheet.ClearRange(StartRowIndex + this.RangeModel.TitleCount, StartColumnIndex, RangeModel.EndRowIndex - RangeModel.StartRowIndex + 1,
                RangeModel.EndColumnIndex - RangeModel.StartColumnIndex + 1, true);

            //需要填充的行数
            int rowCount = dataGroups.Count + this.RangeModel.TitleCount + (this.RangeModel.ExistsSummary ? 1 : 0);

            // This is the inclusive end row that the replacement layout needs. Example: 4 groups,
            // TitleCount 1 and a summary give 6 rows, so a start at row 0 ends at row 5.
            int rowIndex = StartRowIndex + rowCount - 1;              // 结束行
            // 需要加行 
            if (rowIndex > EndRow.Index)
            {
                // When growing, the missing rows are inserted straight after the title rows and
                // locked. Example: current end row 3 and needed end row 5 insert 2 rows at
                // StartRowIndex + TitleCount.
                int needInsertRow = rowIndex - EndRow.Index;
                Worksheet.Rows.Insert(StartRowIndex + this.RangeModel.TitleCount, needInsertRow);
                Worksheet.LockRange(StartRowIndex + this.RangeModel.TitleCount, this.StartColumnIndex, StartRowIndex + this.RangeModel.TitleCount + needInsertRow, EndColumnIndex);
            }
            else // 需要删行  
            {
                // When shrinking, the same number of rows is first inserted near the bottom of the
                // sheet, and then that many rows are removed starting just below the start row.
                // The sheet's total row count stays the same while the range loses rows. Example:
                // current end row 8 and needed end row 5 insert 3 rows at RowCount - 1 and remove
                // 3 rows from StartRowIndex + 1.
                if (EndRow.Index - rowIndex > 0)
                {
                    Worksheet.InsertRows(Worksheet.RowCount - 1, EndRow.Index - rowIndex);
                }
                Worksheet.Rows.Remove(StartRowIndex + 1, EndRow.Index - rowIndex);
            }
            if (fillAccessFormula)
            {
                this.RefreshItemExpress();
            }
            this.RangeModel.IsFillAccessFormula = fillAccessFormula;
            Worksheet.CalculationMode = GARTEDOREnums.CalculationMode.Manual;
            // Writing starts at the first row after the titles.
            this.AppendDimensionData(dataGroups, reportCtl, this.StartRowIndex + this.RangeModel.TitleCount);
            if (this.RangeModel.ExistsSummary)
            {
                // The total goes directly below the last group. Example: start 0, TitleCount 1 and
                // 4 groups put it on row 5, the same end row computed above.
                int iSumRowIndex = this.RangeModel.StartRowIndex + this.RangeModel.TitleCount + dataGroups.Count;
                this.FillSummary(iSumRowIndex);
            }
            Worksheet.CalculationMode = calculationMode;
        }

        /// <summary>
        /// 插入表格维度数据
        /// </summary>
        /// <param name="dataGroups">维度数据</param>
        /// <param name="row">插入数据的行</param>
        public override void InsertDimensionData(List<KDDynamicDimensionDataGroup> dataGroups, ReportCtl reportCtl, int row)
        {
            // Inserts new rows for dataGroups at the given row and fills them, leaving existing
            // rows in place. A null or empty list does nothing.
            if (dataGroups == null || dataGroups.Count == 0)
                return;

            // A target on or above the first data row is moved to the first data row, so rows are
            // never inserted among the titles. Example: start 2, TitleCount 1 and row 1 become row
            // 3.
            if (row <= this.StartRowIndex + this.RangeModel.TitleCount)
            {
                row = this.StartRowIndex + this.RangeModel.TitleCount;
            }
            Worksheet.InsertRows(row, dataGroups.Count);

            GARTEDOREnums.CalculationMode calculationMode = Worksheet.CalculationMode;
            Worksheet.CalculationMode = GARTEDOREnums.CalculationMode.Manual;

            this.AppendDimensionData(dataGroups, reportCtl, row);
            // FillSummary is called with no argument and therefore writes at the range's
            // EndRowIndex as it currently stands.
            if (this.RangeModel.ExistsSummary)
            {
                FillSummary();
            }
            Worksheet.CalculationMode = calculationMode;
        }

        /// <summary>
        /// 更新表格维度数据
        /// </summary>
        /// <param name="dataGroups">维度数据</param>
        /// <param name="row">插入数据的行</param>
        public override void UpdateDimensionData(List<KDDynamicDimensionDataGroup> dataGroups, ReportCtl reportCtl, int row)
        {
            // Overwrites rows starting at row without inserting any, so the caller must make sure
            // the range already has a row for every group. A null or empty list does nothing.
            if (dataGroups == null || dataGroups.Count == 0)
                return;

            GARTEDOREnums.CalculationMode calculationMode = Worksheet.CalculationMode;
            Worksheet.CalculationMode = GARTEDOREnums.CalculationMode.Manual;

            this.AppendDimensionData(dataGroups, reportCtl, row);
            if (this.RangeModel.ExistsSummary)
            {
                FillSummary();
            }
            Worksheet.CalculationMode = calculationMode;
        }

        /// <summary>
        /// Writes one sheet row per group, starting at startRow. For each dimension data item it
        /// writes a JSON tag, the name and the extend property values. When access formulas are
        /// enabled it writes and locks a formula in every report item column, and for the two
        /// summary report types it also builds the SDItem formulas. Collected sum formulas are
        /// passed to the active sheet after the loop.
        /// </summary>
        private void AppendDimensionData(List<KDDynamicDimensionDataGroup> dataGroups, ReportCtl reportCtl, int startRow)
        {
            // Keys are "row|col|parameters" strings. Values are item expressions or accounting
            // formulas, and both maps are filled during the loop and consumed after it.
            Dictionary<string, string> dctAccessItemFlaTemFormula = new Dictionary<string, string>();
            Dictionary<string, string> dctCusItemFlaTemFormula = new Dictionary<string, string>();

            Dictionary<long, DynamicObject> wizardSchemeData = CommonHelper.GetWizardSchemeData(this.RangeModel.WizardSchemeIds);
            // For these two report types both flags are forced on the model, so the custom formula
            // path is taken whatever fillAccessFormula the caller passed. The flags also stay set
            // on the model afterwards.
            if (reportCtl.FRptType == GARTEDOREnums.enuReportType.RESTFIN || reportCtl.FRptType == GARTEDOREnums.enuReportType.COMBINEFRC)
            {
                this.RangeModel.IsAccessItemFormula = true;
                this.RangeModel.IsFillAccessFormula = true;
            }
            #region 附加数据源公式
            DynamicObjectCollection dyRptItemFill = null;   // 填充项目项集合
            ItemDataTypeFillInfo itemDataTypeFillInfo = null;
            List<long> scopeID = new List<long>();  // 范围Id
            List<long> orgID = new List<long>();  // 账簿Id
            // For these two report types the flags are forced as well, and the item list and fill
            // settings are taken from the first wizard scheme. The org and scope ids come from the
            // report's summary configuration.
            if (reportCtl.FRptType == GARTEDOREnums.enuReportType.SAMPLECONSOLIDATE || reportCtl.FRptType == GARTEDOREnums.enuReportType.RPTSUMMARY)
            {
                this.RangeModel.IsAccessItemFormula = true;
                this.RangeModel.IsFillAccessFormula = true;
                //读取第一个方案的填充数据类别、项目信息
                object[] pkArray = new object[] { this.RangeModel._wizardSchemeIds.FirstOrDefault() };
                MetadataServiceProxy metaProxy = new MetadataServiceProxy();
                FormMetadata metaData = metaProxy.Load("CR_WizardScheme", true) as FormMetadata;
                BusinessDataServiceProxy bizProxy = new BusinessDataServiceProxy();
                DynamicObject[] dydatas = bizProxy.Load(pkArray, metaData.BusinessInfo.GetDynamicObjectType());
                // Without a scheme record the method returns before writing any row, so the sheet
                // keeps whatever rows the caller already inserted or resized.
                if (dydatas.Length > 0)
                {
                    DynamicObject dyResult = dydatas[0];
                    dyRptItemFill = dyResult["CR_WizardItem"] as DynamicObjectCollection;
                    // Sorting by Seq fixes the order in which items are laid out into columns by
                    // the Fill* helpers.
                    dyRptItemFill.Sort((dy) => dy["Seq"]);

                    // 获取方案对应的填充方式信息
                    itemDataTypeFillInfo = this.GetItemDataTypeFillInfo(dyResult);
                }
                else
                {
                    return;
                }

                //单户初始化相关参数
                reportCtl.GetEDalvaVia();
                GARTEDORRptServiceProxy krsProxy = new GARTEDORRptServiceProxy();
                // Configuration rows with FTYPE 1 become org ids and rows with FTYPE 0 become
                // scope ids. Rows with any other FTYPE are ignored.
                DynamicObjectCollection orgConfigScopes = krsProxy.GetSummaryRptOrg(reportCtl.FRptID.ToString());
                //账簿
                orgID = orgConfigScopes.Where(p => Convert.ToInt64(p["FTYPE"]) == 1).Select(w => Convert.ToInt64(w["FID"])).ToList();
                //范围
                scopeID = orgConfigScopes.Where(p => Convert.ToInt64(p["FTYPE"]) == 0).Select(w => Convert.ToInt64(w["FID"])).ToList();
            }
            #endregion

            foreach (KDDynamicDimensionDataGroup dataGroup in dataGroups)
            {
                foreach (KDDynamicDimensionData data in dataGroup)
                {
                    //准备基础信息
                    JSONObject dimValTag = new JSONObject();
                    // The tag keeps the dimension data's ID, number and name. GetData and
                    // GetDimensionData read DimensionDataID and DimensionDataNumber back from it.
                    dimValTag.Add("DimensionDataID", data.ID);
                    dimValTag.Add("DimensionDataNumber", data.Number);
                    dimValTag.Add("DimensionDataName", data.Name);

                    ///存在弹性域
                    JSONArray flexTag = new JSONArray();
                    foreach (var flex in data.FlexItems)
                    {
                        JSONObject flexTagObject = new JSONObject();
                        flexTagObject.Add("FlexItemNumber", flex.Number);
                        flexTagObject.Add("FlexItemValue1", flex.ValueNumber1);
                        flexTagObject.Add("FlexItemValue2", flex.ValueNumber2);
                        flexTag.Add(flexTagObject);
                    }
                    // The FlexItems array is only added when the data has flex items, so readers
                    // cannot rely on that key being present.
                    if (flexTag.Count > 0)
                        dimValTag.Add("FlexItems", flexTag);

                    // The name is shown in the cell and the tag beside it carries the identity.
                    // The cell is locked so the pair cannot be edited apart.
                    int colIndex = this.StartColumnIndex + data.DimensionItem.ColumnRelativePosition;
                    Worksheet.SetTag(startRow, colIndex, JsonUtil.Serialize(dimValTag));
                    Worksheet.SetValue(startRow, colIndex, data.Name);
                    Worksheet.LockRange(startRow, colIndex, startRow, colIndex);

                    // Values follow the order of the dimension item's ExtendProperties keys, which
                    // matches the title columns. A key with no value in ExtendPropertyData gets an
                    // empty string. Example: relative position 2 with two properties writes to the
                    // start column + 3 and + 4.
                    int extendProIndex = 1;
                    foreach (string key in data.DimensionItem.ExtendProperties.Keys)
                    {
                        object value;
                        if (!data.ExtendPropertyData.TryGetValue(key, out value))
                        {
                            value = "";
                        }
                        Worksheet.SetValue(startRow, this.StartColumnIndex + data.DimensionItem.ColumnRelativePosition + extendProIndex++, value);
                    }
                }

                // Item columns are handled once per group, that is once per row, after all of that
                // row's dimension cells are written.
                if (this.RangeModel.IsFillAccessFormula)
                {
                    foreach (KDDynamicReportItem reportItem in ReportItemGroup)
                    {
                        int colIndex = StartColumnIndex + reportItem.ColumnRelativePosition;
                        // IsAccessItemFormula decides between the custom formula path and the
                        // report item's own access formula built from the group.
                        if (this.RangeModel.IsAccessItemFormula)
                        {
                            this.TryFillCustomFormula(startRow, colIndex, reportItem, reportCtl, dataGroup);
                        }
                        else
                        {
                            Worksheet.SetFormula(startRow, colIndex,
                                reportItem.GetAccessFormulaExpression(dataGroup));
                        }
                        // For data resource "3" the item's expression is collected under
                        // "row|col|year,period,dataTypeNumber". Dictionary.Add throws if the same
                        // key is added twice.
                        if (this.RangeModel.IsFillItemFormula)
                        {
                            string dataResource = reportItem.ItemDataResource;
                            string dtCodePeriod = string.Format("{0},{1},{2}", reportItem.Year, reportItem.Period, reportItem.ItemDataTypeNumber);
                            if (dataResource == "3")
                            {
                                dctAccessItemFlaTemFormula.Add(string.Format("{0}|{1}|{2}", startRow, colIndex, dtCodePeriod), reportItem.ItemExpression);
                            }
                            string strItemFormula = reportItem.GetItemFormulaExpression(Worksheet.FCycleID, reportCtl.FRptType, dataGroup);
                            // For elimination and adjustment reports the formula is built again
                            // with the scheme's data direction, but only when the first scheme's
                            // elimination type and transaction type equal the two ids tested here.
                            if (reportCtl.FRptType == GARTEDOREnums.enuReportType.ELIMINATION || reportCtl.FRptType == GARTEDOREnums.enuReportType.ADJUSTMENT)
                            {
                                #region 2018-8-8 优化：调整不平衡访问内部往来为BUG308037
                                if (wizardSchemeData != null)
                                {
                                    // Only the first scheme id is looked up; a scheme missing from
                                    // the loaded data leaves dyWizardScheme null and keeps the
                                    // default formula.
                                    DynamicObject dyWizardScheme = wizardSchemeData.ContainsKey(this.RangeModel.WizardSchemeIds[0]) ? wizardSchemeData[this.RangeModel.WizardSchemeIds[0]] : null;
                                    if (dyWizardScheme != null && ObjectUtils.Object2Int(dyWizardScheme["ElimTypeID_Id"]) == 10003 &&
                                       ObjectUtils.Object2Int(dyWizardScheme["TransactionTypeId_Id"]) == 20184)
                                    {
                                        strItemFormula = reportItem.GetItemFormulaExpression(Worksheet.FCycleID, reportCtl.FRptType, dataGroup, ObjectUtils.Object2Int(dyWizardScheme["DATADIRECTION"]));
                                    }
                                }
                                #endregion
                            }
                            Worksheet.SetItemFormula(startRow, colIndex, strItemFormula);
                        }
                        // Each item cell is locked after its formulas are set.
                        Worksheet.LockRange(startRow, colIndex, startRow, colIndex);
                    }

                    if (reportCtl.FRptType == GARTEDOREnums.enuReportType.RPTSUMMARY)
                    {
                        // Both values are absolute sheet columns derived from the first group's
                        // dimension count and the report item count. Example: 2 dimensions and 3
                        // items give a start of 5 and an end of 5 + 3 + 1 = 9.
                        int startColumnOfSumSample = (dataGroups.Count > 0 ? dataGroups[0].Count() : 0) + ReportItemGroup.Count; //简易合并：填充项目列，起始位
                        int endColumnOfSumSample = startColumnOfSumSample + ReportItemGroup.Count + 1;   //简易抵消：填充项目列，结束位

                        // Each call replaces summarySampleFillInfo, so after the loop that field
                        // describes only the last row written.
                        this.SetSummarySampleItemFormula(dyRptItemFill, itemDataTypeFillInfo,
                            startRow, startColumnOfSumSample, endColumnOfSumSample,
                            dataGroup,
                            dctCusItemFlaTemFormula);
                    }
                    else if (reportCtl.FRptType == GARTEDOREnums.enuReportType.SAMPLECONSOLIDATE)
                    {
                        // Uses the same absolute start column as the branch above; the end column
                        // is fixed inside SetSummaryItemFormula.
                        int startColumn = (dataGroups.Count > 0 ? dataGroups[0].Count() : 0) + ReportItemGroup.Count; //单户合并：填充项目列

                        this.SetSummaryItemFormula(dyRptItemFill, itemDataTypeFillInfo, startRow, startColumn, dataGroup,
                        orgID,
                        scopeID,
                        dctCusItemFlaTemFormula);
                    }
                }
                // The row advances once per group, after every column of that row has been
                // written.
                startRow++;
            }

            if (dctAccessItemFlaTemFormula != null && dctAccessItemFlaTemFormula.Count > 0)
            {
                // The access item expressions are passed on with the "DItem" prefix and the custom
                // sum formulas with "SDItem"; nothing is sent when a map is empty.
                reportCtl.ActiveSheet.FillSumFormula(dctAccessItemFlaTemFormula, "DItem");
            }
            if (dctCusItemFlaTemFormula != null && dctCusItemFlaTemFormula.Count > 0)
            {
                reportCtl.ActiveSheet.FillSumFormula(dctCusItemFlaTemFormula, "SDItem");
            }
        }

        ///从模板中获取数据
        public override DynamicObjectCollection GetData(BusinessInfo dynDataBusinessInfo, ReportCtl currentWorkbook, GARTEDORWorkSheet currentSheet)
        {
            // Converts every data row of the range into a dynamic entity with dimension and item
            // sub-entries, reading names and values from the cells and ids from the tags. Rows
            // without any dimension content or without a numeric item value are left out.
            DynamicObjectType dyReportData = dynDataBusinessInfo.GetEntryEntity("FDynamicEntity").DynamicObjectType;
            DynamicObjectType dyDimensionDataItem = dynDataBusinessInfo.GetEntryEntity("FDimeDataSubEntity").DynamicObjectType;
            DynamicObjectType dyItemDataType = dynDataBusinessInfo.GetEntryEntity("FItemDataSubEntity").DynamicObjectType;

            // Loads the active template rows for this elimination type. They supply each row's
            // data direction below.
            DynamicObjectCollection dyElimTempate = CommonHelper.GetDyCollectionWithQueryService("CR_ElimTemplate", "FELIMTYPEID,FRPTITEMID,FRPTITEMDATATYPEID,FDC,FDATADIRECT",
                string.Format("FELIMTYPEID={0} AND FFORBIDSTATUS='A'", RangeModel.EliminationTypeID.ToString()));

            DynamicObjectCollection dyDynamicTableDatas = new DynamicObjectCollection(dyReportData, null);

            var startRow = this.StartRowIndex + this.RangeModel.TitleCount;
            // The total row is excluded, so only rows from the first data row to the last data row
            // are read.
            var endRow = this.RangeModel.ExistsSummary ? this.EndRowIndex - 1 : this.EndRowIndex;
            for (int rowIndex = startRow; rowIndex <= endRow; rowIndex++)
            {
                //主体数据
                DynamicObject dyDynamicReportData = dyReportData.CreateInstance() as DynamicObject;
                dyDynamicReportData["ElimTypeID_ID"] = this.RangeModel.EliminationTypeID;
                dyDynamicReportData["TransTypeID_ID"] = RangeModel.TransactionTypeID;

                //维度子项数据
                DynamicObjectCollection dynamicDimeDatas = dyDynamicReportData["CR_DynamicDimeData"] as DynamicObjectCollection;
                //项目子项数据
                DynamicObjectCollection dynamicItemDatas = dyDynamicReportData["CR_DynamicItemData"] as DynamicObjectCollection;

                // Once a dimension cell with a name or an id is seen, the flag stays true for the
                // rest of the row.
                bool haveDate = false;
                List<DynamicObject> dyDimeDatas = new List<DynamicObject>();
                foreach (KDDynamicDimensionItem dimensionItem in this.DimensionItemGroup)
                {
                    var colIndex = this.StartColumnIndex + dimensionItem.ColumnRelativePosition;
                    var dimeDataItem = dyDimensionDataItem.CreateInstance() as DynamicObject;
                    dimeDataItem["DimensionId_Id"] = dimensionItem.DimensionId;
                    dimeDataItem["DimeName"] = currentSheet.GetValue(rowIndex, colIndex);
                    string dimeBaseID = "";

                    // A missing or non-string tag reads as empty, and DimeBaseID is then not set
                    // at all. A tag without DimensionDataID sets DimeBaseID to an empty string.
                    string dimensionDataInfo = currentSheet.GetTag(rowIndex, colIndex) as string ?? "";
                    if (!string.IsNullOrWhiteSpace(dimensionDataInfo))
                    {
                        JSONObject dimValTag = StringUtils.ToJSONObject(dimensionDataInfo);
                        if (dimValTag.ContainsKey("DimensionDataID"))
                        {
                            dimeBaseID = dimValTag["DimensionDataID"].ToString();
                        }
                        dimeDataItem["DimeBaseID"] = dimeBaseID;
                    }

                    if (haveDate || dimeDataItem["DimeName"] != null || !string.IsNullOrWhiteSpace(dimeBaseID))
                    {
                        haveDate = true;
                    }
                    dyDimeDatas.Add(dimeDataItem);
                }

                // A row whose dimension cells are all empty and untagged is skipped, even if its
                // item cells hold numbers.
                if (haveDate)
                {
                    foreach (DynamicObject dyTemp in dyDimeDatas)
                    {
                        dynamicDimeDatas.Add(dyTemp);
                    }

                    bool haveItemData = false;
                    // The loop checks each distinct item id in turn and takes FDATADIRECT from the
                    // first item that has exactly one template row. Items with none or several
                    // rows are passed over. Example: item A with two rows and item B with one row
                    // holding 2 give direct 2. The chosen value is then applied to every item of
                    // the row.
                    int direct = 3;     //默认增加
                    var reportItems = ReportItemGroup.Select(w => w.ItemID).Distinct();
                    foreach (var item in reportItems)
                    {
                        var dyTemplateTmp = dyElimTempate.Where(p => ((object)p["FRPTITEMID"]).ToString() == item.ToString());
                        var direct1 = dyTemplateTmp.Select(w => ((object)w["FDATADIRECT"]).ToString());
                        if (direct1.Count() == 1)
                        {
                            direct = Convert.ToInt32(direct1.ElementAt(0));
                            break;
                        }
                    }

                    foreach (KDDynamicReportItem reportItem in this.ReportItemGroup)
                    {
                        var colIndex = this.StartColumnIndex + reportItem.ColumnRelativePosition;
                        var itemValue = currentSheet.GetValue(rowIndex, colIndex);
                        // Empty or non-numeric cells produce no item entry. The stored ItemValue
                        // is the cell value as read, not a parsed number.
                        if (null != itemValue && StringUtils.IsNumeric(itemValue.ToString()))
                        {
                            haveItemData = true;
                            DynamicObject dyDynamicData = dyItemDataType.CreateInstance() as DynamicObject;
                            dyDynamicData["ItemID_ID"] = reportItem.ItemID;
                            dyDynamicData["ItemDataTypeID_ID"] = reportItem.ItemDataTypeID;
                            dyDynamicData["ItemValue"] = currentSheet.GetValue(rowIndex, colIndex);
                            dyDynamicData["DATADIRECT"] = direct;
                            dynamicItemDatas.Add(dyDynamicData);
                        }
                    }

                    // Rows with dimension content but no numeric item value are dropped from the
                    // result.
                    if (haveItemData)
                    {
                        dyDynamicTableDatas.Add(dyDynamicReportData);
                    }
                }
            }

            return dyDynamicTableDatas;
        }

        /// <summary>
        /// 获取维度数据
        /// </summary>
        /// <returns></returns>
        public override List<KDDynamicDimensionDataGroup> GetDimensionData()
        {
            // Returns one group per data row, from the row after the titles through the last row
            // above the total.
            int pRow = this.StartRowIndex + this.RangeModel.TitleCount;
            int endRow = this.RangeModel.ExistsSummary ? this.EndRowIndex - 1 : this.EndRowIndex;
            List<KDDynamicDimensionDataGroup> dataGroups = new List<KDDynamicDimensionDataGroup>();
            for (int rowIndex = pRow; rowIndex <= endRow; rowIndex++)
            {
                var data = GetDimensionData(rowIndex);
                pRow++;
                dataGroups.Add(data);
            }
            return dataGroups;
        }

        /// <summary>
        /// 获取某一行的维度数据
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public override KDDynamicDimensionDataGroup GetDimensionData(int row)
        {
            // Builds the group for one row from the dimension columns only. Id and number come
            // from the cell tag, and either is empty when the tag or its key is absent. The name
            // is taken from the cell only when it is a string, otherwise it is empty. Extend
            // property values are not read back.
            KDDynamicDimensionDataGroup dataGroup = new KDDynamicDimensionDataGroup();
            foreach (KDDynamicDimensionItem dimensionItem in this.DimensionItemGroup)
            {
                var colIndex = this.StartColumnIndex + dimensionItem.ColumnRelativePosition;
                string dimensionId = "";
                string dimensionNumber = "";
                string dimensionDataInfo = Worksheet.GetTag(row, colIndex) as string ?? "";
                if (!string.IsNullOrWhiteSpace(dimensionDataInfo))
                {
                    JSONObject dimValTag = StringUtils.ToJSONObject(dimensionDataInfo);
                    if (dimValTag.ContainsKey("DimensionDataID"))
                    {
                        dimensionId = dimValTag["DimensionDataID"].ToString();
                    }
                    if (dimValTag.ContainsKey("DimensionDataNumber"))
                    {
                        dimensionNumber = dimValTag["DimensionDataNumber"].ToString();
                    }
                }

                var dimensionName = Worksheet.GetValue(row, colIndex) as string ?? "";
                dataGroup.Add(new KDDynamicDimensionData(dimensionItem, dimensionId, dimensionNumber, dimensionName));
            }

            return dataGroup;
        }

        /// <summary>
        /// 获取维度数据
        /// <param name="startRow">开始行</param>
        /// <param name="endRow">结束行</param>
        /// </summary>
        /// <returns></returns>
        public override List<KDDynamicDimensionDataGroup> GetDimensionData(int startRow, int endRow)
        {
            ///如果起始行大于终止行，则返回空
            if (startRow > endRow)
            {
                // A reversed range gives null, not an empty list, so callers must check for null.
                return null;
            }
            ///如果起始行小于等于标题行Index，则
            if (startRow <= this.StartRowIndex + this.RangeModel.TitleCount)
            {
                // The requested range is clamped to the data rows. Example: start 0, TitleCount 1
                // and a total on row 10 turn a request for rows 0 to 20 into rows 1 to 9.
                startRow = this.StartRowIndex + this.RangeModel.TitleCount;
            }
            int lastRow = this.RangeModel.ExistsSummary ? this.EndRowIndex - 1 : this.EndRowIndex;
            if (endRow >= lastRow)
            {
                endRow = lastRow;
            }
            List<KDDynamicDimensionDataGroup> dataGroups = new List<KDDynamicDimensionDataGroup>();
            for (int rowIndex = startRow; rowIndex <= endRow; rowIndex++)
            {
                var data = this.GetDimensionData(rowIndex);
                dataGroups.Add(data);
            }
            return dataGroups;
        }


        /// <summary>
        /// 设置简易抵销和简易合并公式
        /// </summary>
        /// <param name="dyRptItem"></param>
        /// <param name="itemDataTypeFillInfo"></param>
        /// <param name="startRow"></param>
        /// <param name="startColumn"></param>
        /// <param name="group"></param>
        /// <param name="dctSumFormula"></param>
        private void SetSummarySampleItemFormula(DynamicObjectCollection dyRptItem,
            ItemDataTypeFillInfo itemDataTypeFillInfo, int startRow, int startColumn, int endCellCol,
            KDDynamicDimensionDataGroup group, Dictionary<string, string> dctSumFormula)
        {
            // Starts a fresh fill record for the row, carrying the range's summary flag, and then
            // lays out the item formulas.
            this.summarySampleFillInfo = new SummarySampleFillInfo();
            this.summarySampleFillInfo.SummarySampleSingleDataTypes = new List<SummarySampleSingleDataType>();
            this.summarySampleFillInfo.ExistsSummary = this.RangeModel.ExistsSummary;
            this.FillSummarySampleDataTypeAndItem(dyRptItem,
                itemDataTypeFillInfo,
                startRow,
                startColumn, endCellCol,
                group,
                dctSumFormula);
        }

        /// <summary>
        /// 2018-8-15 简易合并简易抵消填充项目
        /// </summary>
        /// <param name="dyRptItem"></param>
        /// <param name="itemDataTypeFillInfo"></param>
        /// <param name="startFillRow"></param>
        /// <param name="startItemCol"></param>
        /// <param name="endCellCol"></param>
        /// <param name="group"></param>
        /// <param name="dctSumFormula"></param>
        private void FillSummarySampleDataTypeAndItem(DynamicObjectCollection dyRptItem, ItemDataTypeFillInfo itemDataTypeFillInfo, int startFillRow, int startItemCol, int endCellCol,
            KDDynamicDimensionDataGroup group,
            Dictionary<string, string> dctSumFormula)
        {
            // FillBy "0" lays columns out item by item. Any other value lays them out by fill
            // type, with IsFirstColumn deciding whether the Summary block comes before or after
            // the Single block. In that second path each call returns the next start and end
            // columns through its out parameters, so the second block continues from where the
            // first stopped.
            if (itemDataTypeFillInfo.FillGroupBy == "0")
            {
                // 项目优先
                this.FillSummarySampleDataTypeFirst(dyRptItem,
                itemDataTypeFillInfo,
                startFillRow,
                startItemCol,
                group,
                dctSumFormula,
                out endCellCol);
            }
            else
            {
                if (itemDataTypeFillInfo.IsFirstColumn)
                {
                    if (itemDataTypeFillInfo.IsFillSummary)
                    {
                        this.FillSummarySampleOrgFirst(dyRptItem,
                        itemDataTypeFillInfo,
                        startFillRow,
                        startItemCol,
                        endCellCol,
                        "Summary",
                        group,
                        out startItemCol,
                        out endCellCol);
                    }
                    if (itemDataTypeFillInfo.IsFillSingle)
                    {
                        this.FillSummarySampleOrgFirst(dyRptItem,
                        itemDataTypeFillInfo,
                        startFillRow,
                        startItemCol,
                        endCellCol,
                        "Single",
                        group,
                        out startItemCol,
                        out endCellCol);
                    }
                }
                else
                {
                    if (itemDataTypeFillInfo.IsFillSingle)
                    {
                        this.FillSummarySampleOrgFirst(dyRptItem,
                        itemDataTypeFillInfo,
                        startFillRow,
                        startItemCol,
                        endCellCol,
                        "Single",
                        group,
                        out startItemCol,
                        out endCellCol);
                    }
                    if (itemDataTypeFillInfo.IsFillSummary)
                    {
                        this.FillSummarySampleOrgFirst(dyRptItem,
                        itemDataTypeFillInfo,
                        startFillRow,
                        startItemCol,
                        endCellCol,
                        "Summary",
                        group,
                        out startItemCol,
                        out endCellCol);
                    }
                }
            }
        }

        /// <summary>
        /// 简易合并抵消，按账簿、范围优先。
        /// </summary>
        /// <param name="dyRptItem"></param>
        /// <param name="itemDataTypeFillInfo"></param>
        /// <param name="startFillRow"></param>
        /// <param name="startCol"></param>
        /// <param name="endCol"></param>
        /// <param name="strFillType"></param>
        /// <param name="group"></param>
        /// <param name="startNewItemCol"></param>
        /// <param name="endNewCellCol"></param>
        private void FillSummarySampleOrgFirst(DynamicObjectCollection dyRptItem, ItemDataTypeFillInfo itemDataTypeFillInfo, int startFillRow, int startCol, int endCol,
            string strFillType, KDDynamicDimensionDataGroup group, out int startNewItemCol, out int endNewCellCol)
        {
            // Writes one SDItem formula per scheme item in consecutive columns from startCol.
            // Single cells are also recorded in the shared fill info. The out values are endCol
            // and endCol plus the data type parameter count. Example: startCol 5, endCol 9, 3
            // items and 2 parameters write columns 5 to 7 and return 9 and 11.
            for (int f_rptitem = startCol; f_rptitem < startCol + dyRptItem.Count; f_rptitem++)
            {
                int index = f_rptitem - startCol;
                DynamicObject dyItem = dyRptItem[index]["ItemID"] as DynamicObject;
                DynamicObject dyItemDataType = dyRptItem[index]["ItemDataTypeID"] as DynamicObject;

                if (strFillType.Equals("Single"))
                {
                    this.summarySampleFillInfo.HasFillSingle = true;
                    this.summarySampleFillInfo.SummarySampleSingleDataTypes.Add(new SummarySampleSingleDataType()
                    {
                        Row = startFillRow,
                        Column = f_rptitem,
                        ItemDataTypeNumber = dyItemDataType["Number"].ToString(),
                        ItemDataTypeName = dyItemDataType["Name"].ToString()
                    });
                }

                // The parameter string is "year,period,dataTypeNumber,itemNumber", taken from the
                // scheme item and its data type and item records.
                string itemParam = string.Format("{0},{1},{2},{3}",
                    dyRptItem[index]["ItemYear"].ToString(),
                    dyRptItem[index]["ItemPeriod"].ToString(),
                    dyItemDataType["Number"].ToString(), dyItem["Number"].ToString());

                this.FillSummarySampleItem(startFillRow, f_rptitem, "SDItem", strFillType, itemParam, group);
            }
            startNewItemCol = endCol;
            endNewCellCol = endCol + itemDataTypeFillInfo.ListItemDataTypeParams.Count;
        }

        /// <summary>
        /// 简易合并抵消  项目优先
        /// </summary>
        /// <param name="dyRptItem"></param>
        /// <param name="itemDataTypeFillInfo"></param>
        /// <param name="startFillRow"></param>
        /// <param name="startFillCol"></param>
        /// <param name="group"></param>
        /// <param name="dctSumFormula"></param>
        /// <param name="endCellCol"></param>
        private void FillSummarySampleDataTypeFirst(DynamicObjectCollection dyRptItem, ItemDataTypeFillInfo itemDataTypeFillInfo, int startFillRow, int startFillCol,
            KDDynamicDimensionDataGroup group, Dictionary<string, string> dctSumFormula, out int endCellCol)
        {
            string itemParam = string.Empty;
            string temFormulaParam = string.Empty;
            // The row's group text joins "dimensionNumber:name" pairs with "|" and becomes part of
            // every sum key built below.
            string rptItemsGroup = string.Join("|", group.Select(p => string.Format("{0}:{1}", p.DimensionItem.DimensionNumber, p.Name)));
            string strItemFormualName = "SDItem";
            // With IsFirstColumn, all Summary columns come first and then all Single columns.
            // Otherwise each item gets its Single column and then its Summary column. Example:
            // items A and B, both flags and a start at 5 give A-Summary 5, B-Summary 6, A-Single
            // 7, B-Single 8 in the first case, and A-Single 5, A-Summary 6, B-Single 7, B-Summary
            // 8 in the second.
            if (itemDataTypeFillInfo.IsFirstColumn)
            {
                if (itemDataTypeFillInfo.IsFillSummary)
                {
                    //合併
                    for (int f_rptitem = 0; f_rptitem < dyRptItem.Count; f_rptitem++)
                    {
                        DynamicObject dyItem = dyRptItem[f_rptitem]["ItemID"] as DynamicObject;
                        DynamicObject dyItemDataType = dyRptItem[f_rptitem]["ItemDataTypeID"] as DynamicObject;

                        itemParam = string.Format("{0},{1},{2},{3}", dyRptItem[f_rptitem]["ItemYear"].ToString(),
                            dyRptItem[f_rptitem]["ItemPeriod"].ToString(),
                            dyItemDataType["Number"].ToString(),
                            dyItem["Number"].ToString());

                        this.FillSummarySampleItem(startFillRow, startFillCol, strItemFormualName, "Summary", itemParam, group);

                        // Sum keys here read "Summary,year,period,type,item,group" and are
                        // recorded only for items marked IsSumItem.
                        temFormulaParam = string.Format("Summary,{0},{1}", itemParam, rptItemsGroup);
                        AddSumRptItem(startFillRow, startFillCol, temFormulaParam, dyItem, dctSumFormula);
                        startFillCol++;
                    }
                }
                if (itemDataTypeFillInfo.IsFillSingle)
                {
                    for (int f_rptitem = 0; f_rptitem < dyRptItem.Count; f_rptitem++)
                    {
                        DynamicObject dyItem = dyRptItem[f_rptitem]["ItemID"] as DynamicObject;
                        DynamicObject dyItemDataType = dyRptItem[f_rptitem]["ItemDataTypeID"] as DynamicObject;

                        itemParam = string.Format("{0},{1},{2},{3}",
                            dyRptItem[f_rptitem]["ItemYear"].ToString(),
                            dyRptItem[f_rptitem]["ItemPeriod"].ToString(),
                            dyItemDataType["Number"].ToString(), dyItem["Number"].ToString());

                        // Each Single cell is recorded with its row, column and data type, so the
                        // shared fill info lists every Single cell written for this row.
                        this.summarySampleFillInfo.HasFillSingle = true;
                        this.summarySampleFillInfo.SummarySampleSingleDataTypes.Add(new SummarySampleSingleDataType()
                        {
                            Row = startFillRow,
                            Column = startFillCol,
                            ItemDataTypeNumber = dyItemDataType["Number"].ToString(),
                            ItemDataTypeName = dyItemDataType["Name"].ToString()
                        });

                        this.FillSummarySampleItem(startFillRow, startFillCol, strItemFormualName, "Single", itemParam, group);
                        temFormulaParam = string.Format("Single,{0},{1}", itemParam, rptItemsGroup);
                        AddSumRptItem(startFillRow, startFillCol, temFormulaParam, dyItem, dctSumFormula);
                        startFillCol++;
                    }
                }
            }
            else
            {
                for (int f_rptitem = 0; f_rptitem < dyRptItem.Count; f_rptitem++)
                {
                    DynamicObject dyItem = dyRptItem[f_rptitem]["ItemID"] as DynamicObject;
                    DynamicObject dyItemDataType = dyRptItem[f_rptitem]["ItemDataTypeID"] as DynamicObject;

                    itemParam = string.Format("{0},{1},{2},{3}", dyRptItem[f_rptitem]["ItemYear"].ToString(),
                        dyRptItem[f_rptitem]["ItemPeriod"].ToString(),
                        dyItemDataType["Number"].ToString(), dyItem["Number"].ToString());

                    if (itemDataTypeFillInfo.IsFillSingle)
                    {
                        this.summarySampleFillInfo.HasFillSingle = true;
                        this.summarySampleFillInfo.SummarySampleSingleDataTypes.Add(new SummarySampleSingleDataType()
                        {
                            Row = startFillRow,
                            Column = startFillCol,
                            ItemDataTypeNumber = dyItemDataType["Number"].ToString(),
                            ItemDataTypeName = dyItemDataType["Name"].ToString()
                        });
                        this.FillSummarySampleItem(startFillRow, startFillCol, strItemFormualName, "Single", itemParam, group);
                        temFormulaParam = string.Format("Single,{0},{1}", itemParam, rptItemsGroup);
                        AddSumRptItem(startFillRow, startFillCol, temFormulaParam, dyItem, dctSumFormula);
                        startFillCol++;
                    }
                    if (itemDataTypeFillInfo.IsFillSummary)
                    {
                        this.FillSummarySampleItem(startFillRow, startFillCol, strItemFormualName, "Summary", itemParam, group);
                        temFormulaParam = string.Format("Summary,{0},{1}", itemParam, rptItemsGroup);
                        AddSumRptItem(startFillRow, startFillCol, temFormulaParam, dyItem, dctSumFormula);
                        startFillCol++;
                    }
                }
            }
            // Returns the first column after the last one written.
            endCellCol = startFillCol;
        }

        /// <summary>
        /// 填充项目
        /// </summary>
        /// <param name="startFillRow"></param>
        /// <param name="startFillCol"></param>
        /// <param name="itemFormulaName"></param>
        /// <param name="fillType"></param>
        /// <param name="itemFormulaParam"></param>
        /// <param name="group"></param>
        private void FillSummarySampleItem(int startFillRow, int startFillCol,
             string itemFormulaName, string fillType, string itemFormulaParam, KDDynamicDimensionDataGroup group)
        {
            // Builds the SDItem expression for the cell and stores it as the cell's item formula.
            string strItemFormula = this.GetItemFormulaExpression(itemFormulaName, fillType, itemFormulaParam, group);
            Worksheet.SetItemFormula(startFillRow, //设定第一项目行 
                        startFillCol, //设定第一项目列
                        strItemFormula);
        }

        /// <summary>
        /// 组织项目数据
        /// </summary>
        /// <param name="dimensionDataGroup">某一行维度数据组</param>
        /// <returns>维度数据表达式</returns>
        public string GetItemFormulaExpression(string itemFormulaName, string fillType, string itemFormulaParam,
            KDDynamicDimensionDataGroup dimensionDataGroup)
        {
            // Returns "name(fillType,param,group)$json". The JSON lists the range's dimension ids
            // in ascending order, with the number, value id, value number, name and key of each
            // placed at the same index. A dimension that is missing from the group, or whose
            // number is blank, leaves its slots null, and these show as empty between the commas.
            // Example: dimensions 3 and 7 with only 7 numbered "A01" give DimensionIds "3,7",
            // DimensionValueNumbers ",A01" and DimensionKey "|7:A01". ToDictionary throws if the
            // group repeats a dimension id.
            if (this.DimensionItemGroup == null || this.DimensionItemGroup.Count <= 0)
            {
                return string.Empty;
            }

            Dictionary<int, KDDynamicDimensionData> dctDimDatas = dimensionDataGroup.ToDictionary(p => p.DimensionItem.DimensionId);
            int[] arrDimensionIds = this.DimensionItemGroup.OrderBy(p => p.DimensionId).Select(k => k.DimensionId).ToArray();
            string[] arrDimIds = new string[this.DimensionItemGroup.Count()];
            string[] arrDimValIds = new string[this.DimensionItemGroup.Count()];
            string[] arrDimNos = new string[this.DimensionItemGroup.Count()];
            string[] arrDimNames = new string[this.DimensionItemGroup.Count()];
            string[] arrDimValIdKeys = new string[this.DimensionItemGroup.Count()];

            int index = 0;
            foreach (int key in arrDimensionIds)
            {
                KDDynamicDimensionData tmpDimData;
                if (dctDimDatas.TryGetValue(key, out tmpDimData) && !string.IsNullOrWhiteSpace(tmpDimData.Number))
                {
                    arrDimIds[index] = tmpDimData.DimensionItem.DimensionNumber;
                    arrDimValIds[index] = tmpDimData.ID;
                    arrDimNos[index] = tmpDimData.Number;
                    arrDimNames[index] = tmpDimData.Name;
                    arrDimValIdKeys[index] = string.Format("{0}:{1}", tmpDimData.DimensionItem.DimensionId, tmpDimData.Number);
                }
                index++;
            }

            JSONObject obs = new JSONObject();
            obs.Add("DimensionIds", string.Join(",", arrDimensionIds));
            obs.Add("DimensionNumbers", string.Join(",", arrDimIds));
            obs.Add("DimensionValueIds", string.Join(",", arrDimValIds));
            obs.Add("DimensionValueNumbers", string.Join(",", arrDimNos));
            obs.Add("DimensionValueNames", string.Join(",", arrDimNames));
            obs.Add("DimensionKey", string.Join("|", arrDimValIdKeys));

            // 申报表的分组,明细行
            string rptItemsGroup = string.Join("|", dimensionDataGroup.Select(p => string.Format("{0}:{1}", p.DimensionItem.DimensionNumber, p.Name)));
            string strItemFormula = itemFormulaName + string.Format("({0},{1},{2})", fillType, itemFormulaParam, rptItemsGroup);

            // The "$" separates the readable formula call from its JSON payload.
            return string.Format("{0}${1}", strItemFormula, obs.ToJSONString());
        }

        /// <summary>
        /// 设置合并取值公式
        /// </summary>
        /// <param name="dyRptItem"></param>
        /// <param name="itemDataTypeFillInfo"></param>
        /// <param name="startRow"></param>
        /// <param name="startColumn"></param>
        /// <param name="group"></param>
        /// <param name="scope"></param>
        /// <param name="org"></param>
        /// <param name="dctSumFormula"></param>
        private void SetSummaryItemFormula(DynamicObjectCollection dyRptItem, ItemDataTypeFillInfo itemDataTypeFillInfo, int startRow, int startColumn,
            KDDynamicDimensionDataGroup group,
            List<long> scope, List<long> org,
            Dictionary<string, string> dctSumFormula)
        {
            // Same per-row reset as the sample variant. The consolidation layout is then started
            // from startColumn with 20 passed as the end column.
            this.summarySampleFillInfo = new SummarySampleFillInfo();
            this.summarySampleFillInfo.SummarySampleSingleDataTypes = new List<SummarySampleSingleDataType>();
            this.summarySampleFillInfo.ExistsSummary = this.RangeModel.ExistsSummary;
            this.FillSummaryDataTypeAndItem(dyRptItem, itemDataTypeFillInfo, startRow, startColumn, 20,
                group, scope, org, dctSumFormula);
        }

        /// <summary>
        /// 2018-8-3 填充项目
        /// </summary>
        /// <param name="dyRptItem"></param>
        /// <param name="startItemCol"></param>
        private void FillSummaryDataTypeAndItem(DynamicObjectCollection dyRptItem, ItemDataTypeFillInfo itemDataTypeFillInfo, int startFillRow, int startItemCol,
            int endCellCol, KDDynamicDimensionDataGroup group,
            List<long> scope, List<long> org, Dictionary<string, string> dctSumFormula)
        {
            // FillBy "0" lays out item by item. Otherwise the layout goes by fill type: with
            // IsFirstColumn the order is Summary, then DebitAdjust and CreditAdjust, then Single;
            // without it the order is Single, Summary, then the two Adjust blocks. Each block
            // continues at the columns returned by the one before it.
            if (itemDataTypeFillInfo.FillGroupBy == "0")
            {
                // 项目优先
                this.FillSummaryDataTypeFirst(dyRptItem, itemDataTypeFillInfo, startFillRow, startItemCol,
                    group, scope, org, dctSumFormula, out endCellCol);
            }
            else
            {
                // 以账簿和范围优先
                if (itemDataTypeFillInfo.IsFirstColumn)
                {
                    if (itemDataTypeFillInfo.IsFillSummary)
                    {
                        this.FillSummaryOrgFirst(itemDataTypeFillInfo, startFillRow, startItemCol,
                            endCellCol, "Summary", group,
                        out startItemCol, out endCellCol);
                    }
                    if (itemDataTypeFillInfo.IsFillAdjust)
                    {
                        this.FillSummaryOrgFirst(itemDataTypeFillInfo, startFillRow, startItemCol,
                            endCellCol, "DebitAdjust", group,
                        out startItemCol, out endCellCol);
                        this.FillSummaryOrgFirst(itemDataTypeFillInfo, startFillRow, startItemCol,
                            endCellCol, "CreditAdjust", group,
                        out startItemCol, out endCellCol);
                    }
                    if (itemDataTypeFillInfo.IsFillSingle)
                    {
                        this.FillSummaryOrgFirst(itemDataTypeFillInfo, startFillRow, startItemCol,
                            endCellCol, "Single", group,
                        out startItemCol, out endCellCol);
                    }
                }
                else
                {
                    if (itemDataTypeFillInfo.IsFillSingle)
                    {
                        this.FillSummaryOrgFirst(itemDataTypeFillInfo, startFillRow, startItemCol,
                            endCellCol, "Single", group,
                        out startItemCol, out endCellCol);
                    }
                    if (itemDataTypeFillInfo.IsFillSummary)
                    {
                        this.FillSummaryOrgFirst(itemDataTypeFillInfo, startFillRow, startItemCol,
                            endCellCol, "Summary", group,
                        out startItemCol, out endCellCol);
                    }
                    if (itemDataTypeFillInfo.IsFillAdjust)
                    {
                        this.FillSummaryOrgFirst(itemDataTypeFillInfo, startFillRow, startItemCol,
                            endCellCol, "DebitAdjust", group,
                        out startItemCol, out endCellCol);
                        this.FillSummaryOrgFirst(itemDataTypeFillInfo, startFillRow, startItemCol,
                            endCellCol, "CreditAdjust", group,
                        out startItemCol, out endCellCol);
                    }
                }
            }

            // Records whether adjustment columns were requested, for later readers of
            // summarySampleFillInfo.
            this.summarySampleFillInfo.HasFillAdjust = itemDataTypeFillInfo.IsFillAdjust && itemDataTypeFillInfo.IsFillAdjust;
        }

        /// <summary>
        /// 2018-8-3 填充项目
        /// </summary>
        /// <param name="itemDataTypeFillInfo"></param>
        /// <param name="startCol"></param>
        private void FillSummaryOrgFirst(ItemDataTypeFillInfo itemDataTypeFillInfo, int startFillRow, int startCol, int endCol,
            string strFillType, KDDynamicDimensionDataGroup group,
            out int startNewItemCol, out int endNewCellCol)
        {
            ItemDataTypeParams itemDataTypeParams = null;
            // The incoming endCol is replaced by startCol plus the data type parameter count,
            // giving one column per parameter. Example: start 5 and 2 parameters write columns 5
            // and 6 and return 7 as the next start and 9 as the next end.
            endCol = startCol + itemDataTypeFillInfo.ListItemDataTypeParams.Count;
            for (int f_dataType = startCol; f_dataType < endCol; f_dataType++)
            {
                int index = f_dataType - startCol;
                itemDataTypeParams = itemDataTypeFillInfo.ListItemDataTypeParams[index];

                if (strFillType.Equals("Single"))
                {
                    this.summarySampleFillInfo.HasFillSingle = true;
                    this.summarySampleFillInfo.SummarySampleSingleDataTypes.Add(new SummarySampleSingleDataType()
                    {
                        Row = startFillRow,
                        Column = f_dataType,
                        ItemDataTypeNumber = itemDataTypeParams.ItemDataTypeNumber,
                        ItemDataTypeName = itemDataTypeParams.ItemDataTypeName
                    });
                }
                // The parameter string here has three parts, "year,period,dataTypeNumber", with no
                // item number, because columns follow data types and not items.
                string itemParam = string.Format("{0},{1},{2}", itemDataTypeParams.ItemYear, itemDataTypeParams.ItemPeriod, itemDataTypeParams.ItemDataTypeNumber);
                this.FillSummarySampleItem(startFillRow, f_dataType, "SDItem", strFillType, itemParam, group);
            }

            startNewItemCol = endCol;
            endNewCellCol = endCol + itemDataTypeFillInfo.ListItemDataTypeParams.Count;
        }

        /// <summary>
        /// 填充项目  项目优先
        /// </summary>
        /// <param name="dyRptItem"></param>
        private void FillSummaryDataTypeFirst(DynamicObjectCollection dyRptItem, ItemDataTypeFillInfo itemDataTypeFillInfo, int startFillRow, int startFillCol,
            KDDynamicDimensionDataGroup group,
            List<long> scope, List<long> org, Dictionary<string, string> dctSumFormula, out int endCellCol)
        {
            // Summary columns get one item formula each. Single columns are expanded by
            // UpdateSummarySingleColumn into one column per org and per scope. Sum keys here end
            // in ",Summary", ",Org" or ",Scope" rather than starting with the fill type.
            string itemParam = string.Empty;
            string temFormulaParam = string.Empty;
            string strItemFormualName = "SDItem";
            if (itemDataTypeFillInfo.IsFirstColumn)
            {
                if (itemDataTypeFillInfo.IsFillSummary)
                {
                    //合併
                    for (int f_rptitem = 0; f_rptitem < dyRptItem.Count; f_rptitem++)
                    {
                        DynamicObject dyItem = dyRptItem[f_rptitem]["ItemID"] as DynamicObject;
                        DynamicObject dyItemDataType = dyRptItem[f_rptitem]["ItemDataTypeID"] as DynamicObject;

                        itemParam = string.Format("{0},{1},{2},{3}", dyRptItem[f_rptitem]["ItemYear"].ToString(),
                            dyRptItem[f_rptitem]["ItemPeriod"].ToString(),
                            dyItemDataType["Number"].ToString(), dyItem["Number"].ToString());

                        this.FillSummarySampleItem(startFillRow, startFillCol, strItemFormualName, "Summary", itemParam, group);
                        startFillCol++;

                        temFormulaParam = string.Format("{0},Summary", itemParam);
                        AddSumRptItem(startFillRow, startFillCol, temFormulaParam, dyItem, dctSumFormula);
                    }
                }
                if (itemDataTypeFillInfo.IsFillSingle)
                {
                    for (int f_rptitem = 0; f_rptitem < dyRptItem.Count; f_rptitem++)
                    {
                        DynamicObject dyItem = dyRptItem[f_rptitem]["ItemID"] as DynamicObject;
                        DynamicObject dyItemDataType = dyRptItem[f_rptitem]["ItemDataTypeID"] as DynamicObject;

                        itemParam = string.Format("{0},{1},{2},{3}",
                            dyRptItem[f_rptitem]["ItemYear"].ToString(),
                            dyRptItem[f_rptitem]["ItemPeriod"].ToString(),
                            dyItemDataType["Number"].ToString(), dyItem["Number"].ToString());

                        // Takes the returned column as the new start, so the next item follows
                        // after all of this item's org and scope columns.
                        startFillCol = this.UpdateSummarySingleColumn(startFillRow, startFillCol,
                            strItemFormualName, "Single", itemParam, group, scope,
                        org, dyItem, dctSumFormula);
                    }
                }
            }
            else
            {
                for (int f_rptitem = 0; f_rptitem < dyRptItem.Count; f_rptitem++)
                {
                    DynamicObject dyItem = dyRptItem[f_rptitem]["ItemID"] as DynamicObject;
                    DynamicObject dyItemDataType = dyRptItem[f_rptitem]["ItemDataTypeID"] as DynamicObject;

                    itemParam = string.Format("{0},{1},{2},{3}", dyRptItem[f_rptitem]["ItemYear"].ToString(),
                        dyRptItem[f_rptitem]["ItemPeriod"].ToString(),
                        dyItemDataType["Number"].ToString(), dyItem["Number"].ToString());

                    if (itemDataTypeFillInfo.IsFillSingle)
                    {
                        startFillCol = this.UpdateSummarySingleColumn(startFillRow, startFillCol,
                            strItemFormualName, "Single", itemParam, group, scope,
                        org, dyItem, dctSumFormula);
                    }
                    if (itemDataTypeFillInfo.IsFillSummary)
                    {
                        this.FillSummarySampleItem(startFillRow, startFillCol, strItemFormualName, "Summary", itemParam, group);
                        startFillCol++;
                        temFormulaParam = string.Format("{0},Summary", itemParam);
                        AddSumRptItem(startFillRow, startFillCol, temFormulaParam, dyItem, dctSumFormula);
                    }
                }
            }
            // Returns the first column after the last one written.
            endCellCol = startFillCol;
        }

        /// <summary>
        /// Writes one column per org id and then one per scope id. Each cell's tag holds
        /// "SDItem(Org_id_fillType,param,group)" or the Scope form, followed by the dimension JSON.
        /// Example: 2 orgs, 1 scope and a start at 5 tag columns 5 and 6 with Org entries and
        /// column 7 with a Scope entry, and return 8.
        /// </summary>
        private int UpdateSummarySingleColumn(int startFillRow, int startFillCol,
            string itemFormulaName, string fillType, string itemFormulaParam, KDDynamicDimensionDataGroup group,
        List<long> scope, List<long> org, DynamicObject rptItem, Dictionary<string, string> dctSumFormula)
        {
            string rptItemsGroup = string.Join("|", group.Select(p => string.Format("{0}:{1}", p.DimensionItem.DimensionNumber, p.Name)));

            //核算维度取值表达式
            string dctItemTemFormula = this.GetItemFormulaExpression(group);

            string temFormulaParam = string.Empty;
            foreach (long itemOrg in org)
            {
                string strItemFormula = string.Format("{0}(Org_{1}_{2},{3},{4})", itemFormulaName, itemOrg, fillType, itemFormulaParam, rptItemsGroup) + dctItemTemFormula;

                //设置缓存 
                Worksheet.SetTag(startFillRow, //设定第一项目行 
                                    startFillCol, //设定第一项目列
                                    strItemFormula);
                startFillCol++;

                temFormulaParam = string.Format("{0},Org", itemFormulaParam);
                AddSumRptItem(startFillRow, startFillCol, temFormulaParam, rptItem, dctSumFormula);
            }

            foreach (long itemScope in scope)
            {
                string strItemFormula = string.Format("{0}(Scope_{1}_{2},{3},{4})", itemFormulaName, itemScope, fillType, itemFormulaParam, rptItemsGroup) + dctItemTemFormula;

                //设置缓存 
                Worksheet.SetTag(startFillRow, //设定第一项目行 
                                    startFillCol, //设定第一项目列
                                    strItemFormula);
                startFillCol++;

                temFormulaParam = string.Format("{0},Scope", itemFormulaParam);
                AddSumRptItem(startFillRow, startFillCol, temFormulaParam, rptItem, dctSumFormula);
            }
            return startFillCol;
        }

        /// <summary>
        /// 组织项目对应维度核算值数据
        /// </summary>
        /// <param name="dimensionDataGroup">某一行维度数据组</param>
        /// <returns>维度数据表达式</returns>
        public string GetItemFormulaExpression(KDDynamicDimensionDataGroup dimensionDataGroup)
        {
            // Builds the same dimension JSON as the four-argument overload, preceded by fixed
            // integer entries under the item keys, and returns it with a leading "$" so it can be
            // appended directly to a formula call.
            if (this.DimensionItemGroup == null || this.DimensionItemGroup.Count <= 0)
            {
                return string.Empty;
            }

            JSONObject obs = new JSONObject();
            obs.Add("ItemID", 1);
            obs.Add("ItemNumber", 2);
            obs.Add("ItemDataTypeID", 3);
            obs.Add("ItemDataTypeNumber", 4);
            obs.Add("Year", 5);
            obs.Add("Period", 6);
            obs.Add("Cycle", 7);

            Dictionary<int, KDDynamicDimensionData> dctDimDatas = dimensionDataGroup.ToDictionary(p => p.DimensionItem.DimensionId);
            int[] arrDimensionIds = this.DimensionItemGroup.OrderBy(p => p.DimensionId).Select(k => k.DimensionId).ToArray();
            string[] arrDimIds = new string[this.DimensionItemGroup.Count()];
            string[] arrDimValIds = new string[this.DimensionItemGroup.Count()];
            string[] arrDimNos = new string[this.DimensionItemGroup.Count()];
            string[] arrDimNames = new string[this.DimensionItemGroup.Count()];
            string[] arrDimValIdKeys = new string[this.DimensionItemGroup.Count()];

            int index = 0;
            foreach (int key in arrDimensionIds)
            {
                KDDynamicDimensionData tmpDimData;
                if (dctDimDatas.TryGetValue(key, out tmpDimData) && !string.IsNullOrWhiteSpace(tmpDimData.Number))
                {
                    arrDimIds[index] = tmpDimData.DimensionItem.DimensionNumber;
                    arrDimValIds[index] = tmpDimData.ID;
                    arrDimNos[index] = tmpDimData.Number;
                    arrDimNames[index] = tmpDimData.Name;
                    arrDimValIdKeys[index] = string.Format("{0}:{1}", tmpDimData.DimensionItem.DimensionId, tmpDimData.Number);
                }
                index++;
            }

            obs.Add("DimensionIds", string.Join(",", arrDimensionIds));
            obs.Add("DimensionNumbers", string.Join(",", arrDimIds));
            obs.Add("DimensionValueIds", string.Join(",", arrDimValIds));
            obs.Add("DimensionValueNumbers", string.Join(",", arrDimNos));
            obs.Add("DimensionValueNames", string.Join(",", arrDimNames));
            obs.Add("DimensionKey", string.Join("|", arrDimValIdKeys));

            return string.Format("${0}", obs.ToJSONString());
        }

        /// <summary>
        /// 获取填充数据类别、项目信息
        /// </summary>
        /// <param name="dyFillSchema"></param>
        private ItemDataTypeFillInfo GetItemDataTypeFillInfo(DynamicObject dyFillSchema)
        {
            // Copies the scheme's fill options into a new info object. Convert.ToBoolean throws on
            // values it cannot read as a boolean, and a null FillBy fails at ToString.
            ItemDataTypeFillInfo itemDataTypeFillInfo = new ItemDataTypeFillInfo()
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
                IsFillSummary = Convert.ToBoolean(dyFillSchema["IsSummary"])
            };

            return itemDataTypeFillInfo;
        }

        private void AddSumRptItem(int rowIndex, int colIndex, string temFormulaParam, DynamicObject rptItem,
        Dictionary<string, string> dctSumFormula)
        {
            // Only items marked IsSumItem are recorded, keyed "row|col|params" with their
            // AcctFormula as the value. Dictionary.Add throws if the same key is recorded twice.
            if (Convert.ToBoolean(rptItem["IsSumItem"]))
            {
                dctSumFormula.Add(string.Format("{0}|{1}|{2}", rowIndex, colIndex, temFormulaParam), rptItem["AcctFormula"].ToString());
            }
        }


        /// <summary>
        /// 数据是否需要追加填充
        /// </summary>
        /// <param name="orgId">账簿Id</param>
        /// <param name="scopeTypeId">范围类型</param>
        /// <param name="scopeId">范围Id</param>
        /// <param name="schemeIds">取数方案</param>
        /// <returns></returns>
        private bool IsAdditionalFill(long orgId, long scopeTypeId, long scopeId, IEnumerable<long> schemeIds)
        {
            // Looks up stored dimension fill records for this org, scope type, scope and
            // comma-joined scheme ids. The scheme string must match the stored text exactly,
            // including its order.
            var bzProvider = new Kingdee.BOS.ServiceFacade.PelvaRa.BusinessData.BusinessDataServiceProxy();
            var filterStr = string.Format("FORGID={0} AND FSCHEMEIDS='{1}' AND FSCOPETYPEID={2} AND FSCOPEID={3} ", orgId, string.Join(",", schemeIds), scopeTypeId, scopeId);
            var filter = OQLFilter.CreateHeadEntityFilter(filterStr);
            DynamicObject[] dydatas = bzProvider.Load("CR_WizardDimeData", null, filter);
            if (dydatas.Length > 0)
            {
                XmlDocument xmldoc = new XmlDocument();
                // With no resolver, the XML document does not fetch external resources while
                // loading the stored data.
                xmldoc.XmlResolver = null;
                // Only the last record returned is checked. The answer is true only when its root
                // Data element has an AdditionalFill attribute equal to "true", ignoring case; no
                // record means false.
                xmldoc.LoadXml(dydatas[dydatas.Length - 1]["Data"].ToString());
                XmlNode datanode = xmldoc.SelectSingleNode("./Data");
                XmlNode additionalFill = datanode.Attributes.GetNamedItem("AdditionalFill");
                return additionalFill != null && additionalFill.Value.EqualsIgnoreCase("true");
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 删除已经存在的弹性域
        /// </summary>
        /// <param name="startRowIndex"></param>
        /// <param name="endRowIndex"></param>
        /// <param name="dataGroups"></param>
        /// <returns></returns>
        private List<KDDynamicDimensionDataGroup> DeleteExistFlex(int startRowIndex, int endRowIndex, List<KDDynamicDimensionDataGroup> dataGroups)
        {
            // Removes groups that already appear on the sheet. The width compared is the first
            // group's dimension count plus the largest extend property count of any single data
            // item. Example: 2 dimensions and one item with 3 properties give a width of 5.
            if (dataGroups == null || dataGroups.Count == 0)
                return dataGroups;
            int maCol = dataGroups.FirstOrDefault().Count();
            int cellCol = maCol;
            foreach (KDDynamicDimensionDataGroup group in dataGroups)
            {
                foreach (KDDynamicDimensionData data in group)
                {
                    cellCol = maCol + data.ExtendPropertyData.Count > cellCol ? maCol + data.ExtendPropertyData.Count : cellCol;
                }
            }
            List<string> existKeys = new List<string>();
            StringBuilder strKey = null;
            // Each sheet row in the range becomes a key of its first cellCol cell values counted
            // from sheet column 0, each value followed by "_".
            for (int rowIndex = startRowIndex; rowIndex <= endRowIndex; rowIndex++)
            {
                strKey = new StringBuilder();
                for (int colIndex = 0; colIndex < cellCol; colIndex++)
                {
                    strKey.AppendFormat("{0}_", Convert.ToString(
                        Worksheet.GetValue(rowIndex, colIndex)));
                }
                existKeys.Add(strKey.ToString());
            }


            for (int i = 0; i < dataGroups.Count; i++)
            {
                strKey = new StringBuilder();
                // A candidate key is each data item's name followed by its extend property values,
                // each followed by "_", in the same form as the sheet keys.
                foreach (KDDynamicDimensionData data in dataGroups[i])
                {
                    strKey.AppendFormat("{0}_", data.Name);
                    foreach (KeyValuePair<string, object> pair in data.ExtendPropertyData)
                    {
                        strKey.AppendFormat("{0}_", Convert.ToString(pair.Value));
                    }
                }
                if (existKeys.Contains(strKey.ToString()))
                {
                    // Stepping i back makes the loop look at the group that moved into the removed
                    // position.
                    dataGroups.Remove(dataGroups[i]);
                    i--;
                }
            }
            return dataGroups;
        }
        /// <summary>
        /// 判断此单元格是否需要填充
        /// </summary>
        /// <param name="statRowIndex"></param>
        /// <param name="dataGroups"></param>
        /// <returns></returns>
        private bool IsHaveFilled(int statRowIndex, List<KDDynamicDimensionDataGroup> dataGroups)
        {
            // Reports whether the given row has any non-blank value in its first cellCol columns,
            // counted from sheet column 0. The width rule is the same as in DeleteExistFlex, and
            // an empty list is treated as not filled.
            if (dataGroups == null || dataGroups.Count == 0)
                return false;
            int maCol = dataGroups.FirstOrDefault().Count();
            int cellCol = maCol;
            foreach (KDDynamicDimensionDataGroup group in dataGroups)
            {
                foreach (KDDynamicDimensionData data in group)
                {
                    cellCol = maCol + data.ExtendPropertyData.Count > cellCol ? maCol + data.ExtendPropertyData.Count : cellCol;
                }
            }
            for (int colIndex = 0; colIndex < cellCol; colIndex++)
            {
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(Worksheet.GetValue(statRowIndex, colIndex)))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
