/*
 * Builds and maintains the dimension and report-item layout of one dynamic report range on a
 * worksheet. Subclasses fill, insert, update and read the range's data. Every range property reads
 * and writes the shared DynamicRangeModel, so state set here is visible to anyone else holding
 * that model. InitDimensionAndReportItemGroup must run before the other helpers, because
 * RefreshItemExpress, TryFillCustomFormula and the subclasses work on the groups it creates.
 * CreateInstance picks the concrete subclass from the model's data item direction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.SyveDor.Model;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceFacade.PelvaRa.BusinessData;
using Kingdee.BOS.Util;
using Kingdee.BOS.WinForm.GARTEDOR20Lib;
using Kingdee.BOS.WinForm.GARTEDORCommon.Helper;
using Kingdee.BOS.WinForm.SoldeRelCtl.BusinessClass;
using Kingdee.BOS.WinForm.SoldeRelCtl.SetSheetForm;
using Kingdee.BOS.MeldaRo;
using static Kingdee.BOS.MeldaRo.Enums.GARTEDOREnums;
using KDRow = Kingdee.BOS.WinForm.GARTEDOR20Lib.KDRow;
using KDColumn = Kingdee.BOS.WinForm.GARTEDOR20Lib.KDColumn;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.DynamicModel
{
    public abstract class AbstractOperation
    {
        /// <summary>
        /// The range properties below only forward to RangeModel; setting one changes the shared
        /// model, not a copy held by this operation.
        /// </summary>
        protected GARTEDORWorkSheet Worksheet
        {
            get { return RangeModel.Worksheet; }
        }

        protected KDRow StartRow
        {
            get { return RangeModel.StartRow; }
            set { RangeModel.StartRow = value; }
        }

        protected KDRow EndRow
        {
            get { return RangeModel.EndRow; }
            set { RangeModel.EndRow = value; }
        }

        protected KDColumn StartColumn
        {
            get { return RangeModel.StartColumn; }
            set { RangeModel.StartColumn = value; }
        }

        protected KDColumn EndColumn
        {
            get { return RangeModel.EndColumn; }
            set { RangeModel.EndColumn = value; }
        }

        protected int StartRowIndex
        {
            get { return RangeModel.StartRowIndex; }
            set { RangeModel.StartRowIndex = value; }
        }

        /// <summary>
        /// Unlike the other index properties, StartColumnIndex cannot be set through this class.
        /// </summary>
        protected int StartColumnIndex
        {
            get { return RangeModel.StartColumnIndex; }
        }

        protected int EndRowIndex
        {
            get { return RangeModel.EndRowIndex; }
            set { RangeModel.EndRowIndex = value; }
        }

        protected int EndColumnIndex
        {
            get { return RangeModel.EndColumnIndex; }
            set { RangeModel.EndColumnIndex = value; }
        }

        protected KDDynamicDimensionItemGroup DimensionItemGroup
        {
            get { return RangeModel.DimensionItemGroup; }
            set { RangeModel.DimensionItemGroup = value; }
        }

        protected KDDynamicReportItemGroup ReportItemGroup
        {
            get { return RangeModel.ReportItemGroup; }
            set { RangeModel.ReportItemGroup = value; }
        }

        /// <summary>
        /// Assigned only by the constructor, so an operation stays bound to the one range model it
        /// was created with.
        /// </summary>
        protected DynamicRangeModel RangeModel { get; private set; }

        /// <summary>
        /// Lazily loaded caches for TryFillCustomFormula; a null or empty list is reloaded on the
        /// next call, so an empty result is queried again each time.
        /// </summary>
        private List<CustomFormulaInfo> _customFormulaInfos = null;
        private List<CustomFunction> _allCustomFuncs = null;

        public AbstractOperation(DynamicRangeModel rangeModel)
        {
            RangeModel = rangeModel;
        }

        /// <summary>
        /// 初始化报表区域的维度及取数公式信息（含无取数公式的情况）
        /// </summary>
        /// <param name="orderedSchemeId">按报表区域的业务逻辑排序的方案ID集合</param>
        /// <param name="wizardSchemeObjs">KEY SchemeId  VALUE 取数向导方案</param>
        /// <param name="rptType">报表类型</param>
        /// <param name="initDimensionProperty">是否初始化维度属性</param>
        internal virtual void InitDimensionAndReportItemGroup(List<long> orderedSchemeId, Dictionary<long, DynamicObject> wizardSchemeObjs, 
            enuReportType rptType, bool initDimensionProperty = true)
        {
            // Each call replaces both groups, so items from an earlier initialisation are dropped
            // rather than merged.
            DimensionItemGroup = new KDDynamicDimensionItemGroup();
            ReportItemGroup= new KDDynamicReportItemGroup();
            // The position counter is passed by ref through all schemes, so column positions keep
            // counting across schemes instead of restarting at zero for each one.
            var relativePosition = 0;
            DynamicObject wizardSchemeObj;
            foreach (var schemeId in orderedSchemeId)
            {
                // Scheme IDs with no entry in the dictionary are skipped without error; the list
                // order alone decides the layout.
                if (!wizardSchemeObjs.TryGetValue(schemeId, out wizardSchemeObj))
                {
                    continue;
                }
                InitDimensionItemGroup(wizardSchemeObj, ref relativePosition, initDimensionProperty);
                // FlexDown reports get only dimensions; no report items are created for them.
                if (rptType != enuReportType.FlexDown)
                {
                    InitReportItemGroup(wizardSchemeObj, ref relativePosition);
                }
            }
        }

        /// <summary>
        /// 初始化DimensionItemGroup
        /// </summary>
        /// <param name="wizardSchemeObj"></param>
        /// <param name="relativePosition"></param>
        /// <param name="initDimensionProperty"></param>
        private void InitDimensionItemGroup(DynamicObject wizardSchemeObj, ref int relativePosition, bool initDimensionProperty = true)
        {
            var dimensions = wizardSchemeObj["CR_WizardDimension"] as DynamicObjectCollection;
            // Sorts the scheme's own collection in place by Seq, so dimensions get positions in
            // entry order. Example: one scheme has D1 with two shown extended properties, D2 with
            // none, then items I1 and I2. D1 takes 0, positions 1–2 are reserved for its
            // properties, D2 takes 3, I1 takes 4 and I2 takes 5.
            dimensions.Sort(dy => dy["Seq"]);
            foreach (var entry in dimensions)
            {
                var dimension = entry["DimensionID"] as DynamicObject;
                if (dimension == null)
                {
                    continue;
                }
                var dimensionId = Convert.ToInt32(dimension["ID"]);
                // A dimension already added by an earlier scheme is skipped and keeps its first
                // position, so each dimension ID appears once in the group.
                if (DimensionItemGroup.Any(p => p.DimensionId == dimensionId))
                {
                    continue;
                }
                var dynDim = new KDDynamicDimensionItem(dimensionId, dimension["Number"].ToString(), dimension["Name"].ToString());
                dynDim.ColumnRelativePosition = relativePosition++;
                // A blank or missing DimensionSource defaults to 1.
                dynDim.DimensionSource = Convert.ToInt32(string.IsNullOrWhiteSpace(dimension["DimensionSource"] as string) ? "1" : dimension["DimensionSource"]);
                dynDim.DimensionCategory = Convert.ToInt32(dimension["Category"]);
                var baseDataType = dimension["BaseDataType"] as DynamicObject;
                dynDim.BaseDataTypeNumber = baseDataType["Number"] as string;
                dynDim.DataGroupLevel = Convert.ToInt32(entry["DataGroupLevel"]);
                // Dimensions with ID 1 or 2 are flagged as main organisation dimensions.
                if (dynDim.DimensionId == 1 || dynDim.DimensionId == 2)
                {
                    dynDim.IsMainOrg = true;
                }
                // When extended properties are not initialised, no extra positions are reserved,
                // so the next item takes the position right after this dimension.
                if (initDimensionProperty)
                {
                    var properties = entry["CR_WIZARDDIMENSIONPROPERTY"] as DynamicObjectCollection;
                    foreach (var property in properties)
                    {
                        // Only properties marked to show in the report are kept, and FName is
                        // always excluded (case-insensitive), keyed by FieldKey with the field
                        // title as the value.
                        if (Convert.ToBoolean(property["ISSHOWINRPT"]) && !property["FieldKey"].ToString().Equals("FName", System.StringComparison.OrdinalIgnoreCase))
                        {
                            dynDim.ExtendProperties.Add(property["FieldKey"].ToString(), property["FIELDTITLE"].ToString());
                        }
                    }
                    // Reserves one column position per kept property, directly after the
                    // dimension's own position.
                    relativePosition += dynDim.ExtendProperties.Count;
                }
                DimensionItemGroup.Add(dynDim);
            }
        }

        private void InitReportItemGroup(DynamicObject wizardSchemeObj, ref int relativePosition)
        {
            // When the scheme uses access formulas, one formula is built per formula entry and
            // later matched to report items by data type ID.
            var isAccessFormula = Convert.ToBoolean(wizardSchemeObj["IsAccessFormula"]);
            var items = wizardSchemeObj["CR_WizardItem"] as DynamicObjectCollection;
            items.Sort(dy => dy["Seq"]);
			
			var formulaEntrys = wizardSchemeObj["CR_WizardFormulaEntry"] as DynamicObjectCollection;

            Dictionary<int, KDDynamicAccessFormula> accFormulas = new Dictionary<int, KDDynamicAccessFormula>();
            if (isAccessFormula)
            {
                // The formula name, account book number (empty when no book is set) and currency
                // number are read once and shared by all entries of this scheme.
                var wzFormulaName = CRFillSampleWizard.GetCellFormulaName(Convert.ToInt32(wizardSchemeObj["AccessFormula"]));
                var acctBookObj = wizardSchemeObj["AcctBookId"] as DynamicObject;
                var accBookNumber = acctBookObj == null ? "" : acctBookObj["Number"].ToString();
                string currencyNumber = CurrencyHelper.GetCurrencyNumberById(Convert.ToInt64(wizardSchemeObj["CurrencyId"]));
                var accessFormulaParams = wizardSchemeObj["AccessFormulaParams"] as string;
                foreach (var accessFormulaEntry in formulaEntrys)
                {
                    var itemDataTypeId = Convert.ToInt32(accessFormulaEntry["FAccessDataTypeId_ID"]);
                    var accessFormula = new KDDynamicAccessFormula(wzFormulaName);
                    accessFormula.AcctBookNumber = accBookNumber;
                    accessFormula.CurrencyNumber = currencyNumber;
                    accessFormula.Year = Convert.ToInt32(accessFormulaEntry["AccessYear"]);
                    accessFormula.StartPeriod= Convert.ToInt32(accessFormulaEntry["AccessStarPeriod"]);
                    accessFormula.EndPeriod = Convert.ToInt32(accessFormulaEntry["AccessEndPeriod"]);
                    accessFormula.AccessDataType = accessFormulaEntry["AccessType"].ToString(); 
                    if (!string.IsNullOrWhiteSpace(accessFormulaParams))
                    {
                        accessFormula.ExtendParams = (Dictionary<string, object>)accessFormulaParams.ToJSONObject();
                    }
                    // Keyed by access data type ID; two formula entries with the same ID would
                    // make Dictionary.Add throw.
                    accFormulas.Add(itemDataTypeId, accessFormula);
                }
            }
            //只获取报表方案中选择的维度
            var dimensions = wizardSchemeObj["CR_WizardDimension"] as DynamicObjectCollection;
            // Collects the dimension IDs of this scheme only, since the shared group may also hold
            // dimensions from other schemes.
            var dimensionIds = new List<int>();
            foreach (var entry in dimensions)
            {
                var dimension = entry["DimensionID"] as DynamicObject;
                if (dimension == null)
                {
                    continue;
                }
                dimensionIds.Add(Convert.ToInt32(dimension["ID"]));
            }

            // The filtered group reuses the item objects from DimensionItemGroup in that group's
            // order, and one instance is shared by every report item of this scheme.
            var cDGroup = new KDDynamicDimensionItemGroup();
            cDGroup.Add(DimensionItemGroup
                .Where(p => dimensionIds.Exists(k => k == p.DimensionId)).ToList());

            // One data direction applies to all items of the scheme.
            var dataDirection = (ElimDataDirection)Convert.ToInt32(wizardSchemeObj["DATADIRECTION"]);

            foreach (var entry in items)
            {
                var item = entry["ItemID"] as DynamicObject;
                var itemDataType = entry["ItemDataTypeID"] as DynamicObject;
                // Entries missing either the item or its data type are skipped and take no
                // position.
                if (item == null || itemDataType == null)
                {
                    continue;
                }
                var itemId = Convert.ToInt32(item["ID"]);
                var itemDataTypeId = Convert.ToInt32(itemDataType["ID"]);
                // The same item with the same data type is added only once; the same item with a
                // different data type becomes a separate report item.
                if (ReportItemGroup.Any(p => p.ItemID == itemId && p.ItemDataTypeID == itemDataTypeId))
                {
                    continue;
                }
                // The display name is the item name followed by the data type name in brackets,
                // e.g. "Sales(Amount)".
                var dynRptItem = new KDDynamicReportItem(itemId, item["Number"].ToString(), item["DataResource"].ToString(),
                    itemDataTypeId, itemDataType["Number"].ToString(), item["Name"] + "(" + itemDataType["Name"] + ")");
                dynRptItem.ItemExpression = item["AcctFormula"].ToString();
				dynRptItem.DimensionItemGroup = cDGroup;				
				dynRptItem.ColumnRelativePosition = relativePosition++;

                // accFormulas is empty when access formulas are off, so items then keep no access
                // formula; items whose data type has no formula entry also get none.
                if (isAccessFormula && accFormulas.ContainsKey(itemDataTypeId))
                {
                    dynRptItem.AccessFormula = accFormulas[itemDataTypeId];
                }
                dynRptItem.DataDirection = dataDirection;
                ReportItemGroup.Add(dynRptItem);
            }
        }

        /// <summary>
        /// 更新取数公式
        /// </summary>
        protected void RefreshItemExpress()
        {
            // With no report items there is nothing to refresh and no query is sent.
            if (ReportItemGroup.Count <= 0)
            {
                return;
            }

            // Groups by item ID because one item can appear once per data type; a single database
            // row then updates every report item sharing that ID.
            var dicGartedorItem = ReportItemGroup.GroupBy(p => p.ItemID).ToDictionary(k => k.Key);

            QueryServiceProxy querySvr = new QueryServiceProxy();
            QueryBuilderParemeter buildParam = new QueryBuilderParemeter
            {
                FormId = "GARTEDOR_RptItem",
                FilterClauseWihtKey = $" FItemId in ({string.Join(",", dicGartedorItem.Keys)}) ",
                SelectItems = SelectorItemInfo.CreateItems("FItemId,FAcctFormula"),
            };

            var dbService = querySvr.GetDynamicObjectCollection(buildParam);
            int itemId;
            string acctFormula;
            foreach (var dyItem in dbService)
            {
                itemId = Convert.ToInt32(dyItem["FItemID"]);
                acctFormula = Convert.ToString(dyItem["FAcctFormula"]);
                // Rows for IDs not in the group are ignored, and items with no returned row keep
                // their current expression.
                if (dicGartedorItem.ContainsKey(itemId))
                {
                    foreach (var p in dicGartedorItem[itemId])
                    {
                        p.ItemExpression = acctFormula;
                    }
                }
            }
        }

        /// <summary>
        /// 填充自定义函数
        /// </summary>
        /// <param name="row">行号</param>
        /// <param name="col">列号</param>
        /// <param name="dynRptItem">取数方案信息</param>
        /// <param name="reportCtl"></param>
        /// <param name="group">维度组合信息</param>
        protected void TryFillCustomFormula(int row, int col, KDDynamicReportItem dynRptItem, ReportCtl reportCtl, KDDynamicDimensionDataGroup group)
        {
            // On first use, loads the custom formula info for all item IDs and data type IDs of
            // the report item group. The two ID lists are passed separately, not as pairs.
            if (_customFormulaInfos == null || _customFormulaInfos.Count == 0)
            {
                _customFormulaInfos = CRFillSampleWizard.GetCusotmFormulaInfos(ReportItemGroup.Select(p => (long)p.ItemID),
                    ReportItemGroup.Select(p => (long)p.ItemDataTypeID), reportCtl);
            }
            // Gathers the function IDs referenced by every loaded formula info and resolves them
            // in one call. IDs used by several formulas may be collected more than once.
            if (_allCustomFuncs == null || _allCustomFuncs.Count == 0)
            {
                var customFuncIds = new List<long>();
                foreach (var item in _customFormulaInfos)
                {
                    customFuncIds.AddRange(item.CustomFuncIds);
                }
                _allCustomFuncs = CustomFormulaInfo.GetCustomFunction(customFuncIds);
            }
            // Fills the given cell with the cached data for this item and data type, scoped to the
            // given dimension data group.
            RptBatchFill.FillCustomFormula(_customFormulaInfos, _allCustomFuncs, dynRptItem.ItemID, dynRptItem.ItemDataTypeID, dynRptItem.ItemDataTypeNumber, reportCtl, row, col, group);
        }

        /// <summary>
        /// 对维度进行多级排序
        /// </summary>
        /// <param name="dataGroups"></param>
        /// <returns></returns>
        protected List<KDDynamicDimensionDataGroup> SortDimensionDataGroups(List<KDDynamicDimensionDataGroup> dataGroups)
        {
            // Expects at least one group, since the key count is read from dataGroups[0]. Groups
            // are ordered by the Number at position 0, then by each following position except the
            // last. For example, groups of four entries sort by positions 0, 1 and 2.
            var result = dataGroups.OrderBy(x => x[0].Number);
            for (int i = 1; i < dataGroups[0].Count() - 1; i++)
            {
                // Copies the loop variable because each ThenBy lambda runs later, when the list is
                // built; capturing i directly would make every key read the final value of i.
                var index = i;
                result = result.ThenBy(x => x[index].Number);
            }
            return result.ToList();
        }

        public static AbstractOperation CreateInstance(DynamicRangeModel rangeModel)
        {
            var itemDirection = rangeModel.DataItemDirection;
            // Only the Vertical direction yields a VerticalOperation; every other value, including
            // unknown ones, falls through to HorizontalOperation.
            if (itemDirection == (int)ItemDirection.Vertical)
            {
                return new VerticalOperation(rangeModel);
            }
            return new HorizontalOperation(rangeModel);
        }

        #region 抽象方法
        /// <summary>
        /// 填充模版
        /// </summary>
        public abstract void FillTemplate(int startRowIndex = 0, int startColumnIndex = 0);

        /// <summary>
        /// 填充维度数据
        /// </summary>
        public abstract void FillDimensionData(List<KDDynamicDimensionDataGroup> dataGroups, 
            ReportCtl reportCtl, bool fillAccessFormula = false);

        /// <summary>
        /// 插入数据
        /// </summary>
        /// <param name="dataGroups"></param>
        /// <param name="reportCtl"></param>
        /// <param name="row"></param>
        public abstract void InsertDimensionData(List<KDDynamicDimensionDataGroup> dataGroups, ReportCtl reportCtl,int row);

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="dataGroups"></param>
        /// <param name="reportCtl"></param>
        /// <param name="row"></param>
        public abstract void UpdateDimensionData(List<KDDynamicDimensionDataGroup> dataGroups, ReportCtl reportCtl, int row);

        /// <summary>
        /// 取数
        /// </summary>
        /// <param name="dynDataBusinessInfo"></param>
        /// <param name="currentWorkbook"></param>
        /// <param name="currentSheet"></param>
        /// <returns></returns>
        public abstract DynamicObjectCollection GetData(BusinessInfo dynDataBusinessInfo, ReportCtl currentWorkbook, GARTEDORWorkSheet currentSheet);

        /// <summary>
        /// 获取已填充的维度信息
        /// </summary>
        /// <returns></returns>
        public abstract List<KDDynamicDimensionDataGroup> GetDimensionData();

        /// <summary>
        /// 获取已填充的维度信息
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public abstract KDDynamicDimensionDataGroup GetDimensionData(int row);

        /// <summary>
        /// 获取已填充的维度信息
        /// </summary>
        /// <returns></returns>
        public abstract List<KDDynamicDimensionDataGroup> GetDimensionData(int startRow, int endRow);
        #endregion
    }
}
