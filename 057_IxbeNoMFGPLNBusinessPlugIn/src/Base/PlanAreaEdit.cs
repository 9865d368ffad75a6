/*
 * Drives the edit form of a planning-area bill: its workshop entry `FEntity`, the related-area
 * entry `FEntityPlanAreaR`, and two toolbar actions. The product organization on row 0 of
 * `FEntity` is the master value. Row creation copies it from there. Changing it on row 0 pushes it
 * to the other rows and clears their workshops. Lookups for workshops and related areas are
 * filtered to hide ids already in the entry. The toolbar either asks a service to refresh plan
 * areas on materials, or runs a nesting check before opening a topology form, handing data over
 * through the view Session.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Base
{
    /// <summary>
    /// 计划区编辑插件
    /// </summary>
    public class PlanAreaEdit : AbstractMFGBillPlugIn
    {
        /// <summary>
        /// Registers LockEntity as a plugin rule on `FEntity`, fired on field value changes, so row
        /// locking and the default product org are reapplied whenever entry data changes.
        /// </summary>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            this.View.RuleContainer.AddPluginRule<PlanAreaDataView>("FEntity", RaiseEventType.FieldValueChanged, this.LockEntity, new string[0]);
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            // `tbShowTopoGraph` opens the graph and `tbRefreshMaterial` starts the refresh; any
            // other key falls through to the early return.
            if (!(e.BarItemKey == "tbShowTopoGraph"))
            {
                if (!(e.BarItemKey == "tbRefreshMaterial"))
                {
                    return;
                }
                // Query-only users are stopped before the confirmation prompt appears, and the
                // click is cancelled. The refresh runs only inside the Yes callback.
                if (MFGCommonUtil.IsOnlyQueryUser(this.Context))
                {
                    this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("用户“{0}”为仅查询许可用户，不能执行 “更新” 操作，请联系系统管理员！", "015098000016596", SubSystemType.MFG, new object[0]), this.Context.UserName), "", MessageBoxType.Notice);
                    e.Cancel = true;
                    return;
                }
                this.View.ShowMessage(ResManager.LoadKDString("是否根据物料中的车间更新其对应的计划区？", "015098000002860", SubSystemType.MFG, new object[0]), MessageBoxOptions.YesNo, delegate(MessageBoxResult r)
                {
                    if (r == MessageBoxResult.Yes)
                    {
                        this.RefreshMaterialPlanArea();
                    }
                }, "", MessageBoxType.Notice);
            }
            else
            {
                this.ShowTopoGraph();
            }
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            // `FWorkshopId` and `FPlanAreaIdR` each get an extra filter; every other field keeps
            // the default lookup. UI caching is turned off so the list is rebuilt from the rows
            // currently in the entry.
            string fieldKey = string.Empty;
            fieldKey = e.FieldKey;
            if (fieldKey != null)
            {
                if (!(fieldKey == "FWorkshopId"))
                {
                    if (!(fieldKey == "FPlanAreaIdR"))
                    {
                        return;
                    }
                    e.EnableUICache = false;
                    this.GetPWSRFilterString4F7(e);
                }
                else
                {
                    e.EnableUICache = false;
                    this.GetWorkshopFilterString4F7(e);
                }
            }
        }

        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            string baseDataFieldKey = string.Empty;
            baseDataFieldKey = e.BaseDataFieldKey;
            // Applies to values typed as a number the same exclusions the F7 lookup uses, so the
            // two input paths accept the same set of records.
            if (baseDataFieldKey != null)
            {
                if (!(baseDataFieldKey == "FWorkshopId"))
                {
                    if (!(baseDataFieldKey == "FPlanAreaIdR"))
                    {
                        return;
                    }
                    this.GetPWSRFilterString4SetItem(e);
                }
                else
                {
                    this.GetWorkshopFilterString4SetItem(e);
                }
            }
        }

        public override void AfterCreateNewEntryRow(CreateNewEntryEventArgs e)
        {
            base.AfterCreateNewEntryRow(e);
            if (e.Entity.Key != "FEntity")
            {
                return;
            }
            // In multi-org mode, every row takes its product org from a neighbour so the entry
            // stays on one org. On a first row in an empty entry (row 0, count 1), the value comes
            // from the bill's `FCreateOrgId`.
            if (this.Context.IsMultiOrg)
            {
                int count = this.View.Model.GetEntryRowCount("FEntity");
                long orgId = MFGBillUtil.GetValue<long>(this.View.Model, "FCreateOrgId", -1, 0L, null);
                if (e.Row == 0 && count <= 1)
                {
                    this.View.Model.SetValue("FProductOrgId", orgId, e.Row);
                }
                // A row inserted at position 0 in a non-empty entry copies the org from the old
                // first row, now at index 1, and passes false to `LockField` for that shifted row.
                if (e.Row == 0 && count > 1)
                {
                    object productOrgId = this.View.Model.GetValue("FProductOrgId", 1);
                    MFGBillUtil.LockField(base.View, "FProductOrgId", false, e.Row + 1);
                    this.View.Model.SetValue("FProductOrgId", productOrgId, e.Row);
                }
                // Rows below the top copy row 0's org and get `LockField(..., false)`, the same
                // call LockEntity makes for rows after the first in multi-org mode.
                if (e.Row > 0)
                {
                    object productOrgId2 = this.View.Model.GetValue("FProductOrgId", 0);
                    MFGBillUtil.LockField(base.View, "FProductOrgId", false, e.Row);
                    this.View.Model.SetValue("FProductOrgId", productOrgId2, e.Row);
                    return;
                }
            }
            else
            {
                // In single-org mode, each new row gets `LockField(..., false)`. When the type is
                // `KdPrd`, the row defaults to the current organization.
                MFGBillUtil.LockField(base.View, "FProductOrgId", false, e.Row);
                if (MFGBillUtil.GetValue<int>(this.View.Model, "FType", -1, 0, null) == Convert.ToInt16(Enums.Enu_PlanAreaType.KdPrd))
                {
                    this.View.Model.SetValue("FProductOrgId", this.Context.CurrentOrganizationInfo.ID, e.Row);
                }
            }
        }

        public override void AfterCopyRow(AfterCopyRowEventArgs e)
        {
            base.AfterCopyRow(e);
            if (e.EntityKey != "FEntity")
            {
                return;
            }
            // The workshop on the copied row is cleared, because the lookup filters hide workshops
            // already present and a copy would repeat one.
            this.View.Model.SetValue("FWorkshopId", 0, e.NewRow);
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            string text = string.Empty;
            text = e.Key;
            if (text != null)
            {
                if (!(text == "FProductOrgId"))
                {
                    if (!(text == "FType"))
                    {
                        return;
                    }
                }
                else
                {
                    this.EntityProductOrgValueChanged(e);
                    return;
                }
                this.PlanAreaTypeChangeEvent(e);
            }
        }

        public override void AfterDeleteRow(AfterDeleteRowEventArgs e)
        {
            base.AfterDeleteRow(e);
            // When the first row is deleted, the row that moves into position 0 gets
            // `LockField(..., true)`, unlike rows 1 and below.
            if (e.Row == 0)
            {
                MFGBillUtil.LockField(base.View, "FProductOrgId", true, 0);
            }
        }

        public override void BeforeSave(BeforeSaveEventArgs e)
        {
            base.BeforeSave(e);
            // Only type 2 is checked. It needs at least one `FEntity` row, and every row must have
            // a non-zero `WorkshopId_Id`; otherwise the save is cancelled with a message.
            if (MFGBillUtil.GetValue<int>(this.View.Model, "FType", -1, 0, null) == 2)
            {
                Entity entity = this.View.BusinessInfo.GetEntity("FEntity");
                DynamicObjectCollection entityDataObject = this.Model.GetEntityDataObject(entity);
                if (entityDataObject.Count < 1)
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("保存不成功,请先维护车间明细.", "015098000002861", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
                    e.Cancel = true;
                    return;
                }
                IEnumerable<DynamicObject> source = from c in entityDataObject
                                                    where ((PlanAreaDataView.Entity)c).WorkshopId_Id == 0L
                                                    select c;
                if (source.ToList<DynamicObject>().Count > 0)
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("保存不成功,请先维护车间明细中无值的生产车间字段.", "015098000002862", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
                    e.Cancel = true;
                }
            }
        }

        private void EntityProductOrgValueChanged(DataChangedEventArgs e)
        {
            int row = e.Row;
            int count = this.View.Model.GetEntryRowCount("FEntity");
            object newValue = e.NewValue;
            // Only an edit on row 0 is handled, because rows 1 and below get their org copied from
            // row 0 rather than edited on their own.
            if (row != 0)
            {
                return;
            }
            // Clearing the org asks for confirmation. Cancel writes the old value back into row 0.
            // OK empties the entry and creates one fresh row, which AfterCreateNewEntryRow then
            // fills again.
            if (newValue == null)
            {
                this.View.ShowMessage(ResManager.LoadKDString("清空生产组织会同步清空表体，确定继续？", "015098000002863", SubSystemType.MFG, new object[0]), MessageBoxOptions.OKCancel, delegate(MessageBoxResult r)
                {
                    if (r == MessageBoxResult.Cancel)
                    {
                        this.View.Model.SetValue("FProductOrgId", e.OldValue, e.Row);
                    }
                    if (r == MessageBoxResult.OK)
                    {
                        this.View.Model.DeleteEntryData("FEntity");
                        this.View.Model.CreateNewEntryRow("FEntity");
                        this.View.UpdateView("FEntity");
                    }
                }, "", MessageBoxType.Notice);
                return;
            }
            // Worked example: with 3 rows and row 0 changed from org A to org B, the workshops on
            // rows 0–2 are cleared and rows 1 and 2 are set to B. If the old value was null, the
            // workshops are kept.
            for (int i = 0; i < count; i++)
            {
                if (e.OldValue != null)
                {
                    this.View.Model.SetValue("FWorkshopId", null, i);
                }
                if (i != 0)
                {
                    this.View.Model.SetValue("FProductOrgId", newValue, i);
                }
            }
        }

        private void LockEntity(PlanAreaDataView row)
        {
            int count = this.View.Model.GetEntryRowCount("FEntity");
            // In multi-org mode the loop starts at 1, so row 0 is skipped by this call. In
            // single-org mode every row, including row 0, is passed to `LockField` with false.
            for (int i = (this.Context.IsMultiOrg ? 1 : 0); i < count; i++)
            {
                MFGBillUtil.LockField(base.View, "FProductOrgId", false, i);
            }
            // For a `KdPrd` type with no org on row 0 (value 0), fills in the current
            // organization.
            if (MFGBillUtil.GetValue<int>(this.View.Model, "FType", -1, 0, null) == Convert.ToInt16(Enums.Enu_PlanAreaType.KdPrd) && MFGBillUtil.GetValue<int>(this.View.Model, "FProductOrgId", 0, 0, null) == 0)
            {
                this.View.Model.SetValue("FProductOrgId", this.Context.CurrentOrganizationInfo.ID, 0);
            }
        }

        private void PlanAreaTypeChangeEvent(DataChangedEventArgs e)
        {
            // A type change always wipes the entry. Only type 2 gets a new blank row, which
            // AfterCreateNewEntryRow initialises.
            this.View.Model.DeleteEntryData("FEntity");
            if (MFGBillUtil.GetValue<int>(this.View.Model, "FType", -1, 0, null) == 2)
            {
                this.View.Model.CreateNewEntryRow("FEntity");
                this.View.UpdateView("FEntity");
            }
        }

        private void RefreshMaterialPlanArea()
        {
            long planId = MFGBillUtil.GetValue<long>(this.View.Model, "FPLANAREAID", -1, 0L, null);
            int planType = MFGBillUtil.GetValue<int>(this.View.Model, "FType", -1, 0, null);
            List<long> workshopIds = new List<long>();
            int entryCount = this.View.Model.GetEntryRowCount("FEntity");
            // Type 1 returns with a notice and no service call. Type 2 needs at least one row and
            // collects the workshop id of every row, zeros included. Any other type sends an empty
            // list.
            if (planType == 1)
            {
                this.View.ShowMessage(ResManager.LoadKDString("计划区类别为销售时不需要同步刷新物料!", "015098000002864", SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
                return;
            }
            if (planType == 2)
            {
                if (entryCount == 0)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("计划区类别为生产时请先维护关联的生产车间后再刷新物料!", "015098000002865", SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
                    return;
                }
                for (int i = 0; i < entryCount; i++)
                {
                    workshopIds.Add(MFGBillUtil.GetValue<long>(this.View.Model, "FWorkshopId", i, 0L, null));
                }
            }
            long useOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FUseOrgId", -1, 0L, null);
            // The service receives the workshop ids, the area id, the type and the use org. Its
            // `FuncResult` is shown in the message as the number of materials updated.
            IOperationResult result = PlanAreaServiceHelper.RefreshMaterialPlanArea(this.Context, workshopIds, planId, planType, useOrgId);
            this.View.ShowMessage(string.Format(ResManager.LoadKDString("已成功更新{0}条物料上的计划区!", "015098000002866", SubSystemType.MFG, new object[0]), result.FuncResult), MessageBoxType.Notice);
        }

        private void GetWorkshopFilterString4F7(BeforeF7SelectEventArgs e)
        {
            Entity entity = this.View.BusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection entityDataObject = this.Model.GetEntityDataObject(entity);
            // Worked example: rows holding workshops 101, 101 and 0 give [101, 101, 0, -1], which
            // Distinct reduces to [101, 0, -1]. The appended -1 keeps the array non-empty even
            // when the entry has no rows.
            List<long> workshopId = new List<long>();
            workshopId.AddRange((from p in entityDataObject
                                 select ((PlanAreaDataView.Entity)p).WorkshopId_Id).ToList<long>());
            workshopId.Add(-1L);
            if (e.DynamicFormShowParameter is ListShowParameter)
            {
                ListShowParameter f7ListParameter = e.DynamicFormShowParameter as ListShowParameter;
                // `SqlParams` is replaced with a new list before `@FID` is added. The filter keeps
                // departments whose use org equals this row's product org (-1 when unset) and
                // whose `FDEPTID` is not in `@FID`.
                f7ListParameter.SqlParams = new List<SqlParam>();
                string filterStr = string.Format(" fuseorgid={0} and not exists(select 1 from TABLE(fn_StrSplit(@FID, ',', 1)) TMP WHERE TMP.FID = t0.FDEPTID) ", MFGBillUtil.GetValue<long>(this.View.Model, "FProductOrgId", e.Row, -1L, null));
                e.ListFilterParameter.Filter = base.SqlAppendAnd(e.ListFilterParameter.Filter, filterStr);
                SqlParam sqlparam = new SqlParam("@FID", KDDbType.udt_inttable, workshopId.Distinct<long>().ToArray());
                f7ListParameter.SqlParams.Add(sqlparam);
            }
        }

        private void GetWorkshopFilterString4SetItem(BeforeSetItemValueByNumberArgs e)
        {
            Entity entity = this.View.BusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection entityDataObject = this.Model.GetEntityDataObject(entity);
            List<long> workshopId = new List<long>();
            workshopId.AddRange((from p in entityDataObject
                                 select ((PlanAreaDataView.Entity)p).WorkshopId_Id).ToList<long>());
            workshopId.Add(-1L);
            // Unlike the F7 path, `@FID` is appended to the existing `SqlParams` of the query
            // builder instead of replacing the list. The SQL condition is the same.
            SqlParam sqlparam = new SqlParam("@FID", KDDbType.udt_inttable, workshopId.Distinct<long>().ToArray());
            e.QueryBuilderParemeter.SqlParams.Add(sqlparam);
            string filterStr = string.Format(" fuseorgid={0} and not exists(select 1 from TABLE(fn_StrSplit(@FID, ',', 1)) TMP WHERE TMP.FID = t0.FDEPTID) ", MFGBillUtil.GetValue<long>(this.View.Model, "FProductOrgId", e.Row, -1L, null));
            e.Filter = base.SqlAppendAnd(e.Filter, filterStr);
        }

        private void GetPWSRFilterString4F7(BeforeF7SelectEventArgs e)
        {
            Entity entity = this.View.BusinessInfo.GetEntity("FEntityPlanAreaR");
            DynamicObjectCollection entityDataObject = this.Model.GetEntityDataObject(entity);
            // Collects `PlanAreaIdR_Id` values from `FEntityPlanAreaR`, not workshops, and appends
            // -1 in the same way. The list is then used to hide plan areas already linked.
            List<long> workshopId = new List<long>();
            workshopId.AddRange((from p in entityDataObject
                                 select ((PlanAreaDataView.EntityPlanAreaR)p).PlanAreaIdR_Id).ToList<long>());
            workshopId.Add(-1L);
            if (e.DynamicFormShowParameter is ListShowParameter)
            {
                ListShowParameter f7ListParameter = e.DynamicFormShowParameter as ListShowParameter;
                f7ListParameter.SqlParams = new List<SqlParam>();
                // The exclusion compares against `t0.FPLANAREAID` and has no org condition, unlike
                // the workshop filter.
                string filterStr = string.Format(" not exists (select 1 from TABLE(fn_StrSplit(@FID, ',', 1)) TMP WHERE TMP.FID = t0.FPLANAREAID) ", new object[0]);
                e.ListFilterParameter.Filter = base.SqlAppendAnd(e.ListFilterParameter.Filter, filterStr);
                SqlParam sqlparam = new SqlParam("@FID", KDDbType.udt_inttable, workshopId.Distinct<long>().ToArray());
                f7ListParameter.SqlParams.Add(sqlparam);
            }
        }

        private void GetPWSRFilterString4SetItem(BeforeSetItemValueByNumberArgs e)
        {
            Entity entity = this.View.BusinessInfo.GetEntity("FEntityPlanAreaR");
            DynamicObjectCollection entityDataObject = this.Model.GetEntityDataObject(entity);
            // Mirrors GetPWSRFilterString4F7 for typed numbers: it adds the parameter to the query
            // builder and ANDs in the same condition.
            List<long> workshopId = new List<long>();
            workshopId.AddRange((from p in entityDataObject
                                 select ((PlanAreaDataView.EntityPlanAreaR)p).PlanAreaIdR_Id).ToList<long>());
            workshopId.Add(-1L);
            SqlParam sqlparam = new SqlParam("@FID", KDDbType.udt_inttable, workshopId.Distinct<long>().ToArray());
            e.QueryBuilderParemeter.SqlParams.Add(sqlparam);
            string filterStr = string.Format(" not exists (select 1 from TABLE(fn_StrSplit(@FID, ',', 1)) TMP WHERE TMP.FID = t0.FPLANAREAID) ", new object[0]);
            e.Filter = base.SqlAppendAnd(e.Filter, filterStr);
        }

        private void ShowTopoGraph()
        {
            // A failed nesting check does not open the graph. It offers to open `PLN_PWSNESTCHECK`
            // instead, and the check result is stored under Session `ResultData` for that form,
            // overwritten if the key already exists.
            IOperationResult nestingResult = PlanAreaServiceHelper.PlanWorkshopNestingCheck(this.Context);
            if (!nestingResult.IsSuccess)
            {
                this.View.ShowMessage(ResManager.LoadKDString("计划区存在嵌套情况，是否显示嵌套信息？", "015098000014958", SubSystemType.MFG, new object[0]), MessageBoxOptions.YesNo, delegate(MessageBoxResult r)
                {
                    if (r == MessageBoxResult.Yes)
                    {
                        DynamicFormShowParameter showParameter = new BillShowParameter();
                        showParameter.FormId = "PLN_PWSNESTCHECK";
                        showParameter.ParentPageId = this.View.PageId;
                        showParameter.MultiSelect = false;
                        if (this.View.Session.ContainsKey("ResultData"))
                        {
                            this.View.Session["ResultData"] = nestingResult;
                        }
                        else
                        {
                            this.View.Session.Add("ResultData", nestingResult);
                        }
                        this.View.ShowForm(showParameter);
                    }
                }, "", MessageBoxType.Notice);
                return;
            }
            DynamicFormShowParameter showParameter2 = new BillShowParameter();
            showParameter2.FormId = "PLN_PWSTOPOGRAPH";
            showParameter2.ParentPageId = this.View.PageId;
            showParameter2.MultiSelect = false;
            ShowPlanAreaGraphOption showToPoGraphParam = new ShowPlanAreaGraphOption();
            showToPoGraphParam.IsShowList = false;
            // The current area id is passed to the graph only when `FDocumentStatus` is 'C' and
            // `FForbidStatus` is 'A'; otherwise `CurrentPAId` keeps its default.
            if (MFGBillUtil.GetValue<string>(this.View.Model, "FDocumentStatus", -1, null, null) == 'C'.ToString() && MFGBillUtil.GetValue<string>(this.View.Model, "FForbidStatus", -1, null, null) == 'A'.ToString())
            {
                showToPoGraphParam.CurrentPAId = MFGBillUtil.GetValue<long>(this.View.Model, "FPLANAREAID", -1, 0L, null);
            }
            if (showToPoGraphParam != null)
            {
                // `ShowPlanAreaGraphOption` reaches `PLN_PWSTOPOGRAPH` through Session
                // `FormInputParam`. The close callback removes that key, so the option does not
                // stay in the shared Session after the form is closed.
                this.View.Session["FormInputParam"] = showToPoGraphParam;
            }
            this.View.ShowForm(showParameter2, delegate(FormResult results)
            {
                if (showToPoGraphParam != null)
                {
                    this.View.Session.Remove("FormInputParam");
                }
            });
        }
    }
}
