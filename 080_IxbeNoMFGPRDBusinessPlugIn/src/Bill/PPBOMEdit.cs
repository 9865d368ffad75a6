/*
 * Drives the edit form of a production material list whose entry grid "FEntity" holds component
 * rows tied to one manufacturing-order entry. Form events (initialize, bind, data change, F7
 * lookup, toolbar and operation clicks, save) route into private helpers that lock fields, build
 * lookup filters, fill default orgs and stocks, recompute minimum issue quantities and expand a
 * row's BOM into new component rows. Whether a row already has downstream documents is decided by
 * the two IsPush overloads: one reads in-form quantities and one reads quantities re-queried from
 * the database. That answer gates deletion, material-type changes, field locks and BOM expansion.
 * Shared state includes MoBillType, set in BeforeBindData and read by filters, save validation and
 * expansion; the IsExpand flag that save passes on and that triggers a reload after save; and
 * per-instance caches for supply-org and material lookups.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PRD;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PRD;
using IxbeNo.MFG.Common.BusinessEntity.PRD;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.SqlBuilder;
using IxbeNo.Core.MFG.PRD.ParamOption;
using IxbeNo.MFG.ServiceHelper.ENG;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using IxbeNo.MFG.ServiceHelper.PLN;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core;
using static IxbeNo.Core.MFG.EnumConst.Enums;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    /// <summary>
    /// 生产用料清单编辑界面插件
    /// </summary>
    [Description("生产用料清单编辑界面插件"), HotUpdate]
    public class PPBOMEdit : BasePPBOMCommonEdit
    {
        /// <summary>
        /// 推式使用的单据体标识
        /// </summary>
        protected override string PushEnityKey
        {
            // The push-related base logic works on whatever entry entity the form metadata lists
            // first, not on a fixed key.
            get { return this.GetFirstEntityKey(); }
        }
        /// <summary>
        /// 是否进行了展开子项
        /// </summary>
        private bool IsExpand = false;

        /// <summary>
        /// 数据是否需要在加载时刷新
        /// </summary>
        private bool isLoadrefresh;

        /// <summary>
        /// 替代设置处理器
        /// </summary>
        private SubStituteSetterForPRD _subStituteSetter;
        #region 其他事件
        /// <summary>
        /// 生产用料清单界面创建，初始化时绑定大小改变对应事件
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            // isLoadrefresh starts true here, and AfterBindData clears it on the first edit-mode
            // bind, so the optional inventory refresh runs at most once per form instance.
            base.OnInitialize(e);
            // 数据是否需要刷新 主要解决进入界面后，触发时间
            this.isLoadrefresh = true;
            // 规则容器创建
            View.RuleContainer.AddPluginRule<PPBomBillView>(
                        "FEntity",
                        RaiseEventType.ValueChanged | RaiseEventType.ItemAdded,
                        this.SetFieldLock,
                        new string[] { "FMaterialID2" });//这里要记住数据表中的字段名称
            // SetUseRateLock is re-evaluated whenever a row's replace group or picked base
            // quantity changes, or a row is added, so the use-rate lock follows the data without
            // explicit calls elsewhere.
            View.RuleContainer.AddPluginRule<PPBomBillView>(
                        "FEntity",
                        RaiseEventType.ValueChanged | RaiseEventType.ItemAdded,
                        this.SetUseRateLock,
                        new string[] { "FReplaceGroup", "FBasePickedQty" });
            // The substitute setter shares this view and model, and uses the single-argument
            // IsPush, which reads in-form quantities, to ask whether a row already has downstream
            // documents.
            this._subStituteSetter = new SubStituteSetterForPRD()
            {
                View = this.View,
                Model = this.Model,
                IsPush = i => IsPush(i)
            };
        }
        /// <summary>
        /// 加载数据前显示类型和状态的注入方法
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);
            // Reads the MO entry id from the header and loads that MO row to find its bill type;
            // the bill type parameter's ProductType then becomes MoBillType, which otherwise keeps
            // its default StdMoType. F7 filters, save validation, LockEntryField and BomExpand all
            // read it later.
            long moEntryId = MFGBillUtil.GetValue<long>(this.View.Model, "FMOENTRYID");
            DynamicObject moRow = PPBOMCalQtyServiceHelper.LoadMoData(this.Context, moEntryId);
            string billtype = moRow.GetDynamicValue<string>("FBILLTYPE");
            // A blank bill type leaves MoBillType unchanged, so the form behaves as a standard MO.
            if (!billtype.IsNullOrEmptyOrWhiteSpace())
            {
                DynamicObject dyBillTypePara = BusinessDataServiceHelper.LoadBillTypePara(this.View.Context, "MoBillTypeParaSetting", billtype, true);
                if (dyBillTypePara != null)
                {
                    MoBillType = (Enu_MoBillType)dyBillTypePara.GetDynamicObjectItemValue<int>("ProductType");
                }
            }
        }

        /// <summary>
        /// 数据变化处理事件
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            switch (e.Field.Key)
            {
                case "FUseRate":
                    this.UseRateChanged(e.Row);
                    break;
                case "FMaterialID2":
                    this.MaterialChanged(e.Row);
                    break;
                case "FStockID":
                    // A new stock makes the old location meaningless, so the location is cleared
                    // before the stock status is derived from the new stock.
                    Model.SetValue("FStockLOCID", 0, e.Row);
                    SetStockStatus(e);
                    break;
                case "FSrcTransStockId":
                    // Same handling for the transfer-out stock: its location is cleared and the
                    // stock status is re-derived.
                    Model.SetValue("FSrcTransStockLocId", 0, e.Row);
                    SetStockStatus(e);
                    break;
                case "FIssueType":
                    // Issue type decides which org and stock fields get defaults; see
                    // ChangeStockDataByIssueType.
                    ChangeStockDataByIssueType(e);
                    break;
                case "FISMinIssueQty":
                    // Turning the minimum-issue flag on computes the rounded base quantity at
                    // once; turning it off sets FBaseMinIssueQty to 0.
                    if (OtherExtend.ConvertTo<bool>(e.NewValue, false))
                    {
                        this.CalMinIssueQty(e.Row);
                    }
                    else
                    {
                        Model.SetValue("FBaseMinIssueQty", 0, e.Row);
                    }
                    break;
                case "FSrcTransOrgId":
                    // Changing the transfer-out organization clears its stock and location, so no
                    // stock picked under the previous organization remains on the row.
                    Model.SetValue("FSrcTransStockId", 0, e.Row);
                    Model.SetValue("FSrcTransStockLocId", 0, e.Row);
                    break;
            }
        }

        /// <summary>
        /// 加载数据后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            #region 根据生产订单获取状态
            // Copies the MO entry's current status into FMOStatus, which MustQtyModify reads
            // later. A missing MO entry id (0) skips the lookup and leaves the field as loaded.
            long moEntryId = MFGBillUtil.GetValue<long>(this.View.Model, "FMOENTRYID");
            if (moEntryId > 0)
            {
                DynamicObject moRow = MOServiceHelper.GetMoEntryStatus(this.Context, moEntryId);
                if (moRow != null)
                {
                    // The status column is read by its lower-case key.
                    int statusType = Convert.ToInt32(moRow["FStatus".ToLower()]);
                    this.View.Model.SetValue("FMOStatus", statusType);
                }
            }
            #endregion 根据生产订单获取状态

            // When the form is opened from the MO view with ISFROMMOVIEW set, the
            // record-navigation buttons are hidden; AfterUpdateViewState repeats this after every
            // view-state update so they stay hidden.
            if (Convert.ToBoolean(this.View.OpenParameter.GetCustomParameter("ISFROMMOVIEW")))
            {
                SetBarVisibilityFromMo();
            }
            // Locks are re-applied on every bind so they reflect the freshly loaded quantities.
            this.LockEntryField();
            base.AfterBindData(e);

            // 加载时刷新数据，值取个人参数中判断进行刷新
            if (this.View.OpenParameter.Status == OperationStatus.EDIT && this.isLoadrefresh)
            {
                // 个人参数中获取加载时是否刷新库存参考量
                this.isLoadrefresh = false;
                // The user-parameter form id comes from PRD_PPBOM's ParameterObjectId and falls
                // back to BOS_BillUserParameter when that is blank; the current user's stored
                // IsLoadRefreshInventory flag then decides whether inventory figures are refreshed
                // on this first edit-mode bind.
                FormMetadata meta = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "PRD_PPBOM", true);
                string formId = "BOS_BillUserParameter";
                if (!string.IsNullOrWhiteSpace(meta.BusinessInfo.GetForm().ParameterObjectId))
                {
                    formId = meta.BusinessInfo.GetForm().ParameterObjectId;
                }
                FormMetadata paraMedta = (FormMetadata)MetaDataServiceHelper.Load(this.Context, formId, true);
                DynamicObject billUserPara = UserParamterServiceHelper.Load(this.Context, paraMedta.BusinessInfo, this.Context.UserId, "PRD_PPBOM", "UserParameter");
                bool isLoadRefresh = Convert.ToBoolean(billUserPara["IsLoadRefreshInventory"]);
                if (isLoadRefresh)
                {
                    RefreshInvetoryDatas();
                }
            }
        }

        /// <summary>
        /// 更新界面显示后的事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterUpdateViewState(EventArgs e)
        {
            if (Convert.ToBoolean(this.View.OpenParameter.GetCustomParameter("ISFROMMOVIEW")))
            {
                SetBarVisibilityFromMo();
            }
        }

        /// <summary>
        /// 保存前事件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeSave(BeforeSaveEventArgs e)
        {
            base.BeforeSave(e);
            // RetProductValidation fails only for a rework-type MO whose list has no entry rows;
            // that case cancels the save.
            if (!this.RetProductValidation())
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// AfterCopyRow　复制行后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCopyRow(AfterCopyRowEventArgs e)
        {
            base.AfterCopyRow(e);
            // The copied row is passed by its new index so material-type handling runs for it as
            // well.
            this.MaterilTypeChanged(e.NewRow);
        }
        #endregion

        /// <summary>
        /// 生产用料清单界面工具栏点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {

            base.EntryBarItemClick(e);
            switch (e.BarItemKey)
            {
                case "tbDeleteEntry":
                    // Deletion is cancelled as a whole if any selected row fails IsCanDeleteRow's
                    // checks.
                    if (!this.IsCanDeleteRow())
                    {
                        e.Cancel = true;
                    }
                    break;
                case "tbExpand":
                    this.BomExpand();
                    break;
                case "tbMustModify":
                    // View-only users return before the quantity-modify dialog is opened.
                    if (MFGBillUtil.IsViewOnlyUser(this.View, e))
                    {
                        return;
                    }
                    this.MustQtyModify(e);
                    break;
                case "tbExpandNodes":
                    //获取当前单据体Grid
                    TreeEntryGrid expandEntryGrid = View.GetControl<TreeEntryGrid>("FEntity");

                    //获取单据体数据
                    DynamicObjectCollection entryData = Model.GetEntityDataObject(View.BusinessInfo.GetEntryEntity("FEntity"));
                    // Expand all: every row whose MaterialType is "3" contributes its ParentRowId,
                    // and each such parent is expanded by its grid index. Example: if rows 4 and 5
                    // have type "3" and both point at row 2's RowId, row 2 is expanded.
                    if (ListUtils.IsEmpty(entryData))
                    {
                        break;
                    }
                    //获取物料类型 = 3(组合件)的所有子件所在行的【父标识】
                    List<string> expendPathIds = entryData.Where(t => "3".Equals(OtherExtend.ConvertTo<string>(t["MaterialType"], null)))
                        .Select(x => x.GetDynamicValue<string>("ParentRowId", null))
                        .ToList();

                    //保存单据体数据 行标与行索引的对应关系
                    Dictionary<string, int> indexMapping = entryData.ToDictionary(x => x.GetDynamicValue<string>("RowId", null), p => entryData.IndexOf(p));
                    // ToDictionary above throws if two rows share a RowId or a RowId is null, so
                    // the mapping relies on distinct non-null row ids.
                    if (ListUtils.IsEmpty(expendPathIds))
                    {
                        break;
                    }
                    int expandRow = 0;
                    foreach (string item in expendPathIds)
                    {
                        // Parent ids not found among the current rows are skipped.
                        if (indexMapping.TryGetValue(item, out expandRow))
                        {
                            expandEntryGrid.ExpandedRow(expandRow);
                        }
                    }
                    break;
                case "tbCollapseNodes":
                    //获取当前单据体Grid
                    TreeEntryGrid collapseEntryGrid = View.GetControl<TreeEntryGrid>("FEntity");

                    //获取单据体数据
                    DynamicObjectCollection collapseEntryData = Model.GetEntityDataObject(View.BusinessInfo.GetEntryEntity("FEntity"));
                    // Collapse all mirrors the expand branch, calling CollapsedRow on the same set
                    // of parent rows.
                    if (ListUtils.IsEmpty(collapseEntryData))
                    {
                        break;
                    }
                    //获取物料类型 = 3(组合件)的所有子件所在行的【父标识】
                    List<string> collapsePathIds = collapseEntryData.Where(t => "3".Equals(OtherExtend.ConvertTo<string>(t["MaterialType"], null)))
                        .Select(x => x.GetDynamicValue<string>("ParentRowId", null))
                        .ToList();

                    //保存单据体数据 行标与行索引的对应关系
                    Dictionary<string, int> collapseIndexMapping = collapseEntryData.ToDictionary(x => x.GetDynamicValue<string>("RowId", null), p => collapseEntryData.IndexOf(p));
                    if (ListUtils.IsEmpty(collapsePathIds))
                    {
                        break;
                    }
                    int collapseRow = 0;
                    foreach (string item in collapsePathIds)
                    {
                        if (collapseIndexMapping.TryGetValue(item, out collapseRow))
                        {
                            collapseEntryGrid.CollapsedRow(collapseRow);
                        }
                    }
                    break;
                case "tbGetParentMtrl":
                    this.GetParentMtrl(e);
                    break;
                case "tbTdConsume":
                    // View-only users cannot run the substitute consumption adjustment.
                    if (MFGBillUtil.IsViewOnlyUser(this.View, e))
                        return;
                    this.TdConsume(e);
                    break;
            }
        }
        /// <summary>　
        /// 工具栏前置事件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);
            switch (e.Operation.FormOperation.Operation)
            {
                case "ReplaceSetup":
                    // ReplaceSetup gives the setter the assembly-qualified name of the view
                    // plug-in its substitute dialog should use, then starts substitute setting;
                    // return skips the remaining cases.
                    this._subStituteSetter._subStituteViewPlugIn = "IxbeNo.MFG.ENG.Business.PlugIn.Base.SubStituteViewForPRD, IxbeNo.MFG.ENG.Business.PlugIn";
                    this._subStituteSetter.SetReplace();
                    return;
                case "ReplaceDelete":
                    // The setter's answer for the current FEntity row becomes e.Cancel for the
                    // delete.
                    e.Cancel = _subStituteSetter.ReplaceDelete(this.Model.GetEntryCurrentRowIndex("FEntity"));
                    return;
                case "Save":
                    // Save passes the IsExpand flag as the ExBomPand option and recomputes minimum
                    // issue quantities for every flagged row, so saved minimums match the current
                    // must quantities.
                    e.Option.SetVariableValue("ExBomPand", IsExpand);
                    this.CalEntryMinIssueQty();
                    break;
                case "InventoryRefresh":
                    // Inventory refresh only runs on saved data; when it is not cancelled,
                    // AfterDoOperation performs the refresh.
                    bool isDataChange = Model.DataChanged;
                    if (isDataChange)
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("界面数据发生变化，请先保存修改再执行该操作！", "015078000038977", SubSystemType.MFG));
                        e.Cancel = true;
                    }
                    break;
                case "GETREPLACE":
                    {
                        // Get-replace considers only selected rows with a material, MaterialType
                        // "1", no replace policy yet and not marked as skip; the setter decides
                        // cancellation for that list.
                        List<DynamicObject> selectedRows = this.View.GetSelectedRowDatas("FEntity").Where(w =>
                                                    w.GetDynamicValue<long>("MaterialID_Id") > 0L
                                                    && w.GetDynamicValue<string>("MaterialType") == "1"
                                                    && w.GetDynamicValue<string>("ReplacePolicy").IsNullOrEmptyOrWhiteSpace()
                                                    && !w.GetDynamicValue<bool>("IsSkip")).ToList();
                        e.Cancel = this._subStituteSetter.GetReplace(selectedRows);
                    }
                    break;
                case "REGETREPLACE":
                    // Re-get-replace works on the rows ValidateData accepts; an empty result
                    // cancels. ValidateData shows a message when selected rows fail its checks,
                    // but not when nothing is selected.
                    List<DynamicObject> validedRows = this.ValidateData();
                    if (!ListUtils.IsEmpty(validedRows))
                    {
                        e.Cancel = this._subStituteSetter.GetReplace(validedRows, true);
                    }
                    else
                    {
                        e.Cancel = true;
                    }
                    break;
                case "MANUALRELEASERESERVE":
                    //判断界面状态是否是编辑状态,如果不是则不进入以下验证
                    MFGBillUtil.IsViewOnlyUser(this.View, e);
                    break;
            }
        }

        /// <summary>
        /// 【重新获取替代】为无替代关系的当前选中行重新获取替代
        /// </summary>
        /// <returns></returns>
        private List<DynamicObject> ValidateData()
        {
            // Returns the selected rows eligible for re-fetching substitutes; the result is an
            // empty list, not null, when none qualify.
            List<DynamicObject> validedRows = new List<DynamicObject>();

            //获取当前单据体实体
            Entity currentEntryEntity = View.BusinessInfo.GetEntryEntity("FEntity");
            //获取当前选中的所有分录行
            List<DynamicObject> originRows = this.View.GetSelectedRowDatas("FEntity").ToList();
            //获取单据体所有行
            List<DynamicObject> subEntityRows = Model.GetEntityDataObject(currentEntryEntity).ToList();

            // With nothing selected, returns the empty list without a message.
            if (ListUtils.IsEmpty(originRows))
            {
                return validedRows;
            }

            //验证选中行分录是否符合要求
            //要求1：选中子行物料不为空且物料类型为标准件，并且不是跳层件
            //要求2：所选子项物料的"已下达未确认返还数量","已下达未确认领料数量","已下达未确认补料数量","已下达未确认调拨数量"都为0
            //要求3：所选子项物料对应替代件不是具有BOM生成(替代件所在行上层物料类型不会三(组合件))
            List<DynamicObject> selectedRows = originRows.Where(w =>
                                                    w.GetDynamicValue<long>("MaterialID_Id") > 0L
                                                    && w.GetDynamicValue<string>("MaterialType") == "1"
                                                    && w.GetDynamicValue<decimal>("SelPrcdReturnQty") == 0M
                                                    && w.GetDynamicValue<decimal>("SelPickedQty") == 0M
                                                    && w.GetDynamicValue<decimal>("SelRePickedQty") == 0M
                                                    && w.GetDynamicValue<decimal>("SelTranslateQty") == 0M
                                                    && !w.GetDynamicValue<bool>("IsSkip")).ToList();
            // Every selected-quantity field must be exactly zero, so any pick, re-pick, return or
            // transfer already in progress excludes the row.
            if (ListUtils.IsEmpty(selectedRows))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("选择的物料已存在下游领、退、补、调拨单或所选子项物料为返还件、替代件或跳层件，不允许进行重新获取替代", "015078000028457", SubSystemType.MFG));
                return validedRows;
            }
            //替代组列表
            List<string> mtrlReplaceGrp = selectedRows.Select(x => x.GetDynamicValue<string>("ReplaceGroup")).ToList();
            // Rejects the whole request if any MaterialType "3" row in one of the selected replace
            // groups came from a BOM entry (BOMEntryID > 0).
            bool ret = subEntityRows.Where(x => mtrlReplaceGrp.Contains(x.GetDynamicValue<string>("ReplaceGroup")) && x.GetDynamicValue<string>("MaterialType") == "3")
            .Any(k => k.GetDynamicValue<long>("BOMEntryID") > 0);
            if (ret)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("选择的物料对应替代件由BOM生成，不允许进行重新获取替代", "015078000028458", SubSystemType.MFG));
                return validedRows;
            }
            // Keeps only rows whose replace group has exactly one selected row. Example: selected
            // rows in groups 4, 4 and 7 yield only the group-7 row; the two group-4 rows are
            // dropped without a message.
            validedRows = selectedRows
                .GroupBy(i => i.GetDynamicValue<long>("ReplaceGroup", 0L))
                .ToDictionary(i => i.Key, v => v.ToList())
                .Where(i => i.Value.Count() == 1)
                .SelectMany(i => i.Value).ToList();

            return validedRows;
        }
        /// <summary>
        /// 在所有的插件事件执行完后触发的事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            // Operation names are compared in upper case here, while BeforeDoOperation matches the
            // exact case.
            switch (e.Operation.Operation.ToUpperInvariant())
            {
                case "INVENTORYREFRESH":
                    this.RefreshInvetoryDatas();
                    break;
            }
        }

        /// <summary>
        /// Drops empty entry rows, lets PPBOGaldeRoHelper refresh inventory figures on the
        /// in-memory bill object, then redraws the whole view so the new values appear. Called on
        /// first edit-mode bind when the user parameter asks for it, and after the InventoryRefresh
        /// operation.
        /// </summary>
        private void RefreshInvetoryDatas()
        {
            this.Model.ClearNoDataRow();
            DynamicObject ppbom = this.Model.DataObject;
            PPBOGaldeRoHelper.RefreshInvetoryDatas(this.Context, new List<DynamicObject>() { ppbom });
            this.View.UpdateView();
        }

        /// <summary>
        /// Re-applies row locks after row-level toolbar actions, because adding, inserting, copying
        /// or deleting rows shifts the row indexes that the locks are set by.
        /// </summary>
        public override void AfterEntryBarItemClick(AfterBarItemClickEventArgs e)
        {
            base.AfterEntryBarItemClick(e);
            switch (e.BarItemKey)
            {
                case "tbDeleteEntry":
                case "tbNewEntry":
                case "tbInsertEntryRow":
                case "tbCopyEntryRow":
                    LockEntryField();
                    break;

            }
        }

        /// <summary>
        /// 界面F7赋值事件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            // 子项物料不能选择父项物料
            if (e.FieldKey.Equals("FMaterialID2", StringComparison.OrdinalIgnoreCase) && MoBillType == Enu_MoBillType.StdMoType)
            {
                // For standard MOs the component lookup excludes the header material, by appending
                // GetExtFilter's condition with SqlAppendAnd.
                long masterMaterialId = MFGBillUtil.GetValue<long>(this.View.Model, "FMATERIALID");
                e.ListFilterParameter.Filter = this.SqlAppendAnd(e.ListFilterParameter.Filter, this.GetExtFilter(masterMaterialId));
            }
            if (e.FieldKey == "FBomId2")
            {
                // The BOM lookup allows a single pick and is limited to approved BOMs for the
                // row's material, supply org and auxiliary property.
                e.DynamicFormShowParameter.MultiSelect = false;
                e.ListFilterParameter.Filter = GetBomId2Filter(e.ListFilterParameter.Filter, e.Row);
            }
            if (e.FieldKey == "FChildSupplyOrgId")
            {
                // The supply-org lookup is limited to the production org and its related orgs; see
                // GetChildSupplyOrgFilter.
                e.ListFilterParameter.Filter = GetChildSupplyOrgFilter(e.ListFilterParameter.Filter, e.Row);
            }
            if (e.FieldKey.ToUpperInvariant() == "FSTOCKSTATUSID")
            {
                // Stock-status lookup: if neither the issue stock nor the transfer-out stock is
                // set, no filter is added. Otherwise the status types of both stocks, each stored
                // as a comma-separated list, are merged without duplicates and resolved to status
                // ids. Example: type lists "A,B" and "B,C" merge to A, B, C.
                long lStockIDValue = MFGBillUtil.GetValue<long>(View.Model, "FStockID", e.Row);
                long lSrcTransStockIDValue = MFGBillUtil.GetValue<long>(View.Model, "FSrcTransStockId", e.Row);
                if (lStockIDValue == 0L && lSrcTransStockIDValue == 0L)
                {
                    return;
                }
                QueryBuilderParemeter parameter = new QueryBuilderParemeter();
                parameter.FormId = "BD_STOCK";
                parameter.SelectItems = SelectorItemInfo.CreateItems("FSTOCKID", "FSTOCKSTATUSTYPE");
                // FSTOCKID IN {0},{1}
                parameter.FilterClauseWihtKey = string.Format("FSTOCKID IN ({0},{1})", lStockIDValue, lSrcTransStockIDValue);
                // An unset stock contributes 0 to the IN list, so a single stock is still matched.
                DynamicObjectCollection stocks = MFGServiceHelper.GetDynamicObjectCollection(this.Context, parameter);
                List<string> lstStockStatusType = stocks.Select(s => s.GetDynamicValue<string>("FSTOCKSTATUSTYPE")).ToList();
                List<String> lstStockStatus = new List<string>();
                foreach (string lst in lstStockStatusType)
                {
                    List<string> StockStatusTypeList = new List<string>(Convert.ToString(lst).Split(','));
                    foreach(string statusType in StockStatusTypeList)
                    {
                        if(! lstStockStatus.Contains(statusType))
                        {
                            lstStockStatus.Add(statusType);
                        }
                    }
                }
                // If no status types or no status ids come back, the lookup stays unfiltered.
                if (lstStockStatus.Count == 0)
                {
                    return;
                }
                List<long> lstStatusId = PPBOGaldeRoHelper.GetStatusId(this.Context, lstStockStatus);
                if (ListUtils.IsEmpty(lstStatusId))
                {
                    return;
                }
                // The condition is joined with AND when a filter already exists; otherwise it
                // starts the filter.
                if (e.ListFilterParameter.Filter.Length > 0)
                {
                    e.ListFilterParameter.Filter += string.Format("AND FStockStatusId IN ({0}) ", string.Join(",", lstStatusId));
                }
                else
                {
                    e.ListFilterParameter.Filter += string.Format(" FStockStatusId IN ({0}) ", string.Join(",", lstStatusId));
                }
            }
        }

        /// <summary>
        /// 单据头更新前触发
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);
            switch (e.Key)
            {
                case "FNumerator":
                    // A positive numerator is refused on a row that has a component material but
                    // no unit, so quantities are not entered before the unit.
                    if (Convert.ToDecimal(e.Value) > 0)
                    {
                        Entity subEntity = View.BusinessInfo.GetEntity("FEntity");
                        DynamicObject subEntryData = View.Model.GetEntityDataObject(subEntity, e.Row);
                        long unitId = subEntryData.GetDynamicObjectItemValue("UnitID_Id", 0L);
                        long subMtrlId = subEntryData.GetDynamicObjectItemValue("MaterialID_Id", 0L);
                        if (unitId <= 0L && subMtrlId > 0L)
                        {
                            View.ShowMessage(ResManager.LoadKDString("请先录入子项单位！", "015078000012681", SubSystemType.MFG));
                            e.Cancel = true;
                        }
                    }
                    break;
                case "FUnitID2":
                    // The component unit cannot be cleared once set.
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.Value))
                    {
                        View.ShowMessage(ResManager.LoadKDString("子项单位不能清空！", "015078000012682", SubSystemType.MFG));
                        e.Cancel = true;
                    }
                    break;
                case "FMaterialID2":
                    // The supply mode is blanked whenever the component material is about to
                    // change.
                    Model.SetValue("FSupplyMode", "", e.Row);
                    break;
                case "FMaterialType":
                    //生产用料清单界面数据对象
                    Entity entity = this.View.BusinessInfo.GetEntity("FEntity");

                    //当前选中用料分录行的数据包
                    DynamicObject entryRow = this.Model.GetEntityDataObject(entity, e.Row);
                    // Material-type change: the row's saved quantities are re-queried by its entry
                    // id, so IsPush judges the stored state rather than in-form values.
                    long rowId = entryRow.GetDynamicValue<long>("ID");

                    List<long> rowIdList = new List<long>();
                    rowIdList.Add(rowId);

                    List<DynamicObject> pickAndPickBackList = new List<DynamicObject>();
                    // rowIdList always holds exactly one id here, so the query always runs.
                    if (!ListUtils.IsEmpty(rowIdList))
                    {
                        QueryBuilderParemeter qParam = new QueryBuilderParemeter();
                        qParam.FormId = "PRD_PPBOM";
                        qParam.SelectItems = SelectorItemInfo.CreateItems(new string[] { "FEntity_FEntryId", "FSelPickedQty", "FPickedQty", "FSelRePickedQty",
                                "FRePickedQty", "FSelPrcdReturnQty", "FScrapQty", "FProcessDefectReturnQty","FWipQty","FSelTranslateQty",
                                "FTranslateQty","FStockReadyQty","FSelIssueQty","FMaterialType","FNoPickedQty","FReturnAppSelQty"});
                        qParam.FilterClauseWihtKey = string.Format("t1.FENTRYID IN({0})", string.Join(",", rowIdList));
                        pickAndPickBackList = QueryServiceHelper.GetDynamicObjectCollection(View.Context, qParam).ToList();
                    }

                    bool isPush = IsPush(e.Row, pickAndPickBackList);
                    int oldMaterialType = MFGBillUtil.GetValue<int>(this.View.Model, "FMaterialType", e.Row, 0, "FEntity");
                    int newMaterialType = 0;
                    Int32.TryParse(Convert.ToString(e.Value), out newMaterialType);
                    // Only a change from type 1 or 3 to type 2 is blocked, and only when
                    // downstream documents exist; every other transition passes.
                    if (isPush && (oldMaterialType == 1 || oldMaterialType == 3) && newMaterialType == 2)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("存在下游单据，子项类型不能从标准件或替代件改为返还件", "015078000028459", SubSystemType.MFG));
                        e.Cancel = true;
                    }
                    break;
                case "FIssueType":
                    // A false result means a downstream document exists; haveBillName then names
                    // that document type in the error.
                    if (!CanNotChangeIssueTypeIfPickedMtrl(e, out string haveBillName))
                    {
                        View.ShowErrMessage($"已存在下游{haveBillName}单据，不允许修改发料方式！");

                        e.Cancel = true;
                    }
                    break;
            }
        }
        /// <summary>
        /// Returns true to let an issue-type change proceed and false to block it. Only bills whose
        /// FDocumentStatus is "D" are checked, and only for a saved current row (entry id not 0)
        /// whose current issue type is set and is not REPLACE. It reads the grid's current row, not
        /// e.Row, and when blocking it sets e.Cancel itself.
        /// </summary>
        protected virtual bool CanNotChangeIssueTypeIfPickedMtrl(BeforeUpdateValueEventArgs e, out string haveBillName)
        {
            haveBillName = "";
            string docStatus = MFGBillUtil.GetValue<string>(this.Model, "FDocumentStatus");
            if (docStatus != "D")
                return true;

            int rowIndex = -1;
            DynamicObject currentRow = null;
            if (!Model.TryGetEntryCurrentRow("FEntity", out currentRow, out rowIndex))
                return true;

            long entryId = currentRow.GetDynamicValue<long>("Id");
            if (entryId == 0)
                return true;

            string currIssueType = currentRow.GetDynamicValue<string>("IssueType", "");
            if (StringUtils.IsEmpty(currIssueType) || currIssueType == ((int)Enu_IssueType.REPLACE).ToString())
                return true;

            // IsPickedMtrl fills haveBillName with the first downstream document type it finds.
            bool ret = IsPickedMtrl(entryId, currIssueType, out haveBillName);
            if (!ret)
                return true;

            e.Cancel = true;
            return false;
        }
        /// <summary>
        /// 是否存在下游领料、补料或直接调拨单据
        /// </summary>
        /// <param name="ppbomEntryId"></param>
        /// <param name="currentIssueType"></param>
        /// <param name="haveBillName"></param>
        private bool IsPickedMtrl(long ppbomEntryId, string currentIssueType, out string haveBillName)
        {
            // Checks downstream documents in a fixed order and stops at the first hit:
            // direct-transfer bills (only for DIRECT or TRANSFER issue types), then production
            // pick bills, then feed bills. Only bills with FCANCELSTATUS 'A' count. haveBillName
            // is empty when nothing is found.
            DynamicObjectCollection dycl;
            if (
                    currentIssueType == ((int)Enu_IssueType.DIRECT).ToString() || currentIssueType == ((int)Enu_IssueType.TRANSFER).ToString()
                )
            {
                #region 直接调拨
                //FID:直接调拨单，FBillEntry_FENTRYID：分录内码
                string formId = "STK_TransferDirect";
                List<String> lstFields = new List<string>() { "FID", "FBillEntry_FENTRYID" };
                // Transfer lines are found through their link table, aliased ST_LK, matching links
                // whose source table is T_PRD_PPBOMENTRY and whose source id is this material-list
                // entry.
                dycl = Query(formId, lstFields, string.Format(" ST_LK.FSTABLENAME='T_PRD_PPBOMENTRY' AND ST_LK.FSID={0} AND FCANCELSTATUS='A'",
                    ppbomEntryId.ToString()),
                    joinTables:
                        new List<ExtJoinTableDescription>() { new ExtJoinTableDescription() {
                                    // The link table is left-joined on the transfer entry id, so
                                    // only transfer lines with a matching link row pass the
                                    // filter.
                                    TableName = "T_STK_STKTRANSFERINENTRY_LK",
                                    JoinOption = QueryBuilderParemeter.JoinOption.LeftJoin,
                                    ScourceKey = "FBillEntry_FENTRYID",
                                    FieldName = "FENTRYID",
                                    TableNameAs = "ST_LK" } });
                if (!ListUtils.IsEmpty(dycl))
                {
                    haveBillName = "直接调拨单";
                    return true;
                }
                #endregion
            }

            #region 领料
            //FID：生产领料单，FPPBOMENTRYID：生产用料分录
            dycl = Query("PRD_PickMtrl", new List<string>() { "FID" },
                string.Format("FSRCBILLTYPE='PRD_PPBOM' AND FCANCELSTATUS='A' AND FPPBOMENTRYID={0}", ppbomEntryId.ToString()));
            // Pick bills are matched directly by FPPBOMENTRYID with a PRD_PPBOM source type.
            if (!ListUtils.IsEmpty(dycl))
            {
                haveBillName = "生产领料单";
                return true;
            }
            #endregion 领料

            #region 补料
            //FID:生产补料单，FPPBOMENTRYID：生产用料分录
            dycl = Query("PRD_FeedMtrl", new List<string>() { "FID" },
                string.Format("FSRCBILLTYPE='PRD_PPBOM' AND FCANCELSTATUS='A' AND FPPBOMENTRYID={0}", ppbomEntryId.ToString()));
            // Feed bills use the same source-type and entry-id match as pick bills.
            if (!ListUtils.IsEmpty(dycl))
            {
                haveBillName = "生产补料单";
                return true;
            }
            #endregion 补料
            haveBillName = "";
            return false;
        }
        /// <summary>
        /// Small query wrapper: the select items are joined into one comma-separated string for
        /// CreateItems, any extra joins are attached, and MFGServiceHelper runs the query in this
        /// context.
        /// </summary>
        private DynamicObjectCollection Query(string formId, List<String> selectItems, string filterClauseWihtKey, List<ExtJoinTableDescription> joinTables = null)
        {
            QueryBuilderParemeter pm = new QueryBuilderParemeter();
            pm.FormId = formId;
            pm.SelectItems = SelectorItemInfo.CreateItems(string.Join(",", selectItems));
            pm.FilterClauseWihtKey = filterClauseWihtKey;
            if (!ListUtils.IsEmpty(joinTables))
            {
                foreach (ExtJoinTableDescription tbl in joinTables)
                {
                    pm.ExtJoinTables.Add(tbl);
                }
            }
            return MFGServiceHelper.GetDynamicObjectCollection(this.Context, pm);
        }

        /// <summary>
        /// 设置F7条件实体
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            // Applies the same component, BOM and supply-org filters as BeforeF7Select when a
            // value is typed by number instead of picked, so both paths offer the same choices.
            // The stock-status filter exists only on the F7 path.
            base.BeforeSetItemValueByNumber(e);
            if (e.BaseDataFieldKey.Equals("FMaterialID2", StringComparison.OrdinalIgnoreCase) && MoBillType == Enu_MoBillType.StdMoType)
            {
                long masterMaterialId = MFGBillUtil.GetValue<long>(this.View.Model, "FMATERIALID");
                e.Filter = this.SqlAppendAnd(e.Filter, this.GetExtFilter(masterMaterialId));
            }
            if (e.BaseDataFieldKey == "FBomId2")
            {
                e.Filter = GetBomId2Filter(e.Filter, e.Row);
            }
            if (e.BaseDataFieldKey == "FChildSupplyOrgId")
            {
                e.Filter = GetChildSupplyOrgFilter(e.Filter, e.Row);
            }
        }

        #region 提交失效…
        /// <summary>
        /// 保存之后事件，展开时刷新界面
        /// </summary>
        /// <param name="e"></param>
        public override void AfterSave(AfterSaveEventArgs e)
        {
            base.AfterSave(e);
            // After an expansion, a save reloads the whole view. IsExpand is private and nothing
            // in this class sets it back to false, so every later save in this form instance also
            // reloads.
            if (this.IsExpand)
            {
                this.View.Refresh();
            }
        }
        #endregion
        /// <summary>
        /// While the substitute setter is in replace-setting mode, each newly created row is filled
        /// by it.
        /// </summary>
        public override void AfterCreateNewEntryRow(CreateNewEntryEventArgs e)
        {
            base.AfterCreateNewEntryRow(e);
            if (this._subStituteSetter.IsRepSet)
            {
                _subStituteSetter.FillSubRow(e.Row);
            }
        }

        /// <summary>
        /// 获取过滤条件[子项物料不能与当前父项物料相同]
        /// </summary>
        /// <param name="masterMaterialId">物料主业务组织内码</param>
        /// <returns>过滤条件</returns>
        protected virtual string GetExtFilter(long masterMaterialId)
        {
            // The condition is built by concatenation; the format string has no placeholders.
            // Example: id 1001 gives "  t0.FMATERIALID <> 1001".
            return string.Format("  t0.FMATERIALID <> " + masterMaterialId.ToString());
        }

        #region 界面锁定

        /// <summary>
        /// 计划跟踪号及预留类型锁定控制
        /// </summary>
        private void SetFieldLock(PPBomBillView row)
        {
            //物料编码
            var material = MFGBillUtil.GetValue<long>(this.View, "FMaterialID2", row);
            // Enables the tracking-number field FMTONO only when the material's plan strategy has
            // a non-zero FPLANMODE, with an empty mode counting as "0"; FReserveType is enabled
            // only when reserve is on for the production org. Without a plan strategy both stay
            // disabled.
            DynamicObject stratgy = PlanForecastServiceHelper.GetMaterialPlanStratgy(this.Context, material);
            if (stratgy != null)
            {
                string planMode = ObjectUtils.IsNullOrEmpty(stratgy["FPLANMODE"]) ? "0" : stratgy["FPLANMODE"].ToString();
                if (planMode.Equals("0"))
                {
                    MFGBillUtil.SetEnabled(this.View, "FMTONO", row, false);
                }
                else
                {
                    MFGBillUtil.SetEnabled(this.View, "FMTONO", row, true);
                }
                if (this.IsEnableReserve())
                {
                    MFGBillUtil.SetEnabled(this.View, "FReserveType", row, true);
                }
                else
                {
                    MFGBillUtil.SetEnabled(this.View, "FReserveType", row, false);
                }
            }
            else
            {
                MFGBillUtil.SetEnabled(this.View, "FMTONO", row, false);
                MFGBillUtil.SetEnabled(this.View, "FReserveType", row, false);
            }
        }

        /// <summary>
        /// 子项用量控制
        /// </summary>
        /// <param name="row"></param>
        private void SetUseRateLock(PPBomBillView row)
        {
            // Applies only to rows whose replace policy is "2"; other rows keep their current
            // FUseRate state.
            var ReplacePolicy = MFGBillUtil.GetValue<string>(this.View, "FReplacePolicy", row);
            if (ReplacePolicy != "2")
            {
                return;
            }

            // Every row sharing this replace group is collected from the bill, including the
            // triggering row.
            var groupId = MFGBillUtil.GetValue<long>(this.View, "FReplaceGroup", row);

            //获取替代组中的物料
            var allEntity = this.Model.DataObject.GetDynamicObjectItemValue<DynamicObjectCollection>("PPBomEntry").Where(w => w.GetDynamicObjectItemValue<long>("ReplaceGroup") == groupId).ToList();

            //被替代物料已领或在制品转移数量
            decimal picked = allEntity.Select(s => s.GetDynamicObjectItemValue<decimal>("BaseSelPickedQty")).Max();
            decimal readyQty = allEntity.Select(s => s.GetDynamicObjectItemValue<decimal>("BaseStockReadyQty")).Max();

            // If any row in the group has a positive selected-picked or stock-ready base quantity,
            // FUseRate is disabled on every row of the group; nothing here re-enables it.
            if (picked <= 0 && readyQty <= 0)
            {
                return;
            }

            foreach (DynamicObject item in allEntity)
            {
                MFGBillUtil.SetEnabled(this.View, "FUseRate", item, false);
            }
        }


        /// <summary>
        /// 判断是否启用预留功能
        /// </summary>
        private bool IsEnableReserve()
        {
            // Reads the IsEnableReserve flag of MFG_PLNParam for the bill's main organization,
            // defaulting to false.
            long prdOrgId = MFGBillUtil.GetMainOrgId<long>(this.View);
            return MFGServiceHelper.GetSystemProfile<bool>(this.Context, prdOrgId, "MFG_PLNParam", "IsEnableReserve", false);
        }

        #endregion
        #region 私有方法
        /// <summary>
        /// 产出表体序号1内容验证
        /// </summary>
        private bool RetProductValidation()
        {
            // Fails only for a rework-type MO with zero entry rows; standard MOs may save an empty
            // list.
            if (this.View.Model.GetEntryRowCount("FEntity") <= 0 && MoBillType == Enu_MoBillType.ReturnMoType)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("返工生产订单的用料清单分录不能为空！", "015078000002380", SubSystemType.MFG));
                return false;
            }
            return true;
        }

        /// <summary>
        /// 判断所有选中行是否可以删除[由物料清单带出、已存在下游单据或已设置替代关系的行不允许删除]
        /// </summary>
        /// <returns>是否可以删除的结果</returns>
        private bool IsCanDeleteRow()
        {
            // Checks selected rows in selection order and stops at the first failure, so only one
            // reason is shown even when several rows fail. Unsaved rows (Id 0) are not queried; if
            // no saved row is selected the list stays empty and IsPush reports no downstream
            // documents.
            bool result = true;
            StringBuilder sb = new StringBuilder();
            //当前选中行索引
            int[] currentRowIndexs = View.GetControl<EntryGrid>("FEntity").GetSelectedRows();
            List<DynamicObject> subEntityRows = this.View.GetSelectedRowDatas("FEntity").ToList();
            List<long> entryIds = subEntityRows.Where(w => w.GetDynamicValue<long>("Id") != 0L).Select(s => s.GetDynamicValue<long>("Id")).ToList();
            List<DynamicObject> pickAndPickBackList = new List<DynamicObject>();
            if (!ListUtils.IsEmpty(entryIds))
            {
                QueryBuilderParemeter qParam = new QueryBuilderParemeter();
                qParam.FormId = "PRD_PPBOM";
                qParam.SelectItems = SelectorItemInfo.CreateItems(new string[] { "FEntity_FEntryId", "FMaterialType", "FSelPickedQty", "FPickedQty", "FSelRePickedQty",
                    "FRePickedQty", "FSelPrcdReturnQty", "FScrapQty", "FProcessDefectReturnQty","FWipQty","FSelTranslateQty","FTranslateQty","FStockReadyQty",
                    "FSelIssueQty","FNoPickedQty","FReturnAppSelQty" });
                qParam.FilterClauseWihtKey = string.Format("t1.FENTRYID IN({0})", string.Join(",", entryIds));
                pickAndPickBackList = QueryServiceHelper.GetDynamicObjectCollection(View.Context, qParam).ToList();
            }

            foreach (int rowIndex in currentRowIndexs)
            {
                long materialId = MFGBillUtil.GetValue<long>(Model, "FMaterialID2", rowIndex);
                long bomEntryId = MFGBillUtil.GetValue<long>(Model, "FBOMEntryID", rowIndex);
                int materialType = MFGBillUtil.GetValue<int>(this.Model, "FMaterialType", rowIndex);
                // Rows carried from the BOM (BOMEntryID > 0 with a material) cannot be deleted.
                if (bomEntryId > 0L && materialId > 0L)
                {
                    sb.AppendLine(string.Format(ResManager.LoadKDString("第{0}行子项物料为由物料清单携带过来，不允许删除！", "015078000003233", SubSystemType.MFG), (rowIndex + 1).ToString()));
                    result = false;
                    break;
                }
                // IsPush here uses the re-queried quantities, not the in-form ones.
                if (this.IsPush(rowIndex, pickAndPickBackList))
                {
                    sb.AppendLine(string.Format(ResManager.LoadKDString("第{0}行子项物料已关联下游单据，不允许删除！", "015078000002382", SubSystemType.MFG), (rowIndex + 1).ToString()));
                    result = false;
                    break;
                }
                // Rows with FReplaceType above zero are refused as well.
                if (MFGBillUtil.GetValue<int>(this.Model, "FReplaceType", rowIndex) > 0)
                {
                    sb.AppendLine(string.Format(ResManager.LoadKDString("第{0}行子项物料已设置了替代关系，不允许直接删除!", "015078000018572", SubSystemType.MFG), (rowIndex + 1).ToString()));
                    result = false;
                    break;
                }
            }
            if (result == false)
            {
                // The collected message is shown once, as a notice, only when a row was refused.
                this.View.ShowErrMessage(sb.ToString(), Consts.ERROR_TITLE, MessageBoxType.Notice);
            }
            return result;
        }

        /// <summary>
        /// 判断某一行是否存在下游单据信息[若所选物料已经存在下游领料单 下游补料单 下游退料单等]
        /// </summary>
        /// <param name="rowCount">目标行索引</param>
        /// <returns>是否已被下游单据引用的结果</returns>
        private bool IsPush(int rowCount)
        {
            // Reads quantities from the in-form model: any non-zero selected, picked, re-picked,
            // return, scrap, defect-return, transfer, stock-ready or issue quantity, or a positive
            // WIP quantity, counts as a downstream link. Unlike the list overload, it ignores
            // MaterialType.
            if (MFGBillUtil.GetValue<decimal>(this.Model, "FSelPickedQty", rowCount) != 0 ||
            MFGBillUtil.GetValue<decimal>(this.Model, "FPickedQty", rowCount) != 0 ||
            MFGBillUtil.GetValue<decimal>(this.Model, "FSelRePickedQty", rowCount) != 0 ||
            MFGBillUtil.GetValue<decimal>(this.Model, "FRePickedQty", rowCount) != 0 ||
            MFGBillUtil.GetValue<decimal>(this.Model, "FSelPrcdReturnQty", rowCount) != 0 ||
            MFGBillUtil.GetValue<decimal>(this.Model, "FScrapQty", rowCount) != 0 ||
            MFGBillUtil.GetValue<decimal>(this.Model, "FProcessDefectReturnQty", rowCount) != 0 ||
            MFGBillUtil.GetValue<decimal>(this.Model, "FWipQty", rowCount) > 0 ||
            MFGBillUtil.GetValue<decimal>(this.Model, "FSelTranslateQty", rowCount) != 0 ||
            MFGBillUtil.GetValue<decimal>(this.Model, "FTranslateQty", rowCount) != 0 ||
            MFGBillUtil.GetValue<decimal>(this.Model, "FStockReadyQty", rowCount) != 0 ||
            MFGBillUtil.GetValue<decimal>(this.Model, "FSelIssueQty", rowCount) != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 判断某一行是否存在下游单据信息[若所选物料已经存在下游领料单 下游补料单 下游退料单等]
        /// </summary>
        /// <param name="rowCount">目标行索引</param>
        /// <param name="ppbomEntryDatas">所有下游单据数据列表</param>
        /// <returns>是否已被下游单据引用的结果</returns>
        private bool IsPush(int rowCount, List<DynamicObject> ppbomEntryDatas)
        {
            // Judges from re-queried database rows; an empty list means no saved data was found,
            // and the answer is false.
            if (ListUtils.IsEmpty(ppbomEntryDatas))
            {
                return false;
            }
            // The row index is resolved to its entry id through the bill's PPBomEntry collection,
            // then matched against FEntity_FEntryId in the query result.
            long entryId = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("PPBomEntry")[rowCount].GetDynamicValue<long>("Id");
            DynamicObject entryData = ppbomEntryDatas.Where(w => w.GetDynamicValue<long>("FEntity_FEntryId") == entryId).FirstOrDefault();
            // Type "2" rows ignore FPickedQty and FWipQty but count FReturnAppSelQty; all other
            // types count FPickedQty and a positive FWipQty and ignore FReturnAppSelQty.
            if (entryData.GetDynamicValue<string>("FMaterialType") == "2")
            {
                //物料类型 返还件
                if (entryData.GetDynamicValue<decimal>("FSelPickedQty") != 0 ||
               entryData.GetDynamicValue<decimal>("FSelRePickedQty") != 0 ||
               entryData.GetDynamicValue<decimal>("FRePickedQty") != 0 ||
               entryData.GetDynamicValue<decimal>("FSelPrcdReturnQty") != 0 ||
               entryData.GetDynamicValue<decimal>("FScrapQty") != 0 ||
               entryData.GetDynamicValue<decimal>("FProcessDefectReturnQty") != 0 ||
               entryData.GetDynamicValue<decimal>("FReturnAppSelQty") != 0 ||
               entryData.GetDynamicValue<decimal>("FSelTranslateQty") != 0 ||
               entryData.GetDynamicValue<decimal>("FTranslateQty") != 0 ||
               entryData.GetDynamicValue<decimal>("FStockReadyQty") != 0 ||
               entryData.GetDynamicValue<decimal>("FSelIssueQty") != 0)
                {
                    return true;
                }
            }
            if (entryData.GetDynamicValue<string>("FMaterialType") != "2")
            {
                //物料类型 标准件 替代件 组合件
                if (entryData.GetDynamicValue<decimal>("FSelPickedQty") != 0 ||
               entryData.GetDynamicValue<decimal>("FPickedQty") != 0 ||
               entryData.GetDynamicValue<decimal>("FSelRePickedQty") != 0 ||
               entryData.GetDynamicValue<decimal>("FRePickedQty") != 0 ||
               entryData.GetDynamicValue<decimal>("FSelPrcdReturnQty") != 0 ||
               entryData.GetDynamicValue<decimal>("FScrapQty") != 0 ||
               entryData.GetDynamicValue<decimal>("FProcessDefectReturnQty") != 0 ||
               entryData.GetDynamicValue<decimal>("FWipQty") > 0 ||
               entryData.GetDynamicValue<decimal>("FSelTranslateQty") != 0 ||
               entryData.GetDynamicValue<decimal>("FTranslateQty") != 0 ||
               entryData.GetDynamicValue<decimal>("FStockReadyQty") != 0 ||
               entryData.GetDynamicValue<decimal>("FSelIssueQty") != 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 对已经存在下游单据的行进行行锁定及意外提醒
        /// </summary>
        private void LockEntryField()
        {
            Entity entryEntity = this.Model.BillBusinessInfo.GetEntity("FEntity");
            // Walks rows from last to first, applying per-row locks.
            int rowCount = this.Model.GetEntryRowCount("FEntity");
            for (int index = rowCount - 1; index >= 0; index--)
            {

                Enu_IssueType issueType = (Enu_IssueType)MFGBillUtil.GetValue<int>(Model, "FISSUETYPE", index);
                // In a single-organization context, rows whose issue type is neither DIRECT nor
                // TRANSFER have their transfer-out org reset to 0.
                if (!Context.IsMultiOrg &&
                    issueType != Enu_IssueType.DIRECT &&
                    issueType != Enu_IssueType.TRANSFER)
                {
                    Model.SetValue("FSRCTRANSORGID", 0, index);
                }
                // Manual rows (BOMEntryID 0) keep the component editable until in-form downstream
                // quantities appear; BOM-derived rows always lock it.
                long bomEntryId = MFGBillUtil.GetValue<long>(this.View.Model, "FBOMEntryID", index);
                //若不是属于物料清单带出的 或者说是组合件类型 为避免洗掉后导致物料清单和用料清单BOM关系断线 故此不能进行编辑
                if (bomEntryId <= 0)
                {
                    if (this.IsPush(index))
                    {
                        View.GetFieldEditor("FMaterialID2", index).Enabled = false;
                    }
                    else
                    {
                        View.GetFieldEditor("FMaterialID2", index).Enabled = true;
                    }
                }
                else
                {
                    View.GetFieldEditor("FMaterialID2", index).Enabled = false;
                    // For rework MOs, a BOM row whose component equals the header material also
                    // locks FDosageType.
                    if (MoBillType == Enu_MoBillType.ReturnMoType &&
                        MFGBillUtil.GetValue<long>(this.View.Model, "FMaterialID2", index) ==
                        MFGBillUtil.GetValue<long>(this.View.Model, "FMaterialID"))
                    {
                        View.GetFieldEditor("FDosageType", index).Enabled = false;
                    }
                }
            }
        }
        /// <summary>
        /// 根据生产订单调用用料清单连接过来的情况下需要设置菜单栏不可见
        /// </summary>
        private void SetBarVisibilityFromMo()
        {
            // Hides the record-navigation buttons and their separators; called only when the form
            // was opened with ISFROMMOVIEW.
            this.View.GetMainBarItem("tbSplitPrevious").Visible = false;
            this.View.GetMainBarItem("tbFirst").Visible = false;
            this.View.GetMainBarItem("tbPrevious").Visible = false;
            this.View.GetMainBarItem("tbSplitNext").Visible = false;
            this.View.GetMainBarItem("tbLast").Visible = false;
            this.View.GetMainBarItem("tbNext").Visible = false;
        }
        /// <summary>
        /// 获取子项计划组织过滤条件
        /// </summary>
        private string GetChildSupplyOrgFilter(string filter, int row)
        {
            // A null incoming filter is treated as empty.
            if (filter == null)
            {
                filter = string.Empty;
            }
            // Allowed supply orgs are the orgs related to the production org through the fixed
            // list of relation ids below, plus the production org itself. The related list is
            // cached per production org in _bufSupplyOrgFilter for the life of the form.
            long masterOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FPrdOrgId");
            List<long> lstSupperOrgId = new List<long>() { 102, 112, 101, 104, 103, 109 };
            List<long> lstChildSupplyOrgId = new List<long>();
            var bufFilter = _bufSupplyOrgFilter;
            if (!bufFilter.TryGetValue(masterOrgId, out lstChildSupplyOrgId))
            {
                lstChildSupplyOrgId = MFGServiceHelper.GetOrgByBizRelationOrgs(this.Context, masterOrgId, lstSupperOrgId);
                bufFilter.Add(masterOrgId, lstChildSupplyOrgId);
            }
            // With no related orgs the filter is returned unchanged, so not even the production
            // org is enforced.
            if (lstChildSupplyOrgId == null || lstChildSupplyOrgId.Count < 1)
            {
                return filter;
            }
            List<long> lstSupplyOrgId = new List<long>();
            lstSupplyOrgId.AddRange(lstChildSupplyOrgId);
            //添加自己
            lstSupplyOrgId.Add(masterOrgId);
            // Example: production org 1 with related orgs 5 and 7 and an existing filter X gives
            // "X AND FORGID in (5,7,1)".
            filter += filter.Length > 0 ? " AND " + string.Format("FORGID in ({0})", string.Join(",", lstSupplyOrgId))
                : string.Format("FORGID in ({0})", string.Join(",", lstSupplyOrgId));
            return filter;
        }
        /// <summary>
        /// 获取BOMId过滤条件
        /// </summary>
        private string GetBomId2Filter(string filter, int row)
        {
            if (filter == null)
            {
                filter = string.Empty;
            }
            string materialFilter = string.Empty;
            // Limits BOM choices by the row's material master id, child supply org and auxiliary
            // property. A row without material gets FMATERIALID=0, and a material with no approved
            // BOMs gets FID=0.
            DynamicObjectCollection ppbomEntrys = this.Model.DataObject["PPBomEntry"] as DynamicObjectCollection;
            DynamicObject materialObj = ppbomEntrys[row]["MaterialID"] as DynamicObject;
            long masterId = 0L;
            #region 根据不同情况构建过滤语句
            if (materialObj == null)
            {
                materialFilter = string.Format("FMATERIALID={0}", 0L);
            }
            else
            {
                masterId = materialObj.GetDynamicValue<long>("msterID");
                long childSupplyOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FChildSupplyOrgId", row);
                long auxPropId = ppbomEntrys[row].GetDynamicValue<long>("AuxPropID_Id");
                List<long> childBomIds = new List<long>();
                // A saved auxiliary property id is passed as an id; otherwise the row's auxiliary
                // property object itself is passed.
                if (auxPropId > 0)
                {
                    childBomIds = BOGaldeRoHelper.GetApprovedBomIdByOrgId(this.View.Context, masterId, childSupplyOrgId, auxPropId);
                }
                else
                {
                    DynamicObject auxpropObj = ppbomEntrys[row]["AuxPropID"] as DynamicObject;
                    childBomIds = BOGaldeRoHelper.GetApprovedBomIdByOrgId(this.View.Context, masterId, childSupplyOrgId, auxpropObj);
                }
                if (!ListUtils.IsEmpty(childBomIds))
                {
                    materialFilter = string.Format(" FID IN ({0}) ", string.Join(",", childBomIds));
                }
                else
                {
                    materialFilter = string.Format(" FID={0}", 0L);
                }
            }
            #endregion 根据不同情况构建过滤语句
            // Example: BOM ids 11 and 12 with filter X give "X AND  FID IN (11,12) ".
            filter += filter.Length > 0 ? " AND " + materialFilter : materialFilter;
            return filter;
        }
        /// <summary>
        /// 获取当前组织下子项物料
        /// </summary>
        private long GetMaterialId(long msterId, long supplyOrgId)
        {
            // Maps a material master id and a use org to that org's material id. Results,
            // including 0 when nothing matches, are cached in _bufMaterialId under both ids, so
            // repeated misses do not re-query.
            long subMaterialId = 0L;

            CacheKey ck = new CacheKey
            {
                msterId = msterId,
                supplyOrgId = supplyOrgId
            };

            if (_bufMaterialId.TryGetValue(ck, out subMaterialId))
                return subMaterialId;

            QueryBuilderParemeter parameter = new QueryBuilderParemeter();
            parameter.FormId = "BD_MATERIAL";
            parameter.SelectItems = SelectorItemInfo.CreateItems("FMATERIALID");
            // Both ids are bound as SQL parameters.
            parameter.FilterClauseWihtKey = "FMASTERID = @FMSTERID AND FUSEORGID = @FSUPPLYORGID";
            List<SqlParam> vars = new List<SqlParam>() { new SqlParam("@FMSTERID", KDDbType.Int64, msterId),
                                                        new SqlParam("@FSUPPLYORGID", KDDbType.Int64, supplyOrgId)};
            DynamicObjectCollection curMaterials = QueryServiceHelper.GetDynamicObjectCollection(this.Context, parameter, vars);
            if (curMaterials.Count > 0)
            {
                subMaterialId = OtherExtend.ConvertTo<long>(curMaterials[0]["FMATERIALID"], 0L);
            }

            _bufMaterialId.Add(ck, subMaterialId);
            return subMaterialId;
        }
        /// <summary>
        /// BOM展开
        /// </summary>
        private void BomExpand()
        {
            // Rework MOs expand with isSkipLayer set; other MO types expand without it.
            bool isSkipLayer = false;
            if (this.MoBillType == Enu_MoBillType.ReturnMoType)
            {
                isSkipLayer = true;
            }

            EntryEntity entryEntity = this.View.BusinessInfo.GetEntryEntity("FEntity");
            int[] selectedRows = this.View.GetControl<EntryGrid>("FEntity").GetSelectedRows();

            #region 限制行规则
            // Exactly one selected row is required; a negative first index means no row is
            // selected.
            if (selectedRows.Length > 1 || selectedRows[0] < 0)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请选择一行分录进行展开操作", "015078000018573", SubSystemType.MFG));
                return;
            }
            DynamicObject subRowEntry = this.View.GetSelectedRowDatas(entryEntity.Key).FirstOrDefault();
            string replacePolicy = subRowEntry.GetDynamicValue<string>("ReplacePolicy", null);
            // A row already flagged IsExpand, a row with a replace policy or a row without
            // material is refused, each with its own message.
            bool isExpaned = subRowEntry.GetDynamicValue<bool>("IsExpand", false);
            if (isExpaned)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("当前分录已展开过,不允许重复展开行", "015078000012683", SubSystemType.MFG));
                return;
            }
            if (!replacePolicy.IsNullOrEmptyOrWhiteSpace())
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("选择分录行存在替代关系，不允许进行展开操作", "015078000018574", SubSystemType.MFG));
                return;
            }
            long moId = subRowEntry.GetDynamicValue<long>("MoId");
            long materialId = subRowEntry.GetDynamicValue<long>("MaterialID_Id");
            long materialMsterId = subRowEntry.GetDynamicObjectItemValue<DynamicObject>("MaterialID").GetDynamicObjectItemValue<long>("msterID");
            if (materialId == 0L)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("选择的分录行物料编码为空", "015078000018575", SubSystemType.MFG));
                return;
            }
            #endregion

            #region 取工作日历的逻辑
            // Manual rows (BOMEntryID 0) take the work calendar of the first BOM-derived row,
            // written straight into the row object; with no BOM-derived row the calendar stays as
            // it is.
            long bomEntryId = subRowEntry.GetDynamicValue<long>("BOMEntryID");
            //仅在手工新增行进行
            if (bomEntryId == 0L)
            {
                DynamicObjectCollection allEntity = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("PPBomEntry");
                IEnumerable<DynamicObject> bomEntrys = allEntity.Where(w => w.GetDynamicValue<long>("BOMEntryID") > 0);
                if (!ListUtils.IsEmpty(bomEntrys))
                {
                    long calId = bomEntrys.FirstOrDefault().GetDynamicValue<long>("WorkCalId_Id");
                    subRowEntry.SetDynamicObjectItemValue("WorkCalId_Id", calId);
                }
            }
            #endregion

            // Uses the row's chosen BOM; if empty, falls back to the highest-version BOM for the
            // material master in the child supply org, or in the production org when the supply
            // org is 0.
            DynamicObject bom = subRowEntry.GetDynamicObjectItemValue<DynamicObject>("BOMID");
            if (bom.IsNullOrEmptyOrWhiteSpace())
            {
                long supplyOrgId = subRowEntry.GetDynamicObjectItemValue<long>("ChildSupplyOrgId_Id");
                long auxPorpId = subRowEntry.GetDynamicValue<long>("AuxPropID_Id");
                long prdOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FPrdOrgId");
                long lastBomOrgId = supplyOrgId == 0L ? prdOrgId : supplyOrgId;//最终取值的底层BOM组织
                bom = BOGaldeRoHelper.GetHightVersionBom(this.Context, materialMsterId, lastBomOrgId, auxPorpId);
            }
            if (bom.IsNullOrEmptyOrWhiteSpace())
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("BOM不存在，展开失败", "015078000018577", SubSystemType.MFG));
                return;
            }
            // Loads the full MO and lets PPBOGaldeRoHelper build a material list holding the
            // expansion rows; an empty result means the children could not be expanded and nothing
            // is changed.
            List<DynamicObject> moEntrys = GetMoDatas(moId);
            DynamicObject ppbom = PPBOGaldeRoHelper.AddExpandRToPPBOMEntrys(this.Context, moEntrys, subRowEntry, isSkipLayer);
            if (ObjectUtils.IsNullOrEmpty(ppbom))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("展开子项物料失败，请检查子项物料是否分配到使用组织下或是否生效!", "015078000038345", SubSystemType.MFG));
                return;
            }
            // Sets the form-level IsExpand flag and the row's FIsExpand before merging, so a
            // second expansion of this row is refused and the next save reloads the view.
            this.IsExpand = true;
            this.Model.SetValue("FIsExpand", true, this.View.GetControl<EntryGrid>("FEntity").GetSelectedRows()[0]);
            this.RefreshPPbomEntry(bom, ppbom, entryEntity, isSkipLayer);

            // Logs the expansion with the bill number and the row's Seq.
            this.WriteBomExpandLog(subRowEntry, MFGBillUtil.GetValue<string>(this.View.Model, "FBillNo"));
        }
        /// <summary>
        /// BOM展开日志记录
        /// </summary>
        private void WriteBomExpandLog(DynamicObject entryData, string billNo)
        {
            // Writes one operation log entry for the expanded row, under the PRD_PPBOM object
            // type.
            LogObject logObject = new LogObject();
            int seq = entryData.GetDynamicValue<int>("Seq");
            string description = string.Format(ResManager.LoadKDString("生产用料清单{0}第{1}行分录BOM展开成功", "015078000025212", SubSystemType.MFG), billNo, seq);
            logObject = new LogObject()
            {
                Description = description,
                Environment = OperatingEnvironment.PC,
                OperateName = ResManager.LoadKDString("BOM展开", "015078000025211", SubSystemType.MFG),
                ObjectTypeId = "PRD_PPBOM",
                SubSystemId = "47"
            };
            LogServiceHelper.WriteLog(this.Context, logObject);
        }
        /// <summary>
        /// BOM根据替换信息（物料 数量 损耗 携带特征）添加到用料清单中]
        /// </summary>
        /// <param name="bomDynamic">对应的BOM业务对象</param>
        /// <param name="ppbomData">当前ppbom业务对象</param>
        private void RefreshPPbomEntry(DynamicObject bomDynamic, DynamicObject ppbomData, EntryEntity entity, bool isRet)
        {
            #region 获取用料清单主子实体数据和当前分录数据
            // Merges the expansion result into the current grid: new rows are collected per BOM
            // entry, appended with shifted Seq and replace groups, the expanded row is zeroed,
            // deleted or moved, and Seq is renumbered.
            string entityKey = "FEntity";
            DynamicObjectCollection ppbomEntrys = ppbomData.GetDynamicValue<DynamicObjectCollection>("PPBomEntry");
            DynamicObject selectedRowEntry = this.View.GetSelectedRowDatas(entity.Key).FirstOrDefault();
            #endregion 获取用料清单主子实体数据和当前分录数据

            #region  构建过滤器和查询分录数据集
            // Reads the BOM's tree entry ids; their order drives the order in which new rows are
            // collected.
            long bomId = Convert.ToInt64(bomDynamic["ID"]);
            List<String> selectFields = new List<string>();
            string bomEntryKey = string.Format("{0}_FENTRYID", "FTreeEntity");
            selectFields.Add(bomEntryKey);

            QueryBuilderParemeter parameter = new QueryBuilderParemeter()
            {
                FormId = "ENG_BOM",
                SelectItems = SelectorItemInfo.CreateItems(selectFields.ToArray()),
                //查询条件，为Sql语句，可以通过赋值@ParameterName的方式使用参数。
                FilterClauseWihtKey = string.Format("FID = @BOMID")
            };
            //传入这两个参数，就执行返回Sql语句获取的是数据列表
            SqlParam sqlParam = new SqlParam("@BOMID", KDDbType.Int64, bomId);
            DynamicObjectCollection retBomEntrys = QueryServiceHelper.GetDynamicObjectCollection(this.Context, parameter, new List<SqlParam>() { sqlParam });
            #endregion 构建过滤器和查询分录数据集

            #region 替换PPBOM中的数据
            List<long> bomEntryIds = retBomEntrys.GetDynamicObjectColumnValues<long>(bomEntryKey).ToList();
            List<DynamicObject> cachedPPBOMEntry = new List<DynamicObject>();

            //直接将除原始被替代行的数据，直接替换对应关系行数据为BOM展开行
            Dictionary<long, IGrouping<long, DynamicObject>> ppbomBomEntrys = ppbomEntrys
                .Where(w => w.GetDynamicValue<long>("ID") == 0L)
                .GroupBy(g => g.GetDynamicValue<long>("BOMEntryID"))
                .ToDictionary(d => d.Key);
            // New rows in the built list (ID 0) are first grouped by BOMEntryID so each BOM entry
            // finds its rows.
            long entryPrdOrgId = ppbomData.GetDynamicValue<long>("PrdOrgId_Id");
            // With the production parameter IsSkipExpand on, and if any new row's PathEntryID has
            // a second segment matching a BOM entry id, rows are regrouped by that segment
            // instead. Example: PathEntryID "100,205,310" groups under 205. Rows whose path has a
            // single segment are then left out.
            bool isSkipExpand = Convert.ToBoolean(SystemParameterServiceHelper.GetParamter(this.Context, entryPrdOrgId, 0L, "MFG_ProducutonParameter", "IsSkipExpand", 0L));
            if (isSkipExpand)
            {
                if (ppbomEntrys.Any(a => a.GetDynamicValue<long>("ID") == 0L && !a.GetDynamicValue<string>("PathEntryID").IsNullOrEmptyOrWhiteSpace() && a.GetDynamicValue<string>("PathEntryID").Split(',').Count() > 1
                    && bomEntryIds.Contains(Convert.ToInt64(a.GetDynamicValue<string>("PathEntryID").Split(',')[1]))))
                {
                    ppbomBomEntrys = ppbomEntrys
                         .Where(w => w.GetDynamicValue<long>("ID") == 0L && !w.GetDynamicValue<string>("PathEntryID").IsNullOrEmptyOrWhiteSpace() && w.GetDynamicValue<string>("PathEntryID").Split(',').Count() > 1)
                         .GroupBy(g => Convert.ToInt64(g.GetDynamicValue<string>("PathEntryID").Split(',')[1]))
                         .ToDictionary(d => d.Key);
                }
            }
            // For each matched row the not-picked quantities become must minus picked, in both
            // units. Example: MustQty 10 and PickedQty 3 give NoPickedQty 7. When the expanded row
            // was added manually, its children's BOMEntryID is cleared to 0 as well.
            foreach (long item in bomEntryIds)
            {
                IGrouping<long, DynamicObject> curBomEntrys;
                if (ppbomBomEntrys.TryGetValue(item, out curBomEntrys))
                {
                    foreach (DynamicObject bomRow in curBomEntrys)
                    {
                        //理应发
                        decimal mustQty = bomRow.GetDynamicValue<decimal>("MustQty");
                        decimal baseMustQty = bomRow.GetDynamicValue<decimal>("BaseMustQty");
                        //已发
                        decimal pickQty = bomRow.GetDynamicValue<decimal>("PickedQty");
                        decimal basePickQty = bomRow.GetDynamicValue<decimal>("BasePickedQty");
                        bomRow.SetDynamicObjectItemValue("NoPickedQty", mustQty - pickQty);
                        bomRow.SetDynamicObjectItemValue("BaseNoPickedQty", baseMustQty - basePickQty);
                        if (selectedRowEntry.GetDynamicValue<long>("BOMEntryID") == 0L)
                        {
                            bomRow.SetDynamicObjectItemValue("BOMEntryID", 0);
                        }
                        cachedPPBOMEntry.Add(bomRow);
                    }
                }
            }
            //清除无数据行
            this.Model.ClearNoDataRow();
            // The maximums are taken over the rows left after empty rows are cleared.
            DynamicObjectCollection ppbomEntryD = this.Model.GetEntityDataObject(this.Model.BusinessInfo.GetEntity(entityKey));
            long retMaxRplGrp = ppbomEntryD.Max(o => o.GetDynamicValue<long>("ReplaceGroup"));
            long retMaxSeq = ppbomEntryD.Max(o => o.GetDynamicValue<long>("SEQ"));

            // New rows are appended in their own Seq order, numbered on from the current maximum
            // Seq, and their replace groups are shifted by the current maximum group so they do
            // not clash with existing groups. Example: max Seq 8 and max group 5 turn new rows
            // with groups 1 and 2 into Seq 9 and 10 with groups 6 and 7.
            List<DynamicObject> entryDatas = cachedPPBOMEntry.OrderBy(o => o.GetDynamicValue<long>("SEQ")).ToList();

            foreach (DynamicObject item in entryDatas)
            {
                long rplGrp = item.GetDynamicValue<long>("ReplaceGroup");
                item.SetDynamicObjectItemValue("SEQ", retMaxSeq += 1L);
                item.SetDynamicObjectItemValue("ReplaceGroup", rplGrp + retMaxRplGrp);
                ppbomEntryD.Add(item);
            }

            List<DynamicObject> eleEntryRow = new List<DynamicObject>();
            DynamicObject entRow = this.View.GetSelectedRowDatas(entity.Key).FirstOrDefault();
            // The expanded row's push status is judged from re-queried quantities when it is
            // saved; an unsaved row gets an empty list and counts as not pushed.
            long entryId = entRow.GetDynamicValue<long>("Id");
            if (entryId != 0L)
            {
                QueryBuilderParemeter qParam = new QueryBuilderParemeter();
                qParam.FormId = "PRD_PPBOM";
                qParam.SelectItems = SelectorItemInfo.CreateItems(new string[] { "FEntity_FEntryId", "FSelPickedQty", "FPickedQty", "FSelRePickedQty",
                    "FRePickedQty", "FSelPrcdReturnQty", "FScrapQty", "FProcessDefectReturnQty","FWipQty","FSelTranslateQty","FTranslateQty",
                    "FStockReadyQty","FSelIssueQty","FMaterialType","FNoPickedQty","FReturnAppSelQty" });
                qParam.FilterClauseWihtKey = string.Format("t1.FENTRYID ={0}", entryId);
                eleEntryRow = QueryServiceHelper.GetDynamicObjectCollection(View.Context, qParam).ToList();
            }

            bool isPush = this.IsPush(this.View.GetControl<EntryGrid>(entityKey).GetSelectedRows()[0], eleEntryRow);

            /* 剔除自身引用被脏读了 而误判是否在下游单据被关联 **/
            if (!isPush && entryId != 0L)
            {
                //用料清单变更
                QueryBuilderParemeter qParam = new QueryBuilderParemeter();
                // A saved row with no downstream quantities still counts as pushed if a
                // material-list change bill refers to its entry id.
                qParam.FormId = "PRD_PPBOMChange";
                qParam.SelectItems = SelectorItemInfo.CreateItems(new string[] { "FEntity_FEntryId" });
                qParam.FilterClauseWihtKey = string.Format("FPPBOMENTRYID ={0}", entryId);
                eleEntryRow = QueryServiceHelper.GetDynamicObjectCollection(View.Context, qParam).ToList();
                if (!ListUtils.IsEmpty(eleEntryRow))
                {
                    isPush = true;
                }
            }
            //被替换生产用料清单选中子项物料行修改物料  必须是从物料清单带出的行
            if (isRet)
            {
                // Rework case: if the expanded component is not the header material, the original
                // row gets numerator 0 when pushed and is deleted otherwise. If it is the header
                // material and the row is unsaved, it is replaced by a clone added at the end.
                long oldMaterialId = selectedRowEntry.GetDynamicValue<long>("MaterialID_Id");
                long masterMaterialId = MFGBillUtil.GetValue<long>(Model, "FMaterialID");
                if (oldMaterialId != masterMaterialId)
                {
                    if (isPush)
                    {
                        this.Model.SetValue("FNumerator", 0, ((EntryGrid)this.View.GetControl("FEntity")).GetSelectedRows()[0]);
                    }
                    else
                    {
                        this.Model.DeleteEntryRow(entityKey, this.View.GetControl<EntryGrid>(entityKey).GetSelectedRows()[0]);
                    }
                }
                else if (selectedRowEntry.GetDynamicValue<long>("ID") == 0L)
                {
                    DynamicObject newEnRow = Kingdee.BOS.Orm.OrmUtils.Clone(selectedRowEntry, false, true) as DynamicObject;
                    ppbomEntryD.Remove(selectedRowEntry);
                    ppbomEntryD.Add(newEnRow);
                }

            }
            else
            {
                // 是否存在下游单据
                if (isPush)
                {
                    //若存在下游单据数据 清空选中行的数量
                    this.Model.SetValue("FNumerator", 0, ((EntryGrid)this.View.GetControl("FEntity")).GetSelectedRows()[0]);
                }
                else
                {
                    // Without downstream documents the expanded row itself is removed, leaving
                    // only its children.
                    this.Model.DeleteEntryRow(entityKey, this.View.GetControl<EntryGrid>(entityKey).GetSelectedRows()[0]);
                }
            }
            //重排序号为连续数字 ,设置替代组字段
            int index = 1;
            // Seq is rewritten as 1, 2, 3 and so on over the final row order; then
            // PPBOGaldeRoHelper recomputes replace-group values, reference objects are loaded for
            // all rows, and only the entry grid is redrawn.
            foreach (DynamicObject currentEntryRow in ppbomEntryD)
            {
                currentEntryRow.SetDynamicObjectItemValue("SEQ", index);
                index++;
            }
            PPBOGaldeRoHelper.SetReplaceGroupValue(this.Context, ppbomEntryD.ToList());

            // 加载引用对象
            DBServiceHelper.LoadReferenceObject(this.Context, ppbomEntryD.ToArray(), entity.DynamicObjectType, true);

            // 界面刷新 持久化已经在实体中体现的数据
            this.View.UpdateView(entityKey);
            #endregion
        }

        /// <summary>
        /// 获取生产订单数据
        /// </summary>
        /// <param name="moId"></param>
        /// <returns></returns>
        private List<DynamicObject> GetMoDatas(long moId)
        {
            // Loads the MO by id with the full PRD_MO metadata type and returns it as a list.
            FormMetadata meta = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "PRD_MO", true);
            DynamicObjectType dynamicObjectType = meta.BusinessInfo.GetDynamicObjectType();
            return BusinessDataServiceHelper.Load(this.Context, new object[] { moId }, dynamicObjectType).ToList();
        }
        /// <summary>
        /// 应发数量修改
        /// </summary>
        /// <param name="e"></param>
        private void MustQtyModify(BarItemClickEventArgs e)
        {
            // Requires saved data; this check shows an error but does not set e.Cancel, unlike the
            // later checks.
            if (this.Model.DataChanged)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("界面有变动,请先保存单据", "015078000038969", SubSystemType.MFG));
                return;
            }
            string opStatus = MFGBillUtil.GetValue<string>(this.Model, "FMOStatus");
            // FMOStatus, filled in AfterBindData, blocks the dialog when it is "6" or "7".
            if (opStatus == "6" || opStatus == "7")
            {
                this.View.ShowMessage(ResManager.LoadKDString("生产订单状态不为计划，计划确认，下达，开工，完工状态", "015078000038979", SubSystemType.MFG));
                e.Cancel = true;
                return;
            }
            Entity entryEntity = this.View.BusinessInfo.GetEntryEntity("FEntity");
            int[] SelectedRow = ((EntryGrid)this.View.GetControl("FEntity")).GetSelectedRows();

            if (SelectedRow[0] < 0)
            {
                return;
            }
            List<DynamicObject> entryDatas = this.View.GetSelectedRowDatas(entryEntity.Key).ToList();
            // The use-rate range limit comes from the form's parameter data and is handed to the
            // dialog.
            decimal limit = this.Model.ParameterData.GetDynamicObjectItemValue<decimal>("UseRateRange");
            List<long> ids = new List<long>();
            long billId = this.Model.DataObject.GetDynamicValue<long>("Id");
            ids.Add(billId);
            // Only saved entries can be modified; if none of the selected rows has an id, the
            // action stops.
            List<long> entryIds = entryDatas
                .Where(w => w.GetDynamicValue<long>("Id") != 0L).Select(s => s.GetDynamicValue<long>("Id")).ToList();
            if (ListUtils.IsEmpty(entryIds))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("所选的用料清单分录未保存过，请先保存", "015078000021674", SubSystemType.MFG));
                e.Cancel = true;
                return;
            }
            Dictionary<long, List<long>> lstEntryIds = new Dictionary<long, List<long>>();
            lstEntryIds.Add(billId, entryIds);
            var objs = new List<DynamicObject>() { this.Model.DataObject };
            string billNo = this.Model.DataObject.GetDynamicValue<string>("BillNo");
            // 打开插件表单
            DynamicFormShowParameter parameter = new DynamicFormShowParameter();
            // The modal PRD_PPBPOMMQMODIFY form receives the bill id, the entry ids, the
            // bill-to-entries map, the limit and the current bill object.
            parameter.OpenStyle.ShowType = ShowType.Modal;

            parameter.FormId = "PRD_PPBPOMMQMODIFY";
            parameter.CustomComplexParams.Add("PPBOMIDS", ids);
            parameter.CustomComplexParams.Add("PPBOMENTRYIDS", entryIds);
            parameter.CustomComplexParams.Add("UseRateRange", limit);
            parameter.CustomComplexParams.Add("DICPPBOMIDS", lstEntryIds);
            parameter.CustomComplexParams.Add("PPBOMDATAS", objs);
            parameter.CustomParams.Add("FORMID", "PRD_PPBOM");
            this.View.ShowForm(parameter, delegate (FormResult result)
            {
                // A dialog closed without return data does nothing. On success the grid is
                // redrawn, focus returns to the first selected row and one log line per selected
                // row is written; on failure operation and validation messages are shown together.
                if (result.ReturnData.IsNullOrEmpty())
                {
                    return;
                }
                IOperationResult operateResult = result.ReturnData as IOperationResult;
                if (operateResult.IsSuccess)
                {
                    this.View.UpdateView("FEntity");
                    this.View.GetControl<EntryGrid>(entryEntity.Key).SetFocusRowIndex(SelectedRow[0]);
                    this.WriteLog(entryDatas, billNo);
                }
                else
                {
                    StringBuilder operateMsg = new StringBuilder();
                    if (!ListUtils.IsEmpty(operateResult.OperateResult))
                    {
                        foreach (OperateResult item in operateResult.OperateResult)
                        {
                            operateMsg.AppendLine(item.Message);
                        }
                    }
                    if (!ListUtils.IsEmpty(operateResult.ValidationErrors))
                    {
                        foreach (var item in operateResult.ValidationErrors)
                        {
                            operateMsg.AppendLine(item.Message);
                        }
                    }
                    if (operateMsg.Length > 0)
                    {
                        this.View.ShowErrMessage(operateMsg.ToString());
                    }
                }
            });
        }

        /// <summary>
        /// 应发修改记录日志
        /// </summary>
        /// <param name="entryDatas"></param>
        /// <param name="billNo"></param>
        private void WriteLog(List<DynamicObject> entryDatas, string billNo)
        {
            // Builds one log entry per row and writes them in a single batch; an empty row list
            // writes nothing.
            List<LogObject> logObjects = new List<LogObject>();
            LogObject logObject = new LogObject();
            foreach (DynamicObject item in entryDatas)
            {
                int seq = item.GetDynamicValue<int>("Seq");
                string description = string.Format(ResManager.LoadKDString("生产用料清单{0}第{1}行分录应发修改成功", "015078000038980", SubSystemType.MFG), billNo, seq);

                logObject = new LogObject()
                {
                    Description = description,
                    Environment = OperatingEnvironment.PC,
                    OperateName = ResManager.LoadKDString("应发修改", "015078000038975", SubSystemType.MFG),
                    ObjectTypeId = "PRD_PPBOM",
                    SubSystemId = "47"
                };
                logObjects.Add(logObject);
            }
            if (logObjects.Count > 0)
            {
                LogServiceHelper.BatchWriteLog(this.Context, logObjects);
            }
        }

        /// <summary>
        /// 获取父项物料
        /// </summary>
        /// <param name="e"></param>
        private void GetParentMtrl(BarItemClickEventArgs e)
        {
            // Requires saved data and at least one BOM-derived row; otherwise the action is
            // cancelled with a message.
            if (this.Model.DataChanged)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("界面有变动,请先保存单据", "015078000038969", SubSystemType.MFG));
                e.Cancel = true;
                return;
            }
            DynamicObjectCollection entrys = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("PPBomEntry");
            if (ListUtils.IsEmpty(entrys))
            {
                this.View.ShowMessage(ResManager.LoadKDString("表体子项明细为空，无需获取父项物料", "015078000028460", SubSystemType.MFG));
                e.Cancel = true;
                return;
            }

            List<DynamicObject> bomEntrys = entrys.Where(w => w.GetDynamicValue<long>("BOMEntryID") != 0L).ToList();
            if (ListUtils.IsEmpty(bomEntrys))
            {
                this.View.ShowMessage(ResManager.LoadKDString("表体子项明细不存在由物料清单携带过来的分录，无需获取父项物料", "015078000027149", SubSystemType.MFG));
                e.Cancel = true;
                return;
            }
            List<long> topMaterialIds = new List<long>();
            List<long> parentMaterialIds = new List<long>();

            // PathEntryID is a comma-separated chain of BOM entry ids: the first is the top, the
            // second-to-last the direct parent. Example: "10,20,30" gives top 10 and parent 20;
            // "10,20" gives 10 for both. Single-entry paths are skipped.
            foreach (DynamicObject row in bomEntrys)
            {
                string pathEntryId = row.GetDynamicValue<string>("PathEntryID");
                if (!pathEntryId.IsNullOrEmptyOrWhiteSpace())
                {
                    List<string> bomPath = pathEntryId.Split(',').ToList();
                    if (bomPath.Count() != 1)
                    {
                        topMaterialIds.Add(Convert.ToInt64(bomPath[0]));
                        int count = bomPath.Count;
                        parentMaterialIds.Add(Convert.ToInt64(bomPath[count - 2]));
                    }
                }
            }
            if (ListUtils.IsEmpty(topMaterialIds) && ListUtils.IsEmpty(parentMaterialIds))
            {
                this.View.ShowMessage(ResManager.LoadKDString("表体子项明细分录都不是其他物料展开的子项，无需获取父项物料", "015078000027150", SubSystemType.MFG));
                return;
            }
            Dictionary<long, IGrouping<long, DynamicObject>> topBomEntry = new Dictionary<long, IGrouping<long, DynamicObject>>();

            // Both id lists are deduplicated, loaded in one call each and grouped by BOMENTRYID
            // for lookup.
            List<DynamicObject> topBomEntrys = PPBOGaldeRoHelper.GetBomDatas(this.Context, topMaterialIds.Distinct().ToList());
            if (!ListUtils.IsEmpty(topBomEntrys))
            {
                topBomEntry = topBomEntrys.GroupBy(g => g.GetDynamicValue<long>("BOMENTRYID")).ToDictionary(d => d.Key);
            }

            Dictionary<long, IGrouping<long, DynamicObject>> parentMaterialEntry = new Dictionary<long, IGrouping<long, DynamicObject>>();
            List<DynamicObject> parMtrlBomEntrys = PPBOGaldeRoHelper.GetBomDatas(this.Context, parentMaterialIds.Distinct().ToList());
            if (!ListUtils.IsEmpty(parMtrlBomEntrys))
            {
                parentMaterialEntry = parMtrlBomEntrys.GroupBy(g => g.GetDynamicValue<long>("BOMENTRYID")).ToDictionary(d => d.Key);
            }
            // Second pass: each row's top and parent entry ids are mapped to their MTRLID and
            // written to FTOPMATERIALID and FPARENTMATERIALID; ids with no loaded BOM data leave
            // the fields as they are.
            foreach (DynamicObject row in bomEntrys)
            {
                string pathEntryId = row.GetDynamicValue<string>("PathEntryID");
                if (!pathEntryId.IsNullOrEmptyOrWhiteSpace())
                {
                    List<string> bomPath = pathEntryId.Split(',').ToList();
                    if (bomPath.Count() != 1)
                    {
                        int index = entrys.IndexOf(row);
                        long topId = Convert.ToInt64(bomPath[0]);
                        IGrouping<long, DynamicObject> topRows;
                        if (topBomEntry.TryGetValue(topId, out topRows))
                        {
                            long topMaterialId = topRows.FirstOrDefault().GetDynamicValue<long>("MTRLID");
                            this.Model.SetValue("FTOPMATERIALID", topMaterialId, index);
                        }
                        int count = bomPath.Count;
                        long parentId = Convert.ToInt64(bomPath[count - 2]);//识别为父项BOM
                        IGrouping<long, DynamicObject> parentRows;
                        if (parentMaterialEntry.TryGetValue(parentId, out parentRows))
                        {
                            long parentMaterialId = parentRows.FirstOrDefault().GetDynamicValue<long>("MTRLID");
                            this.Model.SetValue("FPARENTMATERIALID", parentMaterialId, index);
                        }
                    }
                }
            }

            // The bill is saved at once; on failure, operation and validation messages are joined
            // into one error.
            IOperationResult operationResult = this.View.Model.Save();
            if (operationResult.IsSuccess)
            {
                this.View.ShowMessage(ResManager.LoadKDString("获取父项物料成功", "015078000028461", SubSystemType.MFG));
            }
            else
            {
                StringBuilder operateMsg = new StringBuilder();
                if (!ListUtils.IsEmpty(operationResult.OperateResult))
                {
                    foreach (OperateResult item in operationResult.OperateResult)
                    {
                        operateMsg.AppendLine(item.Message);
                    }
                }
                if (!ListUtils.IsEmpty(operationResult.ValidationErrors))
                {
                    foreach (var item in operationResult.ValidationErrors)
                    {
                        operateMsg.AppendLine(item.Message);
                    }
                }
                if (operateMsg.Length > 0)
                {
                    this.View.ShowErrMessage(operateMsg.ToString());
                }
            }
        }

        /// <summary>
        /// 替代消耗调整
        /// </summary>
        /// <param name="e"></param>
        private void TdConsume(BarItemClickEventArgs e)
        {
            if (this.Model.DataChanged)
            {
                this.View.ShowErrMessage("界面有变动,请先保存单据");
                e.Cancel = true;
                return;
            }
            DynamicObjectCollection entrys = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("PPBomEntry");
            if (ListUtils.IsEmpty(entrys))
            {
                this.View.ShowMessage("表体子项明细为空，无需进行替代消耗调整");
                e.Cancel = true;
                return;
            }
            Dictionary<long, string> dicMoEntryIdAndBill = new Dictionary<long, string>();
            // The consumption update is keyed by this bill's MO entry id together with its MO
            // type, and the whole view is refreshed afterwards to show the updated values.
            long moEntryId = this.Model.DataObject.GetDynamicValue<long>("MOEntryID");
            string moTypeId = this.Model.DataObject.GetDynamicValue<string>("MOType_Id");
            dicMoEntryIdAndBill.Add(moEntryId, moTypeId);
            MFGServiceHelper.UpdateConsumeAndNoInStockQty(this.Context, dicMoEntryIdAndBill);
            this.View.ShowMessage("替代消耗调整成功");
            //刷新界面
            this.View.Refresh();
        }
        #endregion
        #region 单据体按钮事件
        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            // Only the FMoBillNo1 button cell opens the MO; a row index of -1 does nothing.
            base.EntryButtonCellClick(e);
            //根据用料清单中携带过来的生产订单编号 快速打开单据功能(查看权限)
            if (!StringUtils.EqualsIgnoreCase(e.FieldKey, "FMoBillNo1"))
            {
                return;
            }
            if (e.Row != -1)
            {
                long moId = MFGBillUtil.GetValue<long>(this.View.Model, "FMoId1", e.Row);
                PermissionAuthResult authResult = null;
                PermissionAuthResult viewAuthResult = null;
                BusinessObject businessObject = new BusinessObject() { Id = "PRD_MO" };
                // Two permission items are checked on PRD_MO: if the first passes, the MO opens
                // for editing; if only the second passes, it opens read-only; if neither passes, a
                // message is shown.
                authResult = PermissionServiceHelper.FuncPermissionAuth(this.View.Context, businessObject, "f323992d896745fbaab4a2717c79ce2e");
                viewAuthResult = PermissionServiceHelper.FuncPermissionAuth(this.View.Context, businessObject, "6e44119a58cb4a8e86f6c385e14a17ad");
                if (!authResult.Passed)
                {
                    if (!viewAuthResult.Passed)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("您没有生产订单的“查看”权限！", "015078000021010", SubSystemType.MFG));
                        return;
                    }
                    MFGBillUtil.ShowBillForm(this.View, "PRD_MO", moId, OperationStatus.VIEW);
                    return;
                }
                MFGBillUtil.ShowBillForm(this.View, "PRD_MO", moId, OperationStatus.EDIT);
            }
        }
        #endregion

        /// <summary>
        /// newValue is the new id of whichever stock field changed. When it and both stock fields
        /// are 0, the status is set to the fixed id 10000. If the changed field was cleared, the
        /// remaining stock is used instead.
        /// </summary>
        private void SetStockStatus(DataChangedEventArgs e)
        {
            long newValue = Convert.ToInt64(e.NewValue);
            long stockId = MFGBillUtil.GetValue<long>(View.Model, "FStockID", e.Row);
            long transForStockId = MFGBillUtil.GetValue<long>(View.Model, "FSrcTransStockId", e.Row);
            if (newValue == 0L && stockId == 0L && transForStockId == 0L)
            {
                Model.SetValue("FStockStatusId", 10000, e.Row);
                return;
            }
            if (newValue == 0L)
            {
                newValue = stockId == 0 ? transForStockId : stockId;
            }
            // The stock's default status wins; without one, the first id resolved from its
            // comma-separated status types is used, and if none resolve the status is left
            // unchanged.
            QueryBuilderParemeter parameter = new QueryBuilderParemeter();
            parameter.FormId = "BD_STOCK";
            parameter.SelectItems = SelectorItemInfo.CreateItems("FSTOCKID", "FDEFSTOCKSTATUSID", "FSTOCKSTATUSTYPE");
            // FSTOCKID = {0}
            parameter.FilterClauseWihtKey = string.Format("FSTOCKID={0}", newValue);
            DynamicObjectCollection stocks = MFGServiceHelper.GetDynamicObjectCollection(this.Context, parameter);
            long defStockStatus = stocks.Select(s => s.GetDynamicValue<long>("FDEFSTOCKSTATUSID")).FirstOrDefault();
            if(defStockStatus != 0L)
            {
                Model.SetValue("FStockStatusId", defStockStatus, e.Row);
            }
            else if (defStockStatus == 0L)
            {
                string stockStatusTyp = stocks.Select(s => s.GetDynamicValue<string>("FSTOCKSTATUSTYPE")).FirstOrDefault();
                List<string> lstStockStatus = new List<string>();
                lstStockStatus = new List<string>(Convert.ToString(stockStatusTyp).Split(','));
                if (lstStockStatus != null)
                {
                    List<long> lstStatusId = PPBOGaldeRoHelper.GetStatusId(this.Context, lstStockStatus);
                    if (!ListUtils.IsEmpty(lstStatusId))
                    {
                        Model.SetValue("FStockStatusId", lstStatusId[0], e.Row);
                    }

                }
            }
        }

        /// <summary>
        /// PICKMTRL and BACKFLUSH refill supply org and issue stock for direct picking; DIRECT and
        /// TRANSFER set the supply org to the production org with the workshop's WIP stock and also
        /// fill the transfer-out org and stock. Other issue types change nothing.
        /// </summary>
        private void ChangeStockDataByIssueType(DataChangedEventArgs e)
        {
            Enu_IssueType issueType = (Enu_IssueType)OtherExtend.ConvertTo<int>(e.NewValue, 0);
            switch (issueType)
            {
                case Enu_IssueType.PICKMTRL:
                case Enu_IssueType.BACKFLUSH:
                    SetOrgAndStockByDirect(e.Row);
                    break;
                case Enu_IssueType.DIRECT:
                case Enu_IssueType.TRANSFER:
                    SetSupplyOrgAndStockWithAllocate(e.Row);
                    SetTransOrgAndStockWithAllocate(e.Row);
                    break;
            }
        }

        /// <summary>
        /// 直接领用发料仓库数据维护
        /// </summary>
        /// <param name="rowIndex">行索引</param>
        /// <result></result>
        private void SetOrgAndStockByDirect(int rowIndex)
        {
            // Supply org comes from GetOrgId, and issue stock and location from
            // GetSubMtrlStockInfo.
            long orgId = GetOrgId(rowIndex);
            Model.SetValue("FSupplyOrg", orgId, rowIndex);
            long subMtrlStock;
            long subMtrlStockLoc;
            GetSubMtrlStockInfo(rowIndex, out subMtrlStock, out subMtrlStockLoc);
            SetStock("FStockID", "FStockLOCID", subMtrlStock, subMtrlStockLoc, rowIndex);
        }

        /// <summary>
        /// 自制发料仓库数据维护
        /// </summary>
        /// <param name="rowIndex">行索引</param>
        /// <result></result>
        private void SetSupplyOrgAndStockWithAllocate(int rowIndex)
        {
            // The header production org becomes the supply org; stock and location are the
            // workshop's WIP stock and location, or 0 when no workshop is set.
            Model.SetValue("FSupplyOrg", MFGBillUtil.GetValue<long>(this.Model, "FPrdOrgId", -1), rowIndex);
            long wipStock = 0L;
            long wipStockloc = 0L;
            DynamicObject workShop = MFGBillUtil.GetValue<DynamicObject>(this.Model, "FWorkshopID", -1);
            if (workShop != null)
            {
                wipStock = workShop.GetDynamicValue<long>("WIPStockID_Id");
                wipStockloc = workShop.GetDynamicValue<long>("WIPLocationID_Id");
            }
            SetStock("FStockID", "FStockLOCID", wipStock, wipStockloc, rowIndex);
        }

        /// <summary>
        /// 调出发料仓库数据维护
        /// </summary>
        /// <param name="rowIndex">行索引</param>
        /// <result></result>
        private void SetTransOrgAndStockWithAllocate(int rowIndex)
        {
            // The transfer-out org and stock use the same org and stock sources as direct picking.
            long orgId = GetOrgId(rowIndex);
            Model.SetValue("FSrcTransOrgId", orgId, rowIndex);
            long subMtrlStock;
            long subMtrlStockLoc;
            GetSubMtrlStockInfo(rowIndex, out subMtrlStock, out subMtrlStockLoc);
            SetStock("FSrcTransStockId", "FSrcTransStockLocId", subMtrlStock, subMtrlStockLoc, rowIndex);
        }

        /// <summary>
        /// Skip rows and manual rows use the production org; BOM rows use the supply org of their
        /// BOM entry when it is non-zero, and the production org otherwise.
        /// </summary>
        private long GetOrgId(int row)
        {
            bool isSkip = MFGBillUtil.GetValue<bool>(this.Model, "FIsSkip", row);
            long prdOrgId = MFGBillUtil.GetValue<long>(this.Model, "FPrdOrgId", -1);
            long bomEntryId = MFGBillUtil.GetValue<long>(this.Model, "FBOMEntryID", row);
            if (isSkip || bomEntryId == 0L)
            { return prdOrgId; }
            QueryBuilderParemeter parameter = new QueryBuilderParemeter();
            parameter.FormId = "ENG_BOM";
            parameter.SelectItems = SelectorItemInfo.CreateItems("FSUPPLYORG");
            parameter.FilterClauseWihtKey = string.Format("FEntryID=@FEntryID");
            List<SqlParam> vars = new List<SqlParam>() { new SqlParam("@FEntryID", KDDbType.Int64, bomEntryId) };
            DynamicObject bom = (QueryServiceHelper.GetDynamicObjectCollection(this.View.Context, parameter, vars) as DynamicObjectCollection)
                .FirstOrDefault();
            if (bom != null)
            {
                long supplyOrg = bom.GetDynamicValue<long>("FSUPPLYORG");
                if (supplyOrg != 0L)
                {
                    return supplyOrg;
                }
                else
                {
                    return prdOrgId;
                }
            }
            return prdOrgId;
        }

        /// <summary>
        /// Manual or skip rows take the material's default stocks; BOM rows first try the stock on
        /// their BOM entry and fall back to the material when that stock is 0.
        /// </summary>
        private void GetSubMtrlStockInfo(int row, out long stock, out long stockloc)
        {
            stock = 0;
            stockloc = 0;
            bool isSkip = MFGBillUtil.GetValue<bool>(this.Model, "FIsSkip", row);
            long bomEntryId = MFGBillUtil.GetValue<long>(this.Model, "FBOMEntryID", row);
            if (bomEntryId == 0L || isSkip)
            {
                if (this.TryGetMtrlStockInfo(row, out stock, out stockloc)) return;
            }
            else
            {
                if (this.TryGetBomStockInfo(row, out stock, out stockloc)) return;
                this.TryGetMtrlStockInfo(row, out stock, out stockloc);
            }
        }

        /// <summary>
        /// Prefers the production page's pick stock and bin; when the pick stock is 0 it uses the
        /// stock page's default stock and place. Every path returns true, and a row with no
        /// material yields 0 and 0.
        /// </summary>
        private bool TryGetMtrlStockInfo(int row, out long stock, out long stockloc)
        {
            stock = 0;
            stockloc = 0;
            var material = this.Model.GetValue("FMaterialID2", row) as DynamicObject;
            if (material == null) return true;
            var producetionDy = (material["MaterialProduce"] as DynamicObjectCollection).First();
            stock = producetionDy.GetDynamicValue<long>("PickStockId_Id");
            stockloc = producetionDy.GetDynamicValue<long>("PickBinId_Id");
            if (stock > 0)
            {
                return true;
            }
            var stockDy = (material["MaterialStock"] as DynamicObjectCollection).First();
            stock = stockDy.GetDynamicValue<long>("StockId_Id");
            stockloc = stockDy.GetDynamicValue<long>("StockPlaceId_Id");
            return true;
        }

        /// <summary>
        /// Finds the row's entry inside the loaded BOM's TreeEntity and returns its stock and
        /// location; returns false when the entry id is 0 or the entry has no stock, so the caller
        /// falls back to the material.
        /// </summary>
        private bool TryGetBomStockInfo(int row, out long stock, out long stockloc)
        {
            stock = 0;
            stockloc = 0;
            DynamicObject bom = MFGBillUtil.GetValue<DynamicObject>(this.Model, "FBOMID", row);
            long bomEntryId = MFGBillUtil.GetValue<long>(this.Model, "FBOMEntryID", row);
            if (bomEntryId == 0) return false;
            DynamicObjectCollection entryRows = bom["TreeEntity"] as DynamicObjectCollection;
            DynamicObject entryRow = entryRows.Where(x => x.GetDynamicValue<long>("Id") == bomEntryId).FirstOrDefault();
            stock = entryRow.GetDynamicValue<long>("STOCKID_Id");
            stockloc = entryRow.GetDynamicValue<long>("STOCKLOCID_Id");
            if (stock == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes the stock first and the location only if the stock field reads back non-zero
        /// after the write, so a location is never set without a stock.
        /// </summary>
        private void SetStock(string stockKey, string stockLocKey, long stock, long stockLoc, int row)
        {
            this.Model.SetValue(stockKey, stock, row);
            if (MFGBillUtil.GetValue<long>(this.Model, stockKey, row) != 0)
            {
                this.Model.SetValue(stockLocKey, stockLoc, row);
            }
        }

        #region 最小发料量
        /// <summary>
        /// 一次计算所有的最小发料量
        /// </summary>
        public void CalEntryMinIssueQty()
        {
            // Recomputes FBaseMinIssueQty for each row flagged ISMinIssueQty; BeforeDoOperation
            // calls it on Save.
            Entity entryEntity = this.View.BusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection entryDatas = this.Model.GetEntityDataObject(entryEntity);
            if (ListUtils.IsEmpty(entryDatas))
            {
                return;
            }
            IEnumerable<DynamicObject> minIssueEntrys = entryDatas.Where(i => i.GetDynamicValue<bool>("ISMinIssueQty", false));
            foreach (DynamicObject row in minIssueEntrys)
            {
                int index = entryDatas.IndexOf(row);
                this.CalMinIssueQty(index);
            }
        }

        /// <summary>
        /// 最小发料量计算
        /// </summary>
        /// <param name="row">行</param>
        private void CalMinIssueQty(int row)
        {
            //检验物料
            DynamicObject mtrlObj = MFGBillUtil.GetValue<DynamicObject>(this.Model, "FMaterialID2", row);
            // A row without material is left unchanged.
            if (ObjectUtils.IsNullOrEmpty(mtrlObj))
            {
                return;
            }
            //基本单位
            long baseUnitId = MFGBillUtil.GetValue<long>(this.Model, "FBaseUnitID1", row);
            // The material's minimum issue quantity is converted from its own unit to the row's
            // base unit, then the row's base must quantity is rounded up to a multiple of it.
            // Example: must 23 with a converted minimum of 10 gives 30.
            DynamicObject producetionDy = (mtrlObj["MaterialProduce"] as DynamicObjectCollection).FirstOrDefault();
            decimal minIssueQty = producetionDy.GetDynamicValue<decimal>("MinIssueQty");
            long minIssueUnitId = producetionDy.GetDynamicValue<long>("MinIssueUnitId_Id");
            long masterId = mtrlObj.GetDynamicValue<long>("msterID");
            GetUnitConvertRateArgs unitConvertRateArgs = new GetUnitConvertRateArgs
            {
                MasterId = masterId,
                SourceUnitId = minIssueUnitId,
                DestUnitId = baseUnitId
            };
            UnitConvert rateConvert = UnitConvertServiceHelper
                .GetUnitConvertRate(this.Context, unitConvertRateArgs);

            decimal baseMustQty = MFGBillUtil.GetValue<decimal>(this.Model, "FBaseMustQty", row);
            decimal minQty = rateConvert.ConvertQty(minIssueQty, "");
            decimal finalQty = this.RoundQtyByMinBatchQty(baseMustQty, minQty);
            this.View.Model.SetValue("FBaseMinIssueQty", finalQty, row);
        }

        /// <summary>
        /// 根据最小批量生产量，对计算量向上舍入处理
        /// </summary>
        /// <param name="qty">待舍入的数量</param>
        /// <param name="minBatchQty">最小批量生产量</param>
        /// <returns>根据最小批量生产量向上舍入后的值</returns>
        private decimal RoundQtyByMinBatchQty(decimal qty, decimal minBatchQty)
        {
            // A non-positive step returns qty unchanged. Otherwise qty is raised to the next
            // multiple when there is a remainder. Example: qty 23, step 10: 23 % 10 = 3, so 23 - 3
            // + 10 = 30; qty 20 stays 20. A negative qty has a non-positive remainder and comes
            // back as is.
            if (minBatchQty <= 0)
            {
                return qty;
            }
            decimal multiples = qty;
            if (qty % minBatchQty > 0)
            {
                multiples = qty - qty % minBatchQty + minBatchQty;
            }
            return multiples;
        }
        #endregion
        #region 字段
        private List<string> lstDelRepGroup = new List<string>();

        /// <summary>
        /// 生产订单类型引用
        /// </summary>
        protected Enu_MoBillType MoBillType = Enu_MoBillType.StdMoType;

        /// <summary>
        /// 分录供应组织过滤器
        /// </summary>
        private Dictionary<long, List<long>> _bufSupplyOrgFilter = new Dictionary<long, List<long>>();
        /// <summary>
        /// 通过组织获取相应的子项物料的使用组织值的缓存键
        /// </summary>
        public struct CacheKey
        {
            /// <summary>
            /// Key for _bufMaterialId; struct equality compares both fields, so each master id and
            /// supply org pair has its own cache entry.
            /// </summary>
            public long msterId;
            public long supplyOrgId;
        }
        /// <summary>
        /// Cache filled by GetMaterialId, kept for the life of the plug-in instance.
        /// </summary>
        private Dictionary<CacheKey, long> _bufMaterialId = new Dictionary<CacheKey, long>();
        #endregion

    }
}
