/*
 * Wraps one worksheet of a report workbook and the dynamic ranges on it. At construction it turns
 * the sheet's saved range schemes into DynamicRangeModel objects. GetDynamicData stamps report
 * header values onto a DynamicObject and refills its CR_DynamicEntry collection with each range's
 * extracted rows. The FillTemplate overloads pick or create a range through EnsureRangeMode and
 * hand the work to it. Lookup helpers find ranges by active cell, rows, columns or area, and
 * GetDynamicSheetScheme turns the ranges back into a scheme group. Template fills add to the range
 * list, and every lookup and save reads it.
 */
using Kingdee.BOS.MeldaRo.Enums;
using Kingdee.BOS.SyveDor.Model;
using Kingdee.BOS.WinForm.GARTEDOR20Lib;
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.WinForm.GARTEDORCommon;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.DynamicModel
{
    
    public class DynamicSheetModel
    {
        /// <summary>
        /// Read from CurrentWorkbook on every access, so it throws if the workbook was passed in as
        /// null.
        /// </summary>
        public Kingdee.BOS.Context Context
        {
            get { return CurrentWorkbook.Context; }
        }

        /// <summary>
        /// 动态表数据
        /// </summary>
        private DynamicObject _dynSheetData;
        /// <summary>
        /// 当前工作簿
        /// </summary>
        public ReportCtl CurrentWorkbook { get; private set; }
        /// <summary>
        /// 当前工作表
        /// </summary>
        public GARTEDORWorkSheet CurrentSheet { get; private set; }
        /// <summary>
        /// 范围列表
        /// </summary>
        public List<DynamicRangeModel> RangeList
        {
            get { return _rangeList; }
        }
        /// <summary>
        /// Filled by the constructor from saved schemes and grown by EnsureRangeMode. Its order
        /// matters, because lookups that return a single range depend on it.
        /// </summary>
        private List<DynamicRangeModel> _rangeList = new List<DynamicRangeModel>();
         
       
        public DynamicSheetModel(ReportCtl currentWorkbook, GARTEDORWorkSheet currentSheet, DynamicObject dynamicSheetData)
        {

            this.CurrentWorkbook = currentWorkbook;
            this.CurrentSheet = currentSheet;
            // Schemes with any negative start or end index are skipped, so only fully placed
            // ranges get a model. The same check guards saving in GetDynamicSheetScheme.
            foreach (var scheme in currentSheet.DynamicRangeSchemeList)
            {
                if (scheme.StartRowIndex >= 0 && scheme.StartColumnIndex >= 0 && scheme.EndRowIndex >= 0 &&
                    scheme.EndColumnIndex >= 0)
                {
                    _rangeList.Add(new DynamicRangeModel(currentSheet, scheme));
                }
            }
            // May be null. GetDynamicData then creates a fresh instance from the business info.
            this._dynSheetData = dynamicSheetData;

        }

        public DynamicObject GetDynamicData(BusinessInfo dynReportDataBusinessInfo)
        {
            // With no ranges it returns null without touching the stored data object, so callers
            // must handle a null result.
            if (RangeList.Count <= 0)
            {
                return null;
            }
            DynamicObjectType dyType = dynReportDataBusinessInfo.GetDynamicObjectType();
            // The object is created once and then reused, so later calls overwrite the same header
            // fields and entry collection.
            if (_dynSheetData == null)
            {
                _dynSheetData = dyType.CreateInstance() as DynamicObject;
            }
            // 当前对象赋值
            _dynSheetData["RptID_ID"] = CurrentWorkbook.FRptID.ToString();
            _dynSheetData["SheetID"] = CurrentSheet.FSheetID.ToString();
            _dynSheetData["Year"] = CurrentWorkbook.FYear;
            _dynSheetData["Period"] = CurrentWorkbook.FPeriod;
            _dynSheetData["CYCLEID"] = (int)CurrentWorkbook.FCycleID;
            _dynSheetData["RptType"] = (int)CurrentWorkbook.FRptType;
            _dynSheetData["CurrencyID_ID"] = CurrentWorkbook.FCurrencyID;
            _dynSheetData["CurrencyUnitID_ID"] = CurrentWorkbook.FCurrUnitID;
            // Scope fields are set only for CRReportCtl workbooks. For other workbook types they
            // keep whatever the object already held.
            if (CurrentWorkbook is CRReportCtl)
            {
                _dynSheetData["ScopeTypeId_ID"] = (CurrentWorkbook as CRReportCtl).FScopeTypeId;
                _dynSheetData["ScopeId_ID"] = (CurrentWorkbook as CRReportCtl).FScopeId;
            }
            _dynSheetData["CompanyID_ID"] = CurrentWorkbook.FOrgId;
            

            DynamicObjectCollection dynEntry = _dynSheetData["CR_DynamicEntry"] as DynamicObjectCollection;
            // Entries are cleared before refilling, so repeated calls rebuild the list instead of
            // appending duplicates. New entries follow the order of _rangeList, then each range's
            // own order.
            dynEntry.Clear();
            foreach (var dynRange in _rangeList)
            {
                
                // 提取范围内的数据
                DynamicObjectCollection dynRangeData = dynRange.GetData(dynReportDataBusinessInfo, CurrentWorkbook, CurrentSheet);
                foreach (var dynRangeDataItem in dynRangeData)
                {
                    dynEntry.Add(dynRangeDataItem);
                }

            }
             
            return _dynSheetData;

        }

        #region fillTemplate

        /// <summary>
        /// 根据方案，动态生成汇算表模板
        /// </summary>
        public virtual DynamicRangeModel FillTemplate(long schemeId, Kingdee.BOS.MeldaRo.Enums.GARTEDOREnums.enuReportType rptType, int startRowIndex = 0, int startColumnIndex = 0)
        {
            // Wraps the single id in a list and delegates, so both overloads share the same range
            // placement.
            List<long> shchemeIds = new List<long>();
            shchemeIds.Add(schemeId);
            return FillTemplate(shchemeIds, rptType, startRowIndex, startColumnIndex);
        }

        public virtual DynamicRangeModel FillTemplate(List<long> schemeIds, GARTEDOREnums.enuReportType rptType, int startRowIndex = 0, int startColumnIndex = 0)
        {
            // EnsureRangeMode picks the range and the row to fill from. The column is passed
            // through unchanged.
            Tuple<DynamicRangeModel, int, int> ensureResult = EnsureRangeMode(startRowIndex, startColumnIndex);
            ensureResult.Item1.FillTemplate(schemeIds, rptType, ensureResult.Item2, ensureResult.Item3);
            return ensureResult.Item1;
        }

        /// <summary>
        /// 根据方案，动态生成对账表模板
        /// </summary>
        public virtual DynamicRangeModel FillTemplate(
            int elimTypeID, 
            int transTypeID, 
            KDDynamicDimensionItemGroup dimeItemGroup, 
            KDDynamicReportItemGroup rptItemGroup,
            int startRowIndex = 0, int startColumnIndex = 0)
        {
            // Uses the same placement as the list overload; only the range's fill call differs.
            Tuple<DynamicRangeModel, int, int> ensureResult = EnsureRangeMode(startRowIndex, startColumnIndex);
            ensureResult.Item1.FillTemplate(elimTypeID, transTypeID, dimeItemGroup, rptItemGroup, ensureResult.Item2,ensureResult.Item3);
            return ensureResult.Item1;
        }

        /// <summary>
        /// 确保Range模型和行、列Index数值在模板的合理范围内；
        /// 目前是在已有的Range范围之外生成模板，挨着之前的
        /// </summary>
        protected Tuple<DynamicRangeModel, int, int> EnsureRangeMode(int startRowIndex, int startColumnIndex)
        {
            // Tracks the largest EndRowIndex among ranges checked before a match. On a match it is
            // reset to that range's StartRowIndex.
            int endRowIndex = 0;
            DynamicRangeModel rangeMode = null;
            foreach (var range in _rangeList)
            {
                // Both bounds are inclusive, and the first range containing the start cell wins.
                if (range.StartRowIndex <= startRowIndex && range.EndRowIndex >= startRowIndex
                    && range.StartColumnIndex <= startColumnIndex && range.EndColumnIndex >= startColumnIndex)
                {
                    // 起点在范围内，看用哪个范围
                    rangeMode = range;
                    // A matched range is refilled from its own top row, not from the requested
                    // row.
                    endRowIndex = range.StartRowIndex;
                    break;
                }
                else
                {
                    if (endRowIndex < range.EndRowIndex)
                        endRowIndex = range.EndRowIndex;
                }
            }
            // When no range holds the start cell, a new range is placed below the existing ones
            // with one spare row. For example, with ranges ending at rows 9 and 5 and start row 3:
            // 9 + 2 = 11 > 3, so row 11 is used. With start row 20: 11 <= 20, so row 20 is kept.
            // If the largest end row is 0, the requested row is used as is.
            if (rangeMode == null)
            {
                // 目前生成模板支持在已有模板之外进行，挨着之前的
                if (endRowIndex == 0)
                    endRowIndex = startRowIndex;
                else
                {
                    if ((endRowIndex + 2) <= startRowIndex)
                        endRowIndex = startRowIndex;
                    else
                        endRowIndex = endRowIndex + 2;
                }
                // The new range joins the list before it is filled, so later lookups and
                // GetDynamicSheetScheme include it.
                rangeMode = new DynamicRangeModel(CurrentSheet);
                _rangeList.Add(rangeMode);
            }
            return new Tuple<DynamicRangeModel, int, int>(rangeMode, endRowIndex, startColumnIndex);
        }
        
        #endregion

        #region fillData

        public virtual void FillDimensionData(List<KDDynamicDimensionDataGroup> dataGroups)
        {
            // Does nothing when the active cell lies in no range.
            DynamicRangeModel activeModel = GetActiveRangeModel();
            if (activeModel != null)
            {
                activeModel.FillDimensionData(dataGroups, CurrentWorkbook, false);
            }
        }

        #endregion

        #region 功能函数

        /// <summary>
        /// 获取选中的可用DynamicRange
        /// </summary>
        public DynamicRangeModel GetActiveRangeModel()
        {
            int activeRow = CurrentWorkbook.ActiveCell.RowIndex;
            int activeColumn = CurrentWorkbook.ActiveCell.ColumnIndex;
            DynamicRangeModel resultRangeModel = null;
            // The loop has no break, so when ranges overlap at the active cell, the last one in
            // RangeList is returned.
            foreach (var rangeModel in RangeList)
            {
                if (rangeModel.StartRowIndex <= activeRow && rangeModel.EndRowIndex >= activeRow &&
                    rangeModel.StartColumnIndex <= activeColumn && rangeModel.EndColumnIndex >= activeColumn)
                {
                    resultRangeModel = rangeModel;
                }
            }
            return resultRangeModel;
        }
                
        /// <summary>
        /// 获取指定行的DynamicRange模型集合
        /// </summary>
        public List<DynamicRangeModel> GetRangeModelsByRow(int rowStart, int rowEnd)
        {
            List<DynamicRangeModel> rangeModelsByRow = new List<DynamicRangeModel>();
            foreach (var rangeModel in RangeList)
            {
                // Overlap test with inclusive ends. For example, a range covering rows 5-10
                // matches a query of 10-12 but not 11-12.
                if (rowEnd >= rangeModel.StartRowIndex && rowStart <= rangeModel.EndRowIndex)
                {
                    rangeModelsByRow.Add(rangeModel);
                }
            }
            return rangeModelsByRow;
        }
        /// <summary>
        /// 获取指定行的DynamicRange模型集合
        /// </summary>
        public List<DynamicRangeModel> GetRangeModelsByRow(int rowIndex)
        {
            return GetRangeModelsByRow(rowIndex, rowIndex);
        }

        /// <summary>
        /// 获取指定列的DynamicRange模型集合
        /// </summary>
        public List<DynamicRangeModel> GetRangeModelsByColumn(int colStart, int colEnd)
        {
            List<DynamicRangeModel> rangeModelsByColumn = new List<DynamicRangeModel>();
            foreach (var rangeModel in RangeList)
            {
                // Same inclusive overlap test as the row lookup, applied to columns.
                if (colEnd >= rangeModel.StartColumnIndex && colStart <= rangeModel.EndColumnIndex)
                {
                    rangeModelsByColumn.Add(rangeModel);
                }
            }
            return rangeModelsByColumn;
        }
        /// <summary>
        /// 获取指定列的DynamicRange模型集合
        /// </summary>
        public List<DynamicRangeModel> GetRangeModelsByColumn(int colIndex)
        {
            return GetRangeModelsByColumn(colIndex, colIndex);
        }

        /// <summary>
        /// 获取指定行列区域的DynamicRange模型集合
        /// </summary>
        public List<DynamicRangeModel> GetRangeModelsByRange(int rowStart, int colStart, int rowEnd, int colEnd)
        {
            List<DynamicRangeModel> rangeModelsByRange = new List<DynamicRangeModel>();
            foreach (var rangeModel in RangeList)
            {
                // Keeps a range only when it overlaps the query on both rows and columns.
                if (rowEnd >= rangeModel.StartRowIndex && rowStart <= rangeModel.EndRowIndex && colEnd >= rangeModel.StartColumnIndex && colStart <= rangeModel.EndColumnIndex)
                {
                    rangeModelsByRange.Add(rangeModel);
                }
            }
            return rangeModelsByRange;
        }
        /// <summary>
        /// 获取指定行列区域的DynamicRange模型集合
        /// </summary>
        public DynamicRangeModel GetRangeModelsByRange(int rowIndex, int colIndex)
        {
            // Unlike GetActiveRangeModel, this returns the first matching range in list order, or
            // null when no range covers the cell.
            List<DynamicRangeModel> rangeModelsByRow = GetRangeModelsByRange(rowIndex, colIndex, rowIndex, colIndex);
            if (rangeModelsByRow.Count > 0)
            {
                return rangeModelsByRow[0];
            }
            else
            {
                return null;
            }
        }
         
        #endregion

        /// <summary>
        /// 保存BOTP动态汇算表内部模型BOTPRangeModel
        /// </summary>
        public KDDynamicRangeSchemeGroup GetDynamicSheetScheme()
        {
            // Always returns a group, empty when there are no placed ranges; it never returns
            // null.
            KDDynamicRangeSchemeGroup schemeGroup = new KDDynamicRangeSchemeGroup();

            if (RangeList.Count > 0)
            {
                foreach (var range in RangeList)
                {
                    // Ranges with any negative index are left out, matching the constructor's
                    // filter.
                    if (range.StartRowIndex >= 0 && range.StartColumnIndex >= 0 && range.EndRowIndex >= 0 &&
                        range.EndColumnIndex >= 0)
                    {
                        // 整体生成一份新的范围方案，保存之后会替换掉原来的
                        schemeGroup.Add(range.GetScheme());
                    }
                }
            }
            return schemeGroup;

        }
    }
}
