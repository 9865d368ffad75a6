/*
 * Holds one dynamic range on a worksheet: its row and column bounds, its dimension and report item
 * groups, and the fill settings read either from a saved range scheme or from wizard scheme
 * records. The two-argument constructor loads a saved scheme through InitScheme, and FillTemplate
 * with scheme IDs loads wizard data through the other InitScheme overload. Each of these paths
 * ends by building FillOperation with AbstractOperation.CreateInstance(this). Every fill, insert,
 * update and read method forwards to FillOperation, so one of those paths has to run before them.
 * Two formula flags are tri-state (-1 unset) and are loaded lazily from the CR_WizardScheme record
 * the first time either is read, and GetScheme packs the current state back into a
 * KDDynamicRangeScheme.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.WinForm.GARTEDOR20Lib;
using Kingdee.BOS.MeldaRo.Enums;
using Kingdee.BOS.SyveDor.Model;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceFacade.PelvaRa.BusinessData;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.WinForm.GARTEDORCommon.Helper;
using KDRow = Kingdee.BOS.WinForm.GARTEDOR20Lib.KDRow;
using KDColumn = Kingdee.BOS.WinForm.GARTEDOR20Lib.KDColumn;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.DynamicModel
{
    /// <summary>
    /// 动态范围
    /// </summary>
    public class DynamicRangeModel
    {
        #region -字段

        /// <summary>
        /// 范围方向
        /// </summary>
        private int _dataItemDirection;

        /// <summary>
        /// 录入向导方案IDs
        /// </summary>
        public List<long> _wizardSchemeIds = new List<long>();

        /// <summary>
        /// 默认填充行列
        /// </summary>
        private int _defaultDataCount = 8;

        /// <summary>
        /// 报表维度必输
        /// </summary>
        private bool _isMustBaseData = true;

        /// <summary>
        /// 页眉行数
        /// </summary>
        public int _titleCount = 1;

        /// <summary>
        /// 是否显示汇总行
        /// </summary>
        private bool _existsSummary = true;

        /// <summary>
        /// 科目取数指标公式是否取科目公式的科目及期间 -1未初始化 0否 1是
        /// </summary>
        private int _isAccessItemFormula = -1;

        /// <summary>
        /// 是否填充科目取数指标 -1未初始化 0否 1是
        /// </summary>
        private int _isFillAccessFormula = -1;

        /// <summary>
        /// 是否填充指标公式
        /// </summary>
        private bool _isFillItemFormula = true;

        #endregion

        #region -属性
        /// <summary>
        /// 当前页
        /// </summary>
        internal GARTEDORWorkSheet Worksheet
        {
            get;
            private set;
        }

        /// <summary>
        /// 起始行
        /// </summary>
        internal KDRow StartRow
        {
            get;
            set;
        }

        /// <summary>
        /// 结束行
        /// </summary>
        internal KDRow EndRow
        {
            get;
            set;
        }

        /// <summary>
        /// 起始列
        /// </summary>
        internal KDColumn StartColumn
        {
            get;
            set;
        }

        /// <summary>
        /// 结束列
        /// </summary>
        internal KDColumn EndColumn
        {
            get;
            set;
        }

        /// <summary>
        /// 起始行号
        /// </summary>
        public int StartRowIndex
        {
            get
            {
                // -1 marks a range whose start row was never set, which callers can tell apart
                // from row 0.
                if (StartRow == null)
                {
                    return -1;
                }
                return StartRow.Index;
            }
            set
            {
                // The setter changes the Index of the KDRow object already held, so StartRow must
                // be assigned first; it does not pick a different row.
                StartRow.Index = value;
            }
        }

        /// <summary>
        /// 起始列号
        /// </summary>
        public int StartColumnIndex
        {
            get
            {
                // Same -1 convention as StartRowIndex; this property has no setter.
                if (StartColumn == null)
                {
                    return -1;
                }
                return StartColumn.Index;
            }
        }

        /// <summary>
        /// 结束行号
        /// </summary>
        public int EndRowIndex
        {
            get
            {
                if (EndRow == null)
                {
                    return -1;
                }

                return EndRow.Index;
            }
            set
            {
                // Like StartRowIndex, this writes into the existing EndRow object, which must
                // already be set.
                EndRow.Index = value;
            }
        }

        /// <summary>
        /// 结束列号
        /// </summary>
        public int EndColumnIndex
        {
            get
            {
                if (EndColumn == null)
                {
                    return -1;
                }

                return EndColumn.Index;
            }
            set
            {
                // Writes into the existing EndColumn object, which must already be set.
                EndColumn.Index = value;
            }
        }

        /// <summary>
        /// 抵消类型
        /// </summary>
        public int EliminationTypeID
        {
            get;
            set;
        }

        /// <summary>
        /// 抵消类型
        /// </summary>
        public int TransactionTypeID
        {
            get;
            set;
        }

        /// <summary>
        /// 往来平衡表范围
        /// </summary>
        public bool IsTransBalanceRange
        {
            get;
            set;
        }

        /// <summary>
        /// 录入向导方案IDs（录入向导方案，一个动态范围可以应用多个录入向导方案）
        /// </summary>
        public List<long> WizardSchemeIds
        {
            get
            {
                // Callers get the live list, so adding to it changes this range's scheme IDs, and
                // GetScheme hands out that same list.
                return _wizardSchemeIds;
            }
            private set
            {
                _wizardSchemeIds = value;
            }
        }


        /// <summary>
        /// 默认填充行列
        /// </summary>
        public int DefaultDataCount
        {
            get
            {
                return _defaultDataCount;
            }
            set
            {
                _defaultDataCount = value;
            }
        }

        /// <summary>
        /// 报表维度必输
        /// </summary>
        public bool IsMustBaseData
        {
            get
            {
                return _isMustBaseData;
            }
            set
            {
                _isMustBaseData = value;
            }
        }

        /// <summary>
        /// 页眉行数
        /// </summary>
        public int TitleCount
        {
            get
            {
                return _titleCount;
            }
            set
            {
                _titleCount = value;
            }
        }

        /// <summary>
        /// 是否显示汇总行
        /// </summary>
        public bool ExistsSummary
        {
            get
            {
                return _existsSummary;
            }
            set
            {
                _existsSummary = value;
            }
        }

        /// <summary>
        /// 科目取数指标公式是否取科目公式的科目及期间(科目取数指标公式)
        /// </summary>
        internal bool IsAccessItemFormula
        {
            get
            {
                // A -1 value triggers one lookup that sets both tri-state flags at once, so the
                // first read of either flag also loads the other.
                if (_isAccessItemFormula == -1)
                {
                    this.InitIsFilllAccessFormula();
                }
                return _isAccessItemFormula == 1;
            }
            set
            {
                // Storing 1 or 0 leaves the -1 state, so a flag set here is never overwritten by
                // the lazy lookup.
                _isAccessItemFormula = value ? 1 : 0;
            }
        }

        /// <summary>
        /// 是否填充科目取数指标
        /// </summary>
        internal bool IsFillAccessFormula
        {
            get
            {
                if (_isFillAccessFormula == -1)
                {
                    // Shares the lookup with IsAccessItemFormula; after it runs, both flags hold 0
                    // or 1.
                    this.InitIsFilllAccessFormula();
                }
                return _isFillAccessFormula == 1;
            }
            set
            {
                _isFillAccessFormula = value ? 1 : 0;
            }
        }

        /// <summary>
        /// 是否填充指标公式
        /// </summary>
        internal bool IsFillItemFormula
        {
            get
            {
                return _isFillItemFormula;
            }
            set
            {
                _isFillItemFormula = value;
            }
        }

        /// <summary>
        /// 数据指标填充方向 0-行 1-列
        /// </summary>
        public int DataItemDirection
        {
            get
            {
                return _dataItemDirection;
            }
            set
            {
                _dataItemDirection = value;
            }
        }
        /// <summary>
        /// 维度分组
        /// </summary>
        public KDDynamicDimensionItemGroup DimensionItemGroup
        {
            get;
            internal set;
        }

        /// <summary>
        /// 报表指标分组
        /// </summary>
        public KDDynamicReportItemGroup ReportItemGroup
        {
            get;
            internal set;
        }

        /// <summary>
        /// 填充/获取数据
        /// </summary>
        private AbstractOperation FillOperation
        {
            get;
            set;
        }
        #endregion

        #region -构造基类

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="currentSheet"></param>
        public DynamicRangeModel(GARTEDORWorkSheet currentSheet)
        {
            this.Worksheet = currentSheet;
        }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="currentSheet"></param>
        /// <param name="rangeScheme"></param>
        public DynamicRangeModel(GARTEDORWorkSheet currentSheet, KDDynamicRangeScheme rangeScheme)
        {
            this.Worksheet = currentSheet;
            this.InitScheme(rangeScheme);
        }
        #endregion

        #region -初始化方案

        /// <summary>
        /// 初始化方案
        /// </summary>
        /// <param name="rangeScheme"></param>
        private void InitScheme(KDDynamicRangeScheme rangeScheme)
        {
            // The groups are assigned before anything else, because ResetFromV3 and the two loops
            // below walk them.
            this.DimensionItemGroup = rangeScheme.Dimensions;
            this.ReportItemGroup = rangeScheme.Items;

            // A positive SourceSchemeID sends the scheme through ResetFromV3, which renumbers
            // column positions, builds access formulas and replaces SourceSchemeIds before the
            // values below are read.
            if (rangeScheme.SourceSchemeID > 0)
            {
                this.ResetFromV3(rangeScheme);
            }

            foreach (KDDynamicDimensionItem item in this.DimensionItemGroup)
            {
                // A ColumnRelativePosition of zero or less falls back to RelativePosition, e.g.
                // RelativePosition 3 with ColumnRelativePosition 0 ends as 3. After ResetFromV3
                // numbers the first dimension item 0, that item also takes its RelativePosition
                // here.
                if (item.ColumnRelativePosition <= 0)
                {
                    item.ColumnRelativePosition = item.RelativePosition;
                }
            }

            foreach (KDDynamicReportItem item in this.ReportItemGroup)
            {
                if (item.ColumnRelativePosition <= 0)
                {
                    item.ColumnRelativePosition = item.RelativePosition;
                }
            }

            // After ResetFromV3 this is the one-element list holding SourceSchemeID.
            this.WizardSchemeIds = rangeScheme.SourceSchemeIds;
            this.EliminationTypeID = rangeScheme.EliminationTypeID;
            this.TransactionTypeID = rangeScheme.TransactionTypeID;
            this.IsMustBaseData = rangeScheme.IsMustBaseData;

            if (rangeScheme.IsFillItemFormula == false)
            {
                // Only a false flag triggers this lookup, so a scheme saved with true never
                // queries wizard data.
                var dic = CommonHelper.GetWizardSchemeData(rangeScheme.SourceSchemeIds);
                // When no wizard scheme is found, the saved flag is kept as it is.
                if (dic != null && dic.Count > 0)
                {
                    // 这里还需要初始化IsFillItemFormula(是否填充指标公式)；因为这个标识是方案设计迭代出来的，保存到动态范围方案不一定有这个值；
                    var formulaScheme = dic.First().Value;
                    // The value is written back onto rangeScheme, so the assignment that follows
                    // picks it up. Only the first wizard scheme in the lookup result is consulted.
                    rangeScheme.IsFillItemFormula = Convert.ToBoolean(formulaScheme["IsItemFormula"]);
                }
            }
            this.IsFillItemFormula = rangeScheme.IsFillItemFormula;
            this.ExistsSummary = rangeScheme.ExistsSummary;
            this.IsTransBalanceRange = rangeScheme.IsTransBalanceRange;
            this.TitleCount = rangeScheme.TitleCount;
            this.DataItemDirection = rangeScheme.DataItemDirection;
            // 添加编辑相关属性
            this.StartRow = Worksheet.Rows[rangeScheme.StartRowIndex];
            this.StartColumn = Worksheet.Columns[rangeScheme.StartColumnIndex];
            this.EndRow = Worksheet.Rows[rangeScheme.EndRowIndex];
            this.EndColumn = Worksheet.Columns[rangeScheme.EndColumnIndex];

            // The operation is created last, after every setting and bound on this model has been
            // filled in.
            this.FillOperation = AbstractOperation.CreateInstance(this);
        }

        /// <summary>
        /// 从录入向导方案初始化
        /// </summary>
        /// <param name="wizardSchemeIds"></param>
        /// <param name="rptType"></param>
        private void InitScheme(List<long> wizardSchemeIds, GARTEDOREnums.enuReportType rptType)
        {
            // Reads wizard scheme data keyed by scheme ID. Only the first entry's settings are
            // applied below, while every key goes into WizardSchemeIds.
            var schemeData = CommonHelper.GetWizardSchemeData(wizardSchemeIds);
            // A null or empty lookup result leaves the range uninitialised.
            if (schemeData == null || schemeData.Count == 0)
            {
                return;
            }
            // The list holds the keys that were found, followed by every requested ID appended on
            // the next lines.
            this.WizardSchemeIds = schemeData.Keys.ToList();
            var dyn = schemeData.First().Value;
            this.WizardSchemeIds.AddRange(wizardSchemeIds);
            this.EliminationTypeID = Convert.ToInt32(dyn["ElimTypeID_ID"]);
            this.TransactionTypeID = Convert.ToInt32(dyn["TransactionTypeId_ID"]);
            this.ExistsSummary = Convert.ToBoolean(dyn["IncludeSum"]);
            // The stored flag is inverted: CanInputDim true makes dimension input optional, so
            // IsMustBaseData becomes false.
            this.IsMustBaseData = !Convert.ToBoolean(dyn["CanInputDim"]);
            this.IsTransBalanceRange = Convert.ToBoolean(dyn["IsTransBalance"]);
            this.DataItemDirection = Convert.ToInt32(dyn["FillDirection"]);
            // These setters store 1 or 0, so the lazy CR_WizardScheme lookup is not run later for
            // this range.
            this.IsAccessItemFormula = Convert.ToBoolean(dyn["IsAccFlaIsItemFla"]);
            this.IsFillAccessFormula = Convert.ToBoolean(dyn["IsAccessFormula"]);
            this.IsFillItemFormula = Convert.ToBoolean(dyn["IsItemFormula"]);

            int defaultDataCount = Convert.ToInt32(dyn["DefRowCol"]);
            // A DefRowCol of zero or less keeps the existing count, which is 8 unless it was
            // changed.
            if (defaultDataCount > 0)
            {
                this.DefaultDataCount = defaultDataCount;
            }
            int sheetType = Convert.ToInt32(dyn["StypeType"]);
            //0明细1汇总2辅助区域
            if (sheetType == 2)
            {
                // Any StypeType other than 2, including 0, puts the worksheet into Summary mode.
                Worksheet.FSheetType = GARTEDOREnums.enuSheetType.Help;
            }
            else
            {
                Worksheet.FSheetType = GARTEDOREnums.enuSheetType.Summary;
            }

            // The operation is built before its groups are filled, because
            // InitDimensionAndReportItemGroup is called on it next. The call receives the
            // requested IDs together with the looked-up data.
            this.FillOperation = AbstractOperation.CreateInstance(this);
            this.FillOperation.InitDimensionAndReportItemGroup(wizardSchemeIds, schemeData, rptType, true);
        }

        /// <summary>
        /// Loads the CR_WizardScheme record whose FID is the first entry of WizardSchemeIds,
        /// selecting only the two formula fields, and sets both tri-state fields from it.
        /// </summary>
        private void InitIsFilllAccessFormula()
        {
            var opt = new BusinessDataServiceProxy();
            var filter = new OQLFilter();
            filter.Add(new OQLFilterHeadEntityItem()
            {
                FilterString = string.Format(" FID={0} ", WizardSchemeIds[0])
            });
            var fieldctr = filter;
            var dyns = opt.Load("CR_WizardScheme", SelectorItemInfo.CreateItems(new string[] { "FIsAccFlaIsItemFla", "FIsAccessFormula" }), fieldctr);
            if (dyns != null && dyns.Length > 0)
            {
                this._isAccessItemFormula = Convert.ToBoolean(dyns[0]["IsAccFlaIsItemFla"]) ? 1 : 0;
                this._isFillAccessFormula = Convert.ToBoolean(dyns[0]["IsAccessFormula"]) ? 1 : 0;
            }
            else
            {
                // With no record found, the access formula is filled (1) and is not tied to the
                // item formula (0).
                this._isFillAccessFormula = 1;
                this._isAccessItemFormula = 0;
            }
        }

        #endregion

        #region -填充/获取数据
        /// <summary>
        /// Rewrites a scheme that has a single SourceSchemeID: it clears the transaction-balance
        /// flag, and turns SourceSchemeIds into a one-element list. It also numbers
        /// ColumnRelativePosition in one run across dimension items and then report items, e.g. two
        /// dimensions and three items get 0, 1 and then 2, 3, 4. For matching report items it
        /// builds access formulas. It changes rangeScheme in place, and InitScheme reads it
        /// afterwards.
        /// </summary>
        private void ResetFromV3(KDDynamicRangeScheme rangeScheme)
        {
            rangeScheme.IsTransBalanceRange = false;

            rangeScheme.SourceSchemeIds = new List<long>();
            rangeScheme.SourceSchemeIds.Add(rangeScheme.SourceSchemeID);
            int startColumnIndex = 0;
            foreach (KDDynamicDimensionItem item in this.DimensionItemGroup)
            {
                item.ColumnRelativePosition = startColumnIndex++;
            }

            foreach (KDDynamicReportItem item in this.ReportItemGroup)
            {
                item.ColumnRelativePosition = startColumnIndex++;
                // Each report item is given a reference to this range's dimension group.
                item.DimensionItemGroup = this.DimensionItemGroup;

                // Only the first access formula whose ItemDataTypeID equals the item's is used;
                // items with no match keep their current formula and expression.
                var accFormula = rangeScheme.AccessFormulas.FirstOrDefault(p => p.AccessFormulaParam.ItemDataTypeID == item.ItemDataTypeID);
                if (accFormula != null)
                {
                    var acctFormulaParam = accFormula.AccessFormulaParam as WizardSchemeAcctFormulaParam;
                    // Parameters that are not WizardSchemeAcctFormulaParam fail the as-cast and
                    // leave the item unchanged.
                    if (acctFormulaParam != null)
                    {
                        var formula = new KDDynamicAccessFormula(rangeScheme.AccessFormulaName);
                        formula.AccessDataType = acctFormulaParam.FormulaFetchType;
                        formula.AcctBookNumber = acctFormulaParam.AcctBookNumber;
                        formula.CurrencyNumber = acctFormulaParam.CurrencyNumber;
                        formula.Year = acctFormulaParam.Year;
                        formula.StartPeriod = acctFormulaParam.StartPeriod;
                        formula.EndPeriod = acctFormulaParam.EndPeriod;

                        // The parameter's account number expression becomes the item's expression,
                        // and the formula built above is attached next to it.
                        item.ItemExpression = acctFormulaParam.AcctNumberExpression;
                        item.AccessFormula = formula;
                    }
                }
            }
        }

        /// <summary>
        /// 录入方案 + 填充动态范围模板
        /// </summary>
        /// <param name="schemeIds"></param>
        /// <param name="rptType"></param>
        /// <param name="startRowIndex"></param>
        /// <param name="startColumnIndex"></param>
        public void FillTemplate(List<long> schemeIds, GARTEDOREnums.enuReportType rptType, int startRowIndex = 0, int startColumnIndex = 0)
        {
            // InitScheme may return early before FillOperation is set, and then the fill is skipped.
            this.InitScheme(schemeIds, rptType);
            // InitScheme returns before creating FillOperation when no wizard data is found, so
            // this check skips the fill in that case.
            if (FillOperation == null)
            {
                return;
            }
            FillOperation.FillTemplate(startRowIndex, startColumnIndex);
        }

        /// <summary>
        /// 填充动态范围模板
        /// </summary>
        /// <param name="elimTypeID"></param>
        /// <param name="transTypeID"></param>
        /// <param name="dimeItemGroup"></param>
        /// <param name="rptItemGroup"></param>
        /// <param name="startRowIndex"></param>
        /// <param name="startColumnIndex"></param>
        public void FillTemplate(int elimTypeID, int transTypeID, KDDynamicDimensionItemGroup dimeItemGroup, KDDynamicReportItemGroup rptItemGroup, int startRowIndex = 0, int startColumnIndex = 0)
        {
            // This overload does not rebuild FillOperation and has no null check, so the range
            // must already have been initialised through a scheme or the other FillTemplate.
            this.EliminationTypeID = elimTypeID;
            this.TransactionTypeID = transTypeID;
            this.DimensionItemGroup = dimeItemGroup;
            this.ReportItemGroup = rptItemGroup;
            // The groups and type IDs are set on the model before forwarding, so they are already
            // in place when the fill starts.
            this.FillOperation.FillTemplate(startRowIndex, startColumnIndex);
        }

        /// <summary>
        /// 填充维度数据
        /// </summary>
        /// <param name="dataGroups"></param>
        /// <param name="reportCtl"></param>
        /// <param name="fillAccessFormula"></param>
        public void FillDimensionData(List<KDDynamicDimensionDataGroup> dataGroups, ReportCtl reportCtl, bool fillAccessFormula = false)
        {
            // This and the methods below only forward to FillOperation, so they need it to have
            // been created by one of the InitScheme paths.
            FillOperation.FillDimensionData(dataGroups, reportCtl, fillAccessFormula);
        }

        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="dataGroups"></param>
        /// <param name="reportCtl"></param>
        /// <param name="index"></param>
        public void InsertDimensionData(List<KDDynamicDimensionDataGroup> dataGroups, ReportCtl reportCtl, int index)
        {
            FillOperation.InsertDimensionData(dataGroups, reportCtl, index);
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="dataGroups"></param>
        /// <param name="reportCtl"></param>
        /// <param name="index"></param>
        public void UpdateDimensionData(List<KDDynamicDimensionDataGroup> dataGroups, ReportCtl reportCtl, int index)
        {
            FillOperation.UpdateDimensionData(dataGroups, reportCtl, index);
        }

        /// <summary>
        /// 获取动态报表数据
        /// </summary>
        /// <param name="dynDataBusinessInfo"></param>
        /// <param name="currentWorkbook"></param>
        /// <param name="currentSheet"></param>
        /// <returns></returns>
        internal DynamicObjectCollection GetData(BusinessInfo dynDataBusinessInfo, ReportCtl currentWorkbook, GARTEDORWorkSheet currentSheet)
        {
            return FillOperation.GetData(dynDataBusinessInfo, currentWorkbook, currentSheet);
        }

        /// <summary>
        /// 获取维度数据
        /// </summary>
        /// <returns></returns>
        public List<KDDynamicDimensionDataGroup> GetDimensionData()
        {
            return FillOperation.GetDimensionData();
        }

        /// <summary>
        /// 获取动态范围中某行的维度数据
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public KDDynamicDimensionDataGroup GetDimensionData(int index)
        {
            // The index is passed through unchanged; its meaning and range are set by
            // FillOperation.
            return FillOperation.GetDimensionData(index);
        }

        /// <summary>
        /// 获取动态范围中的行区间的维度数据
        /// </summary>
        /// <param name="startRow"></param>
        /// <param name="endRow"></param>
        /// <returns></returns>
        public List<KDDynamicDimensionDataGroup> GetDimensionData(int startRow, int endRow)
        {
            return FillOperation.GetDimensionData(startRow, endRow);
        }

        /// <summary>
        /// 把当前动态范围对象转成方案对象
        /// </summary>
        /// <returns></returns>
        public KDDynamicRangeScheme GetScheme()
        {
            // A new RangeSchemeID is generated on every call, so two calls give schemes with
            // different IDs. Bounds come from the index properties and are -1 for any row or
            // column not set. DefaultDataCount and the two tri-state formula flags are not carried
            // into the scheme.
            return new KDDynamicRangeScheme(this.StartRowIndex, this.EndRowIndex, this.StartColumnIndex, this.EndColumnIndex)
            {
                RangeSchemeID = Guid.NewGuid(),
                SourceSchemeIds = this.WizardSchemeIds,
                EliminationTypeID = this.EliminationTypeID,
                TransactionTypeID = this.TransactionTypeID,
                ExistsSummary = this.ExistsSummary,
                TitleCount = this.TitleCount,
                Dimensions = this.DimensionItemGroup,
                Items = this.ReportItemGroup,
                IsMustBaseData = this.IsMustBaseData,
                IsTransBalanceRange = this.IsTransBalanceRange,
                IsFillItemFormula = this.IsFillItemFormula,
                DataItemDirection = this.DataItemDirection
            };
        }
        #endregion
    }
}
