/*
 * Runs the editing form of a forecast change bill. It locks entry columns according to each row's
 * change type, fills rows from chosen forecast bills, builds SQL filters for the material, BOM,
 * owner and supply-org lookups, and keeps parent and child suite rows in step when rows are copied
 * or deleted. Control comes in through platform event overrides, and several fields carry state
 * from one event to the next: barItemKey, foIsogeny, parentRowId with productType, and suitFoInfo.
 * LockEntity runs again after binding, after a new row, after a save and after a forecast
 * selection, so that enabled states keep following FChangeType.
 */
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.ENG;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill
{
    /// <summary>
    /// Edit-form plug-in for the forecast change bill. All of its work happens inside platform
    /// callbacks, and the private fields declared further down are what link one callback to the
    /// next.
    /// </summary>
    [Description("预测单变更单单据插件")]
    public class FOChangeEdit : AbstractMFGBillPlugIn
    {
        /// <summary>
        /// Registers a rule on FEntity so that SetFieldLock(DynamicObject, object) runs after an F7
        /// pick of FMaterialID. The MTO number and reserve type of that row are then enabled or
        /// disabled according to the newly chosen material's plan strategy.
        /// </summary>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);

            this.View.RuleContainer.AddPluginRule("FEntity", RaiseEventType.AfterF7Select, new Action<DynamicObject, Object>(SetFieldLock), new string[]{"FMaterialID"});
        }
        
        public override void BeforeBindData(EventArgs e)
        {
            // The base call comes first. The column simplification and the invalid-row cleanup
            // then work on the data that is about to be shown.
            base.BeforeBindData(e);
            // 简化单据体列表显示
            this.View.GetControl<EntryGrid>("FEntity").SimplizationAllColumns();

            // 界面加载前过滤数据
            DelInvalidRow();
        }

        public override void AfterBindData(EventArgs e)
        {
            // LockEntity runs only after binding, because it reads FChangeType and FProductType
            // from the bound rows.
            base.AfterBindData(e);
            
            // 锁定界面控件
            LockEntity();

            //lock组套
            Object useSuiteProduct = Kingdee.BOS.ServiceHelper.SystemParameterServiceHelper.GetParamter(this.Context, this.Context.CurrentOrganizationInfo.ID, 0, "SAL_SystemParameter", "UseSuiteProduct", 0);
            // A missing parameter value and the text "false", compared case-insensitively, both
            // turn suite handling off. Any other value turns it on. isSuiteEnable controls the
            // FSUITE material filter and the parent/child cascade on row deletion.
            if (useSuiteProduct == null)
            {
                isSuiteEnable = false;
                this.View.GetControl("FProductType").Visible = false;
                this.View.GetControl("FParentMtrlId").Visible = false;
            }
            else if (StringUtils.EqualsIgnoreCase(useSuiteProduct.ToString(), "false"))
            {
                isSuiteEnable = false;
                this.View.GetControl("FProductType").Visible = false;
                this.View.GetControl("FParentMtrlId").Visible = false;
            }
            else
            {
                isSuiteEnable = true;
                this.View.GetControl("FProductType").Visible = true;
                this.View.GetControl("FParentMtrlId").Visible = true;
            }

            // The multi-org write-off profile is read at org 0. When it is off, the supply org
            // control is disabled for the whole grid.
            bool IsMultiOrgWriteOff = Convert.ToBoolean(MFGServiceHelper.GetSystemProfile(this.Context, 0, "MFG_PLNParam", "IsEnableMultiOrgWriteOff", 0));
            if (!IsMultiOrgWriteOff)
            {
                this.View.GetControl("FSupplyOrgId").Enabled = false;
            }
        }

        /// <summary>
        /// 新增行时以预测组织填充供应组织
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateNewEntryRow(CreateNewEntryEventArgs e)
        {
            // Every row is relocked, because adding a row can run after toolbar actions that
            // change other rows.
            base.AfterCreateNewEntryRow(e);
            // 锁定界面控件
            LockEntity();
            if (e.Entity.Key == "FEntity")
            {
                // barItemKey holds the toolbar key recorded by EntryBarItemClick. A row created
                // from "tbDeleteChild" gets change type 6 and is locked through LockEntityRow with
                // FFoNo and FRemark as the field list.
                if (StringUtils.EqualsIgnoreCase(barItemKey, "tbDeleteChild"))
                {
                    this.Model.SetValue("FChangeType", 6, e.Row);
                    MFGBillUtil.LockEntityRow(View, e.Row, "FEntity", new List<string> { "FFoNo", "FRemark" });
                }

                // Only rows created by the new-row or delete-child buttons get a default supply
                // org. Rows made in other ways, such as by tbCloseEntryLine, keep whatever they
                // already have.
                if (StringUtils.EqualsIgnoreCase(barItemKey, "tbNewEntryRow") || StringUtils.EqualsIgnoreCase("tbDeleteChild", barItemKey))
                {
                    DynamicObject foOrgInfo = MFGBillUtil.GetValue<DynamicObject>(this.Model, "FForeOrg");
                    // Without a forecast org there is nothing to copy, so the row keeps an empty
                    // supply org.
                    if (foOrgInfo == null) { return; }
                    string orgFunctions = foOrgInfo["OrgFunctions"].ToString();
                    // Contains is a substring test on the org-function text, so a value such as
                    // "101,104" passes. These are the same codes that GetSupplyOrgFilterSqlString
                    // accepts, so the default always lies inside the supply-org lookup filter.
                    if  (orgFunctions.Contains("104") || (orgFunctions.Contains("102") && orgFunctions.Contains("103")))
                    {
                        // 供应组织 = 预测组织
                        this.Model.SetValue("FSupplyOrgId", MFGBillUtil.GetValue<long>(this.Model, "FForeOrg"), e.Row);
                        // The refresh is needed because the value is set inside a row-creation
                        // event. Without it the cell would not show the new value.
                        View.UpdateView("FSupplyOrgId", e.Row);
                    }
                }
            }
        }
        /// <summary>
        /// 分录复制行后为变更类型填充默认值
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCopyRow(AfterCopyRowEventArgs e)
        {
            // The change type is read from the source row (e.Row) and written to the copy
            // (e.NewRow).
            base.AfterCopyRow(e);
            var changeType = MFGBillUtil.GetValue<string>(this.View.Model, "FChangeType", e.Row);
            // A copy of a type "3" row becomes type "1", so it is handled as an added line. Copies
            // of other types keep the copied change type.
            if (changeType == "3")
            { 
                // 调整变更类型为新增
                this.View.Model.SetValue("FChangeType", "1", e.NewRow);
            }
        }


        /// <summary>
        /// 拷贝单据后删除所有子件行操作
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCopyData(CopyDataEventArgs e)
        {
            // After a whole bill is copied, every child row (ProductType "2") is removed.
            base.AfterCopyData(e);
            // 删除子件行
            DeleteChildEntrys();
        }

        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);

            switch(e.Key)
            {
                case "FFoNo":
                    // Typing a forecast number without a forecast org cancels the edit.
                    // ValidateFoOrg also shows an error message in that case.
                    if(!ValidateFoOrg())
                    { e.Cancel = true; }
                    // Looks up approved forecasts with this number inside the header's forecast
                    // org. The result is left in suitFoInfo, and SetSuitFo reads it in the
                    // DataChanged that follows.
                    GetSuitFo(Convert.ToString(e.Value));
                    // An unknown number cancels the change. For example, "FO001" typed while no
                    // forecast with that number exists in the chosen org is rejected.
                    if(suitFoInfo == null || suitFoInfo.Count() == 0)
                    { e.Cancel = true; }
                    break;
            }

            if (e.Cancel == true)
            {
                // On a cancel, the cell is redrawn so that it shows the old value again instead of
                // the text that was typed.
                View.UpdateView(e.Key, e.Row);
            }
        }

        /// <summary>
        /// Maps a forecast entry id to its forecast entry seq. SetIsogenyRow fills it when
        /// tbDeleteEntry is clicked, and DelIsogenyRow uses it and then clears it after the delete.
        /// </summary>
        private Dictionary<long,int> foIsogeny = new Dictionary<long, int>();
        /// <summary>
        /// The last entry toolbar key clicked. AfterCreateNewEntryRow reads it to decide how to set
        /// up a new row.
        /// </summary>
        private string barItemKey = String.Empty;
        /// <summary>
        /// BeforeDeleteRow sets this key and AfterDeleteRow uses it. It is either the deleted row's
        /// own FRowId (for a parent) or its FParentRowId (for a child).
        /// </summary>
        private string parentRowId = String.Empty;
        /// <summary>
        /// "0" is the idle state. "1" means the deleted row was a parent, and "2" means it was a
        /// child. AfterDeleteRow resets it after handling a delete.
        /// </summary>
        private string productType = "0";
        /// <summary>
        /// Starts as true until AfterBindData reads the suite-product parameter.
        /// </summary>
        private bool isSuiteEnable = true;
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);

            // The material is read once, before the switch. lastBomId starts at 0, so when there
            // is no material, or no default BOM is found, FBomID is set to 0.
            DynamicObject material = MFGBillUtil.GetValue<DynamicObject>(this.View.Model, "FMaterialID", e.Row);
            long lastBomId = 0;
            switch (e.Field.Key)
            {
                case "FFoNo":
                    SetSuitFo(e);
                    break;
                case "FMaterialID":
                    // Only rows of change type "1" or "5" take a new aux property and BOM when the
                    // material changes. Rows of other types keep their BOM.
                    if (MFGBillUtil.GetValue<string>(this.View.Model, "FChangeType", e.Row) == "1"
                        || MFGBillUtil.GetValue<string>(this.View.Model, "FChangeType", e.Row) == "5")
                    {
                        // 更改物料带出辅助属性类别的默认辅助属性为0，不更改则为Null
                        this.Model.SetValue("FAuxPropId", 0, e.Row);
                        if (!ObjectUtils.IsNullOrEmpty(material))
                        {
                            var matbaseList = material.GetDynamicValue<DynamicObjectCollection>("MaterialBase");
                            if (!ListUtils.IsEmpty<DynamicObject>(matbaseList))
                            {
                                long mastid = material.GetDynamicValue<long>("msterID");
                                long orgid = MFGBillUtil.GetValue<long>(this.Model, "FSupplyOrgId", e.Row);
                                long auxid = MFGBillUtil.GetValue<long>(this.Model, "FAuxPropId", e.Row);

                                var id = Convert.ToInt64(material["Id"]);
                                // Looks for the default Design-use BOM first and falls back to the
                                // Process-use BOM when the result is 0. For example, a material
                                // that has only a process BOM gets that BOM's id.
                                lastBomId = BOGaldeRoHelper.GetDefaultBomKey(this.Context, mastid, orgid, auxid
                                        , Enu_BOMUse.Design);
                                if (lastBomId == 0)
                                {
                                    lastBomId = BOGaldeRoHelper.GetDefaultBomKey(this.Context, mastid, orgid, auxid
                                        , Enu_BOMUse.Process);
                                }
                            }
                        }
                        this.Model.SetValue("FBomID", lastBomId, e.Row);
                    }
                    break;
                case "FStockOrgId":
                    // The owner is cleared before SetOwnerDefValue fills a default from the new
                    // stock org. This keeps an owner from the old stock org from staying on the
                    // row.
                    this.Model.SetValue("FOwnerId", 0, e.Row);
                    this.SetOwnerDefValue("FStockOrgId", e.Row, "FOwnerTypeId", "FOwnerId", 112L, false);
                    break;
                case "FSupplyOrgId":
                    // When the supply org changes, only the Design-use default BOM is looked up,
                    // with no Process fallback, and this applies to every change type.
                    if (!ObjectUtils.IsNullOrEmpty(material))
                    {
                        var matbaseList = material.GetDynamicValue<DynamicObjectCollection>("MaterialBase");
                        if (!ListUtils.IsEmpty<DynamicObject>(matbaseList))
                        {
                            long mastid = material.GetDynamicValue<long>("msterID");
                            long orgid = MFGBillUtil.GetValue<long>(this.Model, "FSupplyOrgId", e.Row);
                            long auxid = MFGBillUtil.GetValue<long>(this.Model, "FAuxPropId", e.Row);

                            lastBomId = BOGaldeRoHelper.GetDefaultBomKey(this.Context, mastid, orgid, auxid
                                , Enu_BOMUse.Design);
                        }
                    }
                    this.Model.SetValue("FBomID", lastBomId, e.Row);
                    break;
            }
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            if (e.FieldKey == "FBomID")
            {
                // The BOM lookup accepts a single selection, because FBomID holds one value per
                // row.
                e.DynamicFormShowParameter.MultiSelect = false;
            }
            //检查前置条件
            e.Cancel = CheckPrecondition(e.FieldKey, e.Row);
            if (e.Cancel)
                return;

            //获得后台过滤条件
            string strFilterCondition = string.Empty;
            bool IsNoRight = GetF7FilterCondition(e.FieldKey, e.Row, out strFilterCondition);

            // When the owner lookup has no rights, the lookup is cancelled. The filter is still
            // set to the " 1 = 0 " text that GetF7FilterCondition produced.
            if (IsNoRight)
            { e.Cancel = true; }
            else if (string.IsNullOrWhiteSpace(strFilterCondition))
                return;

            if (!string.IsNullOrEmpty(e.ListFilterParameter.Filter))
            {
                // An existing filter is kept and the new condition is joined with " And ". For
                // example, "FUseOrgId = 1" and " FSUITE = '0' " give "FUseOrgId = 1 And  FSUITE =
                // '0' ".
                e.ListFilterParameter.Filter = e.ListFilterParameter.Filter + " And " + strFilterCondition;
                return;
            }
            e.ListFilterParameter.Filter = strFilterCondition;
        }

        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            base.EntryBarItemClick(e);
            // The key is recorded before the switch, so AfterCreateNewEntryRow can read it when a
            // toolbar action creates rows.
            barItemKey = e.BarItemKey;
            switch (e.BarItemKey)
            {
                case "tbDeleteEntry":
                    // 删除时获取同源关系
                    SetIsogenyRow();
                    break;
                case "tbCopyEntryRow":
                    // The change type is read from the grid's current row, not from the selected
                    // rows.
                    var changeType = MFGBillUtil.GetValue<int>(this.View.Model, "FChangeType"
                        , this.View.Model.GetEntryCurrentRowIndex("FEntity"), 0, "FEntity");
                    // 走反删除流程时无法使用复制行
                    if (changeType == 2)
                    {
                        e.Cancel = true;
                    }
                    break;
                case "tbCloseEntryLine":
                    // 新增一条子件行数据, 并与之同源
                    this.Model.CreateNewEntryRow("FEntity");
                    var rowIndex = this.Model.GetEntryCurrentRowIndex("FEntity");
                    this.Model.SetValue("FChangeType", "5", rowIndex);
                    // On this row only FFoNo is passed to LockEntityRow. The forecast itself is
                    // chosen later through ShowFoListForm, which handles type "5" rows.
                    MFGBillUtil.LockEntityRow(this.View, rowIndex, "FEntity", new List<string> { "FFoNo" });
                    break;
            }
        }

        public override void AfterEntryBarItemClick(AfterBarItemClickEventArgs e)
        {
            base.AfterEntryBarItemClick(e);
            switch (e.BarItemKey)
            {
                case "tbDeleteEntry":
                    // 因ERP原因删行后不会触发AfterDeleteRow, 于是依靠本事件过滤子件行
                    DelIsogenyRow();
                    break;
                case "tbCopyEntryRow":
                    // 变更单上复制完归属行的操作未更新同源关系属性
                    this.Model.SetValue("FFoEntrySeq", 0, this.Model.GetEntryCurrentRowIndex("FEntity"));
                    this.View.UpdateView("FFoEntrySeq", this.Model.GetEntryCurrentRowIndex("FEntity"));
                    break;
            }
        }

        /// <summary>
        /// 删除子件行时获取父件RowId作为过滤条件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeDeleteRow(BeforeDeleteRowEventArgs e)
        {
            base.BeforeDeleteRow(e);
            // The suite cascade only runs when suite handling is on. Otherwise parentRowId and
            // productType keep their previous values and AfterDeleteRow does nothing.
            if (StringUtils.EqualsIgnoreCase(e.EntityKey, "FEntity") && isSuiteEnable)
            {
                productType = MFGBillUtil.GetValue<string>(this.View.Model, "FProductType", e.Row);
                if(productType == "1")
                {
                    // A parent row's own FRowId is the key that its children hold in ParentRowId.
                    parentRowId = MFGBillUtil.GetValue<string>(this.View.Model, "FRowId", e.Row);
                }
                else
                {
                    parentRowId = MFGBillUtil.GetValue<string>(this.View.Model, "FParentRowId", e.Row);
                }
            }
        }

        /// <summary>
        /// 删除父件行后连带子件将父件的子件进行删除
        /// </summary>
        /// <param name="e"></param>
        public override void AfterDeleteRow(AfterDeleteRowEventArgs e)
        {
            base.AfterDeleteRow(e);
            if (StringUtils.EqualsIgnoreCase(e.EntityKey, "FEntity") && isSuiteEnable)
            {
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(parentRowId)) { return; }
                // At this point the platform has already removed the deleted row. The work here is
                // on the rows that remain.
                var entryData = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity");
                if (productType == "1")
                {
                    // Parent deleted: every child whose ParentRowId equals the saved key is
                    // removed, and Seq is renumbered from 1. For example, parent A at seq 1,
                    // children of A at 2 and 3, and another row at 4: deleting row 1 leaves only
                    // the other row, now at seq 1.
                    var filteredEntryData = entryData.Where(w => 
                        StringUtils.EqualsIgnoreCase(w.GetDynamicValue<string>("ParentRowId"), parentRowId)).ToList();
                    filteredEntryData.ForEach(f => entryData.Remove(f));
                    int seq = 1;
                    foreach (var row in entryData)
                    {
                        row.SetDynamicObjectItemValue("Seq", seq);
                        seq++;
                    }
                    this.View.UpdateView("FEntity");
                }
                else if (productType == "2")
                {
                    // 判断是否还有其他子件残留
                    if(entryData.Any(a => StringUtils.EqualsIgnoreCase(a.GetDynamicValue<string>("ParentRowId"), parentRowId)))
                    { return; }

                    var parentEntryData = entryData.Where(w => StringUtils.EqualsIgnoreCase(w.GetDynamicValue<string>("RowId"), parentRowId)).ToList();
                    if(ListUtils.IsEmpty(parentEntryData))
                    { return; }
                    // Seq is 1-based, so the row index is Seq - 1. For example, a parent at Seq 3
                    // is at index 2.
                    var rowIndex = parentEntryData.FirstOrDefault().GetDynamicValue<int>("Seq") - 1;
                    // After the last child is gone, the parent's FRowId is cleared.
                    this.View.Model.SetValue("FRowId", string.Empty, rowIndex);
                }
                // The early returns above skip this reset. The next BeforeDeleteRow overwrites
                // both fields when suite handling is on.
                productType = "0";
                parentRowId = string.Empty;
            }
        }
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            //检查前置条件
            if (CheckPrecondition(e.BaseDataFieldKey, e.Row))
                return;

            string strFilterCondition = string.Empty;
            // The no-rights result is ignored here. The " 1 = 0 " filter it produces still makes
            // any typed owner number match nothing.
            GetF7FilterCondition(e.BaseDataFieldKey, e.Row, out strFilterCondition);

            if (string.IsNullOrWhiteSpace(strFilterCondition))
                return;

            if (!string.IsNullOrEmpty(e.Filter))
            {
                e.Filter = e.Filter + " And " + strFilterCondition;
                return;
            }
            e.Filter = strFilterCondition;
        }

        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FFoNo"))
            {
                // For a real row, the button opens that row's forecast (FoId) read-only. When
                // e.Row is -1, it opens a forecast list with no callback, so nothing is written
                // back.
                if (e.Row != -1)
                {
                    var entryData = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity");
                    // An empty entry collection means there is no row to read FoId from.
                    if (ListUtils.IsEmpty<DynamicObject>(entryData))
                        return;
                    string foId = entryData[e.Row].GetDynamicValue<string>("FoId");
                    var showParameter = new BillShowParameter()
                    {
                        FormId = "PLN_FORECAST",
                        Status = OperationStatus.VIEW,
                        PKey = foId
                    };
                    this.View.ShowForm(showParameter);
                }
                else
                {
                    var parameter = new ListSelBillShowParameter
                    {
                        FormId = "PLN_FORECAST",
                        PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad",
                        ParentPageId = this.View.PageId,
                        IsShowApproved = true
                    };
                    
                    this.View.ShowForm(parameter);
                }
            }
        }

        /// <summary>
        /// 保存后刷新界面,目的为对变更类型行进锁定
        /// </summary>
        /// <param name="e"></param>
        public override void AfterSave(AfterSaveEventArgs e)
        {
            base.AfterSave(e);
            // The grid is refreshed after saving so that the locks that depend on change type show
            // again.
            this.View.UpdateView("FEntity");
        }

        /// <summary>
        /// 复制行前 对变更类型等于“关闭”的行不允许复制
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);
            if (StringUtils.EqualsIgnoreCase(e.Operation.FormOperation.Operation, "CopyEntryRow"))
            {
                // With no current row there is nothing to copy, so the copy is cancelled without a
                // message.
                int rowIndex = this.View.Model.GetEntryCurrentRowIndex("FEntity");
                if (rowIndex < 0)
                {
                    e.Cancel = true;
                    return;
                }

                var val = MFGBillUtil.GetValue<string>(this.View.Model, "FChangeType", rowIndex);
                // Rows of change type "5" cannot be copied. Together with the check for type 2 in
                // EntryBarItemClick, this limits which rows can be copied.
                if (val.Equals("5"))
                {
                    e.Cancel = true;
                    this.View.ShowMessage(ResManager.LoadKDString("变更类型为关闭的数据行不允许复制行！", "0151515153521030042729", SubSystemType.MFG));
                }
            }

        }

        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            if (StringUtils.EqualsIgnoreCase(e.Operation.Operation, FormOperationEnum.Save.ToString()))
            {
                // A save can change row data, so the locks are applied again afterwards.
                LockEntity();
            }
        }

        /// <summary>
        /// 根据物料的计划策略，确定单据体字段的状态
        /// </summary>
        /// <param name="dynamicObject"></param>
        /// <param name="dynamic"></param>
        private void SetFieldLock(DynamicObject dynamicObject, Object dynamic)
        {
            // Used by the AfterF7Select rule on FMaterialID. The row is passed as a data object
            // rather than an index.
            long matId = MFGBillUtil.GetValue<long>(this.View, "FMaterialID", dynamicObject);
            DynamicObject planStratgy = PlanForecastServiceHelper.GetMaterialPlanStratgy(Context, matId);
            if (planStratgy != null)
            {
                // An empty plan mode counts as "0". For example, a missing FPLANMODE and the value
                // 0 both clear and disable FMtoNo, while any other value enables it.
                string MORequest = ObjectUtils.IsNullOrEmpty(planStratgy["FPLANMODE"]) ? 0.ToString() :
                    planStratgy["FPLANMODE"].ToString();
                if (MORequest.Equals(0.ToString()))
                {
                    MFGBillUtil.SetValue(this.View, "FMtoNo", dynamicObject, "");
                    MFGBillUtil.SetEnabled(this.View, "FMtoNo", dynamicObject, false);
                }
                else
                {
                    MFGBillUtil.SetEnabled(this.View, "FMtoNo", dynamicObject, true);
                }
                // The reserve type depends only on the system-wide reserve parameter, not on the
                // material.
                if (IsEnableReserve())
                {
                    MFGBillUtil.SetEnabled(this.View, "FReserveType", dynamicObject, true);
                }
                else
                {
                    MFGBillUtil.SetEnabled(this.View, "FReserveType", dynamicObject, false);
                }
            }
            else
            {
                // A material with no plan strategy loses its MTO number, and both MTO and reserve
                // type are disabled.
                MFGBillUtil.SetValue(this.View, "FMtoNo", dynamicObject, "");
                MFGBillUtil.SetEnabled(this.View, "FMtoNo", dynamicObject, false, "");

                MFGBillUtil.SetEnabled(this.View, "FReserveType", dynamicObject, false);
            }

        }

        #region Action
        /// <summary>
        /// 不同预测组织的预测单可能存在一样的预测单号, 于是给出来源单需要满足预测组织字段
        /// </summary>
        /// <param name="targetFoNo"></param>
        private void GetSuitFo(string targetFoNo)
        {
            // A blank number returns without querying, so suitFoInfo keeps the result of the last
            // lookup.
            if(ObjectUtils.IsNullOrEmptyOrWhiteSpace(targetFoNo))
            { return; }
            // Only approved forecasts (status 'C') in the header's forecast org are matched.
            // Single quotes in the number are doubled, so "FO'1" becomes 'FO''1' in the SQL.
            var builder = new QueryBuilderParemeter()
            {
                FormId = "PLN_FORECAST",
                SelectItems = SelectorItemInfo.CreateItems("FBillNo", "FID AS FID", "FMaterialID"),
                // 情况二新需求要求新增变更单的预测单来源可选上次变更单来源, 将预测单状态更改为只要是C就可
                FilterClauseWihtKey = string.Format(" FDOCUMENTSTATUS = '{0}' AND FFOREORGID = {1} AND {2} = '{3}' "
                    , 'C', Convert.ToString(MFGBillUtil.GetValue<long>(this.Model, "FForeOrg")), "FBillNo", targetFoNo.Replace("'", "''"))
            };
            suitFoInfo = MFGServiceHelper.GetDynamicObjectCollection(Context, builder, null);
        }

        /// <summary>
        /// The forecasts found by GetSuitFo. BeforeUpdateValue checks that it is not empty, and
        /// SetSuitFo copies its first record into the row.
        /// </summary>
        private DynamicObjectCollection suitFoInfo = null;
        private void SetSuitFo(DataChangedEventArgs e)
        {
            // An empty result means the edit was cancelled, so nothing is written.
            if(ListUtils.IsEmpty(suitFoInfo))
            { return; }
            // If several forecasts match, only the first one is used. The bill number is written
            // back, and the header id goes into FFoId and the source fields.
            this.Model.SetValue("FFoNo", Convert.ToString(suitFoInfo.FirstOrDefault()["FBillNo"]), e.Row);
            this.Model.SetValue("FFoId", Convert.ToString(suitFoInfo.FirstOrDefault()["FID"]), e.Row);

            // 按需求只要选了预测单必须触发来源单联动更改类型带出预测信息
            this.Model.SetValue("FSrcBillType", "PLN_FORECAST", e.Row);
            this.Model.SetValue("FSrcBillNo", Convert.ToString(suitFoInfo.FirstOrDefault()["FBillNo"]), e.Row);
            this.Model.SetValue("FSrcBillId", Convert.ToString(suitFoInfo.FirstOrDefault()["FID"]), e.Row);
        }
        /// <summary>
        /// 过滤掉无效数据,删除没有物料但有预测单分录序号的行
        /// </summary>
        private void DelInvalidRow()
        {
            // With 0 or 1 rows nothing is removed, so a single row is kept even when it matches
            // the invalid pattern.
            int count = this.Model.GetEntryRowCount("FEntity");
            if (count <= 1)
                return;
            DynamicObjectCollection entitys = this.Model.DataObject["Entity"] as DynamicObjectCollection;
            // A row is invalid when it has no material (id <= 0) but still has a positive forecast
            // entry seq.
            var filteredData = entitys.AsEnumerable().Where(w => 
                w.GetDynamicObjectItemValue<long>("MaterialID_Id") <= 0
                && w.GetDynamicObjectItemValue<int>("FoEntrySeq") > 0);
            // Matches are processed from last to first. Deleting a later row does not move an
            // earlier one, so each Seq - 1 still points at the right index.
            for(int i = filteredData.Count() - 1; i >= 0; i--)
            {
                var seq = filteredData.ElementAt(i).GetDynamicObjectItemValue<int>("Seq") - 1;
                this.Model.DeleteEntryRow("FEntity", seq);
            }
        }

        private void SetIsogenyRow()
        {
            var selRowIndexArray = this.View.GetControl<EntryGrid>("FEntity").GetSelectedRows();
            foreach (var selRowIndex in selRowIndexArray)
            {
                // Added rows (change type 1) do not link other rows and are skipped.
                var changeType = MFGBillUtil.GetValue<int>(this.View.Model, "FChangeType", selRowIndex, 0, "FEntity");
                if (changeType == 1)
                { continue; }
                var foEntryId = MFGBillUtil.GetValue<long>(this.View.Model, "FFoEntryId", selRowIndex, 0L, "FEntity");
                var foEntrySeq = MFGBillUtil.GetValue<int>(this.View.Model, "FFoEntrySeq", selRowIndex, 0, "FEntity");
                // Both the entry id and the seq must be positive. If several selected rows share
                // an entry id, the seq from the first one is kept.
                if (foEntryId > 0 && foEntrySeq > 0 && !foIsogeny.ContainsKey(foEntryId))
                {
                    foIsogeny.Add(foEntryId, foEntrySeq);
                }
            }
        }

        private void DelIsogenyRow()
        {
            if (this.foIsogeny.Count() == 0)
                return;
            var rowCount = this.Model.GetEntryRowCount("FEntity");
            // Goes from bottom to top so that deleting row i does not move rows still to be
            // checked. A row is removed only when its entry id and its seq both match.
            for (int i = rowCount - 1; i >= 0; i--)
            {
                var foEntryId = MFGBillUtil.GetValue<long>(this.View.Model, "FFoEntryId", i, 0L, "FEntity");
                var foEntrySeq = MFGBillUtil.GetValue<int>(this.View.Model, "FFoEntrySeq", i, 0, "FEntity");
                // For example, deleting a row linked to entry 1001 with seq 2 also removes another
                // row that has 1001 and seq 2. A copied row with 1001 and seq 0 stays.
                if (foIsogeny.ContainsKey(foEntryId) && foIsogeny[foEntryId] == foEntrySeq)
                {
                    this.Model.DeleteEntryRow("FEntity", i);
                    continue;
                }
            }
            // The map is cleared after each delete, so links from one delete are never reused in a
            // later one.
            foIsogeny.Clear();
        }
        /// <summary>
        /// 加载界面时，根据变更类型确定单据体分录行列的状态，包括正常、锁定
        /// </summary>
        private void LockEntity()
        {
            // 确定单据体的行数量
            int rowCnt = this.Model.GetEntryRowCount("FEntity");
            string mochType = "1";
            Enu_MO_PrdType prdType = Enu_MO_PrdType.MO;
            for (int i = 0; i < rowCnt; i++)
            {
                // Rows are handled one by one by FChangeType: "1" is left as it is, "2" is locked
                // through LockEntityRow with an empty list, and "3" to "6" get the standard lock
                // followed by the MTO rule. Any other value is left as it is.
                mochType = MFGBillUtil.GetValue<string>(this.View.Model, "FChangeType", i);

                // FProductType is read as an int, with 0 as the default, and cast to the enum.
                // SetFieldLock uses it to decide whether an MTO number is allowed.
                prdType = (Enu_MO_PrdType)MFGBillUtil.GetValue<int>(this.View.Model, "FProductType", i, 0);
                DynamicObject curRow = this.View.Model.GetEntityDataObject(this.View.BusinessInfo.GetEntryEntity("FEntity"), i);
                switch (mochType)
                {
                    //变更类型为“新增”
                    case "1":
                        break;

                    case "2":
                        MFGBillUtil.LockEntityRow(this.View, i, "FEntity", new List<string>() { });
                        break;
                    case "5":
                        //变更类型为5时标准锁定
                        StandardFieldLock(curRow, mochType);
                        SetFieldLock(i, prdType);
                        break;
                    case "3":
                        StandardFieldLock(curRow, mochType);
                        SetFieldLock(i, prdType);
                        break;
                    case "4":
                        StandardFieldLock(curRow, mochType);
                        SetFieldLock(i, prdType);
                        break;
                    case "6":
                        StandardFieldLock(curRow, mochType);
                        SetFieldLock(i, prdType);            
                        break;
                }
            }
        }

        private void StandardFieldLock(DynamicObject row, string mochType)
        {
            // Columns that identify the forecast line and the material are always disabled for
            // change types 3 to 6.
            MFGBillUtil.SetEnabled(this.View, "FChangeType", row, false);
            MFGBillUtil.SetEnabled(this.View, "FFoNo", row, false);
            MFGBillUtil.SetEnabled(this.View, "FFoEntrySeq", row, false);
            MFGBillUtil.SetEnabled(this.View, "FCustID", row, false);
            MFGBillUtil.SetEnabled(this.View, "FReserveType", row, false);
            MFGBillUtil.SetEnabled(this.View, "FMaterialID", row, false);
            MFGBillUtil.SetEnabled(this.View, "FMtoNo", row, false);
            MFGBillUtil.SetEnabled(this.View, "FUnitID", row, false);
            string proType = row.GetDynamicObjectItemValue<string>("ProductType");
            // BOM, supply org, stock org and owner stay editable only for change type "3" on rows
            // with ProductType "0". Every other combination disables them.
            if (mochType == "3")
            {
                if (proType == "0")
                {
                    MFGBillUtil.SetEnabled(this.View, "FBomID", row, true);
                    MFGBillUtil.SetEnabled(this.View, "FSupplyOrgId", row, true);
                    MFGBillUtil.SetEnabled(this.View, "FStockOrgId", row, true);
                    MFGBillUtil.SetEnabled(this.View, "FOwnerId", row, true);
                }
                else
                {
                    MFGBillUtil.SetEnabled(this.View, "FBomID", row, false);
                    MFGBillUtil.SetEnabled(this.View, "FSupplyOrgId", row, false);
                    MFGBillUtil.SetEnabled(this.View, "FStockOrgId", row, false);
                    MFGBillUtil.SetEnabled(this.View, "FOwnerId", row, false);
                }
            }
            else
            {
                MFGBillUtil.SetEnabled(this.View, "FBomID", row, false);
                MFGBillUtil.SetEnabled(this.View, "FSupplyOrgId", row, false);
                MFGBillUtil.SetEnabled(this.View, "FStockOrgId", row, false);
                MFGBillUtil.SetEnabled(this.View, "FOwnerId", row, false);
            }

            // FMtoNo is disabled above as well. SetFieldLock(int, ...) runs next and may enable it
            // again.
            MFGBillUtil.SetEnabled(this.View, "FAuxPropId", row, false);
            
        }

        private void SetFieldLock(int rowindex, Enu_MO_PrdType _producttype)
        {
            // Change type "4" keeps FMtoNo disabled, as StandardFieldLock left it.
            if (MFGBillUtil.GetValue<string>(this.View.Model, "FChangeType", rowindex)=="4")
            {
                return;
            }
            DynamicObject curRow = this.View.Model.GetEntityDataObject(this.View.BusinessInfo.GetEntryEntity("FEntity"), rowindex);
            //物料ID
            long matId = MFGBillUtil.GetValue<long>(this.View, "FMaterialID", curRow);
            DynamicObject planStratgy = PlanForecastServiceHelper.GetMaterialPlanStratgy(Context, matId);
            // FMtoNo is enabled only when the material has a plan strategy with a non-"0" plan
            // mode and the row's product type is MO. For example, plan mode "1" on an MO row
            // enables it, and the same material on any other product type does not.
            if (planStratgy != null)
            {
                string MORequest = ObjectUtils.IsNullOrEmpty(planStratgy["FPLANMODE"]) ? 0.ToString() :
                    planStratgy["FPLANMODE"].ToString();
                if (MORequest.Equals(0.ToString()))
                {
                    MFGBillUtil.SetEnabled(this.View, "FMtoNo", curRow, false);
                }
                else
                {
                    MFGBillUtil.SetEnabled(this.View, "FMtoNo", curRow, true);
                }
            }
            else
            {
                MFGBillUtil.SetEnabled(this.View, "FMtoNo", curRow, false);
            }
            if (_producttype != Enu_MO_PrdType.MO)
            {
                MFGBillUtil.SetEnabled(this.View, "FMtoNo", curRow, false);
            }
        }



        /// <summary>
        /// 获取过滤条件
        /// </summary>
        /// <param name="fieldKey"></param>
        /// <param name="rowIndex"></param>
        /// <param name="strFilterCondition"></param>
        /// <returns></returns>
        private bool GetF7FilterCondition(string fieldKey, int rowIndex, out string strFilterCondition)
        {
            // Builds a SQL fragment for the lookup on the given field. It returns true only when
            // the owner lookup finds no rights. Keys that are not listed return an empty
            // condition.
            bool IsNoRight = false;
            strFilterCondition = String.Empty;
            switch (fieldKey)
            {
                case "FMaterialID":
                    // 对于相应产品类型进行过滤
                    if(!isSuiteEnable)
                    { 
                        strFilterCondition = SqlAppendAnd(strFilterCondition, " FSUITE = '0' "); 
                    }
                    // With no linked forecast (FFoId is 0), only the suite condition applies.
                    var foRef = MFGBillUtil.GetValue<long>(this.View.Model, "FFoId", rowIndex);
                    if (foRef == 0)
                    { break; }
                    var foRefList = new List<long>();
                    foRefList.Add(foRef);
                    var billTypeDic = MFGServiceHelper.GetBillType(Context, foRefList, "PLN_FORECAST");
                    if(ListUtils.IsEmpty(billTypeDic))
                    { break; }
                    var billType = billTypeDic.FirstOrDefault().Value;
                    var foBillParam = BusinessDataServiceHelper.LoadBillTypePara(this.Context
                        , "PLN_ForecastBillTypeParam", billType, true);
                    var fomPolicy = foBillParam.GetDynamicValue<string>("MfgPolicyId");
                    // The bill type parameter of the linked forecast decides the policy filter.
                    // "0" keeps materials whose manufacture policy has FISATO = '1', and any other
                    // value excludes them.
                    if (fomPolicy == "0")
                    {
                        strFilterCondition = SqlAppendAnd(strFilterCondition, @"FMFGPOLICYID IN (select FID from T_PLN_MANUFACTUREPOLICY WHERE FISATO='1')");
                    }
                    else
                    {
                        strFilterCondition = SqlAppendAnd(strFilterCondition, @"FMFGPOLICYID NOT IN (select FID from T_PLN_MANUFACTUREPOLICY WHERE FISATO='1')");
                    }
                    
                    break;
                case "FBomID":
                    //BOM功能专用过滤
                    strFilterCondition = GetBomFilterSql(rowIndex);
                    break;
                case "FOwnerId":
                    // The owner filter comes from the owner type and the stock org. The result
                    // tells whether the user has any rights.
                    IsNoRight = GetOwnerFilterStr("FOwnerTypeId", "FStockOrgId", 112L, out strFilterCondition, false, rowIndex);
                    break;
                case "FSupplyOrgId":
                    strFilterCondition = GetSupplyOrgFilterSqlString();
                    break;
            }
            if (IsNoRight)
            {
                // When there are no rights, the condition becomes one that matches no record.
                strFilterCondition = " 1 = 0 ";
            }

            return IsNoRight;
        }

        /// <summary>
        /// 筛选出具备资质的供应组织
        /// </summary>
        /// <returns></returns>
        private string GetSupplyOrgFilterSqlString()
        {
            // 变更单只限制了可选组织为（工厂、工厂+生产仓、工厂+采购）在预测单上没有体现
            return "FORGFUNCTIONS like '%104%' or (FORGFUNCTIONS like '%102%' and FORGFUNCTIONS like '%103%')";
        }

        /// <summary>
        /// BOM功能专用过滤
        /// </summary>
        private string GetBomFilterSql(int rowIndex)
        {
            string strFilterCondition = string.Empty;
            // The row's material, supply org and aux property are read straight from the entry
            // data, by index.
            DynamicObjectCollection entitys = this.Model.DataObject["Entity"] as DynamicObjectCollection;
            DynamicObject material = entitys[rowIndex]["MaterialID"] as DynamicObject;
            long materialId = 0;
            if (material == null)
            {
                strFilterCondition = string.Format(" FMATERIALID = {0} ", 0);
            }
            materialId = material.GetDynamicValue<long>("msterID");
            long orgId = entitys[rowIndex].GetDynamicValue<long>("SupplyOrgId_Id");
            long auxPropId = entitys[rowIndex].GetDynamicValue<long>("AuxPropId_Id");
            List<long> bomIds = new List<long>();
            // A stored aux property id is passed as an id. Otherwise the aux property object is
            // passed, and it can be null.
            if (auxPropId > 0)
            {
                bomIds = BOGaldeRoHelper.GetApprovedBomIdByOrgId(this.View.Context, materialId, orgId, auxPropId);
            }
            else
            {
                var auxPropValueId = entitys[rowIndex]["AuxPropId"] as DynamicObject;
                bomIds = BOGaldeRoHelper.GetApprovedBomIdByOrgId(this.View.Context, materialId, orgId, auxPropValueId);
            }
            if (!ListUtils.IsEmpty(bomIds))
            {
                // The returned BOM ids become an IN list. For example, [11, 12] gives " FID IN
                // (11,12) ".
                strFilterCondition = string.Format(" FID IN ({0}) ", string.Join(",", bomIds));
            }
            else
            {
                // With no approved BOM the filter becomes " FID = 0", so the lookup shows nothing.
                strFilterCondition = string.Format(" FID = {0}", 0);
            }
            return strFilterCondition;
        }

        /// <summary>
        /// 检查前置条件
        /// </summary>
        /// <param name="fieldKey"></param>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        private bool CheckPrecondition(string fieldKey, int rowIndex)
        {
            bool cancel = false;
            switch (fieldKey)
            {
                case "FMaterialID":
                    // A material can only be picked after a forecast org is entered.
                    cancel = !ValidateFoOrg();
                    break;
                case "FFoNo":
                    // FFoNo opens the custom forecast list and leaves cancel false.
                    ShowFoListForm(rowIndex);
                    break;
            }
            return cancel;
        }

        private void ShowFoListForm(int row)
        {
            // The list is shown only when the user can view forecasts and a forecast org is set.
            // Each check shows its own message when it fails.
            if (!ValidatePermission() || !ValidateFoOrg())
            {
                return;
            }

            // 预测单须从有效期至不小于（>=）当前日期进行过滤
            DateTime sysDate = TimeServiceHelper.GetSystemDateTime(this.View.Context);
            // The base filter keeps approved forecasts of the same org whose end date is not
            // earlier than the server date, newest bill number first.
            var showParameter = new ListSelBillShowParameter
            {
                FormId = "PLN_FORECAST",
                ParentPageId = this.View.PageId,
                IsShowApproved = true,
                PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad",
                IsLookUp = true,
                UseOrgId = MFGBillUtil.GetValue<long>(this.Model, "FForeOrg"),
                ListFilterParameter = new ListRegularFilterParameter
                {
                    Filter = string.Format(" FDocumentStatus = '{0}' AND FFOREORGID = {1} AND FEndDate >= {2} "
                        , 'C', Convert.ToString(MFGBillUtil.GetValue<long>(this.Model, "FForeOrg")), DateTimeFormatUtils.ToKSQlFormat(sysDate)),
                    OrderBy = " FBILLNO DESC "
                }
            };
            DynamicObjectCollection entitys = this.Model.DataObject["Entity"] as DynamicObjectCollection;
            string changeType = entitys[row].GetDynamicValue<string>("ChangeType");
            if (!ListUtils.IsEmpty(entitys))
            {
                // Rows of types other than 1, 5 and 6 exclude forecast entries already used by
                // rows of types other than 1 and 5.
                if (changeType != "1" && changeType != "5" && changeType != "6")
                {
                    //过滤掉变更类型为1，5的 供需主表ID
                    List<long> foEntryIds = entitys
                        .Where(f => f.GetDynamicValue<string>("ChangeType") != "1" && f.GetDynamicValue<string>("ChangeType") != "5")
                        .Select(x => x.GetDynamicValue<long>("FoEntryId")).ToList();
                    if (!ListUtils.IsEmpty(foEntryIds))
                    {
                        showParameter.ListFilterParameter.Filter = showParameter.ListFilterParameter.Filter + string.Format(" AND FEntity_FEntryId NOT IN ({0})", string.Join(",", foEntryIds));
                    }
                }
                else if (changeType == "5" || changeType == "6")
                {
                    //过滤掉以生成的变更数据
                    List<long> foEntryIds = entitys.Where(f => f.GetDynamicValue<int>("Seq") != row + 1)
                        .Select(x => x.GetDynamicValue<long>("FoEntryId")).Distinct().ToList();
                    if (!ListUtils.IsEmpty(foEntryIds))
                    {
                        showParameter.ListFilterParameter.Filter = StringUtils.JoinFilterString(showParameter.ListFilterParameter.Filter, string.Format("  FEntity_FEntryId NOT IN ({0}) ", string.Join(",", foEntryIds)), "AND");
                    }
                    showParameter.ListFilterParameter.Filter = StringUtils.JoinFilterString(showParameter.ListFilterParameter.Filter, string.Format(" T1.FCLOSESTATUS = 'A' "), "AND");
                }
                else
                {
                    // Type 1 rows filter forecasts by bill type. The bill types listed are those
                    // whose MfgPolicyId parameter is "0", and they are included when the
                    // material's manufacture policy is ATO and excluded otherwise.
                    DynamicObject material = entitys[row].GetDynamicValue<DynamicObject>("MaterialID");
                    if (!ObjectUtils.IsNullOrEmpty(material))
                    {
                        var billTypeInfos = BusinessDataServiceHelper.GetBillTypeInfos(this.Context
                            , "PLN_FORECAST", "MfgPolicyId", "0", "PLN_ForecastBillTypeParam");
                        var billTypeList = billTypeInfos.Select(O => O.Id).ToList();
                        var matbaseList = material.GetDynamicValue<DynamicObjectCollection>("MaterialPlan");
                        var manFacture = matbaseList.FirstOrDefault().GetDynamicValue<DynamicObject>("MfgPolicyId");
                        var manFactureId = manFacture.GetDynamicValue<string>("Id");
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(manFactureId))
                        {
                            FormMetadata formMetadata = (FormMetadata)MetaDataServiceHelper.Load(Context, "PLN_MANUFACTUREPOLICY", true);
                            var dy = BusinessDataServiceHelper.LoadFromCache(Context, new object[] { manFactureId }
                                                             , formMetadata.BusinessInfo.GetDynamicObjectType()).FirstOrDefault();
                            var ato = dy.GetDynamicValue<bool>("Ato", false);
                            if (ato)
                            {
                                showParameter.ListFilterParameter.Filter = showParameter.ListFilterParameter.Filter + string.Format(" AND FBILLTYPEID IN ('{0}') ", string.Join("','", billTypeList));
                            }
                            else
                            {
                                showParameter.ListFilterParameter.Filter = showParameter.ListFilterParameter.Filter + string.Format(" AND FBILLTYPEID NOT IN ('{0}') ", string.Join("','", billTypeList));
                            }
                        }
                        else
                        {
                            showParameter.ListFilterParameter.Filter = showParameter.ListFilterParameter.Filter + string.Format(" AND FBILLTYPEID NOT IN ('{0}') ", string.Join("','", billTypeList));
                        }
                    }
                }
            }
            this.View.ShowForm(showParameter,
                result =>
                {
                    // Nothing happens when the list is closed without a selection.
                    if (result != null && result.ReturnData != null && (result.ReturnData as ListSelectedRowCollection).Count > 0)
                    {
                        ListSelectedRowCollection rowCollections = (ListSelectedRowCollection)result.ReturnData;
                        long foEntryId = 0;
                        // Only selections that carry an entry key count toward the check below.
                        // The loop further down walks through the full selection.
                        var selectedRowCollections = rowCollections.Where(w =>
                            !ObjectUtils.IsNullOrEmptyOrWhiteSpace(w.EntryPrimaryKeyValue)).ToList();
                        if (!ListUtils.IsEmpty(selectedRowCollections))
                        {
                            // 分录复制行后选择预测, 避免新增行数覆盖上一行数据
                            if (changeType == "5" || changeType == "6")
                            {
                                var recogFo = new List<DynamicObject>();
                                int index = 0;
                                var fnoRowList = new List<int>();
                                // The first selection fills the current row. Each later selection
                                // with a positive entry id gets a new row that carries the same
                                // change type. For example, picking three entries from a type 5
                                // row fills that row and adds two more type 5 rows.
                                foreach (var row1 in rowCollections)
                                {
                                    if (index != 0)
                                    {
                                        if(!long.TryParse(row1.EntryPrimaryKeyValue, out foEntryId)
                                            || foEntryId <= 0) { continue; }
                                        this.Model.CreateNewEntryRow("FEntity");
                                    }
                                    var currRow = this.Model.GetEntryCurrentRowIndex("FEntity");
                                    fnoRowList.Add(currRow);
                                    this.Model.SetValue("FFoNo", row1.BillNo, currRow);
                                    this.Model.SetValue("FFoId", row1.PrimaryKeyValue, currRow);
                                    this.Model.SetValue("FFoEntryId", row1.EntryPrimaryKeyValue, currRow);
                                    this.Model.SetValue("FSrcBillType", "PLN_FORECAST", currRow);

                                    this.Model.SetValue("FSrcBillNo", row1.BillNo, currRow);
                                    this.Model.SetValue("FSrcBillId", row1.PrimaryKeyValue, currRow);
                                    this.Model.SetValue("FSrcBillEntryId", row1.EntryPrimaryKeyValue, currRow);
                                    // The forecast line seq is copied only when the list returned
                                    // the t1_FSeq column.
                                    if(row1.DataRow.ColumnContains("t1_FSeq"))
                                    {
                                        this.Model.SetValue("FFoEntrySeq", row1.DataRow["t1_FSeq"], currRow);
                                        this.Model.SetValue("FSrcBillEntrySeq", row1.DataRow["t1_FSeq"], currRow);
                                    }

                                    if (index != 0)
                                    {
                                        this.Model.SetValue("FChangeType", changeType, currRow);
                                    }
                                    var recogFoEntry = this.Model.GetEntityDataObject(this.View.BusinessInfo.GetEntity("FEntity"), currRow);
                                    if(!ObjectUtils.IsNullOrEmpty(recogFoEntry)) { recogFo.Add(recogFoEntry); }
                                    index++;
                                }
                                // The extended field mapping runs only when the form defines the
                                // ExtFOChangeFieldMaps operation, and it works on the rows
                                // collected in recogFo.
                                var extOp = this.View.BusinessInfo.GetForm().GetOperation("ExtFOChangeFieldMaps");
                                if (!ObjectUtils.IsNullOrEmpty(extOp))
                                {
                                    SupplyDemandStateRptServiceHelper.LoadCustPropertyByEFM(Context, new ExtFieldMapOption
                                    {
                                        FormId = "PLN_FOChange",
                                        EntryKey = "FEntity",
                                        EntryProp = "Entity",
                                        OperationNumber = "ExtFOChangeFieldMaps",
                                        BillFormId = "PLN_FORECAST",
                                        BillInterIdKey = "FFoId",
                                        BillEntryIdKey = "FFoEntryId",
                                        Details = recogFo
                                    });
                                }
                                this.View.UpdateView("FEntity");
                                // After the grid is refreshed, the focus goes back to the row
                                // where the lookup started. The locks are then applied again to
                                // cover the added rows.
                                this.View.GetControl<EntryGrid>("FEntity").SetFocusRowIndex(row);
                                LockEntity();
                            }
                            else
                            {
                                // Other change types take only the first selection's bill number
                                // and id. No entry id or seq is written.
                                this.Model.SetValue("FFoNo", rowCollections[0].BillNo, row);
                                this.Model.SetValue("FFoId", rowCollections[0].PrimaryKeyValue, row);

                                this.Model.SetValue("FSrcBillType", "PLN_FORECAST", row);
                                this.Model.SetValue("FSrcBillNo", rowCollections[0].BillNo, row);
                                this.Model.SetValue("FSrcBillId", rowCollections[0].PrimaryKeyValue, row);
                            }
                        }
                        else
                        {
                            this.View.ShowErrMessage(ResManager.LoadKDString("请选择一张预测单！", "0151515153521000012412", SubSystemType.MFG));
                        }
                    }
                });

        }

        /// <summary>
        /// 删除子件的功能
        /// </summary>
        private void DeleteChildEntrys()
        {
            var entrys = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity");
            if (ListUtils.IsEmpty(entrys))
            {
                return;
            }
            var bDel = false;
            // Goes backward so that RemoveAt does not move rows still to be checked. Every row
            // with ProductType "2" is removed.
            for (int i = entrys.Count - 1; i >= 0; i--)
            {
                string productType = entrys[i].GetDynamicValue<string>("ProductType");
                if(productType == "2")
                {
                    entrys.RemoveAt(i);
                    bDel = true;
                }
            }
            if (bDel)
            {
                // The grid is refreshed, and Seq handled, only when something was removed.
                MFGBillUtil.UpdateViewAndSeq(this.View, "FEntity", "Entity", true);
            }
        }

        /// <summary>
        /// 权限验证
        /// </summary>
        /// <returns></returns>
        private bool ValidatePermission()
        {
            bool isValid = true;
            //验证是否有目标单据的查看权限
            isValid = MFGCommonUtil.AuthPermissionBeforeShowF7Form(this.View, "PLN_FORECAST", "6e44119a58cb4a8e86f6c385e14a17ad");
            if (!isValid)
            {
                this.View.ShowMessage(ResManager.LoadKDString("没有目标单据的“查看”权限！", "015078000002334", SubSystemType.MFG));
                isValid = false;
            }
            return isValid;
        }

        /// <summary>
        /// 只有录入预测组织才能选择预测单
        /// </summary>
        /// <returns></returns>
        private bool ValidateFoOrg()
        {
            // A forecast org id of 0 means none has been entered. The lookups that need one show
            // this message and stop.
            long orgId = MFGBillUtil.GetValue<long>(this.Model, "FForeOrg");
            if (orgId == 0)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请先录入预测组织！", "0151515153521000012413", SubSystemType.MFG));
                return false;
            }
            return true;
        }
        /// <summary>
        /// 是否启用预留
        /// </summary>
        /// <returns></returns>
        private bool IsEnableReserve()
        {
            long currentOrgId = MFGBillUtil.GetMainOrgId<long>(View);
            // The parameter is read at org 0, so one system-wide setting applies to every row.
            return Convert.ToBoolean(SystemParameterServiceHelper.GetParamter(Context, 0, 0, "MFG_PLNParam", "IsEnableReserve", 0));
        }
        #endregion
    }
}
