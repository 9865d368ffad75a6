/*
 * Runs the edit form of a requirement order. On load it registers rules that react to material and
 * receiving-organization changes: they lock or unlock the MTO number, pick a default receiving
 * organization from the material's supply source and look up the material under that organization.
 * Lookup (F7) and typed-number entry for the organization and BOM fields are narrowed by the same
 * private helpers, which build organization id lists from plan relations and pass them to the
 * query as an inner join on a split id string. Quantity edits keep the remaining base quantity in
 * step with the firm quantity. Toolbar buttons open the supply/demand reports or the plan
 * calculation wizard for this bill. An auxiliary-property snapshot taken before the flex picker
 * lets a confirmed change reload the default BOM, and copies get a fixed create type and no
 * computation number.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.SqlBuilder;
using static Kingdee.BOS.Core.SqlBuilder.QueryBuilderParemeter;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper.ENG;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill
{
    /// <summary>
    /// 需求单BillView类
    /// </summary>
    [Description("RO单据插件")]
    public class ROEdit : AbstractMFGBillPlugIn
    {
        // 上一次辅助属性，用来计算选完辅助属性后是否真的改变了辅助属性
        long lastAuxpropId = 0;
        #region override method
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // The MTO lock rule is raised for every event type tied to FMaterialId, while the
            // receiving-organization default below only runs on an actual value change of the
            // material.
            this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.All, this.LockChildMtoNo, new[] { "FMaterialId" });
            this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.ValueChanged, this.SetSupplyOrgDefault, new[] { "FMaterialId" });
            // Both FSupplyOrgId and FMaterialId feed this rule, so the receiving-side material is
            // recomputed whichever of the two the user edits.
            this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.ValueChanged, this.SetSupplyMaterialId, new[] { "FSupplyOrgId", "FMaterialId" });
        }
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            // The computation id and number are read before the button is identified, but only the
            // two report buttons use them.
            string computeId = MFGBillUtil.GetValue<string>(this.View.Model, "FComputeId", -1, null, null);
            string computerNo = MFGBillUtil.GetValue<string>(this.View.Model, "FComputerNo", -1, null, null);
            if (e.BarItemKey == "tbnMtrlSupplyDemandRpt") // 需求供应查询报表
            {
                // The report is refused when the computation id is blank or no longer known to the
                // MRP log, since the report is opened for that computation; cancelling the click
                // stops further handling.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(computeId) || !MRPLogServiceHelper.IsValidComputeId(this.Context, computeId))
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("运算编号为空或运算编号已删除！", "015098000012770", SubSystemType.MFG), "");
                    e.Cancel = true;
                    return;
                }
                string mtrlId = MFGBillUtil.GetValue<string>(this.View.Model, "FMaterialId", -1, null, null);
                List<string> lstMtrlId = new List<string>();
                lstMtrlId.Add(mtrlId);
                // The report opens floating as a child of this page with a fresh sequential page
                // id, so each click opens a new page. Its filter panel is hidden because the
                // computation id, number, parent form id and a one-element material list are
                // passed in directly.
                SysReportShowParameter param = new SysReportShowParameter();
                param.FormId = "PLN_MtrlSupplyDemandRpt";
                param.ParentPageId = this.View.PageId;
                param.PageId = SequentialGuid.NewGuid().ToString();
                param.OpenStyle.ShowType = ShowType.Floating;
                param.IsShowFilter = false;
                param.CustomParams.Add("ParentFormId", ViewUtils.GetFormId(View));
                param.CustomParams.Add("ComputeId", computeId);
                param.CustomParams.Add("ComputerNo", computerNo);
                param.CustomComplexParams.Add("LstMaterialId", lstMtrlId);
                this.View.ShowForm(param); // 展现报表
            }
            else if (e.BarItemKey == "tbnMtrlSupplyDemandDetailRpt") // 需求供应详细查询报表
            {
                // Same checks and parameters as the summary report above; only the target form id
                // differs.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(computeId) || !MRPLogServiceHelper.IsValidComputeId(this.Context, computeId))
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("运算编号为空或运算编号已删除！", "015098000012770", SubSystemType.MFG), "");
                    e.Cancel = true;
                    return;
                }
                string mtrlId = MFGBillUtil.GetValue<string>(this.View.Model, "FMaterialId", -1, null, null);
                List<string> lstMtrlId = new List<string>();
                lstMtrlId.Add(mtrlId);
                SysReportShowParameter param = new SysReportShowParameter();
                param.FormId = "PLN_MtrlSupplyDemandDetailRpt";
                param.ParentPageId = this.View.PageId;
                param.PageId = SequentialGuid.NewGuid().ToString();
                param.OpenStyle.ShowType = ShowType.Floating;
                param.IsShowFilter = false;
                param.CustomParams.Add("ParentFormId", ViewUtils.GetFormId(View));
                param.CustomParams.Add("ComputeId", computeId);
                param.CustomParams.Add("ComputerNo", computerNo);
                param.CustomComplexParams.Add("LstMaterialId", lstMtrlId);
                this.View.ShowForm(param); // 展现报表
            }
            else if (e.BarItemKey == "tbMrpCalculateBill") // 计划运算向导
            {
                // Query-only licensed users are stopped before any permission lookup, and the
                // message names the user.
                if (MFGCommonUtil.IsOnlyQueryUser(this.Context))
                {
                    this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("用户“{0}”为仅查询许可用户，不能执行 “计划运算” 操作，请联系系统管理员！", "015098000016611", SubSystemType.MFG), this.Context.UserName));
                    e.Cancel = true;
                    return;
                }
                Context ctx = this.Context;
                BusinessObject bussinessObject = new BusinessObject();
                bussinessObject.Id = "PLN_MRPCALCWIZARD";
                // The wizard is guarded by a function-permission check on the PLN_MRPCALCWIZARD
                // business object with a fixed permission item id. A failed check cancels the
                // click and shows a plain message rather than an error.
                if (!PermissionServiceHelper.FuncPermissionAuth(ctx, bussinessObject, "6e44119a58cb4a8e86f6c385e14a17ad").Passed)
                {
                    e.Cancel = true;
                    this.View.ShowMessage(ResManager.LoadKDString("没有计划运算向导查询权限！", "015098000013207", SubSystemType.MFG));
                    return;
                }
                ShowMrpCalGuid(e);
            }
        }
        /// <summary>
        /// Narrows the F7 lookup list per field. The organization lists come from the private
        /// helpers below; when a list is empty no join is added, so the lookup keeps its default
        /// range.
        /// </summary>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            // The demand org is read as 0 when none is set, and is passed to the org helpers in
            // that form.
            long demandOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FDemandOrgId", -1, 0L, null);
            switch (e.BaseDataField.Key)
            {
                case "FDemandOrgId": // 需求组织
                    {
                        e.ListFilterParameter.Filter = this.GetDemandOrgFilter();
                        break;
                    }
                case "FBomId":
                    {
                        // The BOM lookup needs the material, the receiving org and the
                        // receiving-side material, checked in that order. The first one missing
                        // shows its message and cancels the lookup, because GetBomId2Filter builds
                        // its id list from the latter two.
                        long materialId = MFGBillUtil.GetValue<long>(this.View.Model, "FMaterialId", -1, 0L, null);
                        if (materialId == 0)
                        {
                            this.View.ShowErrMessage(ResManager.LoadKDString("请先录入物料！", "015098000002895", SubSystemType.MFG, new object[0]));
                            e.Cancel = true;
                            return;
                        }
                        long demandMtrlId = MFGBillUtil.GetValue<long>(this.View.Model, "FSupplyOrgId", -1, 0L, null);
                        if (demandMtrlId == 0)
                        {
                            this.View.ShowErrMessage(ResManager.LoadKDString("请先录入需求接收组织！", "015098000037243", SubSystemType.MFG, new object[0]));
                            e.Cancel = true;
                            return;
                        }
                        long supplyMtrlId = MFGBillUtil.GetValue<long>(this.View.Model, "FSupplyMaterialId", -1, 0L, null);
                        if (supplyMtrlId == 0)
                        {
                            this.View.ShowErrMessage(ResManager.LoadKDString("需求接收组织下不存在对应的物料，无法查找对应的BOM！", "015098000037244", SubSystemType.MFG, new object[0]));
                            e.Cancel = true;
                            return;
                        }
                        // SqlAppendAnd keeps any filter already on the list and adds the BOM
                        // filter with AND.
                        e.ListFilterParameter.Filter = base.SqlAppendAnd(e.ListFilterParameter.Filter, this.GetBomId2Filter());
                        break;
                    }
                case "FSupplyOrgId": // 需求接收组织
                    {
                        long mtrlId = MFGBillUtil.GetValue<long>(this.View.Model, "FMaterialId", -1, 0L, null);
                        if (mtrlId == 0)
                        {
                            this.View.ShowErrMessage(ResManager.LoadKDString("请先录入物料！", "015098000002895", SubSystemType.MFG, new object[0]));
                            e.Cancel = true;
                            return;
                        }
                        // UI caching is switched off because the allowed list depends on the
                        // current material and demand org, and a reused list could be out of date.
                        e.EnableUICache = false;
                        List<long> matchedOrgs = this.GetSupplyOrgFilter(demandOrgId, mtrlId);
                        if (matchedOrgs.Count > 0)
                        {
                            // The allowed ids go in as one parameter, which fn_StrSplit turns into
                            // rows that are inner-joined on FORGID, so only listed organizations
                            // appear. For example, ids {201, 305} leave just those two orgs in the
                            // list.
                            ExtJoinTableDescription extJoinTable = new ExtJoinTableDescription
                            {
                                FieldName = "FID",
                                JoinOption = JoinOption.Inner,
                                ScourceKey = "FORGID",
                                TableName = "table(fn_StrSplit(@FID,',',1))",
                                TableNameAs = "Tmp"
                            };
                            SqlParam sqlParam = new SqlParam("@FID", KDDbType.Object, matchedOrgs.ToArray());
                            ListShowParameter listParam = e.DynamicFormShowParameter as ListShowParameter;
                            listParam.ExtJoinTables.Add(extJoinTable);
                            // SqlParams is replaced with a one-element list holding the @FID
                            // parameter that the join refers to.
                            listParam.SqlParams = new List<SqlParam> { sqlParam };
                        }
                        break;
                    }
                case "FInStockOrgId": // 入库组织
                    {
                        object supplyOrgId = this.View.Model.GetValue("FSupplyOrgId");
                        if (supplyOrgId == null)
                        {
                            this.View.ShowErrMessage(ResManager.LoadKDString("请先录入需求接收组织！", "015098000037243", SubSystemType.MFG, new object[0]));
                            e.Cancel = true;
                            return;
                        }
                        // The receiving org is read as a referenced object and its "Id" is taken.
                        // Distinct is applied because GetInStockOrgFilter can return the same id
                        // more than once.
                        List<long> matchedOrgs = this.GetInStockOrgFilter(demandOrgId, Convert.ToInt64(((DynamicObject)supplyOrgId)["Id"])).Distinct().ToList();
                        if (matchedOrgs.Count > 0)
                        {
                            ExtJoinTableDescription extJoinTable = new ExtJoinTableDescription
                            {
                                FieldName = "FID",
                                JoinOption = JoinOption.Inner,
                                ScourceKey = "FORGID",
                                TableName = "table(fn_StrSplit(@FID,',',1))",
                                TableNameAs = "Tmp"
                            };
                            SqlParam sqlParam = new SqlParam("@FID", KDDbType.Object, matchedOrgs.ToArray());
                            ListShowParameter listParam = e.DynamicFormShowParameter as ListShowParameter;
                            listParam.ExtJoinTables.Add(extJoinTable);
                            listParam.SqlParams = new List<SqlParam> { sqlParam };
                        }
                        break;
                    }
                case "FSupplyOrganId": // 供应组织
                    {
                        object supplyOrgId = this.View.Model.GetValue("FSupplyOrgId");
                        if (supplyOrgId == null)
                        {
                            this.View.ShowErrMessage(ResManager.LoadKDString("请先录入需求接收组织！", "015098000037243", SubSystemType.MFG, new object[0]));
                            e.Cancel = true;
                            return;
                        }
                        e.EnableUICache = false;
                        // GetSupplyOrganFilter always returns at least the receiving org itself,
                        // so here the join and the function filter below are always applied.
                        List<long> matchedOrgs = this.GetSupplyOrganFilter(Convert.ToInt64(((DynamicObject)supplyOrgId)["Id"])).Distinct().ToList();
                        if (matchedOrgs.Count > 0)
                        {
                            ExtJoinTableDescription extJoinTable = new ExtJoinTableDescription
                            {
                                FieldName = "FID",
                                JoinOption = JoinOption.Inner,
                                ScourceKey = "FORGID",
                                TableName = "table(fn_StrSplit(@FID,',',1))",
                                TableNameAs = "Tmp"
                            };
                            SqlParam sqlParam = new SqlParam("@FID", KDDbType.Object, matchedOrgs.ToArray());
                            ListShowParameter listParam = e.DynamicFormShowParameter as ListShowParameter;
                            listParam.ExtJoinTables.Add(extJoinTable);
                            listParam.SqlParams = new List<SqlParam> { sqlParam };
                            // The function filter keeps orgs whose FORGFUNCTIONS contains 104, or
                            // contains both 102 and 103. When it is appended to an existing
                            // filter, the outer parentheses keep the OR from escaping the AND.
                            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(listParam.ListFilterParameter.Filter))
                            {
                                listParam.ListFilterParameter.Filter = " FORGFUNCTIONS like '%104%' or (FORGFUNCTIONS like '%102%' and FORGFUNCTIONS like '%103%') ";
                            }
                            else
                            {
                                listParam.ListFilterParameter.Filter += " AND (FORGFUNCTIONS like '%104%' or (FORGFUNCTIONS like '%102%' and FORGFUNCTIONS like '%103%')) ";
                            }
                        }
                        break;
                    }
            }
        }
        public override void BeforeFlexSelect(BeforeFlexSelectEventArgs e)
        {
            base.BeforeFlexSelect(e);
            // 获取当前的辅助属性，用于后面计算辅助属性是否真的发生改变
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FAuxPropId"))
            {
                // Snapshot of the auxiliary property taken before the picker opens.
                // AuxpropDataChanged compares against it, so a confirmed picker that keeps the
                // same value does nothing.
                this.lastAuxpropId = Convert.ToInt64(this.View.Model.DataObject["AuxPropId_Id"]);
            }
        }
        public override void AfterShowFlexForm(AfterShowFlexFormEventArgs e)
        {
            base.AfterShowFlexForm(e);
            // Only an OK close of the FAuxPropId picker is handled; a cancelled picker leaves the
            // form and the BOM untouched.
            if (e.Result == AfterShowFlexFormEventArgs.FormResult.OK && StringUtils.EqualsIgnoreCase(e.FlexField.Key, "FAuxPropId"))
            {
                // 集中处理辅助属性发生变化后的事宜
                this.AuxpropDataChanged();
            }
        }
        /// <summary>
        /// Mirrors BeforeF7Select for values typed in by number. Here there is no lookup to cancel,
        /// so each failed check sets the filter to "1=0" and the typed number matches no record.
        /// </summary>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            long demandOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FDemandOrgId", -1, 0L, null);
            switch (e.BaseDataField.Key)
            {
                case "FDemandOrgId": // 需求组织
                    {
                        e.Filter = this.GetDemandOrgFilter();
                        break;
                    }
                case "FBomId":
                    {
                        long materialId = MFGBillUtil.GetValue<long>(this.View.Model, "FMaterialId", -1, 0L, null);
                        if (materialId == 0)
                        {
                            this.View.ShowErrMessage(ResManager.LoadKDString("请先录入物料！", "015098000002895", SubSystemType.MFG, new object[0]));
                            e.Filter = "1=0";
                            return;
                        }
                        // Same three checks as the F7 BOM case, each ending the handler after
                        // narrowing the filter to nothing.
                        long supplyOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FSupplyOrgId", -1, 0L, null);
                        if (supplyOrgId == 0)
                        {
                            this.View.ShowErrMessage(ResManager.LoadKDString("请先录入需求接收组织！", "015098000037243", SubSystemType.MFG, new object[0]));
                            e.Filter = "1=0";
                            return;
                        }
                        long demandMtrlId = MFGBillUtil.GetValue<long>(this.View.Model, "FSupplyMaterialId", -1, 0L, null);
                        if (demandMtrlId == 0)
                        {
                            this.View.ShowErrMessage(ResManager.LoadKDString("需求接收组织下不存在对应的物料，无法查找对应的BOM！", "015098000037244", SubSystemType.MFG, new object[0]));
                            e.Filter = "1=0";
                            return;
                        }
                        e.Filter = base.SqlAppendAnd(e.Filter, this.GetBomId2Filter());
                        break;
                    }
                case "FSupplyOrgId": // 需求接受组织
                    {
                        long mtrlId = MFGBillUtil.GetValue<long>(this.View.Model, "FMaterialId", -1, 0L, null);
                        if (mtrlId == 0)
                        {
                            this.View.ShowErrMessage(ResManager.LoadKDString("请先录入物料！", "015098000002895", SubSystemType.MFG, new object[0]));
                            e.Filter = "1=0";
                            return;
                        }
                        List<long> matchedOrgs = this.GetSupplyOrgFilter(demandOrgId, mtrlId);
                        if (matchedOrgs.Count > 0)
                        {
                            ExtJoinTableDescription extJoinTable = new ExtJoinTableDescription
                            {
                                FieldName = "FID",
                                JoinOption = JoinOption.Inner,
                                ScourceKey = "FORGID",
                                TableName = "table(fn_StrSplit(@FID,',',1))",
                                TableNameAs = "Tmp"
                            };
                            SqlParam sqlParam = new SqlParam("@FID", KDDbType.Object, matchedOrgs.ToArray());
                            e.QueryBuilderParemeter.ExtJoinTables.Add(extJoinTable);
                            // Unlike the F7 path, the parameter is added to the existing SqlParams
                            // collection rather than replacing it.
                            e.QueryBuilderParemeter.SqlParams.Add(sqlParam);
                        }
                        break;
                    }
                case "FInStockOrgId": // 入库组织
                    {
                        object supplyOrgId = this.View.Model.GetValue("FSupplyOrgId");
                        if (supplyOrgId == null)
                        {
                            this.View.ShowErrMessage(ResManager.LoadKDString("请先录入需求接收组织！", "015098000037243", SubSystemType.MFG, new object[0]));
                            e.Filter = "1=0";
                            return;
                        }
                        List<long> matchedOrgs = this.GetInStockOrgFilter(demandOrgId, Convert.ToInt64(((DynamicObject)supplyOrgId)["Id"])).Distinct().ToList();
                        if (matchedOrgs.Count > 0)
                        {
                            ExtJoinTableDescription extJoinTable = new ExtJoinTableDescription
                            {
                                FieldName = "FID",
                                JoinOption = JoinOption.Inner,
                                ScourceKey = "FORGID",
                                TableName = "table(fn_StrSplit(@FID,',',1))",
                                TableNameAs = "Tmp"
                            };
                            SqlParam sqlParam = new SqlParam("@FID", KDDbType.Object, matchedOrgs.ToArray());
                            e.QueryBuilderParemeter.ExtJoinTables.Add(extJoinTable);
                            e.QueryBuilderParemeter.SqlParams.Add(sqlParam);
                        }   
                        else
                        {
                            // For typed numbers, an empty intersection limits the in-stock org to
                            // the demand org itself, whereas the F7 path leaves its list without a
                            // join.
                            e.Filter = string.Format("FOrgId={0}", demandOrgId);
                        }
                        break;
                    }
            }
        }
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            // Runs before the new value is stored, so the model still holds the old firm quantity
            // that the remaining-quantity formula subtracts.
            base.BeforeUpdateValue(e);
            decimal oldBaseFirmQty = 0;
            decimal newBaseFirmQty = 0;
            decimal firmQty = 0;
            decimal remainBaseQty = 0;
            decimal baseRemainBaseQty = 0;
            switch (e.Key)
            {
                // For a base-unit edit, remaining = new + remaining − old. For example, old 10,
                // new 15 and remaining 5 give 10. This branch writes the result to FReMainBaseQty
                // without checking its sign.
                case "FBaseFirmQty":
                    //抓取当前界面确认订单量
                    oldBaseFirmQty = MFGBillUtil.GetValue<decimal>(this.View.Model, e.Key, -1, 0, null);
                    //抓取修改后订单量
                    newBaseFirmQty = Convert.ToDecimal(e.Value);
                    //抓取剩余需求数量
                    remainBaseQty = MFGBillUtil.GetValue<decimal>(this.View.Model, "FReMainBaseQty", -1, 0, null);
                    //计算出基本单位界面最终剩余数量
                    baseRemainBaseQty = newBaseFirmQty + remainBaseQty - oldBaseFirmQty;
                    //将最终剩余数量赋值到界面
                    this.View.Model.SetValue("FReMainBaseQty", baseRemainBaseQty);
                    break;
                // For an entry-unit edit, the new value is converted to base units with the
                // material's rate from FUnitId to FBaseUnitId, and the same formula is checked but
                // not written here. With old base 20, remaining 3 and a rate of 12, entering 2
                // gives 3 + 24 − 20 = 7 and is accepted. Entering 1 gives 3 + 12 − 20 = −5 and is
                // cancelled with the message.
                case "FFirmQty":
                    firmQty = Convert.ToDecimal(e.Value);
                    //抓取当前界面基本单位下的确认订单量
                    oldBaseFirmQty = MFGBillUtil.GetValue<decimal>(this.View.Model, "FBaseFirmQty", -1, 0, null);
                    //抓取物料
                    DynamicObject materialId = MFGBillUtil.GetValue<DynamicObject>(this.View.Model, "FMaterialId", -1, null, null);
                    //当未修改物料时物料不能为空
                    if (ObjectUtils.IsNullOrEmpty(materialId))
                    {
                        // Without a material there is no conversion rate, so the edit is cancelled
                        // without a message.
                        e.Cancel = true;
                        break;
                    }
                    //获取单位换算对象
                    GetUnitConvertRateArgs getUnitConvertRateArgs = new GetUnitConvertRateArgs();
                    getUnitConvertRateArgs.MaterialId = MFGBillUtil.GetValue<long>(this.View.Model, "FMaterialId", -1, 0L, null);
                    // Both the material id and the referenced material's "msterID" go into the
                    // rate lookup.
                    getUnitConvertRateArgs.MasterId = Convert.ToInt64(materialId["msterID"]);
                    //计量单位
                    getUnitConvertRateArgs.SourceUnitId = MFGBillUtil.GetValue<long>(this.View.Model, "FUnitId", -1, 0L, null);
                    //基本计量单位
                    getUnitConvertRateArgs.DestUnitId
                        = MFGBillUtil.GetValue<long>(this.View.Model, "FBaseUnitId", -1, 0L, null);
                    // The rate is fetched from the service on every FFirmQty edit; ConvertQty then
                    // turns entry-unit quantities into base-unit quantities.
                    UnitConvert unitConvert = UnitConvertServiceHelper.GetUnitConvertRate(this.View.Context, getUnitConvertRateArgs);
                    //将修改的订单量换算为基本单位的订单量
                    newBaseFirmQty = unitConvert.ConvertQty(firmQty, "");
                    //抓取当前界面剩余数量
                    remainBaseQty = MFGBillUtil.GetValue<decimal>(this.View.Model, "FReMainBaseQty", -1, 0, null);
                    //计算出基本单位界面最终剩余数量
                    baseRemainBaseQty = remainBaseQty + newBaseFirmQty - oldBaseFirmQty;
                    if (baseRemainBaseQty < 0)
                    {
                        //显示提示信息
                        e.Cancel = true;
                        this.View.ShowErrMessage(ResManager.LoadKDString(
                            "确认订单量的减少数量不得超过剩余需求数量，请重新确认！", "015098000002912", SubSystemType.MFG, new object[0]));
                    }
                    break;
                default:
                    break;
            }
            // A cancelled edit redraws the field, so the screen shows the unchanged model value
            // again instead of the rejected input.
            if (e.Cancel)
            {
                this.View.UpdateView(e.Key);
            }
        }
        #endregion
        #region private
        /// <summary>
        /// Builds the wizard options for this bill alone. The bill is added only when
        /// DocumentStatus is "C" and IsClosed is "A"; otherwise the list stays empty, the click is
        /// cancelled and the message listing the audited and not-closed conditions is shown.
        /// </summary>
        private void ShowMrpCalGuid(BarItemClickEventArgs e)
        {
            // 计划运算 里面添加默认的单据信息
            ShowMRPWizardOption opts = new ShowMRPWizardOption();
            opts.BillInfos = new List<OriBillInfo>();
            DynamicObject dataObject = this.View.Model.DataObject;
            // 单据状态
            string billStatus = IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicValue<string>(dataObject, "DocumentStatus", null);
            // 关闭标识
            string cloaseStatus = IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicValue<string>(dataObject, "IsClosed", null);
            if (StringUtils.EqualsIgnoreCase(billStatus, "C")
                && StringUtils.EqualsIgnoreCase(cloaseStatus, "A"))
            {
                string pkID = IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicValue<string>(dataObject, "Id", null);
                // EntryID is left empty, so the whole bill is passed rather than a single entry.
                opts.BillInfos.Add(new OriBillInfo
                {
                    FormID = "PLN_REQUIREMENTORDER",
                    InterID = pkID,
                    EntryID = ""
                });
            }
            if (ListUtils.IsEmpty(opts.BillInfos))
            {
                e.Cancel = true;
                string message = ResManager.LoadKDString("请选择满足以下条件的组织间需求单进行计划运算：\r\n1、单据是审核状态。\r\n2、单据未关闭。",
                     "015098000016612", SubSystemType.MFG, new object[0]);
                this.View.ShowErrMessage(message);
            }
            else
            {
                // 设置场景
                opts.SceneKey = "PLN_REQUIREMENTORDER";
                DynamicFormShowParameter param = new DynamicFormShowParameter();
                param.ParentPageId = this.View.PageId;
                // 设置展现的表单
                param.FormId = "PLN_MRPCALCWIZARD";
                // The options reach the wizard only through the session entry "FormInputParam", so
                // that entry is written before ShowForm opens the wizard.
                this.View.Session["FormInputParam"] = opts;
                this.View.ShowForm(param);
            }
        }

        private void SetInStockOrgIdDefault(DynamicObject dynamicObject, object dynamic)
        {
            long demandOrgId = Convert.ToInt64(dynamicObject["DemandOrgId_Id"]); // 需求组织
            long supplyOrgId = Convert.ToInt64(dynamicObject["SupplyOrgId_Id"]); // 需求接收组织
            long inStockOrgIdDefault = 0;
            if (supplyOrgId == 0)
            {
                this.View.Model.SetValue("FInStockOrgId", inStockOrgIdDefault);
                return;
            }
            OrgField orgField = this.View.BusinessInfo.GetField("FInStockOrgId") as OrgField;
            long[] allInStockOrgIds = OrganizationServiceHelper.GetOrgIdsByFuncId(this.Context, orgField.OrgFuncs);
            if (demandOrgId == supplyOrgId)
            {
                if (allInStockOrgIds.Contains(demandOrgId))
                {
                    inStockOrgIdDefault = supplyOrgId;
                }
                this.View.Model.SetValue("FInStockOrgId", inStockOrgIdDefault);
                return;
            }
            DynamicObject materialId = dynamicObject["MaterialId"] as DynamicObject;
            long supplySourceId = Convert.ToInt64((materialId["MaterialPlan"] as DynamicObjectCollection).FirstOrDefault()["SupplySourceId_Id"]);
            // 物料计划中来源字段为空时
            if (supplySourceId == 0)
            {
                this.View.Model.SetValue("FInStockOrgId", inStockOrgIdDefault);
                return;
            }
            var supplyManagerForm = MetaDataServiceHelper.Load(this.Context, "PLN_SUPPLYMANAGER") as FormMetadata;
            DynamicObject supplyManagerObject = BusinessDataServiceHelper.LoadFromCache(this.Context, new object[] { supplySourceId }, supplyManagerForm.BusinessInfo.GetDynamicObjectType()).FirstOrDefault();
            // 来源关系丢失或需求组织不一致时，入库组织为空
            if (supplyManagerObject == null || Convert.ToInt64(supplyManagerObject["DemandOrgId_Id"]) != demandOrgId)
            {
                this.View.Model.SetValue("FInStockOrgId", 0);
                return;
            }
            // 供应库存
            var supplyManagerEntry = supplyManagerObject["SUPPLYMANAGEENTRY"] as DynamicObjectCollection;
            // 供应关系“供应方式”为自制:供应组织＝需求接收组织；供应关系“供应方式”为外购或虚拟:供应组织＝需求组织
            string supplyType = supplyManagerEntry.Where(e =>
            {
                long entryDemandOrgId = Convert.ToInt64(e["SupplyOrgId_Id"]);
                if (entryDemandOrgId != supplyOrgId)
                {
                    return false;
                }
                return true;
            }).Select(p => p["SupplyType"].ToString()).FirstOrDefault();

            if (!string.IsNullOrEmpty(supplyType))
            {
                inStockOrgIdDefault = supplyType.Equals("1") ? supplyOrgId : demandOrgId;
                // 业务关系组织校验：供应库存的组织在业务关系组织中存在时
                inStockOrgIdDefault = allInStockOrgIds.Contains(inStockOrgIdDefault) ? inStockOrgIdDefault : 0;
            }
            this.View.Model.SetValue("FInStockOrgId", inStockOrgIdDefault);
        }
        /// <summary>
        /// Lists the receiving organizations allowed for a material. It combines the demand org's
        /// plan-relation orgs fetched with the flag true and with the flag false, removes
        /// duplicates and always drops the demand org itself. Unless the material field's strategy
        /// is ByBill, only orgs that hold the material survive. For example, relation lists {2,3}
        /// and {3,4}, material held in {1,3,4}, demand org 1 and a non-ByBill strategy give {3,4}.
        /// </summary>
        private List<long> GetSupplyOrgFilter(long demandOrgId, long demandMtrlId)
        {
            long[] mtrlOrgIds = PlanOrderServiceHelper.GetOrgIdByMtrlId(this.Context, demandMtrlId);
            List<long> matchedSupplyOrgs = PLNCommonServiceHelper.GetOrgByPlanRelation(this.Context, demandOrgId, true);
            List<long> matchedSupplyOrgsNoSub = PLNCommonServiceHelper.GetOrgByPlanRelation(this.Context, demandOrgId, false);
            matchedSupplyOrgs.AddRange(matchedSupplyOrgsNoSub);
            // 需求接收组织不需要子组织，默认需求接收组织有权限
            matchedSupplyOrgs.Add(demandOrgId);
            List<long> validSupplyOrgs = new List<long>();
            // 物料控制策略不为按单据时，需求接收组织需要在物料明细中存在
            BaseDataField materialField = View.BusinessInfo.GetField("FMaterialId") as BaseDataField;
            // mtrlOrgIds is fetched before this check but is only used when the strategy is not
            // ByBill.
            if (materialField.LookUpObject.StrategyType != Enu_BaseDataStrategyType.ByBill)
            {
                validSupplyOrgs = matchedSupplyOrgs.Distinct().Where(o => mtrlOrgIds.Contains(o)).Except(new long[] { demandOrgId }).ToList();
            }
            else
            {
                validSupplyOrgs = matchedSupplyOrgs.Distinct().Except(new long[] { demandOrgId }).ToList();
            }
            return validSupplyOrgs;
        }

        /// <summary>
        /// Builds a SQL filter on FORGID from the orgs returned for function ids "101", "104" and
        /// "103". The ids are joined straight into an IN list, and when none are found the "1=0"
        /// default hides every org.
        /// </summary>
        private string GetDemandOrgFilter()
        {
            var filterStr = "1=0";
            var orgIds1 = OrganizationServiceHelper.GetOrgIdsByFuncId(this.Context, "101");
            var orgIds2 = OrganizationServiceHelper.GetOrgIdsByFuncId(this.Context, "104");
            var orgIds3 = OrganizationServiceHelper.GetOrgIdsByFuncId(this.Context, "103");
            // Union already removes duplicates, so the result holds each org once however many of
            // the three function lists contain it.
            var ordIds4 = orgIds1.Union(orgIds2).Union(orgIds3).Distinct();
            if (ordIds4.Count() > 0)
            {
                filterStr = string.Format("FORGID IN ({0})", string.Join(",", ordIds4));
            }
            return filterStr;
        }
        /// <summary>
        /// In-stock candidates are the orgs common to both relation sets, each set widened with its
        /// own org. For example, demand org 1 related to {2,3} and receiving org 5 related to {3,4}
        /// give {3}; when both orgs are the same, that org itself is included. Duplicates in the
        /// demand-side list pass through, which is why callers apply Distinct.
        /// </summary>
        private List<long> GetInStockOrgFilter(long demandOrgId, long supplyOrgId)
        {
            //需求组织业务关系
            List<long> demanOrgRel = PLNCommonServiceHelper.GetOrgByPlanRelation(this.Context, demandOrgId, true);
            List<long> demanOrgRelNoSub = PLNCommonServiceHelper.GetOrgByPlanRelation(this.Context, demandOrgId, false);
            //需求接收组织业务关系
            List<long> supplyOrgRel = PLNCommonServiceHelper.GetOrgByPlanRelation(this.Context, supplyOrgId, true);
            List<long> supplyOrgRelNoSub = PLNCommonServiceHelper.GetOrgByPlanRelation(this.Context, supplyOrgId, false);
            demanOrgRel.AddRange(demanOrgRelNoSub);
            demanOrgRel.Add(demandOrgId);
            supplyOrgRel.AddRange(supplyOrgRelNoSub);
            supplyOrgRel.Add(supplyOrgId);
            //入库组织取需求组织与需求接收组织业务关系的交集
            return demanOrgRel.Where((e => supplyOrgRel.Contains(e))).ToList();
        }
        /// <summary>
        /// Uses only the flag-true relation list and adds the receiving org if it is absent, so the
        /// result is never empty.
        /// </summary>
        private List<long> GetSupplyOrganFilter(long supplyOrgId)
        {
            //需求接收组织业务关系
            List<long> supplyOrgRel = PLNCommonServiceHelper.GetOrgByPlanRelation(this.Context, supplyOrgId, true);
            if (!supplyOrgRel.Contains(supplyOrgId))
            {
                supplyOrgRel.Add(supplyOrgId);
            }
            return supplyOrgRel;
        }

        /// <summary>
        /// 物料计划管理模式控制MTO
        /// </summary>
        /// <param name="dynamicObject"></param>
        private void LockChildMtoNo(DynamicObject dynamicObject, object dynamic)
        {
            // Sets whether FMtoNo can be edited, based on the first plan entry's manufacturing
            // policy. With no material or no policy, the field is cleared and disabled. Otherwise
            // the policy is loaded from cache: PlanMode "1" or "2" leaves the field editable, and
            // any other mode clears and disables it. Every branch passes the same "MfgPolicy" key
            // to SetEnabled.
            bool allowEditMtoNo = false;
            RequirementOrderBillView requirementOrder = (RequirementOrderBillView)dynamicObject;
            // 物料为空 清除字段值
            if (requirementOrder.MaterialId_Id == 0)
            {
                this.View.Model.SetValue("FMtoNo", string.Empty);
                (this.View as IDynamicFormView).StyleManager.SetEnabled("FMtoNo", dynamicObject, "MfgPolicy", allowEditMtoNo);
                return;
            }
            long mfgPolicyId = requirementOrder.MaterialId.MaterialPlanList.FirstOrDefault().MfgPolicyId_Id;
            // 制造策略为空 清除字段值
            if (mfgPolicyId == 0)
            {
                this.View.Model.SetValue("FMtoNo", string.Empty);
                (this.View as IDynamicFormView).StyleManager.SetEnabled("FMtoNo", dynamicObject, "MfgPolicy", allowEditMtoNo);
                return;
            }
            var mfgPolicyForm = MetaDataServiceHelper.Load(this.Context, "PLN_MANUFACTUREPOLICY") as FormMetadata;
            DynamicObjectType dynamicObjectType = mfgPolicyForm.BusinessInfo.GetDynamicObjectType();
            // The policy is read through the metadata-typed cache load and then cast to
            // MfgPolicyView to reach PlanMode.
            DynamicObject mfgObj = BusinessDataServiceHelper.LoadFromCache(this.Context, new object[] { mfgPolicyId }, dynamicObjectType).FirstOrDefault();

            MfgPolicyView mfgPolicyView = (MfgPolicyView)mfgObj;
            // 根据计划模式确定是否可以赋值和录入MTO号
            allowEditMtoNo = mfgPolicyView.PlanMode.Equals("1") || mfgPolicyView.PlanMode.Equals("2");
            // 当不允许编辑MTO号时 清空并锁定该字段
            if (!allowEditMtoNo)
            {
                this.View.Model.SetValue("FMtoNo", string.Empty);
            }
            (this.View as IDynamicFormView).StyleManager.SetEnabled("FMtoNo", dynamicObject, "MfgPolicy", allowEditMtoNo);
        }
        /// <summary>
        /// 设置供应物料ID
        /// </summary>
        /// <param name="dynamicObject"></param>
        /// <param name="dynamic"></param>
        private void SetSupplyMaterialId(DynamicObject dynamicObject, object dynamic)
        {
            // 需求接收组织视图下的物料
            long supplyMaterialId = 0;
            // Looks up the material id under the receiving org for the chosen material. When
            // either id is 0 the field is set to 0, which later makes the BOM lookup refuse with
            // its message.
            long materialId = Convert.ToInt64(dynamicObject["MaterialId_Id"]);
            long supplyOrgId = Convert.ToInt64(dynamicObject["SupplyOrgId_Id"]);
            if (materialId != 0 && supplyOrgId != 0)
            {
                supplyMaterialId = (PlanOrderServiceHelper.GetMtrl(Context,supplyOrgId,materialId));
            }
            this.View.Model.SetValue("FSupplyMaterialId", supplyMaterialId);
        }
        /// <summary>
        /// 设置需求接收组织
        /// </summary>
        /// <param name="dynamicObject"></param>
        /// <param name="dynamic"></param>
        private void SetSupplyOrgDefault(DynamicObject dynamicObject, object dynamic)
        {
            // 物料为空，需求接收组织为空
            DynamicObject materialId = dynamicObject["MaterialId"] as DynamicObject;
            if (materialId == null)
            {
                this.View.Model.SetValue("FSupplyOrgId", 0);
                return;
            }
            // 需求接收组织取物料计划中供应来源里优先级最高的非需求组织
            long demandOrgId = Convert.ToInt64(dynamicObject["DemandOrgId_Id"]);
            // Only the first MaterialPlan entry's supply source is used; a source id of 0 skips
            // the search and leaves the default at 0.
            long supplySourceId = Convert.ToInt64((materialId["MaterialPlan"] as DynamicObjectCollection).FirstOrDefault()["SupplySourceId_Id"]);
            long[] mtrlOrgIds = PlanOrderServiceHelper.GetOrgIdByMtrlId(this.Context, Convert.ToInt64(materialId["Id"]));
            // 控制模式
            BaseDataField materialField = View.BusinessInfo.GetField("FMaterialId") as BaseDataField;
            long supplyOrgIdDefault = 0;
            if (supplySourceId != 0)
            {
                var supplyManagerForm = MetaDataServiceHelper.Load(this.Context, "PLN_SUPPLYMANAGER") as FormMetadata;
                // LoadFromCache can return nothing for a stale id, and then no default is taken
                // from it.
                DynamicObject supplyManagerObject = BusinessDataServiceHelper.LoadFromCache(this.Context, new object[] { supplySourceId }, supplyManagerForm.BusinessInfo.GetDynamicObjectType()).FirstOrDefault();
                // 单据状态和禁用状态为未审批和已禁用时，不作为需求接收组织的默认值
                if (supplyManagerObject != null && supplyManagerObject["DocumentStatus"].ToString().Equals("C") && supplyManagerObject["ForbidStatus"].ToString().Equals("A"))
                {
                    var supplyManagerEntry = supplyManagerObject["SUPPLYMANAGEENTRY"] as DynamicObjectCollection;

                    decimal PriorityDefault = 0;
                    // Keeps the entry with the strictly highest FSUPRate whose org is not the
                    // demand org. The running maximum starts at 0, so rates of 0 or below are
                    // never chosen, and a tie keeps the earlier entry. For example, entries (10,
                    // rate 5), (20, rate 8), (30, rate 8) with demand org 20 pick 10 and then 30,
                    // because 20 is skipped.
                    foreach (var supplyManager in supplyManagerEntry)
                    {
                        long supplyOrgIdTemp = Convert.ToInt64(supplyManager["SupplyOrgId_Id"]);
                        decimal PriorityTemp = Convert.ToDecimal(supplyManager["FSUPRate"]);
                        // 优先级比当前优先级大且需求接收组织不是需求组织
                        if (PriorityTemp > PriorityDefault && supplyOrgIdTemp != demandOrgId)
                        {
                            supplyOrgIdDefault = supplyOrgIdTemp;
                            PriorityDefault = PriorityTemp;
                        }
                    }
                    // 物料控制策略不为按单据时,需求接收组织需要在物料明细中存在
                    if (materialField.LookUpObject.StrategyType != Enu_BaseDataStrategyType.ByBill && !mtrlOrgIds.Contains(supplyOrgIdDefault) )
                    {
                        supplyOrgIdDefault = 0;
                    }
                }
            }
            // The value is always written, so a material without a usable supply source clears any
            // receiving org chosen earlier.
            this.View.Model.SetValue("FSupplyOrgId", supplyOrgIdDefault);
        }
        /// <summary>
        /// 获取BOM过滤条件
        /// </summary>
        /// <returns></returns>
        private string GetBomId2Filter()
        {
            string filter = null;
            // Builds the BOM filter from the receiving-side material's master id, the receiving
            // org and the current auxiliary property. Approved BOM ids become an IN list together
            // with FBOMCATEGORY '1'. When no ids are found, or no receiving-side material is set,
            // the filter compares an id column with 0.
            DynamicObject supplyMtrl = this.View.Model.DataObject["SupplyMaterialId"] as DynamicObject;
            if (supplyMtrl == null)
            {
                filter = string.Format(" FMATERIALID = {0} ", 0);
                return filter;
            }
            // 获取物料内码
            long mtrlId = supplyMtrl.GetDynamicValue<long>("msterID", 0L);
            // FSupplyOrgId is read from the head entity by name, matching where the rules above
            // write it.
            long supplyOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FSupplyOrgId", -1, 0L, "FBillHead");
            long auxPropId = Convert.ToInt64(this.View.Model.DataObject["AuxPropId_Id"]);
            List<long> bomIds = BOGaldeRoHelper.GetApprovedBomIdByOrgId(this.View.Context, mtrlId, supplyOrgId, auxPropId);
            if (!ListUtils.IsEmpty(bomIds))
            {
                filter = String.Format(" FBOMCATEGORY='1' AND FID IN ({0}) ", string.Join(",", bomIds));
            }
            else
            {
                filter = String.Format(" FID = {0} ", 0);
            }
            return filter;
        }
        /// <summary>
        /// 辅助属性发生变化
        /// </summary>
        private void AuxpropDataChanged()
        {
            // 获取当前辅助属性
            long auxpropId = Convert.ToInt64(this.View.Model.DataObject["AuxPropId_Id"]);
            // Returns early when the property equals the snapshot taken in BeforeFlexSelect.
            if (auxpropId == this.lastAuxpropId)
            {
                return;
            }
            // reset BomId to zero
            this.View.Model.SetValue("FBomId", 0);

            // 重新取默认BOM
            long bomId = MFGBillUtil.GetValue<long>(this.View.Model, "FBomId", 0, 0L, null);
            long auxPropObjId = MFGBillUtil.GetValue<long>(this.View.Model, "FSupplyMaterialId", 0, 0L, null);
            long supplyOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FSupplyOrgId", 0, 0L, null);
            // The receiving-side material id is resolved to master and use-org ids. Element 0 is
            // passed to the default-BOM lookup together with the receiving org and the new
            // property.
            long[] masterIds = MaterialServiceHelper.GetMaterialMasterAndUserOrgId(this.Context, auxPropObjId);
            // 取默认BOM，取得的BOM必然能满足各种筛选情况
            long newBomInt = BOGaldeRoHelper.GetDefaultBomKey(this.View.Context, masterIds[0], supplyOrgId, auxpropId, 0);

            // 默认BOM未变化时，不做处理
            if (newBomInt != bomId)
            {
                this.View.Model.SetValue("FBomId", newBomInt);
            }
            // 以便再次生效
            this.lastAuxpropId = auxpropId;
        }
        #endregion
        #region
        /// <summary>
        /// 重载实现设置什么字段无需被赋值
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCopyData(CopyDataEventArgs e)
        {
            // The base copy handling runs first, so the two assignments below override whatever
            // was copied from the source bill.
            base.AfterCopyData(e);
            //创建类型设置为“系统维护”
            e.DataObject["CreateType"] = 'A';
            //运算编号设置为空
            e.DataObject["ComputerNo"] = null;
        }
        #endregion
    }
}
